/*
 * Holds the content pool and collection a document came from, as two numeric ids and two names,
 * and turns them into a foreign reference URI for the owning document. Initialize sets the four
 * values together, and DeepCopyTo copies them. They are written to and read from XML as a fixed
 * sequence of four child elements whose order matches the embedded XSD. WriteXml and ReadXml add
 * the wrapping top element, while the AsEmbedded methods handle only the four children so the
 * values can sit inside another element. A pool id of zero means no source is recorded.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	/// <summary>
	/// This class stores any foreign reference attachments for a Document (and by extension a Scene). A foreign reference is a ContentPool ID
	/// and any related information.
	/// An instance of this class can be obtained by a call to Document/Scene/SceneList.SourceInfo or by deserializing the Document/Scene (via a call to the respective Document/Scene.Serialize() override) and reading the protected
	/// member m_sourceInfo.
	/// Currently this will be populated when reading in a document from a contentpool if it has been given via the CBSServer.
	/// </summary>
	public class DocumentSourceInfo : IDocumentSourceInfo
	{
		private const string NAMESPACE = "http://schema.renmevik.com/2007/10/DCPLibraryCoreBase"; 
		internal const string XSD_TYPE_NAME = "PublishedDocumentSourceInfo";
		/// <summary>
		/// Name of the wrapping element used by WriteXml, ReadXml and the schema's top-level
		/// element; it must stay equal to the name inside LOCAL_SCHEMA.
		/// </summary>
		internal const string TOP_ELEMENT_NAME = "pdsi";
		// Sub-element names
		private const string POOLID_ELEM_NAME = "pi";
		/// <summary>
		/// The four child element names must match the xs:sequence in both schema strings, since
		/// the reader consumes them strictly in that order.
		/// </summary>
		private const string POOLNAME_ELEM_NAME = "pn";
		private const string COLLECTIONID_ELEM_NAME = "ci";
		private const string COLLECTIONNAME_ELEM_NAME = "cn";

		// our schema for http://schema.renmevik.com/2007/10/Document
		internal const string LOCAL_SCHEMA_CORE =
			"<xs:complexType name='PublishedDocumentSourceInfo'>" +
				"<xs:sequence>" +
					"<xs:element name='pi' type='xs:long' />" +
					"<xs:element name='pn' type='xs:string' />" +
					"<xs:element name='ci' type='xs:long' />" +
					"<xs:element name='cn' type='xs:string' />" +
				"</xs:sequence>" +
			"</xs:complexType>";

		/// <summary>
		/// Full schema with the target namespace and a nillable top element; its complexType
		/// repeats LOCAL_SCHEMA_CORE, so the two strings have to be edited together.
		/// </summary>
		private const string LOCAL_SCHEMA =
			"<xs:schema xmlns:tns='" + NAMESPACE + "' xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='" + NAMESPACE + "' elementFormDefault='qualified' attributeFormDefault='unqualified'>" +
				"<xs:complexType name='PublishedDocumentSourceInfo'>" +
					"<xs:sequence>" +
						"<xs:element name='pi' type='xs:long' />" +
						"<xs:element name='pn' type='xs:string' />" +
						"<xs:element name='ci' type='xs:long' />" +
						"<xs:element name='cn' type='xs:string' />" +
					"</xs:sequence>" +
				"</xs:complexType>" +
				"<xs:element name='" + TOP_ELEMENT_NAME + "' nillable='true' type='tns:PublishedDocumentSourceInfo' />" +
			"</xs:schema>";
		/// <summary>
		/// Zero and empty strings are the defaults set by InitializeMembers, and they stay in place
		/// for any element missing on read.
		/// </summary>
		private long m_contentPoolId;
		private long m_collectionId;
		private string m_contentPoolName;
		private string m_collectionName;
		/// <summary>
		/// The owning document, needed for its ForeignCBSId when the reference is built; DeepCopyTo
		/// does not copy it, so a target keeps its own owner.
		/// </summary>
		private Document m_parent;

		internal string ChannelName
		{
			get { return m_contentPoolName; }
		}
		internal string CollectionName
		{
			get { return m_collectionName; }
		}
		internal long CBSCollectionId
		{
			get { return m_collectionId; }
		}
		internal long CBSContentPoolId
		{
			get { return m_contentPoolId; }
		}

		public Uri GetForeignReference()
		{
			// A pool id of zero, the default, means no source, so no reference is built; the
			// collection id is not checked.
			if (m_contentPoolId == 0)
			{
				return null;
			}

			return ReferenceBuilder.BuildStraighDocReference(m_contentPoolId, m_collectionId, m_parent.ForeignCBSId);
		}

		internal DocumentSourceInfo(Document owner)
		{
			m_parent = owner;
			InitializeMembers();
		}

		internal void DeepCopyTo(DocumentSourceInfo target)
		{
			if (target == null)
			{
				throw new ArgumentNullException();
			}

			target.m_collectionId = m_collectionId;
			target.m_collectionName = m_collectionName;
			target.m_contentPoolId = m_contentPoolId;
			target.m_contentPoolName = m_contentPoolName;
		}

		internal void Initialize(long poolId, string poolName, long collectionId, string collectionName)
		{
			m_contentPoolId = poolId;
			m_collectionId = collectionId;
			m_contentPoolName = poolName;
			m_collectionName = collectionName;
		}

		#region XML Serialization Support

		/// <summary>
		/// Used by <see cref="XmlSchemaProviderAttribute"/> when serializer (XmlValueSerializer or XmlSerializer) discovers the attribute.
		/// </summary>
		/// <remarks>This method validates the XML chunk we would produce and throws and exception if validation fails.</remarks>
		/// <param name="schemaSet">The XmlSchemaSet to which the schema should be added. It cannot be <see langword="null"/>.</param>
		/// <returns>Returns <see cref="XmlQualifiedName"/> for our XSD.</returns>
		public static XmlQualifiedName GetSchema(XmlSchemaSet schemaSet)
		{
			//  In our case GetSchema() will only be called once in lifetime of domain. Therefore it is safe to load LOCAL_SCHEMA each time.
			// If address changes then code should be updated (cache schema and reload it only when namespace changes - e.g schema versioning).
			XmlSchema schema = XmlSchema.Read(new StringReader(LOCAL_SCHEMA), null);
			// The schema is parsed again on every call and added to the caller's set, and the
			// returned name points serializers at the top element in the library namespace.
			schemaSet.XmlResolver = new XmlUrlResolver();
			schemaSet.Add(schema);

			return new XmlQualifiedName(TOP_ELEMENT_NAME, NAMESPACE);
		}

		/// <summary>
		/// Output is the top element wrapping pi, pn, ci and cn in that order, with both ids
		/// written as typed long values.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(TOP_ELEMENT_NAME);
			WriteXmlAsEmbedded(writer);
			writer.WriteEndElement();
		}

		public XmlSchema GetSchema()
		{
			//Do not use this
			throw new NotImplementedException("IXmlSerializable.GetSchema() is not implemented. Use static GetSchema() instead.");
		}

		/// <summary>
		/// Throws XmlException unless the reader is on the top element. After the children,
		/// ReadEndElement expects the closing tag, so an unread extra child makes it throw.
		/// </summary>
		public void ReadXml(XmlReader xmlReader)
		{
			if (!xmlReader.IsStartElement(TOP_ELEMENT_NAME))
			{
				throw new XmlException(String.Format("Expected element missing: {0} element expected", TOP_ELEMENT_NAME));
			}
			// Move to first element of the value ("pdsi") to be consumed
			xmlReader.ReadStartElement(TOP_ELEMENT_NAME);
			ReadXmlAsEmbedded(xmlReader);
			// Move to (virtual) closing tag
			xmlReader.ReadEndElement();
		}

		internal void WriteXmlAsEmbedded(XmlWriter writer)
		{
			writer.WriteStartElement(POOLID_ELEM_NAME);
				writer.WriteValue(m_contentPoolId);
			writer.WriteEndElement();
			writer.WriteElementString(POOLNAME_ELEM_NAME, m_contentPoolName);
			writer.WriteStartElement(COLLECTIONID_ELEM_NAME);
				writer.WriteValue(m_collectionId);
			writer.WriteEndElement();
			writer.WriteElementString(COLLECTIONNAME_ELEM_NAME, m_collectionName);
		}

		/// <summary>
		/// Resets all four values first, then reads the children in order and stops at the first
		/// missing one, keeping the defaults for the rest. For example, a top element holding only
		/// pi=42 and pn yields pool 42 with that name, collection id 0 and an empty collection
		/// name.
		/// </summary>
		internal void ReadXmlAsEmbedded(XmlReader xmlReader)
		{
			InitializeMembers();

			if (! xmlReader.IsStartElement(POOLID_ELEM_NAME))
			{
				// There isn't a sub-tree here (there always should be), so bail out.
				return;
			}
			// Move to the first element of the sub-tree so we can consume the whole sub-tree
			xmlReader.ReadStartElement(POOLID_ELEM_NAME);
			// ReadContentAsLong throws if the text is not a valid long, so a malformed id fails
			// the whole read.
			m_contentPoolId = xmlReader.ReadContentAsLong();
			// Move to the element after the closing tag - POOLID_ELEM_NAME
			xmlReader.ReadEndElement();
			if (!xmlReader.IsStartElement(POOLNAME_ELEM_NAME))
			{
				// We've run out of elements to consume so bail
				return;
			}
			// Move to the first element of the sub-tree so we can consume the whole sub-tree
			m_contentPoolName = xmlReader.ReadElementString(POOLNAME_ELEM_NAME);
			// Note: we don't need to get the next element because "ReadElementString" will move to to it, i.e.
			//  the next element (if there is any).   
			if (!xmlReader.IsStartElement(COLLECTIONID_ELEM_NAME))
			{
				// We've run out of elements to consume so bail
				return;
			}
			xmlReader.ReadStartElement(COLLECTIONID_ELEM_NAME);
			m_collectionId = xmlReader.ReadContentAsLong();
			// Move to the element after the closing tag - COLLECTIONID_ELEM_NAME
			xmlReader.ReadEndElement();
			if (!xmlReader.IsStartElement(COLLECTIONNAME_ELEM_NAME))
			{
				// We've run out of elements to consume so bail
				return;
			}
			m_collectionName = xmlReader.ReadElementString(COLLECTIONNAME_ELEM_NAME);
		}

		/// <summary>
		/// Defines the no-source state; names become empty strings rather than null.
		/// </summary>
		private void InitializeMembers()
		{
			m_contentPoolId = 0;
			m_collectionId = 0;
			m_collectionName = String.Empty;
			m_contentPoolName = String.Empty;
		}


		#endregion
	}
}
