namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Base of the visitors that walk a whole drawing: a group passes the visitor to each of its
    /// children in order.
    /// </summary>
    public class GroupVisitor : IVisitor<IGroup>
    {
        public virtual void Visit(IGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
            {
                group.Children[i].Accept(this);
            }
        }
    }
}
