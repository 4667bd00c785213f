using System.Xml;
using System.Text;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Library.Base.DataAccess;
using System.IO;
using Renmevik.WebServices.Low;
using DFWS = Renmevik.WebServices.Low;
using BaseTaggingTemplateVariable = Renmevik.Library.Base.TaggingTemplateVariable;
using DataTaggingTemplateVariable = Renmevik.Library.Data.TaggingTemplateVariable;
using Renmevik.WebServices.Low.WebServicesCommon;


namespace Renmevik.Library.Data
{
	/// <summary>
	/// DFDocument-compatible version of TaggingTemplate
	/// </summary>
	public class TaggingTemplate : Library.Base.TaggingTemplate
	{
		protected const string PERSIST_SIGNATURE = "TaggingTemplate";
		protected const int CURRENT_VERSION_NBR = 1;
		const string LOCAL_DBID_ELEMENT_NAME = "li";
		const string TOP_ELEMENT_NAME = "tt";
		const string FILE_EXTENSION = ".dft";
		const string VERSION_ATTR_NAME = "v";

		/// <summary>
		/// Constructor
		/// </summary>
		public TaggingTemplate()
			: base( DocumentFactory.Instance, TaggingTemplateKindEnum.TAGGINGTEMPLATE )
		{
		}

		/// <summary>
		/// Local ID, as calculated by LIBRARYSERVER
		/// </summary>
		public long Id { get; internal set; }

		public bool IsATaggingTemplateFile( string filepath )
		{
			return CheckIsValidFilepath( filepath );
		}


		/// <summary>
		/// File extension for tagging templates
		/// </summary>
		public static string PersistencyFileExtension
		{
			get {
				return FILE_EXTENSION;
			}
		}

		//---------------------------------IXMLSERIALIZABLE------------------------------------------

		//   WRITEXML
		//     - STARTELEMENT "li"
		//     - VALUE of r0's DBID
		//   ENDELEMENT
		// ENDELEMENT
		//

		/// <summary>
		/// Writes xml.
		/// </summary>
		/// <param name="writer"></param>
		public void WriteXml( XmlWriter writer )
		{
			writer.WriteStartElement( TOP_ELEMENT_NAME );

			// Call the parent's method
			base.WriteXml( writer );

			// Write custom stuff
			writer.WriteStartElement( LOCAL_DBID_ELEMENT_NAME );
			writer.WriteValue( Id );
			writer.WriteEndElement();

			writer.WriteEndElement();
		}


		/// <summary>
		/// Reads from XML
		/// </summary>
		/// <param name="xmlReader"></param>
		public void ReadXml( XmlReader xmlReader )
		{
			bool isSkeletonOnly = !xmlReader.IsStartElement( TOP_ELEMENT_NAME );

			if ( isSkeletonOnly )
				xmlReader.ReadStartElement();

			if ( !xmlReader.IsStartElement( TOP_ELEMENT_NAME ) )
				throw new XmlException( string.Format( "Expected element missing: {0} element expected", TOP_ELEMENT_NAME ) );

			xmlReader.ReadStartElement( TOP_ELEMENT_NAME );

			// Call parent first
			base.ReadXml( xmlReader );


			// Reading the root's local DBID if there is one
			if ( xmlReader.IsStartElement( LOCAL_DBID_ELEMENT_NAME ) )
				Id = xmlReader.ReadElementContentAsLong();

			xmlReader.ReadEndElement();

			if ( isSkeletonOnly )
				xmlReader.ReadEndElement();
		}

		/// <summary>
		/// Save into a file
		/// </summary>
		/// <param name="filepath"></param>
		public void SaveToFile( string filepath )
		{
			var writer = new XmlTextWriter( filepath, Encoding.UTF8 );

			writer.WriteStartDocument();
			writer.WriteStartElement( PERSIST_SIGNATURE );
			writer.WriteAttributeString( VERSION_ATTR_NAME, CURRENT_VERSION_NBR.ToString() );

			FullWriteXmlAsEmbedded( writer );

			writer.WriteEndDocument();
			writer.Flush();
			writer.Close();
		}

		/// <summary>
		/// Read from file
		/// </summary>
		/// <param name="filePath"></param>
		public void ReadFromFile( string filePath )
		{
			using ( var reader = XmlReader.Create( filePath ) ) {

			if ( !reader.IsStartElement( PERSIST_SIGNATURE ) )
				throw new XmlException( "Bad (or missing) signature when deserializing tagging template" );

			int v = 0;
			if ( !int.TryParse( reader.GetAttribute( VERSION_ATTR_NAME ), out v ) )
				throw new XmlException( "Missing version number when deserializing tagging template" );

			reader.ReadStartElement();

			FullReadXmlAsEmbedded( reader );

			reader.ReadEndElement();
			reader.Close();
			}
		}

		//--------------TaggingTemplate methods specific to data access -------------------

		protected override void DerivedDeepCopyTo( Library.Base.TaggingTemplate target )
		{
			var data = target as TaggingTemplate;
			if ( data != null ) {
				((TaggingTemplate)target).Id = Id;
			}
		}

		/// <summary>
		/// Reads xml
		/// </summary>
		/// <param name="xmlReader"></param>
		/// <returns></returns>
		protected override bool DerivedReadXmlAsEmbedded( XmlReader xmlReader )
		{
			return false;
		}

		/// <summary>
		/// Writes xml.
		/// </summary>
		/// <param name="writer"></param>
		protected override void DerivedWriteXmlAsEmbedded( XmlWriter writer )
		{
			// Nothing specific here
		}

		//-----------------------------PRIVATE-----------------------------

		protected internal TaggingTemplate( IElementFactory factory, TaggingTemplateKindEnum kind )
			: base( factory, kind )
		{
		}

		/// <summary>
		/// Special-cased: init Id directly
		/// </summary>
		/// <param name="id"></param>
		protected void SetId( long id )
		{
			Id = id;
		}

		/// <summary>
		/// Call base, then reset the Id, called only when reading at the root
		/// </summary>
		/// <param name="reader"></param>
		protected void ReadXmlOnRoot( XmlReader reader )
		{
			base.ReadXml( reader );
			Id = 0;
		}

		/// <summary>
		/// Call base, called only when writing at the root
		/// </summary>
		/// <param name="writer"></param>
		protected void WriteXmlOnRoot( XmlWriter writer )
		{
			base.WriteXml( writer );
		}

		static bool CheckIsValidFilepath( string filepath )
		{
			string fileExt = Path.GetExtension( filepath );

			if ( string.IsNullOrEmpty( fileExt ) )
				return false;

			return (string.Compare( fileExt, FILE_EXTENSION, true ) == 0) ?  true : false;

		}
	}
}
