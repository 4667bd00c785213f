namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Tagging panel button storing the lexicon entry corresponding to the
    /// button.
    /// </summary>
    public class TaggingButton : PanelObject
    {
        public TaggingButton()
        {
            IsExclusiveKeyword = true;
            ColorTag = "Color1";
            IsApplyColorToEvent = false; 
        }

        public TaggingButton Clone()
        {
            var clonedButton = new TaggingButton()
            {
                Label = Label,
                Behavior = Behavior,
                Category = Category,
                SchemaRef = this.SchemaRef,
                DurationInTicks = DurationInTicks,
                PrerollInTicks = PrerollInTicks,
                ColorTag = ColorTag,
                Left = Left,
                Top = Top,
                Width = Width,
                Height = Height,
                IsApplyColorToEvent = IsApplyColorToEvent,
                IsExclusiveKeyword = IsExclusiveKeyword,
                LexiconEntry = (LexiconEntry != null) ? LexiconEntry.Clone() : null,
                DynamicLexiconEntry = (DynamicLexiconEntry != null) ? DynamicLexiconEntry.Clone() : null,
                DynamicLexiconEntryIndex = DynamicLexiconEntryIndex
            };

            foreach (var c in Constraints)
            {
                clonedButton.AddConstraint(c.Clone());
            }

            return clonedButton;
        }

        /// <summary>
        /// Specific label to be used instead of the one presented in the lexicon entry.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Override the lexicon entry in the list of buttons. This version is computed when activating the button.
        /// </summary>
        public LexiconEntry DynamicLexiconEntry { get; set; }

        /// <summary>
        /// Index of the dynamic lexicon entry. -1 if the button is not in the dynamic list.
        /// </summary>
        public int DynamicLexiconEntryIndex { get; set; }

        /// <summary>
        /// Behavior to apply in the viewer when the button is clicked on.
        /// </summary>
        public ButtonTemplateBehavior Behavior { get; set; }

        /// <summary>
        /// Category in which this button should be put in the button list.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Duration in ticks for buttons selecting a segment of variable duration
        /// </summary>
        public long DurationInTicks { get; set; }

        /// <summary>
        /// Preroll in ticks for buttons selecting a segment of variable duration
        /// </summary>
        public long PrerollInTicks { get; set; }

        /// <summary>
        /// True if this button is tagging an event of variable duration.
        /// </summary>
        public bool IsVariableDurationEvent
        {
            get { return DurationInTicks == Constants.VariableDuration; }
        }

        /// <summary>
        /// Tag associated to this button specifying the color defined in the library
        /// </summary>
        public string ColorTag { get; set; }

        /// <summary>
        /// Set whether the event should be associated with a color or not
        /// </summary>
        public bool IsApplyColorToEvent { get; set; }

        /// <summary>
        /// Width of the button
        /// </summary>
        public int Width
        {
            get;
            set;
        }

        /// <summary>
        /// Height of the button
        /// </summary>
        public int Height
        {
            get;
            set;
        }

        /// <summary>
        /// Label to be used for display purpose. The dynamic lexicon entry has priority,
        /// then the specific label, then the lexicon entry. If all are empty, we don't display anything.
        /// </summary>
        public string LabelForDisplay
        {
            get
            {
                if(DynamicLexiconEntry!=null)
                {
                    return DynamicLexiconEntry.Label;
                }
                
                if(!string.IsNullOrEmpty(Label))
                {
                    return Label;
                }
                
                if(LexiconEntry!=null)
                {
                    return LexiconEntry.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Label to be used for editing purpose.
        /// </summary>
        public string LabelForEditing
        {
            get
            {
                if (!string.IsNullOrEmpty(Label))
                {
                    return Label;
                }

                if (LexiconEntry != null)
                {
                    return LexiconEntry.Label;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// True is keywords are exclusive
        /// </summary>
        public bool IsExclusiveKeyword { get; set; }
    }
}
