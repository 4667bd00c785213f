using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A keyword: an ordered list of terms, from the category to the value ("Team.Red").
    /// </summary>
    public class Keyword : IEnumerable<string>
    {
        private readonly List<string> m_terms = new List<string>();

        public Keyword()
        {
        }

        public Keyword(IEnumerable<string> terms)
        {
            m_terms.AddRange(terms);
        }

        public IList<string> RawList
        {
            get { return m_terms; }
        }

        public int Count
        {
            get { return m_terms.Count; }
        }

        public string this[int index]
        {
            get { return m_terms[index]; }
        }

        /// <summary>
        /// The first term (the category), or null.
        /// </summary>
        public string First
        {
            get { return m_terms.Count > 0 ? m_terms[0] : null; }
        }

        /// <summary>
        /// The second term (the value), or null.
        /// </summary>
        public string Second
        {
            get { return m_terms.Count > 1 ? m_terms[1] : null; }
        }

        /// <summary>
        /// Appends a term (the filters of the tagger build their keywords term by term).
        /// </summary>
        public void Add(string term)
        {
            m_terms.Add(term);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return m_terms.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Two keywords are the same when their terms are, ignoring case and accents (a list finds
        /// a keyword by its terms).
        /// </summary>
        public override bool Equals(object obj)
        {
            Keyword other = obj as Keyword;
            if (other == null || other.Count != Count)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (Compare_CI_AI(m_terms[i], other[i]) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return Count;
        }

        public void CreateFromStringList(IEnumerable<string> stringList)
        {
            m_terms.Clear();
            m_terms.AddRange(stringList);
        }

        public void DeepCopyTo(Keyword target)
        {
            target.CreateFromStringList(m_terms);
        }

        /// <summary>
        /// Compares two terms ignoring case and accents.
        /// </summary>
        public static int Compare_CI_AI(string x, string y)
        {
            return CultureInfo.InvariantCulture.CompareInfo.Compare(x, y,
                CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace);
        }

        internal void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("k");
            foreach (string term in m_terms)
            {
                writer.WriteElementString("t", term);
            }
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            m_terms.Clear();
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement("k");
            while (reader.IsStartElement("t"))
            {
                m_terms.Add(reader.ReadElementContentAsString());
            }
            reader.ReadEndElement();
        }
    }

    /// <summary>
    /// The keywords of a media, a scene or a segment.
    /// </summary>
    public class KeywordList : ElementList<Keyword>
    {
        public KeywordList(IElementFactory factory) : base(factory)
        {
        }

        public void AddRange(IEnumerable<Keyword> keywords)
        {
            foreach (Keyword keyword in keywords.ToList())
            {
                Add(keyword);
            }
        }

        /// <summary>
        /// A list that gathers keywords of other lists (a filter's keywords).
        /// </summary>
        public KeywordList() : this(null)
        {
        }

        /// <summary>
        /// Sorts the keywords term by term, ignoring case and accents; a shorter keyword comes
        /// before the longer ones it starts.
        /// </summary>
        public void Sort()
        {
            var sorted = this.OrderBy(k => k, Comparer<Keyword>.Create(CompareKeywords)).ToList();
            Clear();
            foreach (Keyword keyword in sorted)
            {
                Add(keyword);
            }
        }

        private static int CompareKeywords(Keyword x, Keyword y)
        {
            for (int i = 0; i < x.Count && i < y.Count; i++)
            {
                int result = Keyword.Compare_CI_AI(x[i], y[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return x.Count.CompareTo(y.Count);
        }

        /// <summary>
        /// Puts copies of the keywords in another list (made by its factory) in place of its own.
        /// </summary>
        public void DeepCopyTo(KeywordList target)
        {
            IElementFactory factory = target.Factory ?? Factory;
            DeepCopyTo(target, k =>
            {
                Keyword copy = factory != null ? factory.CreateKeyword() : new Keyword();
                k.DeepCopyTo(copy);
                return copy;
            });
        }

        internal void CopyTo(KeywordList target)
        {
            DeepCopyTo(target, k =>
            {
                Keyword copy = Factory.CreateKeyword();
                k.DeepCopyTo(copy);
                return copy;
            });
        }

        internal override void WriteItem(XmlWriter writer, Keyword item)
        {
            item.WriteXml(writer);
        }

        internal override Keyword CreateItem(XmlReader reader)
        {
            return Factory.CreateKeyword();
        }

        internal override void ReadItem(XmlReader reader, Keyword item)
        {
            item.ReadXml(reader);
        }
    }
}
