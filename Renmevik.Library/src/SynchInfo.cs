using System;
using System.Collections.Generic;

namespace Renmevik.Library
{
	/// <summary>
	/// How an item of the local library stands against its cloud copy.
	/// </summary>
	public class ItemLocalSynchInfo
	{
		public enum SynchStatusEnum
		{
			NotLocal,
			NotRemote,
			LocalMustBeDeleted,
			LocalMustBeUpdated,
			RemoteMustBeDeleted,
			RemoteMustBeUpdated,
			LocalAndRemoteBothEdited
		}

		/// <summary>
		/// A collection that holds the item, by its cloud id.
		/// </summary>
		public class CollectionLink
		{
			public long RemoteCollectionId { get; set; }
		}

		public int LocalDBId { get; set; }
		public long RemoteDBId { get; set; }
		public SynchStatusEnum SynchStatus { get; set; }
		public List<CollectionLink> CollectionLinks { get; set; }
	}

	/// <summary>
	/// The links between documents and collections to create or delete, locally and in the cloud.
	/// </summary>
	public class CollDocLinkSynchInfoSet
	{
		public CollDocLinkSynchInfoSet()
		{
			LocalToCreate = new Dictionary<int, ICollection<long>>();
			LocalToDelete = new Dictionary<int, List<int>>();
			RemoteToCreate = new Dictionary<long, List<long>>();
			RemoteToDelete = new Dictionary<long, List<long>>();
		}

		/// <summary>
		/// Local document id to the cloud ids of the collections it must join.
		/// </summary>
		public Dictionary<int, ICollection<long>> LocalToCreate { get; private set; }

		/// <summary>
		/// Local document id to the local ids of the collections it must leave.
		/// </summary>
		public Dictionary<int, List<int>> LocalToDelete { get; private set; }

		public Dictionary<long, List<long>> RemoteToCreate { get; private set; }
		public Dictionary<long, List<long>> RemoteToDelete { get; private set; }
		public DateTimeOffset SynchUTCTSRemote { get; set; }
	}
}
