namespace Renmevik.Library.Data
{
   using System;
   using System.IO;
   using System.Xml;
   using System.Xml.Schema;
   using System.Xml.Serialization;
   using System.Collections.Generic;

   using Renmevik.Library.Base;

   /// <summary>
   /// This class is a helper for syncronizing ID of document-specific elements.
   /// </summary>
   /// <example>
   /// This sample shows how use this class to update the trackshots id prior to save.
   /// <code>
   /// 
   /// DocumentIdUpdater updater = new DocumentIdUpdater();
   /// updater.CreateFromDocument(doc); // parse the document and fill the dictionnary
   /// // Do something with the document
   /// updater.UpdateDocumentIds(doc); // parse the document to update each element
   ///
   /// </code>
   /// </example>
   [System.Xml.Serialization.XmlSchemaProvider("GetSchema")]
   public class DocumentIdUpdater : IXmlSerializable, ILocalVisitor
   {
      #region Constructors
      /// <summary>
      /// Constructor
      /// </summary>
      public DocumentIdUpdater()
      {
         m_map = new Dictionary<Int32, Int64>();
      }
      #endregion

      /// <summary>
      /// Set the internal collection with all documnent-specifc element from a document (must use before saving).
      /// </summary>
      /// <param name="document">Document containing all elements</param>
      public void CreateFromDocument(Document document)
      {
         m_visitorForCreating = true;

         document.Accept(this);
      }

      #region Public Properties
      /// <summary>
      /// Id of the document in the database table.
      /// Note : this value is only meaningfull during serialization process,
      /// as it is not really a document-specifc element like trackshots.
      /// </summary>
      public Int64 DocumentDBId
      {
         get;
         set;
      }

      /// <summary>
      ///  Add a "element reference id" to "element database id" to the internal collection
      /// </summary>
      /// <param name="referenceiId">Reference id of the element in the local file</param>
      /// <param name="databaseId">Database id of the element in database</param>
      public void AddMapping(Int32 referenceiId, Int64 databaseId)
      {
         m_map.Add(referenceiId, databaseId);
      }
      #endregion
      #region Public Functions

      /// <summary>
      /// Update the ids of all documnent-specifc elements of a document from the internal collection (must use after saving).
      /// </summary>
      /// <param name="document">Document containing all elements</param>
      public void UpdateDocumentIds(Document document)
      {
         m_visitorForCreating = false;
         document.Accept(this);
      }
      #endregion

      #region IXmlSerializable Members

      /// <summary>
      /// Return the Xml Schema for the structure. Only used when the structure is serialized as root element.
      /// </summary>
      /// <returns>Schema for the structure</returns>
      public XmlSchema GetSchema()
      {
         throw new System.NotImplementedException("IXmlSerializable.GetSchema() is not implemented. Use static GetSchema() instead.");
      }

      /// <summary>
      /// Add the local Xml Schema to the XmlSchemaCollection passed in.
      /// </summary>
      /// <param name="schemaSet">XmlSchemaSet instance.</param>
      /// <returns>The XmlQualifiedName for the structure.</returns>
      public static XmlQualifiedName GetSchema(XmlSchemaSet schemaSet)
      {
         XmlSchema xmlSchema = XmlSchema.Read(new StringReader(LOCAL_SCHEMA), null);
         schemaSet.XmlResolver = new XmlUrlResolver();
         schemaSet.Add(xmlSchema);
         return QUALIFIED_NAME;
      }

      /// <summary>
      /// ReadXml for serialization
      /// </summary>
      /// <param name="reader">ReadXml</param>
      public virtual void ReadXml(XmlReader reader)
      {
         if (!reader.IsStartElement(TOP_ELEMENT_NAME))
         {
            throw new XmlException(string.Format("Expected element missing: {0} element expected", TOP_ELEMENT_NAME));
         }
         reader.ReadStartElement(TOP_ELEMENT_NAME);

         ReadXmlAsEmbedded(reader);

         reader.ReadEndElement();
      }

      /// <summary>
      /// WriteXml for serialization
      /// </summary>
      /// <param name="writer">writer</param>
      public virtual void WriteXml(XmlWriter writer)
      {
         writer.WriteStartElement(TOP_ELEMENT_NAME);

         this.WriteXmlAsEmbedded(writer);

         writer.WriteEndElement();
      }

      /// <summary>
      /// To serialized the structure without the root element.
      /// </summary>
      /// <param name="xmlWriter">XmlWriter instance.</param>
      internal virtual void WriteXmlAsEmbedded(XmlWriter xmlWriter)
      {
         xmlWriter.WriteStartElement(DOCID_ELEMENT_NAME);
         xmlWriter.WriteValue(this.DocumentDBId);
         xmlWriter.WriteEndElement();

         foreach (Int32 id in m_map.Keys)
         {
            xmlWriter.WriteStartElement(REFID_ELEMENT_NAME);
            xmlWriter.WriteAttributeString(REFID_ATTRIBUTE_NAME, id.ToString());
            xmlWriter.WriteValue(m_map[id]);
            xmlWriter.WriteEndElement();
         }
      }

      /// <summary>
      /// To deserialized the structure without the root element.
      /// </summary>
      /// <param name="xmlReader">XmlReader instance.</param>
      internal virtual void ReadXmlAsEmbedded(XmlReader xmlReader)
      {
         InitializeMembers();

         while (true)
         {
            if (xmlReader.IsStartElement(DOCID_ELEMENT_NAME))
            {
               this.DocumentDBId = xmlReader.ReadElementContentAsLong();
            }
            else if (xmlReader.IsStartElement(REFID_ELEMENT_NAME))
            {
               Int32 refId = 0;
               Int32.TryParse(xmlReader.GetAttribute(REFID_ATTRIBUTE_NAME), out refId);

               Int64 dbId = xmlReader.ReadElementContentAsLong();

               this.AddMapping(refId, dbId);
            }
            else if (xmlReader.IsStartElement())
            {
               xmlReader.Skip();
            }
            else
            {
               break;
            }
         };
      }
      #endregion

