using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// visitor that hides every text node displaying a time code
    /// </summary>
    internal class HideAllTimeCodesVisitor : GroupVisitor, IVisitor<ITextNode>, IVisitor
    {
        /// <summary>
        /// hide the text node if it shows a time code
        /// </summary>
        public void Visit(ITextNode textNode)
        {
            if (textNode.Text is TimeCodeData)
            {
                ((INode)textNode).IsVisible = false;
            }
        }
    }
}
