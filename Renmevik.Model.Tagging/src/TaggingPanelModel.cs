/*
 * Defines the contracts of the tagging panel model. A panel holds lexicons and schemas, a game
 * sheet, button templates and indexed groups of tools, and it tracks which buttons are permanent.
 * Tools and button templates are tied to a schema through a SchemaRef, and constraints decide
 * which lexicon entries a tool accepts.
 */
using System.Collections.ObjectModel;

namespace Renmevik.Model.Tagging
{
    public enum ButtonTemplateBehavior { AppendKeyword, CreateEvent, PermanentKeyword }
    public interface IButtonTemplate
    {
        string Category { get; set; }
        SchemaRef SchemaRef { get; set; }
        ButtonTemplateBehavior Behavior { get; set; }
        string ColorTag { get; set; }
        long DurationInTicks { get; set; }
        long PrerollInTicks { get; set; }

        /// <summary>
        /// Produces a button from this template's settings for the given lexicon entry.
        /// </summary>
        TaggingButton CreateButton(LexiconEntry lexiconEntry);
    }

    public interface ITaggingTool
    {
        SchemaRef SchemaRef { get; }
        LexiconEntry LexiconEntry { get; set; }

        bool IsKeywordSchema { get; }

        // Constraints 
        void AddConstraint(IConstraint constraint);
        void RemoveConstraint(IConstraint constraint);
        void ClearConstraints();

        /// <summary>
        /// A read-only view, so callers change the constraints only through AddConstraint,
        /// RemoveConstraint and ClearConstraints.
        /// </summary>
        ReadOnlyCollection<IConstraint> Constraints { get; }
    }

    public interface ITaggingPanel
    {
        ITaggingPanel Clone();

        ReadOnlyCollection<Lexicon> Lexicons { get; }
        ReadOnlyCollection<Schema> Schemas { get; }

        Lexicon GetLexicon(SchemaRef schemaRef);
        Schema GetSchema(SchemaRef schemaRef);

        /// <summary>
        /// The serializer calls this for every index from 0 to PanelCount - 1, so any index in that
        /// range must return a collection.
        /// </summary>
        ReadOnlyCollection<ITaggingTool> GetPanel(int panelIndex);
        ITaggingTool GetLastTool(int panelIndex);
        bool CanAddTool(int panelIndex);

        // Count of available panels.
        int PanelCount { get; }

        ReadOnlyCollection<IButtonTemplate> ButtonTemplates { get; }

        GameSheet GameSheet { get; }

        bool Protected { get; set; }
        int PanelHeight { get; set; }
        int PanelWidth { get; set; }

        int MaxToolsCount { get; }
        int MaxButtonGroupCount { get; }
        int MaxFieldCount { get; }

        bool ShowSecondPanel { get; set; }
        bool Locked { get; set; }

        void AddTool(int panelIndex, ITaggingTool tool);
        void RemoveTool(int panelIndex, ITaggingTool tool);
        void MoveToTop(int panelIndex, ITaggingTool tool);
        void MoveToTop(ITaggingTool tool);

        void AddButtonTemplate(IButtonTemplate buttonTemplate);
        void RemoveButtonTemplate(IButtonTemplate buttonTemplate);

        /// <summary>
        /// The serializer checks membership here with IndexOf to decide whether a tool is saved as
        /// a permanent button.
        /// </summary>
        ReadOnlyCollection<TaggingButton> PermanentButtons { get; }
        void SetPermanentButton(TaggingButton button, bool isPermanentButton);
        bool IsPermanentButton(TaggingButton button);
        void ResetPermanentButtons();

        void TogglePermanentButton(TaggingButton button);
    }

    public interface IConstraint
    {
        /// <summary>
        /// Returns whether the entry satisfies this constraint.
        /// </summary>
        bool Match(LexiconEntry lexiconEntry);
        IConstraint Clone();
    }
}
