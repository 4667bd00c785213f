/*
 * Exposes the shared document element factory through one static property.
 */
namespace Renmevik.Library
{
	public static class Factory
	{
		public static IDocumentElementFactory Document
		{
			get { return DocumentFactory.Instance; }
		}
	}
}
