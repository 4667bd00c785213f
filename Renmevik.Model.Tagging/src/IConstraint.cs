namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// Constraint that apply to a tagging button and restricts its chooseable range.
    /// </summary>
    public interface IConstraint
    {
        /// <summary>
        /// Return a copy fo the constraint.
        /// </summary>
        /// <returns></returns>
        IConstraint Clone();

        /// <summary>
        /// Return true if the lexicon entry matches this constraint. The entry is used to obtain 
        /// the data that will be compared against the constraint value.
        /// </summary>
        /// <param name="lexiconEntry"></param>
        /// <returns></returns>
        bool Match(LexiconEntry lexiconEntry);
    }
}
