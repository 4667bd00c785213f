using System;
using System.Collections.ObjectModel;
using System.Xml;

namespace Renmevik.Library.Base
{
    /// <summary>
    /// A list of document elements. An element put in the list takes the list as its parent, and
    /// an element that has no reference id gets one from the top of the document tree.
    /// </summary>
    public abstract class ElementList<T> : ObservableCollection<T>, IOwnership where T : class
    {
        private readonly IElementFactory m_factory;

        protected ElementList(IElementFactory factory)
        {
            m_factory = factory;
        }

        public IElementFactory Factory
        {
            get { return m_factory; }
        }

        public IParentHood Parent { get; internal set; }

        public bool IsReadOnly
        {
            get { return false; }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Adopt(item);
        }

        protected override void SetItem(int index, T item)
        {
            base.SetItem(index, item);
            Adopt(item);
        }

        private void Adopt(T item)
        {
            var element = item as Element;
            // A list made without a factory only gathers elements that belong elsewhere.
            if (element != null && m_factory != null)
            {
                element.Parent = this;
                element.AssignReferenceId();
            }
        }

        internal void WriteXml(XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);
            foreach (T item in this)
            {
                WriteItem(writer, item);
            }
            writer.WriteEndElement();
        }

        internal void ReadXml(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                return;
            }
            reader.ReadStartElement();
            while (reader.IsStartElement())
            {
                // The item joins the list before it reads itself, so that its parts see the document.
                T item = CreateItem(reader);
                Add(item);
                ReadItem(reader, item);
            }
            reader.ReadEndElement();
        }

        internal void DeepCopyTo(ElementList<T> target, Func<T, T> copy)
        {
            target.Clear();
            foreach (T item in this)
            {
                target.Add(copy(item));
            }
        }

        internal abstract void WriteItem(XmlWriter writer, T item);

        internal abstract T CreateItem(XmlReader reader);

        internal abstract void ReadItem(XmlReader reader, T item);
    }

    /// <summary>
    /// Base of the elements of a document: its parent, its factory and its reference id.
    /// </summary>
    public abstract class Element : IOwnership
    {
        private readonly IElementFactory m_factory;

        protected Element(IElementFactory factory)
        {
            m_factory = factory;
        }

        public IElementFactory Factory
        {
            get { return m_factory; }
        }

        public IParentHood Parent { get; internal set; }

        /// <summary>
        /// Id of the element inside its document; 0 until the element is added to a document.
        /// </summary>
        public int ReferenceId { get; internal set; }

        internal virtual bool HasReferenceId
        {
            get { return false; }
        }

        internal void AssignReferenceId()
        {
            var document = TopOfTree as Document;
            if (HasReferenceId && document != null)
            {
                if (ReferenceId == 0)
                {
                    ReferenceId = document.GenerateReferenceId();
                }
                else
                {
                    document.NoteReferenceId(ReferenceId);
                }
            }
        }

        internal IParentHood TopOfTree
        {
            get
            {
                IParentHood top = this;
                while (top.Parent != null)
                {
                    top = top.Parent;
                }
                return top;
            }
        }

        internal Document OwnerDocument
        {
            get { return TopOfTree as Document; }
        }
    }
}
