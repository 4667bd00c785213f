using System;
using System.Linq;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Unique reference that can be held by each schema
    /// </summary>
    public class SchemaRef
    {
        /// <summary>
        /// Pre-defined schema for Keywords
        /// </summary>
        public static SchemaRef KeywordSchema = new SchemaRef(){Id=System.Guid.Parse("{00000000-0000-0000-0000-000000000000}")};

        /// <summary>
        /// Pre-defined schema for a list of Players
        /// </summary>
        public static SchemaRef PlayerSchema = new SchemaRef() { Id = System.Guid.Parse("{BA9824ED-4CD5-4435-B682-ED669EEFA601}") };

        /// <summary>
        /// Pre-defined schema for a list of teams
        /// </summary>
        public static SchemaRef TeamSchema = new SchemaRef() { Id = System.Guid.Parse("{351A9908-C9C7-4859-8519-04B2F2F10E59}") };

        /// <summary>
        /// Pre-defined schema for a list of positions
        /// </summary>
        public static SchemaRef PositionSchema= new SchemaRef() { Id = System.Guid.Parse("{0E921CD2-8D12-49B6-ADB7-7DBF341BBA7C}") };

        /// <summary>
        /// Constructor
        /// </summary>
        public SchemaRef()
        {
            Id = System.Guid.NewGuid();
        }

        /// <summary>
        /// Identifier exposed by this schema
        /// </summary>
        public System.Guid Id { get; set; }

        /// <summary>
        /// Initializes known schema references from ID
        /// </summary>
        /// <param name="id">Id for schema</param>
        /// <param name="schemaRef">Output schema ref. Will be null if function returns false.</param>
        /// <returns>False if ID is not recognized or valid.</returns>
        public static bool TryParse(string id, out SchemaRef schemaRef)
        {
            if (id == KeywordSchema.Id.ToString()) { schemaRef = KeywordSchema; return true; }
            if (id == PlayerSchema.Id.ToString()) { schemaRef = PlayerSchema; return true; }
            if (id == TeamSchema.Id.ToString()) { schemaRef = TeamSchema; return true; }
            if (id == PositionSchema.Id.ToString()) { schemaRef = PositionSchema; return true; }
            schemaRef = null;
            return false;
        }
    }
}
