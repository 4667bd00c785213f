using System.Collections.Generic;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// The files that make a media, in playing order.
    /// </summary>
    public class MediaPathList
    {
        private readonly List<string> m_paths;

        public MediaPathList(params string[] paths)
        {
            m_paths = new List<string>(paths);
        }

        public int MediaCount
        {
            get { return m_paths.Count; }
        }

        public string GetPath(int index)
        {
            return m_paths[index];
        }
    }
}
