using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Schema defining a type and the columns associated with it
    /// </summary>
    public class Schema
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public Schema()
        {
        }

        /// <summary>
        /// Name of the schema
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Override ToString to return the value of name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return m_name;
        }

        /// <summary>
        /// Reference of this schema
        /// </summary>
        public SchemaRef SchemaRef
        {
            get { return m_schemaRef; }
            set { m_schemaRef=value; }
        }

        /// <summary>
        /// List of columns
        /// </summary>
        public ReadOnlyCollection<SchemaColumnDefinition> Columns { get { return m_columns.AsReadOnly(); } }

        /// <summary>
        /// Clone a schema
        /// </summary>
        /// <returns></returns>
        public Schema Clone()
        {
            var sd=new Schema();
            sd.SchemaRef = SchemaRef;
            sd.Name = Name;
            foreach (var col in m_columns)
            {
                sd.AddColumnDefinition(col.Clone());
            }
            return sd;
        }

        /// <summary>
        /// Add a keyword column definition to the schema.
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="isDefault"></param>
        /// <param name="isMandatory"></param>
        public void AddColumnDefinition(string columnName, bool isDefault, bool isMandatory)
        {
            m_columns.Add(new SchemaColumnDefinition(columnName, new KeywordColumnType(), isMandatory, true, isDefault));
        }

        /// <summary>
        /// Add column definition to the schema.
        /// </summary>
        public void AddColumnDefinition(SchemaColumnDefinition columnDefinition)
        {
            m_columns.Add(columnDefinition);
        }

        /// <summary>
        /// Returns a column from its name. Returns null if not found.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SchemaColumnDefinition ColFromName(string name)
        {
            SchemaColumnDefinition column = null;
            foreach (var col in Columns)
            {
                if (col.Name == name)
                {
                    column = col;
                    break;
                }
            }
            return column;
        }

        /// <summary>
        /// Try to get the column name that represents a join with another schema.
        /// </summary>
        /// <param name="schemaRef"></param>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public bool TryGetColumnNameFromSchemaRef(SchemaRef schemaRef, out string columnName)
        {
            columnName=null;
            foreach (var column in Columns)
            {
                if ((column.ColumnType is SchemaColumnType) && ((column.ColumnType as SchemaColumnType).SchemaRef.Id == schemaRef.Id))
                {
                    columnName = column.Name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Return true if this column definition belongs to the schema
        /// </summary>
        /// <param name="columnDefinition"></param>
        /// <returns></returns>
        public bool ColumnExists(SchemaColumnDefinition columnDefinition)
        {
            var res=false;
            foreach (var col in Columns)
            {
                if (col == columnDefinition)
                {
                    res=true;
                    break;
                }
            }
            return res;
        }

        // Members
        private List<SchemaColumnDefinition> m_columns=new List<SchemaColumnDefinition>();
        private string m_name;
        private SchemaRef m_schemaRef=new SchemaRef();
    }
}
