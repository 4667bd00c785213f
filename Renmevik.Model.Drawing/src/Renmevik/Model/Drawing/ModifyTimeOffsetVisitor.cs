namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Shifts the time offset of every data graph of a drawing by deltaOffset (reference time),
    /// as the data they show were shifted.
    /// </summary>
    public class ModifyTimeOffsetVisitor : GroupVisitor, IVisitor<IDataGraph>
    {
        private readonly long m_deltaOffset;

        public ModifyTimeOffsetVisitor(long deltaOffset)
        {
            m_deltaOffset = deltaOffset;
        }

        public void Visit(IDataGraph dataGraph)
        {
            dataGraph.TimeOffset += m_deltaOffset;
        }
    }
}
