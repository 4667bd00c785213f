/*
 * A visitor built on GroupVisitor that also accepts audio annotation nodes, and does nothing when
 * it visits one.
 */
#region Using Directives


using Renmevik.Common;
using Renmevik.Model.Drawing;

#endregion

namespace Renmevik.ViewModel.Tagger
{
    public class InstrumentDrawingDocumentVisitor : GroupVisitor, IVisitor<IAudioAnnotationNode>
	{
		public InstrumentDrawingDocumentVisitor()
		{

		}
		
		public void Visit(IAudioAnnotationNode audioCommentNode)
		{
	
		}
    }
}
