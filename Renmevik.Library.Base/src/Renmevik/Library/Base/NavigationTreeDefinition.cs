using System.Collections.Generic;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A way to browse a library: its levels, from the top.
    /// </summary>
    public class NavigationTreeDefinition
    {
        public NavigationTreeDefinition()
        {
            Levels = new List<NavigationTreeLevel>();
        }

        public string Name { get; set; }
        public List<NavigationTreeLevel> Levels { get; private set; }
    }

    public class NavigationTreeLevel
    {
        public enum LevelKind
        {
            Collection,
            Date,
            Keyword
        }

        public LevelKind Level { get; set; }
    }

    public class NavigationTreeDefinitionList : List<NavigationTreeDefinition>
    {
    }

    /// <summary>
    /// The header shown above a navigation tree.
    /// </summary>
    public class NavigationHeader
    {
        public NavigationTreeDefinition NavigationTreeDefinition { get; private set; }

        public static NavigationHeader CreateDefaultNavigationHeader(NavigationTreeDefinition navigationTreeDefinition)
        {
            return new NavigationHeader { NavigationTreeDefinition = navigationTreeDefinition };
        }
    }
}
