using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Base class defining a panel object, a logical rectangle placed in a tagging panel
    /// </summary>
    public class PanelObject : ITaggingTool
    {
        private WeakReference m_panel;

        /// <summary>
        /// Constructor
        /// </summary>
        public PanelObject()
        {
        }

        /// <summary>
        /// Reference to the schema representing the type we are tagging.
        /// </summary>
        public SchemaRef SchemaRef { get; set; }

        /// <summary>
        /// Lexicon entry associated with this panel object
        /// </summary>
        public LexiconEntry LexiconEntry { get; set; }

        /// <summary>
        /// True if the schema associated with the button is the keyword schema
        /// </summary>
        public bool IsKeywordSchema { get { return SchemaRef.Id == SchemaRef.KeywordSchema.Id; } }

        /// <summary>
        /// Coordinates of the panel object
        /// </summary>
        public double Left
        {
            get;
            set;
        }

        /// <summary>
        /// Coordinates of the panel object
        /// </summary>
        public double Top
        {
            get;
            set;
        }

        /// <summary>
        /// Adds a constraint to this button
        /// </summary>
        /// <param name="constraint"></param>
        public void AddConstraint(IConstraint constraint)
        {
            m_constraints.Add(constraint);
        }

        /// <summary>
        /// Removes a constraint from this button
        /// </summary>
        /// <param name="constraint"></param>
        public void RemoveConstraint(IConstraint constraint)
        {
            m_constraints.Remove(constraint);
        }

        /// <summary>
        /// Removes all constraints from this button
        /// </summary>
        public void ClearConstraints()
        {
            m_constraints.Clear();
        }

        /// <summary>
        /// List of constraints applied to this button
        /// </summary>
        public ReadOnlyCollection<IConstraint> Constraints
        {
            get { return m_constraints.AsReadOnly(); }
        }

        /// <summary>
        /// I am in this tagging panel
        /// </summary>
        public ITaggingPanel Panel
        {
            get
            {
                ITaggingPanel panel=null;
                if (m_panel != null)
                {
                    panel=m_panel.Target as ITaggingPanel;
                }
                return panel;
            }
            set
            {
                m_panel=new WeakReference(value);
            }
        }

        // Members
        private List<IConstraint> m_constraints=new List<IConstraint>();
    }
}
