using System;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Constraint based on a category of keywords.
    /// </summary>
    public class DocumentKeywordConstraint : IConstraint
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="category"></param>
        public DocumentKeywordConstraint(string columnName, string category)
        {
            Category = category;
            ColumnName = columnName;
        }

        /// <summary>
        /// Column to which this constraint applies
        /// </summary>
        public string ColumnName{get; private set;}

        /// <summary>
        /// Category from which we are selecting values
        /// </summary>
        public string Category{get; private set;}

        /// <summary>
        /// Matching is not supported by this constraint
        /// </summary>
        /// <param name="lexiconEntry"></param>
        /// <returns></returns>
        public bool Match(LexiconEntry lexiconEntry)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clone the item
        /// </summary>
        /// <returns></returns>
        public virtual IConstraint Clone()
        {
            return new DocumentKeywordConstraint(ColumnName, Category);
        }
    }

    /// <summary>
    /// Constraint based on keyword schema reference
    /// </summary>
    public class DocumentKeywordSchemaRefConstraint : IConstraint
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="schemaRef"></param>
        public DocumentKeywordSchemaRefConstraint(SchemaRef schemaRef)
        {
            SchemaRef = schemaRef;
        }

        /// <summary>
        /// Reference to the schema managing keywords
        /// </summary>
        public SchemaRef SchemaRef { get; private set; }

        /// <summary>
        /// Clone the item
        /// </summary>
        /// <returns></returns>
        public IConstraint Clone()
        {
            return new DocumentKeywordSchemaRefConstraint(SchemaRef);
        }

        /// <summary>
        /// Matching is not supported by this constraint
        /// </summary>
        /// <param name="lexiconEntry"></param>
        /// <returns></returns>
        public bool Match(LexiconEntry lexiconEntry)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Matching constraint
    /// </summary>
    public class MatchingConstraint : IConstraint
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="lexiconEntry"></param>
        public MatchingConstraint(string columnName, LexiconEntry lexiconEntry)
        {
            ColumnName = columnName;
            LexiconEntry = lexiconEntry;
        }

        /// <summary>
        /// Column to which this constraint applies
        /// </summary>
        public string ColumnName { get; private set; }

        /// <summary>
        /// Lexicon entry
        /// </summary>
        public LexiconEntry LexiconEntry { get; private set; }

        /// <summary>
        /// Matching is not supported by this constraint
        /// </summary>
        /// <param name="lexiconEntry"></param>
        /// <returns></returns>
        public bool Match(LexiconEntry lexiconEntry)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Clone the entry
        /// </summary>
        /// <returns></returns>
        public virtual IConstraint Clone()
        {
            return new MatchingConstraint(ColumnName, LexiconEntry.Clone());
        }
    }
}
