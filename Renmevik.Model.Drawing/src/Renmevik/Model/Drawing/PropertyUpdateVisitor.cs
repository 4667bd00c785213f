using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Walks a drawing and replaces every data of every node (geometry, texts, colour channels)
    /// by what VisitData returns for it. This base returns each data unchanged; subclasses
    /// override VisitData to convert data.
    /// </summary>
    public class PropertyUpdateVisitor : GroupVisitor, IVisitor<INode>, IVisitor<ITextNode>
    {
        public virtual void Visit(INode node)
        {
            Node drawingNode = node as Node;
            if (drawingNode != null)
            {
                drawingNode.UpdateData(this);
            }
        }

        public virtual void Visit(ITextNode textNode)
        {
            Visit((INode)textNode);
        }

        protected virtual IData<double> VisitData(IData<double> data)
        {
            return data;
        }

        protected virtual IData<string> VisitData(IData<string> data)
        {
            return data;
        }

        protected virtual IData<Vector2> VisitData(IData<Vector2> data)
        {
            return data;
        }

        protected virtual IData<Rect2> VisitData(IData<Rect2> data)
        {
            return data;
        }

        internal IData<double> Update(IData<double> data)
        {
            return VisitData(data);
        }

        internal IData<string> Update(IData<string> data)
        {
            return VisitData(data);
        }

        internal IData<Vector2> Update(IData<Vector2> data)
        {
            return VisitData(data);
        }

        internal IData<Rect2> Update(IData<Rect2> data)
        {
            return VisitData(data);
        }

        internal void UpdateBrush(IBrush brush)
        {
            SolidColorBrush solidColorBrush = brush as SolidColorBrush;
            if (solidColorBrush != null && solidColorBrush.Color != null)
            {
                Color color = solidColorBrush.Color;
                color.R = VisitData(color.R);
                color.G = VisitData(color.G);
                color.B = VisitData(color.B);
                color.A = VisitData(color.A);
            }
        }
    }
}
