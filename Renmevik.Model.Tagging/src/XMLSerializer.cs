/*
 * Writes a tagging panel as XML through an XmlWriter that the caller supplies. The public Write
 * emits the root element and its panel attributes, then schemas, lexicons, the game sheet, button
 * templates and one tool group per panel index. Private Write overloads descend into the nested
 * model, and each one opens and closes its own element on the shared writer. The serializer never
 * flushes or closes the writer, and an unsupported column or constraint type throws partway
 * through, leaving the output unfinished.
 */
using System.Globalization;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Renmevik.Model.Tagging
{
    public class XMLSerializer
    {
        /// <summary>
        /// The writer is stored as given and used by every overload; the caller keeps control of
        /// its lifetime.
        /// </summary>
        public XMLSerializer(XmlWriter writer)
        {
            m_writer = writer;
        }

        /// <summary>
        /// Emits one complete TaggingPanel element. Its children come in a fixed order: schemas,
        /// lexicons, game sheet, button templates, then tool groups.
        /// </summary>
        public void Write(ITaggingPanel taggingPanel)
        {
            // Write base elements
            m_writer.WriteStartElement("TaggingPanel", "http://www.renmevik.com/2014/TaggingPanel");

            // The Boolean attributes come from bool.ToString, so they read "True" or "False".
            m_writer.WriteAttributeString("Version", 2.ToString());
            m_writer.WriteAttributeString("PanelWidth", taggingPanel.PanelWidth.ToString());
            m_writer.WriteAttributeString("PanelHeight", taggingPanel.PanelHeight.ToString());
            m_writer.WriteAttributeString("ShowSecondPanel", taggingPanel.ShowSecondPanel.ToString());
            m_writer.WriteAttributeString("PanelLocked", taggingPanel.Locked.ToString());
            m_writer.WriteAttributeString("Protected", taggingPanel.Protected.ToString());

            // Schemas and Lexicons are read through a cast to the concrete TaggingPanel, so any
            // other ITaggingPanel implementation throws InvalidCastException here.
            Write(((TaggingPanel)taggingPanel).Schemas);
            Write(((TaggingPanel)taggingPanel).Lexicons);
            Write(taggingPanel.GameSheet);

            {
                m_writer.WriteStartElement("ButtonTemplates");

                // Only ButtonTemplate instances are written and other IButtonTemplate types are
                // skipped. The ButtonTemplates element is always emitted, even when it ends up
                // empty.
                foreach (var buttonTemplate in taggingPanel.ButtonTemplates)
                {
                    if (buttonTemplate is ButtonTemplate)
                    {
                        Write((ButtonTemplate)buttonTemplate);
                    }
                }

                m_writer.WriteFullEndElement();
            }

            {
                // Group tools
                int nbGroups = taggingPanel.PanelCount;
                // One TaggingTools element per panel index, so a group's position in the document
                // is its index. A group with no buttons still gets an empty element, which keeps
                // the later groups at their own indices; for example, with PanelCount 2 and only
                // panel 1 filled, the first TaggingTools element is empty and the second holds the
                // buttons.
                for (int groupIndex = 0; groupIndex < nbGroups; groupIndex++)
                {
                    m_writer.WriteStartElement("TaggingTools");

                    foreach (var tool in taggingPanel.GetPanel(groupIndex))
                    {
                        // Only TaggingButton tools are saved. A button counts as permanent when
                        // IndexOf finds it in PermanentButtons, meaning a result above -1.
                        if (tool is TaggingButton)
                        {
                            Write((TaggingButton)tool, taggingPanel.PermanentButtons.IndexOf((TaggingButton)tool) > -1);
                        }
                    }

                    m_writer.WriteFullEndElement();
                }

            }

            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the SceneDefaultName attribute and a GameSheet.Fields wrapper that holds one
        /// Field element per field, in list order.
        /// </summary>
        private void Write(GameSheet gameSheet)
        {
            m_writer.WriteStartElement("GameSheet");
            {
                m_writer.WriteAttributeString("SceneDefaultName", gameSheet.SceneDefaultName);
                m_writer.WriteStartElement("GameSheet.Fields");
                foreach (var field in gameSheet.Fields)
                {
                    Write(field);
                }
                m_writer.WriteFullEndElement();
            }
            m_writer.WriteFullEndElement();
        }

        /// <summary>
        /// The whole TaggingPanel.Lexicons element is left out when the list is null or empty,
        /// unlike ButtonTemplates, which is always present.
        /// </summary>
        private void Write(IList<Lexicon> lexicons)
        {
            if ((lexicons != null) && (lexicons.Count > 0))
            {
                m_writer.WriteStartElement("TaggingPanel.Lexicons");
                foreach (var lexicon in lexicons)
                {
                    Write(lexicon);
                }
                m_writer.WriteFullEndElement();
            }
        }

        /// <summary>
        /// Left out entirely when the list is null or empty, the same as lexicons.
        /// </summary>
        private void Write(IList<Schema> schemas)
        {
            if ((schemas != null) && (schemas.Count > 0))
            {
                m_writer.WriteStartElement("TaggingPanel.Schemas");
                foreach (var schema in schemas)
                {
                    Write(schema);
                }
                m_writer.WriteFullEndElement();
            }
        }

        /// <summary>
        /// The ReadOnly flag comes first, then a SchemaRef child only when the lexicon's reference
        /// is set, then the entries inside a Lexicon.Entries wrapper.
        /// </summary>
        private void Write(Lexicon lexicon)
        {
            m_writer.WriteStartElement("Lexicon");
            {
                m_writer.WriteAttributeString("ReadOnly", lexicon.IsReadOnly.ToString());

                Write(lexicon.SchemaRef);
                m_writer.WriteStartElement("Lexicon.Entries");
                foreach (var lexiconEntry in lexicon.Entries)
                {
                    Write(lexiconEntry);
                }
                m_writer.WriteFullEndElement();
            }
            m_writer.WriteFullEndElement();
        }

        private void Write(Schema schema)
        {
            m_writer.WriteStartElement("Schema");
            {
                m_writer.WriteAttributeString("Name", schema.Name);
                // The Guid's ToString gives the default hyphenated form, the same form
                // Write(SchemaRef) uses, so schema ids and references written elsewhere can be
                // compared as text.
                m_writer.WriteAttributeString("Id", schema.SchemaRef.Id.ToString());

                m_writer.WriteStartElement("Schema.Columns");
                foreach (var column in schema.Columns)
                {
                    Write(column);
                }
                m_writer.WriteFullEndElement();
            }
            m_writer.WriteFullEndElement();
        }

        private void Write(SchemaColumnDefinition column)
        {
            m_writer.WriteStartElement("SchemaColumnDefinition");
            {
                m_writer.WriteAttributeString("Name", column.Name);
                m_writer.WriteAttributeString("IsMandatory", column.IsMandatory.ToString());
                m_writer.WriteAttributeString("IsProjected", column.IsProjected.ToString());
                m_writer.WriteAttributeString("IsDefault", column.IsDefault.ToString());
                m_writer.WriteStartElement("SchemaColumnDefinition.Type");
                // Only keyword and schema column types are supported. Any other type throws,
                // aborting the whole panel write after part of the XML has already been emitted.
                if (column.ColumnType is KeywordColumnType)
                {
                    Write(column.ColumnType as KeywordColumnType);
                }
                else if (column.ColumnType is SchemaColumnType)
                {
                    Write(column.ColumnType as SchemaColumnType);
                }
                else
                {
                    throw new InvalidProgramException("Did you miss something here.");
                }
                m_writer.WriteFullEndElement();
            }
            m_writer.WriteFullEndElement();
        }

        /// <summary>
        /// Has no content, so WriteEndElement closes it in the short self-closing form, whereas
        /// WriteFullEndElement elsewhere always writes a separate end tag.
        /// </summary>
        private void Write(KeywordColumnType keywordColumnType)
        {
            m_writer.WriteStartElement("KeywordColumnType");
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Nests the referenced schema's SchemaRef. The element stays empty when that reference's
        /// Id is Guid.Empty.
        /// </summary>
        private void Write(SchemaColumnType schemaColumnType)
        {
            m_writer.WriteStartElement("SchemaColumnType");
            Write(schemaColumnType.SchemaRef);
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// Label is written only when it is non-empty, while Category is always written. The
        /// SchemaRef and LexiconEntry children may each produce nothing, and Field.Constraints
        /// appears only when there is at least one constraint.
        /// </summary>
        private void Write(Field field)
        {
            m_writer.WriteStartElement("Field");
            if (!String.IsNullOrEmpty(field.Label))
            {
                m_writer.WriteAttributeString("Label", field.Label);
            }
            m_writer.WriteAttributeString("Category", field.Category);
            Write(field.SchemaRef);
            Write(field.LexiconEntry);
            if ((field.Constraints != null) && (field.Constraints.Count > 0))
            {
                m_writer.WriteStartElement("Field.Constraints");
                Write(field.Constraints);
                m_writer.WriteEndElement();
            }
            m_writer.WriteEndElement();
        }

        /// <summary>
        /// No element at all is written when Id equals Guid.Empty, so callers can pass an unset
        /// reference without any check of their own.
        /// </summary>
        private void Write(SchemaRef schemaRef)
        {
            if (schemaRef.Id != Guid.Empty)
            {
                m_writer.WriteStartElement("SchemaRef");
                m_writer.WriteAttributeString("Id", schemaRef.Id.ToString());
                m_writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Uses the same attribute names as a TaggingButton, minus the layout attributes and the
        /// permanent flag.
        /// </summary>
        private void Write(ButtonTemplate buttonTemplate)
        {
            m_writer.WriteStartElement("ButtonTemplate");
            m_writer.WriteAttributeString("Behavior", buttonTemplate.Behavior.ToString());
            m_writer.WriteAttributeString("Category", buttonTemplate.Category);
            m_writer.WriteAttributeString("Preroll", buttonTemplate.PrerollInTicks.ToString());
            m_writer.WriteAttributeString("Duration", buttonTemplate.DurationInTicks.ToString());
            m_writer.WriteAttributeString("Color", buttonTemplate.ColorTag);
            m_writer.WriteAttributeString("IsApplyColorToEvent", buttonTemplate.IsApplyColorToEvent.ToString(g_formatProvider));
            m_writer.WriteAttributeString("IsExclusiveKeyword", buttonTemplate.IsExclusiveKeyword.ToString(g_formatProvider));
            Write(buttonTemplate.SchemaRef);
            m_writer.WriteFullEndElement();
        }

        /// <summary>
        /// Each constraint is written according to its concrete type. MatchingConstraint nests its
        /// lexicon entry inside Constraint.Value, while the two document constraints use attributes
        /// only. An unknown type throws midway through the list, after the earlier constraints have
        /// already been written.
        /// </summary>
        private void Write(IList<IConstraint> constraints)
        {
            if (constraints != null)
            {
                foreach (var constraint in constraints)
                {
                    if (constraint is MatchingConstraint)
                    {
                        MatchingConstraint matchingConstraint = constraint as MatchingConstraint;
                        m_writer.WriteStartElement("Constraint");
                        m_writer.WriteAttributeString("Key", matchingConstraint.ColumnName);
                        m_writer.WriteStartElement("Constraint.Value");
                        Write(matchingConstraint.LexiconEntry);
                        m_writer.WriteEndElement();
                        m_writer.WriteEndElement();
                    }
                    else if (constraint is DocumentKeywordConstraint)
                    {
                        DocumentKeywordConstraint documentConstraint = constraint as DocumentKeywordConstraint;
                        m_writer.WriteStartElement("DocumentKeywordConstraint");
                        m_writer.WriteAttributeString("Key", documentConstraint.ColumnName);
                        m_writer.WriteAttributeString("Value", documentConstraint.Category);
                        m_writer.WriteEndElement();
                    }
                    else if (constraint is DocumentKeywordSchemaRefConstraint)
                    {
                        DocumentKeywordSchemaRefConstraint documentConstraint = constraint as DocumentKeywordSchemaRefConstraint;
                        m_writer.WriteStartElement("DocumentKeywordSchemaRefConstraint");
                        m_writer.WriteAttributeString("Id", documentConstraint.SchemaRef.Id.ToString());
                        m_writer.WriteEndElement();
                    }
                    else
                    {
                        throw new NotImplementedException("Missing handler for concrete implementation");
                    }
                }
            }
        }

        /// <summary>
        /// Layout and timing values go through the invariant culture, so their decimal and group
        /// separators do not depend on the culture of the machine doing the writing. The
        /// PermanentButton attribute is written only when the button is permanent, so a missing
        /// attribute means false.
        /// </summary>
        private void Write(TaggingButton taggingButton, bool isPermanentButton)
        {
            m_writer.WriteStartElement("TaggingButton");

            if (!string.IsNullOrEmpty(taggingButton.Label))
            {
                m_writer.WriteAttributeString("Label", taggingButton.Label);
            }

            m_writer.WriteAttributeString("Behavior", taggingButton.Behavior.ToString());
            m_writer.WriteAttributeString("Category", taggingButton.Category);
            m_writer.WriteAttributeString("Preroll", taggingButton.PrerollInTicks.ToString(g_formatProvider));
            m_writer.WriteAttributeString("Duration", taggingButton.DurationInTicks.ToString(g_formatProvider));

            m_writer.WriteAttributeString("Left", taggingButton.Left.ToString(g_formatProvider));
            m_writer.WriteAttributeString("Top", taggingButton.Top.ToString(g_formatProvider));
            m_writer.WriteAttributeString("Height", taggingButton.Height.ToString(g_formatProvider));
            m_writer.WriteAttributeString("Width", taggingButton.Width.ToString(g_formatProvider));

            m_writer.WriteAttributeString("Color", taggingButton.ColorTag);

            m_writer.WriteAttributeString("IsApplyColorToEvent", taggingButton.IsApplyColorToEvent.ToString(g_formatProvider));
            m_writer.WriteAttributeString("IsExclusiveKeyword", taggingButton.IsExclusiveKeyword.ToString(g_formatProvider));

            if (isPermanentButton)
            {
                m_writer.WriteAttributeString("PermanentButton", isPermanentButton.ToString(g_formatProvider));
            }

            Write(taggingButton.SchemaRef);

            // Each entry wrapper is written only for a non-null, valid entry. Write(LexiconEntry)
            // can still add nothing inside it when Values is empty, which leaves the wrapper
            // empty.
            if ((taggingButton.LexiconEntry != null) && taggingButton.LexiconEntry.IsValid)
            {
                m_writer.WriteStartElement("TaggingButton.LexiconEntry");
                Write(taggingButton.LexiconEntry);
                m_writer.WriteEndElement();
            }

            if ((taggingButton.DynamicLexiconEntry != null) && taggingButton.DynamicLexiconEntry.IsValid)
            {
                m_writer.WriteStartElement("TaggingButton.DynamicLexiconEntry");
                Write(taggingButton.DynamicLexiconEntry);
                m_writer.WriteEndElement();
            }

            if ((taggingButton.Constraints != null) && (taggingButton.Constraints.Count > 0))
            {
                m_writer.WriteStartElement("TaggingButton.Constraints");
                Write(taggingButton.Constraints);
                m_writer.WriteEndElement();
            }

            m_writer.WriteFullEndElement();
        }

        /// <summary>
        /// Writes nothing for a null entry or one with no values. A string value becomes a Value
        /// attribute, while a nested LexiconEntry recurses inside LexiconValue.Value. For example,
        /// entries Team = "A" and Player = {Name = "B"} give a Team LexiconValue with Value="A" and
        /// a Player LexiconValue wrapping a nested LexiconEntry that holds Name="B". A value of any
        /// other type leaves a LexiconValue with only its Name.
        /// </summary>
        private void Write(LexiconEntry lexiconEntry)
        {
            if ((lexiconEntry != null) && (lexiconEntry.Values != null) && (lexiconEntry.Values.Count > 0))
            {
                m_writer.WriteStartElement("LexiconEntry");
                foreach (KeyValuePair<string, LexiconValue> keyValue in lexiconEntry.Values)
                {
                    m_writer.WriteStartElement("LexiconValue");
                    {
                        m_writer.WriteAttributeString("Name", keyValue.Key);
                        if (keyValue.Value.Value is string)
                        {
                            m_writer.WriteAttributeString("Value", keyValue.Value.Value as string);
                        }
                        else if (keyValue.Value.Value is LexiconEntry)
                        {
                            m_writer.WriteStartElement("LexiconValue.Value");
                            Write(keyValue.Value.Value as LexiconEntry);
                            m_writer.WriteFullEndElement();
                        }
                    }
                    m_writer.WriteEndElement();
                }
                m_writer.WriteEndElement();
            }
        }

        private void Write(string elementName, string s)
        {
            m_writer.WriteElementString(elementName, s);
        }

        private void Write(string elementName, int i)
        {
            m_writer.WriteElementString(elementName, i.ToString(g_formatProvider));
        }

        private void Write(string elementName, long i)
        {
            m_writer.WriteElementString(elementName, i.ToString(g_formatProvider));
        }

        private void Write(string elementName, float f)
        {
            m_writer.WriteElementString(elementName, f.ToString(g_formatProvider));
        }

        private void Write(string elementName, double d)
        {
            m_writer.WriteElementString(elementName, d.ToString(g_formatProvider));
        }

        private void Write(string elementName, bool b)
        {
            m_writer.WriteElementString(elementName, b ? "1" : "0");
        }

        private void Write(string elementName, Guid g)
        {
            m_writer.WriteElementString(elementName, g.ToString());
        }

        private void Write(string elementName, ButtonTemplateBehavior b)
        {
            m_writer.WriteElementString(elementName, b.ToString());
        }

        /// <summary>
        /// The writer shared by all overloads. Each overload closes every element it opens, which
        /// keeps the nesting balanced as they call one another.
        /// </summary>
        protected XmlWriter m_writer;

        /// <summary>
        /// The invariant culture used for number and Boolean formatting wherever a format provider
        /// is passed.
        /// </summary>
        protected static IFormatProvider g_formatProvider = CultureInfo.InvariantCulture;
    }
}
