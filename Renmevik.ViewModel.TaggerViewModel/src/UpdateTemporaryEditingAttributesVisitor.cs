/*
 * Group visitor that also accepts data graphs; its data-graph Visit leaves the graph unchanged.
 */
using Renmevik.Math;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public class UpdateTemporaryEditingAttributesVisitor : GroupVisitor, IVisitor<IDataGraph>
    {
        public UpdateTemporaryEditingAttributesVisitor()
        {
        }

        public void Visit(IDataGraph dataGraph)
        {
        }
    }
}
