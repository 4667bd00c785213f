using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A handle of a node's geometry, named after what it moves.
    /// </summary>
    public sealed class Anchor
    {
        internal Anchor(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal static IList<Anchor> List(params string[] names)
        {
            return names.Select(name => new Anchor(name)).ToList().AsReadOnly();
        }
    }
}
