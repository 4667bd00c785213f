using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Rectangle with known X, Y, Width and Height
    /// </summary>
    public class IntRect
    {
        /// <summary>
        /// Constructor initializing values to 0
        /// </summary>
        public IntRect()
        {
            X = 0;
            Y = 0;
            Width = 0;
            Height = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public IntRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// X
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Y
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public int Height { get; set; }
    }

    /// <summary>
    /// Description of the view associated to a tagging panel
    /// </summary>
    public class GameSheet
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GameSheet()
        {
        }

        /// <summary>
        /// Name of the schema to be created by default.
        /// </summary>
        public string SceneDefaultName { get; set; }

        /// <summary>
        /// Add a field
        /// </summary>
        /// <param name="field"></param>
        public void AddField(Field field)
        {
            m_fields.Add(field);
        }

        /// <summary>
        /// Remove a field
        /// </summary>
        /// <param name="field"></param>
        public void RemoveField(Field field)
        {
            m_fields.Remove(field);
        }

        /// <summary>
        /// List of fields. Can be empty.
        /// </summary>
        public ReadOnlyCollection<Field> Fields => m_fields.AsReadOnly();

        // Members
        private List<Field> m_fields=new List<Field>();
    }

    /// <summary>
    /// Tagging panel field
    /// </summary>
    public class Field : ITaggingTool
    {
        private List<IConstraint> m_constraints=new List<IConstraint>();

        /// <summary>
        /// Constructor
        /// </summary>
        public Field()
        {
        }

        public string Label{get; set;}
        
        public string Category{get; set;}

        /// <summary>
        /// Schema reference representing the type we are tagging
        /// </summary>
        public SchemaRef SchemaRef{get; set;}

        /// <summary>
        /// Lexicon entry associated with this field
        /// </summary>
        public LexiconEntry LexiconEntry{get; set;}

        /// <summary>
        /// True if the schema field concerns keyword
        /// </summary>
        public bool IsKeywordSchema { get { return SchemaRef.Id == SchemaRef.KeywordSchema.Id; } }

        /// <summary>
        /// Adds a constraint to this field
        /// </summary>
        /// <param name="constraint"></param>
        public void AddConstraint(IConstraint constraint)
        {
            m_constraints.Add(constraint);
        }

        /// <summary>
        /// Removes a constraint from this field
        /// </summary>
        /// <param name="constraint"></param>
        public void RemoveConstraint(IConstraint constraint)
        {
            m_constraints.Remove(constraint);
        }

        /// <summary>
        /// Removes all constraints from this field
        /// </summary>
        public void ClearConstraints()
        {
            m_constraints.Clear();
        }

        /// <summary>
        /// List of constraints applied to this field
        /// </summary>
        public ReadOnlyCollection<IConstraint> Constraints
        {
            get { return m_constraints.AsReadOnly(); }
        }
    }
}
