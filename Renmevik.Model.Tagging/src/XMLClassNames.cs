/*
 * Holds the string constants that name the elements, attributes and namespace of the tagging panel
 * XML format, so the reader compares names against one shared set instead of literals.
 * XMLClassNames lists element names, XMLNamespaces the one namespace a root TaggingPanel element
 * may carry, and XMLAttributeNames the attribute names. Names with a dot, such as
 * "GameSheet.Fields", are wrapper elements whose children are the items of one property. The
 * reader enters such a wrapper and loops over its children until the wrapper's end tag.
 */
using System;

namespace Renmevik.Model.Tagging
{
	public class XMLClassNames
	{
		// General tagging panel
		public const string TaggingPanel = "TaggingPanel";

		// Tool lists
		public const string TaggingTools = "TaggingTools";

		// Taggingtool
		public const string TaggingButton = "TaggingButton"; // Common

		// Button Templates
		public const string ButtonTemplates = "ButtonTemplates";
		public const string ButtonTemplate = "ButtonTemplate";
		public const string SchemaRef = "SchemaRef";
		public const string GameSheet = "GameSheet";
		public const string GameSheet_Fields = "GameSheet.Fields";
		public const string Field = "Field";
		public const string LexiconEntry = "LexiconEntry";
		public const string LexiconValue = "LexiconValue";
		public const string LexiconValue_Value = "LexiconValue.Value";

		// Pools of schemas and lexicon
		public const string TaggingPanel_Lexicons = "TaggingPanel.Lexicons";
		public const string Lexicon = "Lexicon";
		public const string Lexicon_Entries = "Lexicon.Entries";

		public const string TaggingPanel_Schemas = "TaggingPanel.Schemas";
		public const string Schema = "Schema";
		public const string Schema_Columns = "Schema.Columns";
		public const string SchemaColumnDefinition = "SchemaColumnDefinition";
		public const string SchemaColumnDefinition_Type = "SchemaColumnDefinition.Type";

		public const string KeywordColumnType = "KeywordColumnType";
		public const string SchemaColumnType = "SchemaColumnType";

		// Color Palette
		public const string ColorPalette = "Colors";
		/// <summary>
		/// The element names differ from the constant names here: the palette element is "Colors"
		/// and each of its entries is "ColorEntry".
		/// </summary>
		public const string ColorPaletteEntry = "ColorEntry";

		// Constraints
		public const string FieldConstraints = "Field.Constraints"; // defines the Field.Constraints type

		/// <summary>
		/// These wrappers hold a LexiconEntry child; if a wrapper holds several, the last one read
		/// replaces any earlier one on the button.
		/// </summary>
		public const string TaggingButton_LexiconEntry = "TaggingButton.LexiconEntry";
		public const string TaggingButton_DynamicLexiconEntry = "TaggingButton.DynamicLexiconEntry";
		public const string TaggingButton_Constraints = "TaggingButton.Constraints"; // defines the TaggingButton.Constraints type
		/// <summary>
		/// The constant name and the element name differ: a matching constraint is written as a
		/// "Constraint" element with a Key attribute and a "Constraint.Value" child.
		/// </summary>
		public const string MatchingConstraint = "Constraint";
		public const string Constraint_Value = "Constraint.Value";
		public const string DocumentKeywordConstraint = "DocumentKeywordConstraint";
		public const string DocumentKeywordSchemaRefConstraint = "DocumentKeywordSchemaRefConstraint";
	}

	public class XMLNamespaces
	{
		/// <summary>
		/// A root TaggingPanel with no namespace is also accepted; one with any other namespace
		/// makes Read return without reading the panel.
		/// </summary>
		public const string TaggingPanelNamespace = "http://www.renmevik.com/2014/TaggingPanel";
	}

	public class XMLAttributeNames
	{
		// Common
		public const string Version = "Version";
		public const string Name = "Name";
		public const string Value = "Value";
		public const string Protected = "Protected";
		/// <summary>
		/// Parsed as a Guid on Schema and SchemaRef elements, but passed as raw text to
		/// SchemaRef.TryParse on DocumentKeywordSchemaRefConstraint elements.
		/// </summary>
		public const string Id = "Id";
		public const string SceneDefaultName = "SceneDefaultName";

		public const string IsMandatory = "IsMandatory";
		public const string IsProjected = "IsProjected";
		public const string IsDefault = "IsDefault";

		public const string PanelHeight = "PanelHeight";
		public const string PanelWidth = "PanelWidth";
		public const string ShowSecondPanel = "ShowSecondPanel";
		public const string PanelLocked = "PanelLocked";

		// TaggingButton
		public const string Left = "Left";
		public const string Top = "Top";
		public const string Height = "Height";
		public const string Width = "Width";
		public const string Preroll = "Preroll";
		public const string Duration = "Duration";
		public const string Behavior = "Behavior";
		public const string Label = "Label";
		public const string Category = "Category";
		public const string Color = "Color";
		public const string IsApplyColorToEvent = "IsApplyColorToEvent";
		public const string IsExclusiveKeyword = "IsExclusiveKeyword";

		// Constraints
		public const string ConstraintKey = "Key";

		// Lexicon
		public const string IsReadOnly = "ReadOnly";

		/// <summary>
		/// Read from TaggingButton elements only; when true, Read marks the button as permanent
		/// after adding it to its tool list.
		/// </summary>
		public const string TaggingButton_PermanentButton = "PermanentButton";
	}
}
