/*
 * Lets a tool expose its text attribute for reading and replacement.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public interface IBaseTextDrawingTool
    {
        TextAttribute TextAttribute { get; set; }
    }
}
