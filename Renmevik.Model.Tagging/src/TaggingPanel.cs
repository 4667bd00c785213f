using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Implementation of the model tagging panel
    /// </summary>
    public class TaggingPanel : ITaggingPanel
    {
        // Version number
        public const int CURRENT_VERSION=2;
        public const int VERSION_1=1;

        // Maximum tools count per panel
        private const int MaxButtonTemplatesCount = 20;

        /// <summary>
        /// Constructor
        /// </summary>
        public TaggingPanel()
        {
            m_panels.Add(new List<ITaggingTool>());
            m_panels.Add(new List<ITaggingTool>());
            Locked = false;

            ConfigurePanel();
        }

        /// <summary>
        /// Max tools count
        /// </summary>
        public int MaxToolsCount
        {
            get
            {
                return PanelHeight * PanelWidth;
            }
        }

        public bool Locked { get; set; }

        /// <summary>
        /// Field in the game sheet
        /// </summary>
        public GameSheet GameSheet { get { return m_gameSheet; } }

        /// <summary>
        /// Configure the panel
        /// </summary>
        private void ConfigurePanel()
        {
            ShowSecondPanel = false;
            PanelHeight = 8;
            PanelWidth = MaxButtonTemplatesCount;
        }

        /// <summary>
        /// List of lexicons
        /// </summary>
        public ReadOnlyCollection<Lexicon> Lexicons { get { return m_lexicons.AsReadOnly(); } }

        /// <summary>
        /// List of schemas
        /// </summary>
        public ReadOnlyCollection<Schema> Schemas { get { return m_schemas.AsReadOnly(); } }

        /// <summary>
        /// Return the lexicon for a given schema
        /// </summary>
        /// <param name="schemaRef"></param>
        /// <returns></returns>
        public Lexicon GetLexicon(SchemaRef schemaRef)
        {
            foreach (var lexicon in m_lexicons)
            {
                if (lexicon.SchemaRef.Id == schemaRef.Id)
                {
                    return lexicon;
                }
            }
            return null;
        }

        /// <summary>
        /// Return the schema corresponding to the specified schema reference
        /// </summary>
        /// <param name="schemaRef"></param>
        /// <returns></returns>
        public Schema GetSchema(SchemaRef schemaRef)
        {
            foreach (var schema in m_schemas)
            {
                if (schema.SchemaRef.Id == schemaRef.Id)
                {
                    return schema;
                }
            }
            return null;
        }

        /// <summary>
        /// Add a schema
        /// </summary>
        /// <param name="schema"></param>
        public void AddSchema(Schema schema)
        {
            m_schemas.Add(schema);
        }

        /// <summary>
        /// Create a schema based on a schema from the schema model
        /// </summary>
        /// <param name="schema"></param>
        /// <param name="name"></param>
        public void AddSchemaFromSchemaModel(Schema schema, string name)
        {
            var action = schema.Clone();
            action.Name = name;
            m_schemas.Add(action);
        }

        /// <summary>
        /// Merge the specified list of lexicon entries with the lexicon associated with the passed schema
        /// </summary>
        /// <param name="lexicon"></param>
        public void MergeLexiconEntries(Lexicon lexicon)
        {
            var lexiconAdded=false;
            foreach (var lex in m_lexicons)
            {
                if (lex.SchemaRef.Id == lexicon.SchemaRef.Id)
                {
                    foreach (var lexiconEntry in lexicon.Entries)
                    {
                        if (lex.GetLexiconEntryIndex(lexiconEntry) == -1)
                        {
                            lex.AddLexiconEntry(lexiconEntry.Clone());
                        }
                    }
                    lexiconAdded=true;
                    break;
                }
            }

            if (!lexiconAdded)
            {
                m_lexicons.Add(lexicon.Clone());
            }
        }

        /// <summary>
        /// Add a lexicon
        /// </summary>
        /// <param name="lexicon"></param>
        public void AddLexicon(Lexicon lexicon)
        {
            m_lexicons.Add(lexicon);
        }

        /// <summary>
        /// Return a readonly collection of items in a specific panel (panel index can be 0 or 1)
        /// </summary>
        /// <param name="panelIndex"></param>
        /// <returns></returns>
        public ReadOnlyCollection<ITaggingTool> GetPanel(int panelIndex)
        {
            return m_panels[panelIndex].AsReadOnly();
        }

        /// <summary>
        /// Returns the last added tool. Returns null if the panel is empty.
        /// </summary>
        /// <returns></returns>
        public ITaggingTool GetLastTool(int panelIndex)
        {
            return m_panels[panelIndex].LastOrDefault();
        }

        /// <summary>
        /// Specifies if the designated panel list has room for more tools
        /// </summary>
        /// <returns></returns>
        public bool CanAddTool(int panelIndex)
        {
            return !Protected && (m_panels[panelIndex].Count < MaxToolsCount);
        }

        /// <summary>
        /// Number of panels
        /// </summary>
        public int PanelCount => m_panels.Count;

        /// <summary>
        /// List of button templates
        /// </summary>
        public ReadOnlyCollection<IButtonTemplate> ButtonTemplates => m_buttonTemplates.AsReadOnly();

        /// <summary>
        /// Clone this tagging panel
        /// </summary>
        /// <returns></returns>
        public ITaggingPanel Clone()
        {
            var sb = new System.Text.StringBuilder();
            using (var w = System.Xml.XmlWriter.Create(sb))
            {
                var serializer = new XMLSerializer(w);
                serializer.Write(this);
            }

            TaggingPanel newTaggingPanel = new TaggingPanel();
            // Reload it from the stream
            using (var r = System.Xml.XmlReader.Create(new StringReader(sb.ToString())))
            {
                var deserializer = new XMLDeserializer(r);
                deserializer.Read(newTaggingPanel);
            }

            return newTaggingPanel;
        }

        /// <summary>
        /// True if protected
        /// </summary>
        public bool Protected { get; set; }

        /// <summary>
        /// Panel height (number of rows)
        /// </summary>
        public int PanelHeight { get; set; }

        /// <summary>
        /// Panel width (number of columns)
        /// </summary>
        public int PanelWidth { get; set; }

        /// <summary>
        /// Specify if we should show the second panel
        /// </summary>
        public bool ShowSecondPanel { get; set; }

        /// <summary>
        /// Add a tool at the end of the specified panel
        /// </summary>
        /// <param name="panelIndex"></param>
        /// <param name="tool"></param>
        public void AddTool(int panelIndex, ITaggingTool tool)
        {
            if (m_panels != null)
            {
                (tool as PanelObject).Panel = this;
                m_panels[panelIndex].Add(tool);
            }
        }

        /// <summary>
        /// Remove a tool from the model
        /// </summary>
        /// <param name="tool"></param>
        public void RemoveTool(int panelIndex, ITaggingTool tool)
        {
            PanelObject panelObject = tool as PanelObject;

            if (((panelObject != null) && (panelObject.Panel != null)) &&
                (panelObject.Panel == this))
            {
                panelObject.Panel = null;
                m_panels[panelIndex].Remove(tool);
            }
        }

        /// <summary>
        /// Move tool to the top of the list
        /// </summary>
        /// <param name="tool"></param>
        public void MoveToTop(ITaggingTool tool)
        {
            foreach (var panel in m_panels)
            {
                if (panel.Contains(tool))
                {
                    panel.Remove(tool);
                    panel.Add(tool);
                    return;
                }
            }
        }

        /// <summary>
        /// Move tool to the end of the panel
        /// </summary>
        /// <param name="panelIndex"></param>
        /// <param name="tool"></param>
        public void MoveToTop(int panelIndex, ITaggingTool tool)
        {
            if (!m_panels[panelIndex].Contains(tool))
            {
                throw new InvalidOperationException("Cannot move tool to top");
            }

            m_panels[panelIndex].Remove(tool);
            m_panels[panelIndex].Add(tool);
        }

        /// <summary>
        /// Add a button template to the panel
        /// </summary>
        /// <param name="buttonTemplate"></param>
        public void AddButtonTemplate(IButtonTemplate buttonTemplate)
        {
            m_buttonTemplates.Add(buttonTemplate);
        }

        /// <summary>
        /// Remove a button template from the panel
        /// </summary>
        /// <param name="buttonTemplate"></param>
        public void RemoveButtonTemplate(IButtonTemplate buttonTemplate)
        {
            m_buttonTemplates.Remove(buttonTemplate);
        }

        /// <summary>
        /// List of permanent buttons
        /// </summary>
        public ReadOnlyCollection<TaggingButton> PermanentButtons
        {
            get
            {
                return m_permanentButtons.AsReadOnly();
            }
        }

        /// <summary>
        /// Reset the permanent buttons
        /// </summary>
        public void ResetPermanentButtons()
        {
            m_permanentButtons.Clear();
        }

        /// <summary>
        /// Add or remove a button in the list of permanent button based on the value of isPermanentButton.
        /// It also makes sure that there's only one tagging button defining a specific button per category in the list.
        /// </summary>
        /// <param name="button"></param>
        public void SetPermanentButton(TaggingButton button, bool isPermanentButton)
        {
            var buttonsToRemove=new List<TaggingButton>();
            var buttonAlreadyInList=false;
            foreach (TaggingButton b in m_permanentButtons)
            {
                if (b.Category == button.Category)
                {
                    if (b == button)
                    {
                        buttonAlreadyInList=true;
                    }
                    if (b != button || !isPermanentButton)
                    {
                        buttonsToRemove.Add(b);
                    }
                }
            }

            foreach (var b in buttonsToRemove)
            {
                m_permanentButtons.Remove(b);
            }

            if (!buttonAlreadyInList && isPermanentButton)
            {
                m_permanentButtons.Add(button);
            }
        }

        /// <summary>
        /// Return true if the button is in the list of permanent buttons
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public bool IsPermanentButton(TaggingButton button)
        {
            return m_permanentButtons.IndexOf(button) > -1;
        }

        /// <summary>
        /// Toggle a button from the permanent button list.
        /// It also makes sure that there's only one tagging button defining a specific button per category in the list.
        /// </summary>
        /// <param name="button"></param>
        public void TogglePermanentButton(TaggingButton button)
        {
            SetPermanentButton(button, !IsPermanentButton(button));
        }

        public int MaxButtonGroupCount
        {
            get { return MaxButtonTemplatesCount; }
        }

        public int MaxFieldCount
        {
            get { return 8; }
        }

        public void ConvertFromV1ToV2()
        {
            if (PanelWidth == 10 && PanelHeight == 4)
            {
                PanelHeight = 8;
                PanelWidth = MaxButtonTemplatesCount;

                foreach (var panel in m_panels)
                {
                    foreach (var button in panel)
                    {
                        if (button is TaggingButton)
                        {
                            (button as TaggingButton).Top *= 2;
                            (button as TaggingButton).Left *= 2;
                            (button as TaggingButton).Width *= 2;
                            (button as TaggingButton).Height *= 2;
                        }
                    }
                }
            }
        }

        // Members
        private List<List<ITaggingTool>> m_panels = new List<List<ITaggingTool>>();
        private List<IButtonTemplate> m_buttonTemplates= new List<IButtonTemplate>();
        private List<Lexicon> m_lexicons = new List<Lexicon>();
        private List<Schema> m_schemas = new List<Schema>();
        private List<TaggingButton> m_permanentButtons = new List<TaggingButton>();
        private GameSheet m_gameSheet = new GameSheet();
    }
}