      #region VISITORS

      /// <summary>
      /// Visit a Media element
      /// </summary>
      /// <param name="media">Media element</param>
      public void VisitMedia(Base.Media media)
      {
      }

      /// <summary>
      /// Visit a Scene element
      /// </summary>
      /// <param name="scene">Scene element</param>
      public void VisitScene(Base.Scene scene)
      {
         Scene trackShot = (Scene)scene;

         if (m_visitorForCreating)
         {
            if (trackShot.Id != 0)
            {
               AddMapping(trackShot.ReferenceId, trackShot.Id);
            }
         }
         else
         {
            Int64 onlineId = 0;
            if (m_map.TryGetValue(trackShot.ReferenceId, out onlineId))
            {
               trackShot.Id = onlineId;
            }
         }
      }

      /// <summary>
      /// Visit a Segment element
      /// </summary>
      /// <param name="segment">Segment element</param>
      public void VisitSegment(Base.Segment segment)
      {
         Segment trackShot = (Segment)segment;

         if (m_visitorForCreating)
         {
            if (trackShot.Id != 0)
            {
               AddMapping(trackShot.ReferenceId, trackShot.Id);
            }
         }
         else
         {
            Int64 onlineId = 0;
            if (m_map.TryGetValue(trackShot.ReferenceId, out onlineId))
            {
               trackShot.Id = onlineId;
            }
         }
      }

      /// <summary>
      /// Visit a FileDescriptionItem element
      /// </summary>
      /// <param name="fileDescItem">FileDescriptionItem element</param>
      public void VisitFileDescriptionItem(Base.FileDescriptionItem fileDescItem)
      {

      }

      /// <summary>
      /// Visit a Document element
      /// </summary>
      /// <param name="document">Document element</param>
      public void VisitDocument(Base.Document document)
      {
         Document localDocument = (Document)document;

         if (m_visitorForCreating)
         {
            if (localDocument.Id != 0)
            {
               this.DocumentDBId = localDocument.Id;
            }
         }
         else
         {
            localDocument.Id = this.DocumentDBId;
         }
      }

      /// <summary>
      /// Visit a Drawing element
      /// </summary>
      /// <param name="drawing">Drawing element</param>
      public void VisitDrawing(Base.Drawing drawing)
      {

      }

      /// <summary>
      /// Visit a AudioComment element
      /// </summary>
      /// <param name="comment">AudioComment element</param>
      public void VisitAudioComment(Base.AudioComment comment)
      {

      }

      /// <summary>
      /// Visit a DeviceTrackProperty element
      /// </summary>
      /// <param name="dtp">DeviceTrackProperty element</param>
      public void VisitDeviceTrackProperty(Base.DeviceTrackProperty dtp)
      {

      }

      /// <summary>
      /// Visit a GraphicDataOverlay element
      /// </summary>
      /// <param name="gdo">GraphicDataOverlay element</param>
      public void VisitGraphicDataOverlay(Base.GraphicDataOverlay gdo)
      {

      }
      #endregion

      #region Private Functions
      private void InitializeMembers()
      {
         m_map.Clear();
      }

      private Int64 GetElementId(Int32 referenceId)
      {
         Int64 id = 0;
         m_map.TryGetValue(referenceId, out id);
         return id;
      }
      #endregion

      #region CONSTS
      private const String NAMESPACE = "http://www.renmevik.example/LibraryLocalData";
      internal const String TOP_ELEMENT_NAME = "diu";
      internal static readonly XmlQualifiedName QUALIFIED_NAME = new XmlQualifiedName(TOP_ELEMENT_NAME, NAMESPACE);
      internal const string XSD_TYPE_NAME = TOP_ELEMENT_NAME;
      private const String NOTHING_ELEMENT_NAME = "n";
      private const String DOCID_ELEMENT_NAME = "di";
      private const String REFID_ELEMENT_NAME = "r";
      private const String REFID_ATTRIBUTE_NAME = "id";

      private const string LOCAL_SCHEMA_CORE =
           "<xs:complexType name='" + DocumentIdUpdater.XSD_TYPE_NAME + "'>" +
                     "<xs:sequence>" +
                     "<xs:element name='" + DocumentIdUpdater.NOTHING_ELEMENT_NAME + "' type='xs:int' />" +
               "</xs:sequence>" +
           "</xs:complexType>";

      private const string LOCAL_SCHEMA = "<xs:schema " +
           "xmlns:tns='" + NAMESPACE + "' " +
           "xmlns:xs='http://www.w3.org/2001/XMLSchema' " +
           "targetNamespace='" + NAMESPACE + "' " +
           "elementFormDefault='qualified' " +
           "attributeFormDefault='unqualified'>" +
           LOCAL_SCHEMA_CORE +
           "<xs:element name='" + DocumentIdUpdater.TOP_ELEMENT_NAME + "' nillable='true' type='tns:" + DocumentIdUpdater.XSD_TYPE_NAME + "' />" +
           "</xs:schema>";
      #endregion
      #region Member Variables
      private Dictionary<Int32, Int64> m_map;
      private Boolean m_visitorForCreating;

      #endregion
   }
}
