/*
 * Wraps the base keyword, an ordered list of terms, behind IKeywordList and adds prefix, suffix
 * and whole-list matching. Each pair of terms is compared with Compare_CI_AI, and a result of zero
 * counts as a match. The static FormatToString joins any term list with dots, and the instance
 * ToString applies it to RawList. Cloning creates an empty Keyword and hands it to DeepCopyTo,
 * which requires the target to be a Keyword and leaves the copying itself to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Renmevik.Library
{
    /// <summary>
    /// Keyword object. 
    /// </summary>
    internal class Keyword : Renmevik.Library.Base.Keyword, IKeywordList
    {
        #region STATIC METHODS

        /// <summary>
        /// Default constructor for derived serializable class.
        /// </summary>
        public Keyword()
        {
        }

        /// <summary>
        /// Standard implementation of ToString with format. Only the null format is implemented, any other format throws an exception.
        /// </summary>
        internal static string FormatToString(IList<string> keywordList, string format, IFormatProvider formatProvider)
        {
            // Any non-null format is rejected below, even an empty string, and formatProvider is
            // never read.
            if (format == null)
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < keywordList.Count; i++)
                {
                    // A dot goes before every term except the first. So ["Goal", "Left"] gives
                    // "Goal.Left", a one-term list gives the term alone and an empty list gives an
                    // empty string.
                    if (i != 0)
                    {
                        sb.Append(".");
                    }

                    sb.Append(keywordList[i]);
                }

                return sb.ToString();
            }
            else
            {
                throw new FormatException(string.Format("Invalid format string: '{0}'.", format));
            }
        }

        #endregion // STATIC METHODS

        #region CONSTRUCTORS
        #endregion // CONSTRUCTORS

        #region DESTRUCTORS/FINALIZER
        #endregion // DESTRUCTORS/FINALIZER

        #region PUBLIC/PROTECTED/INTERNAL METHODS

        #region ICLONEABLE INTERFACE METHODS

        /// <summary>
        /// Create a deep copy of the object
        /// </summary>
        /// <returns>A deep copy of the object</returns>
        public IKeywordList DeepClone()
        {
            // The clone starts empty and gets all its data from DeepCopyTo, so it holds only what
            // the base copy transfers.
            Keyword target = new Keyword();
            this.DeepCopyTo(target);
            return target;
        }

        /// <summary>
        /// Copy content of the current object instance to the specified target object. Data is deep copied. 
        /// </summary>
        /// <param name="target">Object that will receive the copy of the current object data</param>
        public void DeepCopyTo(IKeywordList target)
        {
            // The cast throws InvalidCastException when target is any other IKeywordList
            // implementation, so only Keyword targets are accepted.
            Keyword library_target = (Keyword)target;
            base.DeepCopyTo(library_target);
        }

        string IKeywordList.First
        {
            get
            {
                // The explicit interface members First, Second and CreateFromStringList simply
                // forward to the base keyword members of the same name.
                return this.First;
            }
        }

        string IKeywordList.Second
        {
            get
            {
                return this.Second;
            }
        }

        #endregion // ICLONEABLE INTERFACE METHODS

        void IKeywordList.CreateFromStringList(IEnumerable<string> stringList)
        {
            this.CreateFromStringList(stringList);
        }

        /// <summary>
        /// Checks if a keyword starts with the specified prefix, based on the case&amp;accent insensitive comparison
        /// </summary>
        /// <param name="prefix">Prefix to compare with</param>
        /// <returns>Returns true if this keyword was found to start with 'prefix', otherwise false.</returns>
        public bool StartsWith(IList<string> prefix)
        {
            // A null prefix, or one with more terms than this keyword, can never match. An empty
            // prefix skips the loop and returns true.
            if (prefix == null || prefix.Count > this.Count)
            {
                return false;
            }

            // The two list need to have exactly the same terms at the beginning to return TRUE
            for (int i = 0; i < prefix.Count; ++i)
            {
                if (Renmevik.Library.Base.Keyword.Compare_CI_AI(this[i], prefix[i]) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if a keyword ends with the specified suffix, based on the case&amp;accent insensitive comparison
        /// </summary>
        /// <param name="suffix">Suffix to compare with</param>
        /// <returns>Returns true if this keyword was found to end with 'suffix', otherwise false.</returns>
        public bool EndsWith(IList<string> suffix)
        {
            if (suffix == null || suffix.Count > this.Count)
            {
                return false;
            }

            // The two list need to have exactly the same terms at the ending to return TRUE
            for (int i = 0; i < suffix.Count; ++i)
            {
                // Both lists are walked backwards from their last term. With this = [A, B, C] and
                // suffix = [B, C], step 0 compares this[2] with suffix[1] and step 1 compares
                // this[1] with suffix[0].
                if (Renmevik.Library.Base.Keyword.Compare_CI_AI(this[this.Count - i - 1], suffix[suffix.Count - i - 1]) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Comparison based on Viewer's Professional behavior. 
        /// Both keyword lists are the same only if they are composed of EXACTLY the same terms, in the same order (with a case&amp;accent insensitive comparison). 
        /// It doesn't check the number of occurences.
        /// </summary>
        public bool Equals(IKeywordList other)
        {
            // Lists of different length are never equal, which also guarantees other[i] exists for
            // every index of RawList in the loop.
            if (this.RawList.Count != other.Count)
            {
                return false;
            }

            for (int i = 0; i < this.RawList.Count; ++i)
            {
                if (Renmevik.Library.Base.Keyword.Compare_CI_AI(this.RawList[i], other[i]) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Converts the current keyword to a string
        /// </summary>
        /// <param name="format">Only null is supported.</param>
        /// <param name="formatProvider">No effect.</param>
        /// <returns>The current object's data represented as a string.</returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Formats the base RawList, so the result is the dotted join produced by
            // FormatToString, and any non-null format throws.
            return FormatToString(this.RawList, format, formatProvider);
        }

        #endregion // PUBLIC/PROTECTED/INTERNAL METHODS

        #region PUBLIC / PROTECTED PROPERTIES
        #endregion // PUBLIC / PROTECTED PROPERTIES

    } // internal class Keyword : Renmevik.Library.Base.Keyword, IKeywordList

} // namespace Renmevik.Library
