using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Finds the first measure of a drawing that is (findReference) or is not the reference.
    /// </summary>
    public class FindMeasureVisitor : GroupVisitor, IVisitor<IMeasure>
    {
        private readonly bool m_findReference;

        public FindMeasureVisitor(bool findReference)
        {
            m_findReference = findReference;
        }

        public IMeasure FoundMeasure { get; private set; }

        public void Visit(IMeasure measure)
        {
            if (FoundMeasure == null && measure.IsReference == m_findReference)
            {
                FoundMeasure = measure;
            }
        }
    }

    /// <summary>
    /// Gives the measures other than the reference the reference's unit and their length in its
    /// scale: drawn length times the reference's Length over its drawn length (a reference
    /// without a Length counts its drawn length, a scale of 1).
    /// </summary>
    public class UpdateNonReferenceMeasuresVisitor : GroupVisitor, IVisitor<IMeasure>
    {
        private readonly IMeasure m_reference;
        private readonly DataTime m_time;

        public UpdateNonReferenceMeasuresVisitor(IMeasure reference, DataTime time)
        {
            m_reference = reference;
            m_time = time;
        }

        public void Visit(IMeasure measure)
        {
            if (measure == m_reference || measure.IsReference)
            {
                return;
            }

            double referenceDrawnLength = DrawnLength(m_reference);
            double referenceLength = m_reference.Length > 0 ? m_reference.Length : referenceDrawnLength;
            measure.Unit = m_reference.Unit;
            measure.Length = referenceDrawnLength > 0 ? DrawnLength(measure) * referenceLength / referenceDrawnLength : 0;
        }

        private double DrawnLength(IMeasure measure)
        {
            return (measure.P1.GetValue(m_time) - measure.P0.GetValue(m_time)).Length();
        }
    }
}
