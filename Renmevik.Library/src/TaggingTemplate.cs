/*
 * The library's tagging template: the data template behind ITaggingTemplate, reporting each change
 * of a property to PropertyChanged listeners.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
	internal class TaggingTemplate : Renmevik.Library.Data.TaggingTemplate, ITaggingTemplate
	{
		internal TaggingTemplate()
			: this(TaggingTemplateKindEnum.XMLKind)
		{
		}

		internal TaggingTemplate(TaggingTemplateKindEnum kind)
			: base(DocumentFactory.Instance, kind)
		{
			Signature = DocumentFactory.Instance.CreateAuthorSignature();
			Signature.CreationDate = DateTime.UtcNow;
			Signature.ModifiedDate = Signature.CreationDate;
		}

		public Guid Guid
		{
			get { return Uuid; }
		}

		public new string Name
		{
			get { return base.Name; }
			set
			{
				base.Name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public new string Description
		{
			get { return base.Description; }
			set
			{
				base.Description = value;
				NotifyPropertyChanged("Description");
			}
		}

		public new string Thumbnail
		{
			get { return base.Thumbnail; }
			set
			{
				base.Thumbnail = value;
				NotifyPropertyChanged("Thumbnail");
			}
		}

		IKeywordListList ITaggingTemplate.Keywords
		{
			get { return (IKeywordListList)Keywords; }
		}

		/// <summary>
		/// Gives the template the id that the local database assigned it.
		/// </summary>
		internal void SetDatabaseId(long id)
		{
			SetId(id);
		}

		public ITaggingTemplate Clone()
		{
			var clone = new TaggingTemplate(Kind);
			DeepCopyTo(clone);
			return clone;
		}

		public string GenerateWebServiceSerializedForm()
		{
			var text = new StringWriter();
			using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				WriteXml(writer);
			}
			return text.ToString();
		}

		private void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
