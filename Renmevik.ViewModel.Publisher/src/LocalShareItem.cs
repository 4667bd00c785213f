/*
 * Tracks whether a presenter item can be shared, and fetches its share URL and thumbnail only when
 * first needed. Setting PresenterItem or LinkToShare runs EvaluateState. EvaluateState either
 * settles Status or sets it to Content_NotRetrieved. Reading ShareCode, ThumbnailUrl or CanShare
 * then calls GetShareCode. In the Content_NotRetrieved case, GetShareCode marks the item
 * Content_Retrieving and asks the retriever for the URL of RemoteContentReference. The retriever's
 * success and error events reach two handlers. These accept only the reply for the pending
 * reference and set the final Status, ShareCode and ThumbnailUrl, raising property changes for
 * bound views.
 */
#region Using Directives

using System;
using System.Collections.Specialized;
using System.ComponentModel;

using Renmevik.Common;

using Renmevik.DCPSecurity.Base;

using Renmevik.Library.Base;

using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;

#endregion

namespace Renmevik.ViewModel.Publisher
{
	public class LocalShareItem : BindableObject, ILocalShareItem
	{
        #region Public Methods & Properties

        /// <summary>
        /// Subscribes to both retriever events for the object's whole life. Status starts as
        /// Content_InvalidItem because no presenter item is attached yet.
        /// </summary>
        public LocalShareItem(ISessionManager sessionManager, IShareUrlDataRetriever shareUrlRetriever)
		{
			m_sessionManager = Guard.ArgumentNull("ISessionManager", sessionManager);
			m_shareUrlRetriever = Guard.ArgumentNull("IShareUrlDataRetriever", shareUrlRetriever);

			m_shareUrlRetriever.ShareUrlRetrieved += new ShareUrlRetrievedHandler(OnShareUrlRetrieved);
			m_shareUrlRetriever.ShareUrlRetrievalError += new ShareUrlRetrievalErrorHandler(OnShareUrlRetrievalError);
			LinkToShare = LinkToShare.SyncedItem;
			Status = State.Content_InvalidItem;
		}

		public State Status
		{
			get { return m_state; }
			// A change is raised only when the value differs, so repeated evaluations to the same
			// state stay silent.
			private set
			{
				if (m_state == value)
					return;
				m_state = value;
				RaisePropertyChanged("Status");
			}
		}

		public LinkToShare LinkToShare
		{
			get { return m_linkToShare; }
			// Switching the link kind invalidates any earlier result. The state is recomputed for
			// the new kind and the cached code is cleared, which also notifies CanShare when a
			// code was present.
			set
			{
				if (value == m_linkToShare)
					return;
				m_linkToShare = value;
				EvaluateState();
				ShareCode = null;
			}
		}

		/// <summary>
		/// Reading this can start a retrieval through GetShareCode. It turns true only after the
		/// retriever reports a URL and Status becomes Content_Available.
		/// </summary>
		public bool CanShare
		{
			get
			{
				return GetShareCode() && Status == State.Content_Available;
			}
		}

		public IPresenterItem PresenterItem
		{
			get { return m_presenterItem; }
			// Moves the PropertyChanged subscription from the old item to the new one, so only the
			// current item can trigger re-evaluation. Items from a web presenter context are
			// always shared by their remote reference.
			set
			{
				if (m_presenterItem == value)
					return;

				if (m_presenterItem != null)
				{
					m_presenterItem.PropertyChanged -= OnPresenterItemPropertyChanged;
				}

				m_presenterItem = value;

				if (m_presenterItem != null)
                {
					m_presenterItem.PropertyChanged += OnPresenterItemPropertyChanged;
				}

				if (m_presenterItem != null && m_presenterItem.PresenterContext.IsWeb)
				{
					LinkToShare = LinkToShare.RemoteItem;
				}

				EvaluateState();
				// The field is cleared without the setter, and the notifications below are raised
				// explicitly. This makes bindings refresh even when Status or the code did not
				// change, since those setters stay silent on equal values.
				m_shareCode = null;
				RaisePropertyChanged("Status");
				RaisePropertyChanged("ShareCode");
				RaisePropertyChanged("PresenterItem");
				RaisePropertyChanged("RemoteContentReference");
			}
		}

		public string ItemName
		{
			get;
			set;
		}

		public String ShareCode
		{
			get
			{
				// Returns the cached code only once the state is settled. While a fetch is needed
				// or in flight this returns null, and the first read in Content_NotRetrieved
				// starts the fetch.
				if (GetShareCode())
				{
					return m_shareCode;
				}
				else
				{
					return null;
				}

			}
			protected set
			{
				if (m_shareCode == value)
					return;
				m_shareCode = value;
				RaisePropertyChanged("ShareCode");
				RaisePropertyChanged("CanShare");
			}
		}

