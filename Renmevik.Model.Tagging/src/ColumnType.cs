using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Base class representing a column type
    /// </summary>
    public abstract class ColumnType
    {
        /// <summary>
        /// Clone a column type
        /// </summary>
        /// <returns></returns>
        internal abstract ColumnType Clone();
    }

    /// <summary>
    /// Keyword column type (this is a keyword that we can select from a drop down list)
    /// </summary>
    public class KeywordColumnType : ColumnType
    {
        internal override ColumnType Clone()
        {
            return new KeywordColumnType();
        }
    }

    /// <summary>
    /// Columns representing a join with an other schema.
    /// </summary>
    public class SchemaColumnType : ColumnType
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="schemaRef"></param>
        public SchemaColumnType(SchemaRef schemaRef)
        {
            SchemaRef = schemaRef;
        }

        /// <summary>
        /// Reference to the schema we're joining with
        /// </summary>
        public SchemaRef SchemaRef { get; private set; }

        internal override ColumnType Clone()
        {
            return new SchemaColumnType(SchemaRef);
        }
    }
}
