using System;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Button template
    /// </summary>
    public class ButtonTemplate : IButtonTemplate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal ButtonTemplate()
        {
        }

        /// <summary>
        /// Constructor initializing values to their default value
        /// </summary>
        /// <param name="schemaRef"></param>
        public ButtonTemplate(SchemaRef schemaRef)
        {
            SchemaRef = schemaRef;
            Behavior = ButtonTemplateBehavior.CreateEvent;
            Category = "Category";
            ColorTag = "";
            DurationInTicks = TimeSpan.FromSeconds(10).Ticks;
            PrerollInTicks = TimeSpan.FromSeconds(10).Ticks;
            IsExclusiveKeyword = true;
            IsApplyColorToEvent = false; 
        }

        /// <summary>
        /// Behavior for buttons resulting from this button template
        /// </summary>
        public ButtonTemplateBehavior Behavior { get; set; }

        /// <summary>
        /// Specify in which category the created buttons should be added in the libray
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Color tag associated to this button
        /// </summary>
        public string ColorTag { get; set; }

        /// <summary>
        /// Set whether the event should be associated with a color or not
        /// </summary>
        public bool IsApplyColorToEvent { get; set; }

        /// <summary>
        /// Duration in ticks associated with the buttons. This value can be context dependent.
        /// </summary>
        public long DurationInTicks { get; set; }

        /// <summary>
        /// Preroll in ticks associated with the button.
        /// </summary>
        public long PrerollInTicks { get; set; }

        /// <summary>
        /// Schema reference associated with the buttons
        /// </summary>
        public SchemaRef SchemaRef { get; set; }

        /// <summary>
        /// True is the schema references corresponds to keywords and the
        /// buttons resulting from this button template are mutually exclusive
        /// </summary>
        public bool IsExclusiveKeyword { get; set; }

        /// <summary>
        /// Create a full button based on the button template
        /// </summary>
        /// <param name="lexiconEntry"></param>
        /// <returns></returns>
        public TaggingButton CreateButton(LexiconEntry lexiconEntry)
        {
            return new TaggingButton()
            {
                SchemaRef = this.SchemaRef,
                LexiconEntry = lexiconEntry,
                ColorTag = ColorTag,
                Behavior = Behavior,
                Category = Category,
                Width = 4,
                Height = 4,
                DurationInTicks = DurationInTicks,
                PrerollInTicks = PrerollInTicks,
                IsExclusiveKeyword = IsExclusiveKeyword,
                IsApplyColorToEvent = IsApplyColorToEvent
            };
        }
    }
}
