using System.Collections.Generic;

namespace Renmevik.ViewModel.Tagger
{
    ///<summary>
    ///  Represents a tagging panel, which an application can query to find out 
    ///  which buttons it should create.
    ///</summary>
    public class TaggingPanel
    {
        public List<EventButton> Tools { get; set; }

        public TaggingPanel()
        {
            Tools = new List<EventButton>();
        }
    }
}
