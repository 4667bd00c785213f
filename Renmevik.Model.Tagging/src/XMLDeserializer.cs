/*
 * Fills an ITaggingPanel from an XmlReader positioned on a TaggingPanel element, walking the XML
 * forward once. Read takes the panel attributes, then loops over child sections (lexicons,
 * schemas, game sheet, button templates and up to two tool lists), handing each element to a
 * nested reader that consumes it through its end tag so the caller's loop can continue. Every loop
 * uses the same pattern: handle a known element, Skip any other start element, and stop at the
 * first non-start node, which is the parent's end tag. Attributes are parsed with TryParse, so a
 * malformed value becomes 0, false, Guid.Empty or the enum default rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;


namespace Renmevik.Model.Tagging
{
	public class XMLDeserializer
	{
		/// <summary>
		/// The single cursor shared by every method; each element reader starts at the reader's
		/// current node, so it must be called when the reader sits on the element it expects.
		/// </summary>
		protected XmlReader m_reader;

		public XMLDeserializer(XmlReader reader)
		{
			m_reader = reader;
		}

		/// <summary>
		/// Fills taggingPanel from a TaggingPanel element at the reader's position; if the reader
		/// is not on one, nothing is read or changed. Lexicons and schemas are added through the
		/// concrete TaggingPanel type, everything else through the interface. After the walk, a
		/// panel declared with Version 1 is converted to the version 2 layout. A missing Version
		/// counts as 0 and is read without conversion.
		/// </summary>
		public void Read(ITaggingPanel taggingPanel)
		{
			int version = 0;
			// Counts the TaggingTools lists read so far; it is also the list index passed to
			// AddTool, so the first list is 0 and the second is 1.
			int nbToolLists = 0;
			try
			{
				if (m_reader.IsStartElement(XMLClassNames.TaggingPanel))
				{
					TaggingPanel cast = taggingPanel as TaggingPanel;
					// Either no namespace or the tagging panel namespace is accepted; any other
					// namespace returns before panel properties are set or the start tag is
					// consumed.
					if (!String.IsNullOrEmpty(m_reader.NamespaceURI) && !m_reader.NamespaceURI.Equals(XMLNamespaces.TaggingPanelNamespace))
						return;

					// These defaults hold only when the attribute is absent. A present but
					// malformed value overwrites them, because TryParse writes 0 or false on
					// failure: PanelWidth="wide" gives a width of 0, not 10.
					int panelWidth = 10;
					int panelHeight = 4;
					bool showSecondPanel = false;
					bool panelLocked = false;
					bool panelProtected = false;
					if (m_reader.HasAttributes)
					{
						while (m_reader.MoveToNextAttribute())
						{
							if (m_reader.Name == XMLAttributeNames.Version)
								int.TryParse(m_reader.Value, out version);
							else if (m_reader.Name == XMLAttributeNames.PanelWidth)
								int.TryParse(m_reader.Value, out panelWidth);
							else if (m_reader.Name == XMLAttributeNames.PanelHeight)
								int.TryParse(m_reader.Value, out panelHeight);
							else if (m_reader.Name == XMLAttributeNames.ShowSecondPanel)
								bool.TryParse(m_reader.Value, out showSecondPanel);
							else if (m_reader.Name == XMLAttributeNames.PanelLocked)
								bool.TryParse(m_reader.Value, out panelLocked);
							else if (m_reader.Name == XMLAttributeNames.Protected)
								bool.TryParse(m_reader.Value, out panelProtected);
						}
						// MoveToNextAttribute leaves the reader on an attribute node, and it must
						// return to the element before ReadStartElement can consume the start tag.
						m_reader.MoveToElement();
					}

					// Ignore unsupported versions
					if (version > 2)
						return;

					// Reached only for Version 0 (absent), 1 or 2; a higher version has returned
					// above with the reader still on the start tag and the panel untouched.
					m_reader.ReadStartElement();

					// Layout properties are written only after the namespace and version checks
					// pass, so a rejected document leaves them as they were.
					taggingPanel.PanelWidth = panelWidth;
					taggingPanel.PanelHeight = panelHeight;
					taggingPanel.ShowSecondPanel = showSecondPanel;
					taggingPanel.Locked = panelLocked;
					taggingPanel.Protected = panelProtected;

					// Sections may come in any order and may repeat; each branch consumes one
					// whole section, and the panel's end tag ends the loop.
					while (true)
					{
						if (m_reader.IsStartElement(XMLClassNames.TaggingPanel_Lexicons))
						{
							m_reader.ReadStartElement();
							while (true)
							{
								Lexicon lexicon = null;
								if (m_reader.IsStartElement(XMLClassNames.Lexicon))
								{
									lexicon = ReadLexicon();
								}
								else if (m_reader.IsStartElement())
								{
									m_reader.Skip();
								}
								else
								{
									break;
								}

								// ReadLexicon returns null when it has no schema reference, and
								// such a lexicon is dropped here.
								if (lexicon != null)
								{
									cast.AddLexicon(lexicon);
								}
							}
							m_reader.ReadEndElement(); // End of Lexicons
						}
						else if (m_reader.IsStartElement(XMLClassNames.TaggingPanel_Schemas))
						{
							m_reader.ReadStartElement();
							while (true)
							{
								Schema schema = null;
								if (m_reader.IsStartElement(XMLClassNames.Schema))
								{
									schema = ReadSchema();
								}
								else if (m_reader.IsStartElement())
								{
									m_reader.Skip();
								}
								else
								{
									break;
								}

								if (schema != null)
								{
									cast.AddSchema(schema);
								}
							}
							m_reader.ReadEndElement(); // End of Schemas
						}
						else if (m_reader.IsStartElement(XMLClassNames.GameSheet))
						{
							// SceneDefaultName is written onto the existing GameSheet before its
							// content is read; other GameSheet attributes are ignored.
							if (m_reader.HasAttributes)
							{
								while (m_reader.MoveToNextAttribute())
								{
									if (m_reader.Name == XMLAttributeNames.SceneDefaultName)
										taggingPanel.GameSheet.SceneDefaultName = m_reader.Value;
								}
								m_reader.MoveToElement();
							}
							
							m_reader.ReadStartElement();
							while (true)
							{
								// Inside the game sheet only Fields wrappers are read, and their
								// fields are appended to taggingPanel.GameSheet in document order.
								if (m_reader.IsStartElement(XMLClassNames.GameSheet_Fields))
								{
									m_reader.ReadStartElement();
									while (true)
									{
										Field field = null;
										if (m_reader.IsStartElement(XMLClassNames.Field))
										{
											field = ReadField();
										}
										else if (m_reader.IsStartElement())
										{
											m_reader.Skip();
										}
										else
										{
											break;
										}

										if (field != null)
										{
											taggingPanel.GameSheet.AddField(field);
										}
									}
									m_reader.ReadEndElement(); // End of Fields
								}
								else if (m_reader.IsStartElement())
								{
									m_reader.Skip();
								}
								else
								{
									break;
								}
							}
							m_reader.ReadEndElement(); // End of Gamesheet
						}
						else if (m_reader.IsStartElement(XMLClassNames.ButtonTemplates))
						{
							m_reader.ReadStartElement();
							while (true)
							{
								ButtonTemplate buttonTemplate = null;
								if (m_reader.IsStartElement(XMLClassNames.ButtonTemplate))
								{
									buttonTemplate = ReadButtonTemplate();
								}
								else if (m_reader.IsStartElement())
								{
									m_reader.Skip();
								}
								else
								{
									break;
								}

								if(buttonTemplate != null)
								{
									taggingPanel.AddButtonTemplate(buttonTemplate);
								}
							}
							m_reader.ReadEndElement(); // End of ButtonTemplates
						}
						else if (m_reader.IsStartElement(XMLClassNames.TaggingTools) && nbToolLists < 2)
						{
							// Only the first two TaggingTools lists reach this branch; a third or
							// later list fails the count test and is skipped by the generic branch
							// below.
							m_reader.ReadStartElement();

							while (true)
							{
								if (m_reader.IsStartElement(XMLClassNames.TaggingButton))
								{
									bool isPermanentButton = false;
									TaggingButton taggingButton = ReadTaggingButton(out isPermanentButton);
									if (taggingButton != null)
									{
										// The button is added before it is marked permanent, so
										// SetPermanentButton receives a tool already held in list
										// nbToolLists.
										taggingPanel.AddTool(nbToolLists, taggingButton);
										if (isPermanentButton)
											taggingPanel.SetPermanentButton(taggingButton, true);
									}
								}
								else if (m_reader.IsStartElement())
								{
									m_reader.Skip();
								}
								else
								{
									break;
								}
							}
							m_reader.ReadEndElement(); // End of TaggingTools
							// Incremented after the list's end tag, so a list with no buttons
							// still uses up one of the two list slots.
							++nbToolLists;
						}
						else if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement(); // End of TaggingPanel
				}
			}
			catch (Exception e)
			{
				throw;
			}

			// The conversion runs after the whole element has been read, so it sees every lexicon,
			// schema and tool loaded above.
			if (version == 1)
				(taggingPanel as TaggingPanel).ConvertFromV1ToV2();
		}

		/// <summary>
		/// Reads a Schema element: its Name and Id attributes, then its column definitions in
		/// document order. An absent or malformed Id leaves Guid.Empty in the schema's SchemaRef.
		/// </summary>
		Schema ReadSchema()
		{
			try
			{
				string name = "";
				Guid id = Guid.Empty;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Name)
							name = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.Id)
							Guid.TryParse(m_reader.Value, out id);
					}
					m_reader.MoveToElement();
				}

				// The schema is built before the start tag is consumed so that each column can be
				// added to it as soon as it is read.
				Schema schema = new Schema() { Name = name, SchemaRef = new SchemaRef() { Id = id } };
				m_reader.ReadStartElement(XMLClassNames.Schema);

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.Schema_Columns))
					{
						m_reader.ReadStartElement();
						while (true)
						{
							if (m_reader.IsStartElement(XMLClassNames.SchemaColumnDefinition))
							{
								schema.AddColumnDefinition(ReadSchemaColumnDefinition());
							}
							else if (m_reader.IsStartElement())
							{
								m_reader.Skip();
							}
							else
							{
								break;
							}
						}
						m_reader.ReadEndElement(); // End of Columns
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Schema
				return schema;
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads one column definition. With no attributes, the column is optional, projected and a
		/// default column, and its Name is null. The type comes from the Type wrapper's child,
		/// KeywordColumnType or SchemaColumnType; without a Type wrapper the constructor receives a
		/// null type, and a later wrapper replaces an earlier one.
		/// </summary>
		SchemaColumnDefinition ReadSchemaColumnDefinition()
		{
			try
			{
				string name = null;
				bool mandatory = false;
				bool defaultColumn = true;
				bool projected = true;
				ColumnType type = null;

				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Name)
							name = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.IsMandatory)
							bool.TryParse(m_reader.Value, out mandatory);
						else if (m_reader.Name == XMLAttributeNames.IsDefault)
							bool.TryParse(m_reader.Value, out defaultColumn);
						else if (m_reader.Name == XMLAttributeNames.IsProjected)
							bool.TryParse(m_reader.Value, out projected);
					}
					m_reader.MoveToElement();
				}

				m_reader.ReadStartElement();

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.SchemaColumnDefinition_Type))
					{
						m_reader.ReadStartElement();

						if (m_reader.IsStartElement(XMLClassNames.KeywordColumnType))
						{
							type = ReadKeywordColumnType();
						}
						else if (m_reader.IsStartElement(XMLClassNames.SchemaColumnType))
						{
							type = ReadSchemaColumnType();
						}

						m_reader.ReadEndElement(); // End of type
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of SchemaColumnDefinition
				return new SchemaColumnDefinition(name, type, mandatory, projected, defaultColumn);
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Any content is skipped, and the result is always a new KeywordColumnType. The
		/// self-closing case needs its own branch because ReadStartElement consumes a self-closing
		/// tag whole, and the ReadEndElement below would then find no end tag to read.
		/// </summary>
		ColumnType ReadKeywordColumnType()
		{
			try
			{
				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
					return new KeywordColumnType();
				}

				m_reader.ReadStartElement();
				while (true)
				{
					if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Column type keyword
				return new KeywordColumnType();
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Returns a SchemaColumnType for the last SchemaRef child, or for SchemaRef.KeywordSchema
		/// when there is no such child or the element is self-closing.
		/// </summary>
		ColumnType ReadSchemaColumnType()
		{
			try
			{
				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
					return new SchemaColumnType(SchemaRef.KeywordSchema);
				}

				m_reader.ReadStartElement();
				SchemaRef schemaRef = SchemaRef.KeywordSchema;

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.SchemaRef))
					{
						schemaRef = ReadSchemaRef();
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Column type schema
				return new SchemaColumnType(schemaRef);
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads a Lexicon element. Entries are collected into a list first because the Lexicon
		/// constructor needs the schema reference, and the SchemaRef child may come after the
		/// entries. ReadOnly stays false if it is absent or is not a valid boolean.
		/// </summary>
		Lexicon ReadLexicon()
		{
			try
			{
				bool readOnly = false;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.IsReadOnly)
							bool.TryParse(m_reader.Value, out readOnly);
					}
					m_reader.MoveToElement();
				}
				
				m_reader.ReadStartElement(XMLClassNames.Lexicon);
				SchemaRef schemaRef = SchemaRef.KeywordSchema;
				List<LexiconEntry> entries = new List<LexiconEntry>();

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.SchemaRef))
					{
						schemaRef = ReadSchemaRef();
					}
					else if (m_reader.IsStartElement(XMLClassNames.Lexicon_Entries))
					{
						m_reader.ReadStartElement();
						while (true)
						{
							if (m_reader.IsStartElement(XMLClassNames.LexiconEntry))
							{
								entries.Add(ReadLexiconEntry());
							}
							else if (m_reader.IsStartElement())
							{
								m_reader.Skip();
							}
							else
							{
								break;
							}
						}
						m_reader.ReadEndElement(); // End of lexicon entries
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of lexicon

				Lexicon lexicon = null;
				// A null schema reference yields a null lexicon, which Read does not add, and the
				// entries read for it are discarded.
				if (schemaRef != null)
				{
					lexicon = new Lexicon(schemaRef, readOnly);
					foreach (LexiconEntry entry in entries)
					{
						lexicon.AddLexiconEntry(entry);
					}
				}

				return lexicon;
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads a Field element: Label and Category attributes, then an optional SchemaRef,
		/// LexiconEntry and constraints. The field starts with SchemaRef.KeywordSchema, so a
		/// self-closing Field returns with only its attributes set.
		/// </summary>
		Field ReadField()
		{
			try
			{
				string label = null;
				string category = null;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Label)
							label = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.Category)
							category = m_reader.Value;
					}
					m_reader.MoveToElement();
				}
				Field field = new Field() { Label = label, Category = category, SchemaRef = SchemaRef.KeywordSchema };

				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
					return field;
				}

				m_reader.ReadStartElement(XMLClassNames.Field);

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.SchemaRef))
					{
						field.SchemaRef = ReadSchemaRef();
					}
					else if (m_reader.IsStartElement(XMLClassNames.LexiconEntry))
					{
						field.LexiconEntry = ReadLexiconEntry();
					}
					else if (m_reader.IsStartElement(XMLClassNames.FieldConstraints))
					{
						// The field itself is passed as the ITaggingTool that receives each
						// constraint read.
						ReadConstraints(field);
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Field
				return field;
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads a ButtonTemplate's attributes into a new template, then replaces its SchemaRef
		/// with the last SchemaRef child, if any. An unknown Behavior text makes Enum.TryParse
		/// store the enum's default value, which need not be CreateEvent. Preroll and Duration
		/// become 0 when malformed.
		/// </summary>
		public ButtonTemplate ReadButtonTemplate()
		{
			try
			{
				string category = null;
				ButtonTemplateBehavior behavior = ButtonTemplateBehavior.CreateEvent;
				long duration = 0;
				long preroll = 0;
				string colorTag = "Color1";
				bool applyColorToEvent = false;
				bool exclusiveKeyword = true;

				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Category)
							category = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.Behavior)
						{
							Enum.TryParse<ButtonTemplateBehavior>(m_reader.Value, out behavior);
						}
						else if (m_reader.Name == XMLAttributeNames.Preroll)
							long.TryParse(m_reader.Value, out preroll);
						else if (m_reader.Name == XMLAttributeNames.Duration)
							long.TryParse(m_reader.Value, out duration);
						else if (m_reader.Name == XMLAttributeNames.Color)
						{
							colorTag = m_reader.Value;
						}
						else if (m_reader.Name == XMLAttributeNames.IsApplyColorToEvent)
						{
							bool.TryParse(m_reader.Value, out applyColorToEvent);
						}
						else if (m_reader.Name == XMLAttributeNames.IsExclusiveKeyword)
						{
							bool.TryParse(m_reader.Value, out exclusiveKeyword);
						}
					}

					m_reader.MoveToElement();
				}

				ButtonTemplate buttonTemplate = new ButtonTemplate() { Category = category, Behavior = behavior, DurationInTicks = duration,
					PrerollInTicks = preroll, ColorTag = colorTag, IsApplyColorToEvent = applyColorToEvent, IsExclusiveKeyword = exclusiveKeyword,
					SchemaRef = SchemaRef.KeywordSchema };

				m_reader.ReadStartElement(XMLClassNames.ButtonTemplate);

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.SchemaRef))
					{
						buttonTemplate.SchemaRef = ReadSchemaRef();
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}

				m_reader.ReadEndElement(); // End of Button Template

				return buttonTemplate;
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Builds a SchemaRef from the Id attribute alone and skips any child content; a missing or
		/// malformed Id gives Guid.Empty. Self-closing elements are handled separately, because
		/// ReadStartElement would consume them whole and leave no end tag for ReadEndElement.
		/// </summary>
		public SchemaRef ReadSchemaRef()
		{
			try
			{
				SchemaRef result = new SchemaRef();
				Guid id = Guid.Empty;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Id)
							Guid.TryParse(m_reader.Value, out id);
					}
					m_reader.MoveToElement();
				}
				result.Id = id;

				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
					return result;
				}

				m_reader.ReadStartElement();
				while (true)
				{
					if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Schema ref

				return result;
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Expects the reader on a constraints wrapper and sends each known child to its reader,
		/// which adds the constraint to taggingTool; unknown children are skipped, and constraints
		/// are added in document order.
		/// </summary>
		public void ReadConstraints(ITaggingTool taggingTool)
		{
			try
			{
				m_reader.ReadStartElement(); // start of constraints
				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.MatchingConstraint))
					{
						ReadMatchingConstraint(taggingTool);
					}
					else if (m_reader.IsStartElement(XMLClassNames.DocumentKeywordConstraint))
					{
						ReadDocumentKeywordConstraint(taggingTool);
					}
					else if (m_reader.IsStartElement(XMLClassNames.DocumentKeywordSchemaRefConstraint))
					{
						ReadDocumentKeywordSchemaRefConstraint(taggingTool);
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of constraints
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Adds a MatchingConstraint only when Key is non-empty and a Constraint.Value child was
		/// present. A self-closing Constraint.Value gives an empty LexiconEntry; otherwise the
		/// entry inside it is read, and the last value wins if there are several. For example,
		/// Key="k" with an empty Constraint.Value adds a constraint on k with an empty entry.
		/// </summary>
		public void ReadMatchingConstraint(ITaggingTool taggingTool)
		{
			try
			{
				string key = null;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.ConstraintKey)
							key = m_reader.Value;
					}
					m_reader.MoveToElement();
				}

				LexiconEntry lexiconEntry = null;

				m_reader.ReadStartElement();
				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.Constraint_Value) && m_reader.IsEmptyElement)
					{
						m_reader.Skip();
						lexiconEntry = new LexiconEntry();
					}
					else if (m_reader.IsStartElement(XMLClassNames.Constraint_Value))
					{
						m_reader.ReadStartElement();
						// If the value's first child is not a LexiconEntry, ReadLexiconEntry
						// returns an empty entry without moving the reader.
						lexiconEntry = ReadLexiconEntry();
						m_reader.ReadEndElement(); // End of constraints value
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of matching constraint

				if (lexiconEntry != null && !string.IsNullOrEmpty(key))
				{
					taggingTool.AddConstraint(new MatchingConstraint(key, lexiconEntry));
				}
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Adds a DocumentKeywordConstraint from the Key and Value attributes whenever Key is
		/// non-empty. Value may be absent and is then passed as null. Child content is skipped.
		/// </summary>
		public void ReadDocumentKeywordConstraint(ITaggingTool taggingTool)
		{
			try
			{
				string key = null;
				string value = null;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.ConstraintKey)
							key = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.Value)
							value = m_reader.Value;
					}
					m_reader.MoveToElement();
				}

				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
				}
				else
				{
					m_reader.ReadStartElement();
					while (true)
					{
						if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement(); // End of Document keyword constraint
				}

				if (!string.IsNullOrEmpty(key))
				{
					taggingTool.AddConstraint(new DocumentKeywordConstraint(key, value));
				}
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Keeps the Id attribute as raw text and adds a DocumentKeywordSchemaRefConstraint only
		/// when SchemaRef.TryParse accepts that text; child content is skipped.
		/// </summary>
		public void ReadDocumentKeywordSchemaRefConstraint(ITaggingTool taggingTool)
		{
			try
			{
				string value = null;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Id)
							value = m_reader.Value;
					}
					m_reader.MoveToElement();
				}

				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
				}
				else
				{
					m_reader.ReadStartElement();
					while (true)
					{
						if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement(); // End of Document keyword schema ref constraint
				}

				SchemaRef schemaRef;
				if (SchemaRef.TryParse(value, out schemaRef))
				{
					taggingTool.AddConstraint(new DocumentKeywordSchemaRefConstraint(schemaRef));
				}
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads a LexiconEntry element into a new entry, adding each LexiconValue child through
		/// ReadLexiconValue. If the reader is not on a LexiconEntry start tag, it returns an empty
		/// entry and leaves the reader where it was. It recurses with ReadLexiconValue, so entries
		/// nested inside values are read to whatever depth the document has.
		/// </summary>
		public LexiconEntry ReadLexiconEntry()
		{
			try
			{
				LexiconEntry lexiconEntry = new LexiconEntry();
				if (!m_reader.IsStartElement(XMLClassNames.LexiconEntry))
					return lexiconEntry;

				m_reader.ReadStartElement();

				while (true)
				{
					if (m_reader.IsStartElement(XMLClassNames.LexiconValue))
					{
						ReadLexiconValue(lexiconEntry);
					}
					else if (m_reader.IsStartElement())
					{
						m_reader.Skip();
					}
					else
					{
						break;
					}
				}
				m_reader.ReadEndElement(); // End of Lexicon entry

				return lexiconEntry;
			}
			catch (Exception e)
			{
				throw;
			}
		}


		/// <summary>
		/// Reads one named value and adds it to lexiconEntry. A Value attribute gives a text value;
		/// a LexiconValue.Value child gives a value holding a nested entry, and because it is read
		/// after the attributes it replaces the text value. The value is added only when Name is
		/// non-empty and a value was found: Name="a" Value="x" adds "a", while a value without Name
		/// is dropped.
		/// </summary>
		public void ReadLexiconValue(LexiconEntry lexiconEntry)
		{
			try
			{
				string name = null;
				LexiconValue lexiconValue = null;
				if (m_reader.HasAttributes)
				{
					while (m_reader.MoveToNextAttribute())
					{
						if (m_reader.Name == XMLAttributeNames.Name)
							name = m_reader.Value;
						else if (m_reader.Name == XMLAttributeNames.Value)
							lexiconValue = new LexiconValue(m_reader.Value);
					}
					m_reader.MoveToElement();
				}

				if (m_reader.IsEmptyElement)
				{
					m_reader.Skip();
				}
				else
				{
					m_reader.ReadStartElement();
					while (true)
					{
						if (m_reader.IsStartElement(XMLClassNames.LexiconValue_Value))
						{
							m_reader.ReadStartElement();
							lexiconValue = new LexiconValue(ReadLexiconEntry());
							m_reader.ReadEndElement(); // End of Lexicon value value
						}
						else if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement(); // End of Lexicon value
				}
				if (!String.IsNullOrEmpty(name) && lexiconValue != null)
				{
					lexiconEntry.AddValue(name, lexiconValue);
				}
			}
			catch (Exception e)
			{
				throw;
			}
		}

		/// <summary>
		/// Reads one TaggingButton: its attributes go into a new button, then child elements set
		/// its SchemaRef, lexicon entry, dynamic lexicon entry and constraints, with the last of
		/// each kind winning. isPermanentButton reports the PermanentButton attribute and is false
		/// when that attribute is absent or malformed; the caller applies it after adding the
		/// button.
		/// </summary>
		public TaggingButton ReadTaggingButton(out bool isPermanentButton)
		{
			isPermanentButton = false;
			string label = null;
			string category = null;
			ButtonTemplateBehavior behavior = ButtonTemplateBehavior.CreateEvent;
			long duration = 0;
			long preroll = 0;
			double left = 0;
			double top = 0;
			// Width and Height are 1 when absent, but a present and malformed value becomes 0
			// because TryParse writes 0 on failure.
			int width = 1;
			int height = 1;
			string colorTag = "Color1";
			bool applyColorToEvent = false;
			bool exclusiveKeyword = true;
			if (m_reader.HasAttributes)
			{
				while (m_reader.MoveToNextAttribute())
				{
					// Left and Top are parsed with the invariant culture, so "1.5" reads as 1.5
					// under any locale; Width, Height, Preroll and Duration use the current
					// culture.
					if (m_reader.Name == XMLAttributeNames.Left)
						double.TryParse(m_reader.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out left);
					else if (m_reader.Name == XMLAttributeNames.Top)
						double.TryParse(m_reader.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out top);
					else if (m_reader.Name == XMLAttributeNames.Width)
						int.TryParse(m_reader.Value, out width);
					else if (m_reader.Name == XMLAttributeNames.Height)
						int.TryParse(m_reader.Value, out height);
					else if (m_reader.Name == XMLAttributeNames.Label)
						label = m_reader.Value;
					else if (m_reader.Name == XMLAttributeNames.Category)
						category = m_reader.Value;
					else if (m_reader.Name == XMLAttributeNames.Behavior)
					{
						Enum.TryParse<ButtonTemplateBehavior>(m_reader.Value, out behavior);
					}
					else if (m_reader.Name == XMLAttributeNames.Preroll)
						long.TryParse(m_reader.Value, out preroll);
					else if (m_reader.Name == XMLAttributeNames.Duration)
						long.TryParse(m_reader.Value, out duration);
					else if (m_reader.Name == XMLAttributeNames.Color)
					{
						colorTag = m_reader.Value;
					}
					else if (m_reader.Name == XMLAttributeNames.IsApplyColorToEvent)
					{
						bool.TryParse(m_reader.Value, out applyColorToEvent);
					}
					else if (m_reader.Name == XMLAttributeNames.IsExclusiveKeyword)
					{
						bool.TryParse(m_reader.Value, out exclusiveKeyword);
					}
					else if (m_reader.Name == XMLAttributeNames.TaggingButton_PermanentButton)
					{
						bool.TryParse(m_reader.Value, out isPermanentButton);
					}
				}
				m_reader.MoveToElement();
			}

			TaggingButton taggingButton = new TaggingButton() { Label = label, Category = category, Behavior = behavior, DurationInTicks = duration,
				PrerollInTicks = preroll, Left = left, Top = top, Width = width, Height = height, ColorTag = colorTag, IsExclusiveKeyword = exclusiveKeyword,
				IsApplyColorToEvent = applyColorToEvent, SchemaRef = SchemaRef.KeywordSchema };

			m_reader.ReadStartElement(XMLClassNames.TaggingButton);

			while (true)
			{
				if (m_reader.IsStartElement(XMLClassNames.SchemaRef))
				{
					taggingButton.SchemaRef = ReadSchemaRef();
				}
				else if (m_reader.IsStartElement(XMLClassNames.TaggingButton_LexiconEntry))
				{
					// The wrapper may hold other elements besides the LexiconEntry; these are
					// skipped, and the last LexiconEntry read becomes the button's entry.
					m_reader.ReadStartElement(); // Start of Lexicon entry reference
					while (true)
					{
						if (m_reader.IsStartElement(XMLClassNames.LexiconEntry))
						{
							taggingButton.LexiconEntry = ReadLexiconEntry();
						}
						else if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement();
				}
				else if (m_reader.IsStartElement(XMLClassNames.TaggingButton_DynamicLexiconEntry))
				{
					m_reader.ReadStartElement(); // Start of dynamic Lexicon entry reference
					while (true)
					{
						if (m_reader.IsStartElement(XMLClassNames.LexiconEntry))
						{
							taggingButton.DynamicLexiconEntry = ReadLexiconEntry();
						}
						else if (m_reader.IsStartElement())
						{
							m_reader.Skip();
						}
						else
						{
							break;
						}
					}
					m_reader.ReadEndElement();
				}
				else if (m_reader.IsStartElement(XMLClassNames.TaggingButton_Constraints))
				{
					ReadConstraints(taggingButton);
				}
				else if (m_reader.IsStartElement())
				{
					m_reader.Skip();
				}
				else
				{
					break;
				}
			}

			m_reader.ReadEndElement(); // End of tagging button

			return taggingButton;
		}

		/// <summary>
		/// These helpers wrap XmlReader's ReadElementContentAs methods: each one reads the current
		/// element's text and leaves the reader after its end tag.
		/// </summary>
		public string ReadString()
		{
			return m_reader.ReadElementContentAsString();
		}

		public int ReadInt()
		{
			return m_reader.ReadElementContentAsInt();
		}

		public long ReadLong()
		{
			return m_reader.ReadElementContentAsLong();
		}

		public double ReadDouble()
		{
			return m_reader.ReadElementContentAsDouble();
		}

		public float ReadFloat()
		{
			return m_reader.ReadElementContentAsFloat();
		}

		/// <summary>
		/// Malformed text gives Guid.Empty instead of an exception.
		/// </summary>
		public Guid ReadGuid()
		{
			string guidString = m_reader.ReadElementContentAsString();
			Guid result = Guid.Empty;
			if (Guid.TryParse(guidString, out result))
				return result;
			return Guid.Empty;
		}

		/// <summary>
		/// Accepts "1", or "true" in any letter case, as true; any other text, including "0" and
		/// "yes", gives false.
		/// </summary>
		public bool ReadBoolean()
		{
			string boolString = m_reader.ReadElementContentAsString();
			if (boolString == "1" || boolString.ToLower() == "true")
				return true;

			return false;
		}

		/// <summary>
		/// Unknown text leaves the enum's default value, since Enum.TryParse writes the default on
		/// failure.
		/// </summary>
		public ButtonTemplateBehavior ReadBehavior()
		{
			ButtonTemplateBehavior result;
			Enum.TryParse<ButtonTemplateBehavior>(m_reader.ReadElementContentAsString(), out result);
			return result;
		}
	}
}