		public string ThumbnailUrl
		{
			get
			{
				if (GetShareCode())
				{
					return m_thumbnailUrl;
				}
				else
				{
					return null;
				}

			}
			protected set
			{
				if (m_thumbnailUrl == value)
					return;
				m_thumbnailUrl = value;
				RaisePropertyChanged("ThumbnailUrl");
			}
		}

		public DCPReference RemoteContentReference
		{
			get
			{
				// Yields null in states where no remote reference can exist.
				if (Status == State.Content_NotInSyncSpace ||
					Status == State.Content_NotSynchedYet ||
					Status == State.Content_NeverPublished ||
					Status == State.Content_InvalidItem)
				{
					return null;
				}
				if (PresenterItem == null)
					return null;
				// A synced match gives a three-part reference (channel, parent collection id, item
				// id), and a synced collection gives a two-part one (channel, own id). A match
				// whose parent is not a synchronization item yields null.
				if (LinkToShare == LinkToShare.SyncedItem)
				{
					var syncItem = PresenterItem as IPresenterItemSynchronization;
					if (syncItem == null)
						return null;
					if (!syncItem.HasBeenSynchronized)
						return null;
					long channelId = syncItem.RemoteChannelId;
					if (PresenterItem is IPresenterItemMatch)
					{
						var syncCollection = (PresenterItem as IPresenterItemMatch).ParentCollection as IPresenterItemSynchronization;
						if (syncCollection != null)
						{
							return new DCPReference(channelId, syncCollection.RemoteDBId, syncItem.RemoteDBId);
						}
					}
					else if (PresenterItem is IPresenterItemCollection)
					{
						return new DCPReference(channelId, syncItem.RemoteDBId);
					}
				}
				else
				{
					// A published item takes the reference from the CR query parameter of its web
					// URL. Any other link kind uses the item's own ContentReference.
					if (LinkToShare == LinkToShare.PublishedItem)
					{
						if (PresenterItem.WebUrl == null)
							return null;

						return GetDCPReferenceFromURL(PresenterItem.WebUrl);
					}
					else
					{
						return PresenterItem.ContentReference;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Extracts the DCPReference from a given URL.
		/// </summary>
		/// <param name="url">a web publish URL</param>
		/// <returns>DCP reference or null</returns>
		private static DCPReference GetDCPReferenceFromURL(string url)
		{
			// The Uri constructor throws for a relative or malformed string, so WebUrl must be
			// absolute here.
			Uri uri = new Uri(url, UriKind.Absolute);
			string query = uri.Query;

			if (string.IsNullOrEmpty(query))
			{
				return null;
			}

			// Example: query "?CR=abc&x=1" parses to CR="abc" and x="1", so the reference is built
			// from "abc".
			var queryCollection = ParseQueryString(query);

			if (queryCollection["CR"] != null)
			{
				return new DCPReference(queryCollection["CR"]);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Parses the query string.
		/// </summary>
		/// <param name="queryString">The query string.</param>
		/// <returns></returns>
		private static NameValueCollection ParseQueryString(string queryString)
		{
			NameValueCollection nvc = new NameValueCollection();
			// No URL decoding is done. Each value is the text after the first '=' of its pair, up
			// to any second '=', trimmed. NameValueCollection.Add keeps every value of a repeated
			// key, and the indexer returns them comma-joined, so "CR=a&CR=b" yields "a,b".
			string[] kvp = queryString.Split(new char[] { '&' });

			foreach (var keyValue in kvp)
			{
				var res = keyValue.Split(new char[] { '=' });
				if (res.Length < 1)
				{
					continue;
				}

				// Trimming '?' removes the leading question mark that Uri.Query leaves on the
				// first key.
				string key = res[0].Trim(new char[] { '?', ' ' });
				string value = res.Length > 1 ? res[1].Trim() : string.Empty;
				nvc.Add(key, value);
			}

			return nvc;
		}

		public enum ShareableState
		{
			Shareable = 0,
			NotShareable = 1,
			NotInSyncSpace = 2,
			NotSyncYet = 4,
			NoWebUrl = 8
		}

		#endregion

		#region Private methods

		private bool GetShareCode()
		{
			// These states need no fetch, so callers may read the cached fields at once.
			if (Status == State.Content_Available ||
				Status == State.Content_Missing ||
				Status == State.Content_NeverPublished ||
				Status == State.Content_RetrievalError ||
				Status == State.Content_NoAccessRight ||
				Status == State.Content_InvalidItem ||
				Status == State.Content_NotSynchedYet ||
				Status == State.Content_NotInSyncSpace)
				return true;
			// With nothing to look up, no request is sent.
			if (RemoteContentReference == null)
				return true;
			// A request is already in flight, and returning false avoids sending a duplicate.
			if (Status == State.Content_Retrieving)
				return false;
			// Status and m_pendingReference are set before the request. A reply raised before
			// RetrieveShareUrl returns therefore still passes the handlers' checks.
			Status = State.Content_Retrieving;
			m_pendingReference = RemoteContentReference;
			m_shareUrlRetriever.RetrieveShareUrl(m_sessionManager, m_pendingReference);
			return false;
		}

		/// <summary>
		/// Maps the item and link kind to a status without any remote call. Content_NotRetrieved
		/// means the next read may start a fetch. For synced items, only matches must be inside a
		/// sync collection, while both matches and collections must have been synchronized.
		/// </summary>
		private void EvaluateState()
		{
			if (PresenterItem == null)
			{
				Status = State.Content_InvalidItem;
				return;
			}
			if (LinkToShare == LinkToShare.SyncedItem)
			{
				var syncItem = PresenterItem as IPresenterItemSynchronization;
				if (syncItem == null)
				{
					Status = State.Content_InvalidItem;
					return;
				}
				var matchItem = syncItem as IPresenterItemMatch;
				if (matchItem != null && !syncItem.IsInSyncCollection)
				{
					Status = State.Content_NotInSyncSpace;
					return;
				}
				if (!syncItem.HasBeenSynchronized)
				{
					Status = State.Content_NotSynchedYet;
					return;
				}
				Status = State.Content_NotRetrieved;
				return;
			}
			if (LinkToShare == LinkToShare.PublishedItem)
			{
				if (String.IsNullOrEmpty(PresenterItem.WebUrl))
				{
					Status = State.Content_NeverPublished;
					return;
				}
				Status = State.Content_NotRetrieved;
				return;
			}
			if (m_presenterItem.ContentReference == null)
			{
				Status = State.Content_InvalidItem;
				return;
			}
			Status = State.Content_NotRetrieved;
		}

        #endregion

        #region Private callback methods

        private void OnPresenterItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the properties that EvaluateState reads trigger re-evaluation. The cached share
			// code is left as it is.
			if ((sender is IPresenterItemSynchronization && IsProperty(sender, e, "HasBeenSynchronized")) ||
				(sender is IPresenterItemSynchronization && IsProperty(sender, e, "IsInSyncCollection")) ||
				IsProperty(sender, e, "WebUrl"))
			{
				EvaluateState();
			}
		}

		private void OnShareUrlRetrieved(DCPReference dcpReference, GetSharedUrlResult result)
		{
			// Replies are dropped unless a fetch is pending for the same reference. This way, a
			// late answer for an earlier item or link kind cannot overwrite the current state.
			if (Status != State.Content_Retrieving || !Equals(dcpReference, m_pendingReference))
				return;
			if (String.IsNullOrEmpty(result.SharedUrl))
			{
				// An empty URL with a still resolvable reference means no access on an invalid
				// session token, otherwise missing content. Without a reference, the item counts
				// as never published.
				if (RemoteContentReference != null)
				{
					if (result.OperationStatus == GetSharedUrlOperationStatusEnum.OperationStatusInvalidSessionSecurityToken)
					{
						Status = State.Content_NoAccessRight;
					}
					else
					{
						Status = State.Content_Missing;
					}
				}
				else
				{
					Status = State.Content_NeverPublished;
				}
				ShareCode = null;
				ThumbnailUrl = null;
				// Raised explicitly because the ShareCode setter stays silent when the code was
				// already null.
				RaisePropertyChanged("CanShare");
				return;
			}
			// Status is set first so that, when the ShareCode setter raises CanShare, listeners
			// already read true.
			Status = State.Content_Available;
			ThumbnailUrl = result.ThumbnailUrl;
			ShareCode = result.SharedUrl;
		}

		private void OnShareUrlRetrievalError(Exception exception, DCPReference dcpReference)
		{
			if (Status != State.Content_Retrieving || !Equals(dcpReference, m_pendingReference))
				return;
			// Any exception from the retriever ends in Content_RetrievalError. GetShareCode counts
			// that state as settled, so no retry is made on later reads.
			Status = State.Content_RetrievalError;
			ShareCode = null;
			ThumbnailUrl = null;
		}


        #endregion

        #region Private fields

        private ISessionManager m_sessionManager;
		private IShareUrlDataRetriever m_shareUrlRetriever;
		private State m_state;
        private string m_shareCode;
        private string m_thumbnailUrl;
		private IPresenterItem m_presenterItem;
		private LinkToShare m_linkToShare;
		/// <summary>
		/// Reference of the outstanding request, compared with each reply to discard stale ones.
		/// </summary>
		private DCPReference m_pendingReference;

		#endregion
	}
}
