/*
 * A group visitor that also handles text nodes. It shifts the reference time of each time-code
 * text by a fixed delta, then refreshes that node's stroke through TimeCodeDrawingTool.
 */
using Renmevik.Common;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    internal class ShiftTimeCodeRefTimesVisitor : GroupVisitor, IVisitor<ITextNode>
    {
        /// <summary>
        /// Delta added to each reference time, in the same long units as RefTime.
        /// </summary>
        private long m_deltaTime;

        public ShiftTimeCodeRefTimesVisitor(long deltaTime) => m_deltaTime = deltaTime;

        public void Visit(ITextNode textNode)
        {
            if (textNode.Text is TimeCodeData)
            {
                TimeCodeData textData = textNode.Text as TimeCodeData;
                textData.RefTime += m_deltaTime;
                // A shifted reference time closer to zero than 0.01 seconds, converted to
                // reference units, is snapped to exactly 0, so a near-zero residue does not appear
                // as a tiny offset.
                if (System.Math.Abs(textData.RefTime) < TimeConversion.SecondsToReferenceTime(0.01))
                    textData.RefTime = 0;
                TimeCodeDrawingTool.UpdateTimeCodeTextStroke(textNode, textData.RefTime);
            }

        }
    }
}
