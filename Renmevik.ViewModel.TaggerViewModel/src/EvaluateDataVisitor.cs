/*
 * Turns time-varying data on drawing nodes into constant snapshots taken at one fixed time. It
 * overrides the typed VisitData hooks of PropertyUpdateVisitor. Each hook returns null for null
 * and returns data that is already constant unchanged. Any other data is replaced by the matching
 * const type, built from data.GetValue(m_time). Double and Vector2 expression data is kept as is
 * unless evaluateExpressionData is set, time-code strings are never replaced, and rectangles are
 * always frozen.
 */
using Renmevik.Model.Data;
using Renmevik.Math;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public class EvaluateDataVisitor : PropertyUpdateVisitor
    {
        /// <summary>
        /// Time at which every non-constant value is sampled.
        /// </summary>
        private DataTime m_time;
        /// <summary>
        /// When false, double and Vector2 expression data is left live rather than frozen.
        /// </summary>
        private bool m_evaluateExpressionData;

        public EvaluateDataVisitor(DataTime time, bool evaluateExpressionData)
        {
            m_time = time;
            m_evaluateExpressionData = evaluateExpressionData;
        }

        public override void Visit(ITextNode textNode)
        {
            // The text's state is recorded before the base visit so that UpdateOnTick is set only
            // when the text changes from non-constant to StringConstData, not when it was constant
            // already.
            bool oldDataNeedsEvaluation = (textNode.Text is StringConstData);
            base.Visit(textNode);
            bool evaluationToDo = (textNode.Text is StringConstData);
            if (!oldDataNeedsEvaluation && evaluationToDo)
                textNode.SetFlags(NodeFlags.UpdateOnTick);
        }

        protected override IData<double> VisitData(IData<double> data)
        {
            if (data == null)
                return null;
            if (data is DoubleConstData)
                return data;
            if (data is DoubleExpressionData && !m_evaluateExpressionData)
                return data;
            return new DoubleConstData(data.GetValue(m_time));
        }

        protected override IData<string> VisitData(IData<string> data)
        {
            if (data == null)
                return null;
            if (data is StringConstData)
                return data;
            // Time-code text is never frozen, so it keeps reading the current time.
            if (data is TimeCodeData)
                return data;
            return new StringConstData(data.GetValue(m_time));
        }

        protected override IData<Vector2> VisitData(IData<Vector2> data)
        {
            if (data == null)
                return null;
            if (data is Vector2ConstData)
                return data;
            if (data is Vector2ExpressionXYData && !m_evaluateExpressionData)
                return data;
            return new Vector2ConstData(data.GetValue(m_time));
        }

        protected override IData<Rect2> VisitData(IData<Rect2> data)
        {
            if (data == null)
                return null;
            if (data is Rect2ConstData)
                return data;
            return new Rect2ConstData(data.GetValue(m_time));
        }
    }
}
