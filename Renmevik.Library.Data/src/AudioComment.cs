/*
 * AudioComment adds an optional remote URI to the base audio comment. It copies the URI in deep
 * copies and stores it as a "ur" element in embedded XML. Reading parses the text with
 * Uri.TryCreate, so text that cannot be parsed becomes null instead of throwing. Writing leaves
 * the element out when the URI is null.
 */
using System;
using System.Xml;

namespace Renmevik.Library.Data
{
    using Base = Renmevik.Library.Base;

    public class AudioComment : Base.AudioComment
    {
        private const string AUDIOURLREMOTE_ELEMENT_NAME = "ur";
        /// <summary>
        /// Backing field for AudioURLRemote. The read hook assigns it directly through the out
        /// parameter of Uri.TryCreate.
        /// </summary>
        private Uri m_audioUrlRemote;

        public AudioComment()
            : this(DocumentFactory.Instance)
        {
        }

        public Uri AudioURLRemote
        {
            get
            {
                return m_audioUrlRemote;
            }

            set
            {
                m_audioUrlRemote = value;
            }
        }
        #region Constructors (protected internal)

        protected internal AudioComment(Base.IElementFactory factory)
            : base(factory)
        {
        }

        #endregion

        #region Deep copy

        protected override void DerivedDeepCopyTo(Base.AudioComment target)
        {
            AudioComment mTarget = target as AudioComment;
            if (mTarget != null)
            {
                // The same Uri reference is shared with the target, which is harmless because Uri
                // is immutable.
                mTarget.AudioURLRemote = AudioURLRemote;
            }
        }
        #endregion

        #region XmlSerializer Methods

        protected override bool DerivedReadXmlAsEmbedded(XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement(AUDIOURLREMOTE_ELEMENT_NAME))
            {
                // RelativeOrAbsolute accepts relative text such as "clips/a.mp3". If parsing
                // fails, TryCreate sets the field to null, replacing any earlier value, and the
                // element still counts as consumed.
                Uri.TryCreate(xmlReader.ReadElementContentAsString(), UriKind.RelativeOrAbsolute, out m_audioUrlRemote);
                return true;
            }
            return false;
        }

        protected override void DerivedWriteXmlAsEmbedded(XmlWriter writer)
        {
            if (m_audioUrlRemote != null)
            {
                // Uri.ToString gives the canonical form, which need not match the exact text that
                // was read.
                writer.WriteElementString(AUDIOURLREMOTE_ELEMENT_NAME, m_audioUrlRemote.ToString());
            }
        }
        #endregion
    }
}
