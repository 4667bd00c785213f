namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Represent a column in a schema
    /// </summary>
    public class SchemaColumnDefinition
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="isMandatory"></param>
        /// <param name="isProjected"></param>
        /// <param name="isDefault"></param>
        public SchemaColumnDefinition(string name, ColumnType type, bool isMandatory, bool isProjected, bool isDefault)
        {
            ColumnType = type;
            Name = name;
            IsMandatory = isMandatory;
            IsProjected = isProjected;
            IsDefault = isDefault;
        }

        /// <summary>
        /// Column name
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// True if setting this column is mandatory. If false, it can stay empty.
        /// </summary>
        public bool IsMandatory { get; private set; }

        /// <summary>
        /// True if this column should be projected in the virtual view
        /// </summary>
        public bool IsProjected { get; private set; }

        /// <summary>
        /// Specify whether this column has to be the default one in the projection.
        /// </summary>
        public bool IsDefault { get; private set; }

        /// <summary>
        /// Column type
        /// </summary>
        public ColumnType ColumnType { get; private set; }

        /// <summary>
        /// Clone a schema column definition
        /// </summary>
        /// <returns></returns>
        internal SchemaColumnDefinition Clone()
        {
            return new SchemaColumnDefinition(Name, ColumnType.Clone(), IsMandatory, IsProjected, IsDefault);
        }
    }
}
