using System;

namespace Renmevik.Library
{
	/// <summary>
	/// A collection of the local library: its local id, name and the id of its cloud copy.
	/// </summary>
	public class CollectionInfo
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public long RemoteDbId { get; set; }
		public DateTime ModifiedDate { get; set; }
	}

	/// <summary>
	/// A collection of the local library that can be renamed (Repository.GetCollection).
	/// </summary>
	public interface ICollection
	{
		string Name { get; set; }
		DateTime ModifiedDate { get; set; }
	}
}
