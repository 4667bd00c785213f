/*
 * Wraps one locally stored match document as a presenter item. It keeps a lightweight summary
 * record in m_matchBasicPlus for cheap reads and loads the full library document into m_match
 * through TxManager, either on a BackgroundWorker (GetMatchAsync) or by blocking (GetMatch). Most
 * getters read the loaded document first, then the summary, and otherwise start an async load.
 * Setters force a synchronous load, write to the document, stamp ModifiedDate and mark the item
 * dirty; UpdateDB later commits and refreshes the content references of the whole scene and
 * segment tree. CreateFromLibraryDocument builds the PIScene and PISegment children, keeping
 * m_scenes, m_sections and the document's scene list aligned by index.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Renmevik.Common;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using Renmevik.Model;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Session;
using Base = Renmevik.Library.Base;
using System.Linq;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Model.LocalPresenter
{
	/// <summary>
	/// Besides the presenter item members it implements IPresenterItemSynchronization through
	/// RemoteDBId, RemoteChannelId, IsInSyncCollection, HasBeenSynchronized and
	/// RemoteContentReference, all defined near the end of the class.
	/// </summary>
	public class PIMatch : Renmevik.Model.PresenterCommon.PIMatch, IPresenterItemSynchronization
	{
		#region Member variables

		/// <summary>
		/// Summary record, cast to RGMatchExtended when assigned. Getters fall back to it while
		/// m_match is null. UpdateMatchBasicPlus copies document values into it before the document
		/// is dropped, and UpdateContentReferences writes the saved id into it.
		/// </summary>
		protected Library.RGMatchExtended m_matchBasicPlus = null;
		/// <summary>
		/// Full library document; null means not retrieved, which drives IsRetrieved and State.
		/// Assign it through the Match setter, which moves the PropertyChanged subscription and
		/// clears scenes on null.
		/// </summary>
		protected Library.IDocument m_match = null;

		/// <summary>
		/// Presenter-side view of the document's attached files. The AttachedFileList getter
		/// rebuilds it when its count differs from the library list; AddAttachedFile and
		/// RemoveAttachedFile also edit it directly.
		/// </summary>
		protected ObservableCollection<Library.Base.DownloadFileInfo> m_attachedFiles = null;

		/// <summary>
		/// Null until GetOwnerCollectionList or InitOwnerCollectionList first runs; after that it
		/// holds only PICollection instances already present in the global cache.
		/// </summary>
		protected ObservableCollection<IPresenterItemCollection> m_ownerCollectionList = null;

		/// <summary>
		/// Guards m_isLocked2 so TryAcquireLock2 and ReleaseLock2 test and change the flag as one
		/// step.
		/// </summary>
		private object m_lockObject2 = new object();
		/// <summary>
		/// Serialises CreateFromLibraryDocument, UpdateFromLibraryDocument and the m_match null
		/// re-checks in GetMatch and the async completion. Monitor locks are reentrant, so
		/// CreateFromLibraryDocument taking it again inside GetMatch's lock on the same thread does
		/// not block.
		/// </summary>
		private object m_criticalSectionObject = new object();

		/// <summary>
		/// Cached merge of match and scene audio comments; null means the AudioCommentList getter
		/// rebuilds it, and InvalidateData resets it to null.
		/// </summary>
		protected Library.Base.AudioCommentList m_audioCommentList = null;

		protected ObservableCollection<IPresenterItemStatusInfo> m_statusInfoList = null;
		/// <summary>
		/// Set only by DoDeleteMatch after the delete steps succeed; it makes State report Deleted
		/// and turns both UpdateDB overloads into no-ops.
		/// </summary>
		protected bool m_isDeleted = false;

		/// <summary>
		/// True while CreateFromLibraryDocument is adding children, so State reports NotInitialized
		/// even though m_match has already been assigned.
		/// </summary>
		protected bool m_isTemporaryIncomplete = false;

		/// <summary>
		/// Taken from m_match.Drawing.DrawingDocument.Document by UpdateDrawingDocument or the
		/// DrawingDocument setter; HasDrawingDocument only tests whether it is set.
		/// </summary>
		protected DrawingDocumentWrapper m_drawingDocumentWrapper = null;

		/// <summary>
		/// Opaque string held for callers; this class only stores it and raises a change
		/// notification.
		/// </summary>
		private string m_externalSerialization = null;

		/// <summary>
		/// Mirrors the document Kind: CreateFromLibraryDocument sets it from the document, and the
		/// property setter writes it back to the document when one is loaded.
		/// </summary>
		private bool m_isContainerForStoryboard = false;

		/// <summary>
		/// Segment whose deletion waits for the async load; InsideDeleteSegment_PropertyChanged
		/// consumes it and sets it back to null.
		/// </summary>
		private IPresenterItemSegment m_piSegmentOnDeletion = null;

		#endregion

		#region Constructor / Init.

		/// <summary>
		/// Creates the status and attached-file collections up front. The owner list stays null so
		/// it is fetched lazily the first time it is needed.
		/// </summary>
		internal PIMatch()
			: base()
		{
			m_statusInfoList = new ObservableCollection<IPresenterItemStatusInfo>();
			m_attachedFiles = new ObservableCollection<Library.Base.DownloadFileInfo>();
			m_ownerCollectionList = null;
		}

		/// <summary>
		/// Builds an item from a summary record before the full document is loaded. A null summary
		/// throws, and a summary that is not an RGMatchExtended fails the cast.
		/// </summary>
		internal PIMatch(Library.Base.MatchBasic matchBasic)
			: this()
		{
			if (matchBasic == null)
			{
				throw new PresenterModelException("Cannot create a PIMatch with a null MatchBasic.");
			}

			m_matchBasicPlus = (Library.RGMatchExtended)matchBasic;

			// Pool, collection and match id come from the summary, so Id and cache lookups work
			// before any document is loaded.
			m_contentReference = new Library.Base.DCPReference(
				matchBasic.ContentPoolId,
				matchBasic.CollectionId,
				matchBasic.Id);
		}

		/// <summary>
		/// After a commit, pushes the document's identity down to the match, every scene and every
		/// segment reference, and into the summary ids. A positive document Id is used directly;
		/// otherwise the Guid is used, and an empty Guid throws NotSupportedException. With bNotify
		/// true it assigns new DCPReference objects through the setters; with false it mutates the
		/// existing objects in place, so references already used as hashtable keys keep their
		/// identity.
		/// </summary>
		internal void UpdateContentReferences(bool bNotify)
		{
			long poolId = ContentReference.PoolId;
			long collectionId = ContentReference.CollectionId;
			long libraryMatchId = m_match.Id;

			if (bNotify)
			{
				// We must raise system property since it has been affected when match has been saved.
				if (libraryMatchId > 0)
				{
					// For example pool 3, collection 7 and a saved id 42 give a match reference
					// (3, 7, 42); its scenes then become (3, 7, 42, sceneId).
					ContentReference = new Library.Base.DCPReference(
						poolId,
						collectionId,
						libraryMatchId);
				}
				else
				{
					// A document not yet given a positive id is identified by its Guid, and the
					// reference keeps pool and collection but no match id.
					if (m_match.Guid != Guid.Empty)
					{
						ContentReference = new Library.Base.DCPReference(
							poolId,
							collectionId);
						ContentReference.MatchUuid = m_match.Guid;
					}
					else
					{
						throw new NotSupportedException();
					}
				}

				// Sync up the query structure.
				if (m_matchBasicPlus != null)
				{
					// The summary id follows the saved document id, so later summary-based reads
					// such as IsInvalidateRequired compare against the right value.
					m_matchBasicPlus.Id = libraryMatchId;
				}
				foreach (PIScene piScene in m_scenes)
				{
					// Evaluate the libScene.Id vs the a reference to the scene.
					// This is needed in the case where there is a reference to
					// a scene in a library where the scene need to be discovered.
					long libSceneId = piScene.Scene.Id;
					// A scene that was never saved on its own has Id 0; for example an Id of 0 and
					// a ReferenceId of 5 give a SceneId of 5.
					if (libSceneId == 0)
					{
						libSceneId = piScene.Scene.ReferenceId;
					}

					if (libraryMatchId > 0)
					{
						piScene.ContentReference = new Library.Base.DCPReference(
							poolId,
							collectionId,
							libraryMatchId,
							libSceneId);
					}
					else
					{
						if (m_match.Guid != Guid.Empty)
						{
							// The Guid form of a scene or segment reference carries no pool or
							// collection id.
							piScene.ContentReference = new Library.Base.DCPReference(
								m_match.Guid,
								libSceneId);
						}
						else
						{
							throw new NotSupportedException();
						}
					}

					if (piScene.SceneBasic != null)
					{
						piScene.SceneBasic.Id = libSceneId;
					}

					foreach (PISegment piSegment in piScene.SegmentList)
					{
						long libSegmentId = piSegment.Segment.Id;
						if (libSegmentId == 0)
						{
							libSegmentId = piSegment.Segment.ReferenceId;
						}
						if (libraryMatchId > 0)
						{
							piSegment.ContentReference = new Library.Base.DCPReference(
								poolId,
								collectionId,
								libraryMatchId,
								libSceneId,
								libSegmentId);
						}
						else
						{
							if (m_match.Guid != Guid.Empty)
							{
								piSegment.ContentReference = new Library.Base.DCPReference(
									m_match.Guid,
									libSceneId,
									libSegmentId);
							}
							else
							{
								throw new NotSupportedException();
							}
						}

						if (piSegment.SegmentBasic != null)
						{
							piSegment.SegmentBasic.Id = libSegmentId;
						}
					}
				}
			}
			else
			{
				// No SystemPropertyChange need to be notified since the Id could change.
				// Be aware that it is necessary to access the hashtable by using the
				// recorded reference and not by using one based on hash codes.
				if (libraryMatchId > 0)
				{
					// In-place branch: only the id fields are rewritten, and the reference objects
					// themselves stay the same.
					ContentReference.MatchId = libraryMatchId;
				}
				else
				{
					if (m_match.Guid != Guid.Empty)
					{
						ContentReference.MatchUuid = m_match.Guid;
					}
					else
					{
						throw new NotSupportedException();
					}
				}

				// Sync up the query structure.
				if (m_matchBasicPlus != null)
				{
					m_matchBasicPlus.Id = libraryMatchId;
				}
				foreach (PIScene piScene in m_scenes)
				{
					// Evaluate the libScene.Id vs the a reference to the scene.
					// This is needed in the case where there is a reference to
					// a scene in a library where the scene need to be discovered.
					long libSceneId = piScene.Scene.Id;
					if (libSceneId == 0)
					{
						libSceneId = piScene.Scene.ReferenceId;
					}

					if (libraryMatchId > 0)
					{
						piScene.ContentReference.MatchId = libraryMatchId;
					}
					else
					{
						if (m_match.Guid != Guid.Empty)
						{
							piScene.ContentReference.MatchUuid = m_match.Guid;
						}
						else
						{
							throw new NotSupportedException();
						}
					}

					// Unlike the notify branch, SceneId is always rewritten here, even when the
					// match id was not changed.
					piScene.ContentReference.SceneId = libSceneId;

					if (piScene.SceneBasic != null)
					{
						piScene.SceneBasic.Id = libSceneId;
					}

					foreach (PISegment piSegment in piScene.SegmentList)
					{
						long libSegmentId = piSegment.Segment.Id;
						if (libSegmentId == 0)
						{
							libSegmentId = piSegment.Segment.ReferenceId;
						}
						if (libraryMatchId > 0)
						{
							piSegment.ContentReference.MatchId = libraryMatchId;
						}
						else
						{
							if (m_match.Guid != Guid.Empty)
							{
								piSegment.ContentReference.MatchUuid = m_match.Guid;
							}
							else
							{
								throw new NotSupportedException();
							}
						}

						piSegment.ContentReference.SceneId = libSceneId;
						piSegment.ContentReference.SegmentId = libSegmentId;

						if (piSegment.SegmentBasic != null)
						{
							piSegment.SegmentBasic.Id = libSegmentId;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets a browser show the child count from the summary without starting a document load;
		/// once the document is loaded, the base count of m_scenes is used.
		/// </summary>
		public override int GetChildCount()
		{
			if (m_matchBasicPlus != null && m_match == null)
			{
				// The PresenterBrowser will check first the SceneCount, 
				// before calling GetMatch. In order to be optimal, doesn't
				// trigger a GetMatch here.
				return m_matchBasicPlus.SceneCount;
			}
			else
			{
				return base.GetChildCount();
			}
		}

		/// <summary>
		/// True only for a summary of this same match when there is no summary yet or the incoming
		/// summary is newer. For example, a stored ModifiedDate of 10:00 and an incoming 10:05
		/// require an invalidate.
		/// </summary>
		public override bool IsInvalidateRequired(Library.Base.MatchBasic matchBasic)
		{
			return matchBasic != null && matchBasic.Id == Id && (m_matchBasicPlus == null || ModifiedDate < matchBasic.ModifiedDate);
		}
		/// <summary>
		/// Replaces the summary through MatchBasic, which rebuilds the content reference and
		/// re-raises every summary-backed property.
		/// </summary>
		public override void Invalidate(Library.Base.MatchBasic matchBasic)
		{
			if (matchBasic == null || matchBasic.Id != Id)
			{
				throw new PresenterModelException("Cannot Invalidate PIMatch. Wrong matchBasic argument.");
			}

			MatchBasic = matchBasic;
		}

		/// <summary>
		/// The setter reads value.Id, so it needs a non-null RGMatchExtended. An id of 0 keeps the
		/// existing content reference, and the notifications cover every property that can be
		/// answered from the summary.
		/// </summary>
		internal Library.Base.MatchBasic MatchBasic
		{
			get
			{
				return m_matchBasicPlus;
			}
			set
			{
				m_matchBasicPlus = (Library.RGMatchExtended)value;
				if (m_matchBasicPlus.Id != 0)
				{
					// since Id hasn't changed, we could update contentReference directly.
					ContentReference = new Library.Base.DCPReference(
						m_matchBasicPlus.ContentPoolId,
						m_matchBasicPlus.CollectionId,
						m_matchBasicPlus.Id);
				}

				// These properties could be retrieved from MatchBasic.
				// Notify that we have a valid MatchBase.
				// This is called when IsRetrieved is true.
				RaisePropertyChanged("Id");
				RaisePropertyChanged("Name");
				RaisePropertyChanged("Description");
				RaisePropertyChanged("Thumbnail");
				RaisePropertyChanged("AnnotationCount");
				RaisePropertyChanged("CreatedDate");
				RaisePropertyChanged("ModifiedDate");
				RaisePropertyChanged("IsTrailer");
				RaisePropertyChanged("Trailer");
				RaisePropertyChanged("OverallVideoDuration");
				RaisePropertyChanged("TotalViewCount");
				RaisePropertyChanged("KeywordList");
				RaisePropertyChanged("IsKeywordListNull");
				RaisePropertyChanged("Signature");
				RaisePropertyChanged("OverallMediaSizeInBytes");
				RaisePropertyChanged("AttachedFileList");
			}
		}
		/// <summary>
		/// The getter starts an async load and returns null until the document is present. It never
		/// blocks; use GetMatch when a blocking load is needed.
		/// </summary>
		public Library.IDocument Match
		{
			get
			{
				if (GetMatchAsync())
				{
					return m_match;
				}
				return null;
			}
			// Order matters: the handler comes off the old document, UpdateMatchBasicPlus copies
			// from the old document while m_match still points to it, and only then is the field
			// replaced.
			internal set
			{
				if (m_match != null)
				{
					m_match.PropertyChanged -= Match_PropertyChanged;
				}

				if (value == null)
				{
					UpdateMatchBasicPlus();
				}

				m_match = value;

				if (m_match != null)
				{
					m_match.PropertyChanged += Match_PropertyChanged;

					if (m_match.Keywords != null)
					{
						// Keywords are sorted each time a document is attached, including when
						// CreateFromLibraryDocument reassigns the same one.
						m_match.Keywords.Sort();
					}
				}
				else
				{
					// Iterates a copy because RemoveChild removes from m_scenes during the loop.
					foreach (IPresenterItemScene scene in new List<IPresenterItemScene>(m_scenes))
					{
						RemoveChild(scene);
					}
				}
			}
		}

		internal bool IsMatchNull
		{
			get { return m_match == null; }
		}

		#endregion

		#region IPresenterItemCollection Members

		/// <summary>
		/// Public append with no device track; AddScene uses the private overload to pass media.
		/// </summary>
		public override void AddChild(IPresenterItem item)
		{
			AddChild(item, (Uri)null, null);
		}

		/// <summary>
		/// Appends a PIScene. It rejects non-PIScene items and items that already have a parent. A
		/// missing reference is seeded with SceneId long.MinValue as an unknown marker, then
		/// resolved to the library ReferenceId. The library scene is added to the document only
		/// when it is absent. The optional device track is added last, then listeners are notified.
		/// </summary>
		private void AddChild(IPresenterItem item, Uri videoMedia, Library.Base.MediaProperties videoMediaProperties)
		{
			PIScene piScene = item as PIScene;
			if (piScene == null)
			{
				throw new PresenterModelException("PIMatch.AddChild: PIScene expected");
			}

			if (item.Parent != null)
			{
				throw new PresenterModelException("PIMatch.AddChild: item.Parent != null");
			}
			if (m_scenes == null)
			{
				throw new PresenterModelException("PIMatch.AddChild: m_scenes == null");
			}

			// The scene reference copies the match reference, so pool, collection and match id
			// carry over while the scene id stays unresolved.
			if (item.ContentReference == null && ContentReference != null)
			{
				item.ContentReference = new Library.Base.DCPReference(ContentReference);
				item.ContentReference.SceneId = long.MinValue;
			}

			item.Parent = this;

			item.PropertyChanged += this.Scene_PropertyChanged;

			// m_scenes and m_sections are kept at identical indices; MoveChild and RemoveChild
			// rely on that alignment.
			int index = m_scenes.Count;

			m_scenes.Insert(index, piScene);
			m_sections.Insert(index, piScene);

			PIScene scene = item as PIScene;
			// The IndexOf check stops duplicates when CreateFromLibraryDocument adds scenes that
			// already come from document.Scenes.
			if (m_match != null && m_match.Scenes != null && null != scene && !scene.IsSceneNull && m_match.Scenes.IndexOf(scene.Scene) < 0)
			{
				m_match.Scenes.Add(scene.Scene);
			}


			// A scene created with an unknown id gets its library ReferenceId; for example a new
			// scene with ReferenceId 12 ends up with SceneId 12, and its summary id follows.
			if (piScene.ContentReference.SceneId == long.MinValue)
			{
				piScene.ContentReference.SceneId = piScene.Scene.ReferenceId;

				// Sync up the query structure
				if (scene != null && scene.SceneBasic != null)
				{
					scene.SceneBasic.Id = piScene.ContentReference.SceneId;
				}
			}


			// The track is added only when both the media Uri and its properties are supplied.
			if (videoMedia != null && videoMediaProperties != null)
			{
				piScene.AddDeviceTrack(videoMedia, videoMediaProperties);
			}

			this.NotifyPresenterItemAdded(item);
		}

		/// <summary>
		/// Same steps as AddChild but at a given position. The library scene is inserted at the
		/// same index in document.Scenes, so that list is expected to match m_scenes in order.
		/// </summary>
		public override void InsertChild(int index, IPresenterItem item)
		{
			PIScene piScene = item as PIScene;
			if (piScene == null)
			{
				throw new PresenterModelException("PIMatch.InsertChild: PIScene expected");
			}
			if (item.Parent != null)
			{
				throw new PresenterModelException("PIMatch.InsertChild: item.Parent != null");
			}
			if (m_scenes == null)
			{
				throw new PresenterModelException("PIMatch.InsertChild: m_scenes == null");
			}

			if (item.ContentReference == null)
			{
				item.ContentReference = new Library.Base.DCPReference(ContentReference);
				item.ContentReference.SceneId = long.MinValue;
			}

			item.Parent = this;

			item.PropertyChanged += this.Scene_PropertyChanged;

			m_scenes.Insert(index, piScene);
			m_sections.Insert(index, piScene);

			PIScene scene = item as PIScene;
			if (m_match != null && m_match.Scenes != null && null != scene && !scene.IsSceneNull && m_match.Scenes.IndexOf(scene.Scene) < 0)
			{
				m_match.Scenes.Insert(index, scene.Scene);
			}

			if (piScene.ContentReference.SceneId == long.MinValue)
			{
				piScene.ContentReference.SceneId = piScene.Scene.ReferenceId;

				// Sync up the query structure
				if (scene != null && scene.SceneBasic != null)
				{
					scene.SceneBasic.Id = piScene.ContentReference.SceneId;
				}
			}

			this.NotifyPresenterItemAdded(item);
		}
		/// <summary>
		/// Unhooks the item before checking membership. The index is captured before removal for
		/// the removed notification. The library scene is taken out of the document only when the
		/// presenter list actually contained the item; the return value says whether it did.
		/// </summary>
		public override bool RemoveChild(IPresenterItem item)
		{
			IPresenterItemScene piScene = item as IPresenterItemScene;
			if (piScene == null)
			{
				throw new PresenterModelException("PIMatch.AddChild: PIScene expected");
			}
			if (m_scenes == null)
			{
				throw new PresenterModelException("PIMatch.RemoveChild: m_scenes == null");
			}

			item.Parent = null;

			item.PropertyChanged -= this.Scene_PropertyChanged;

			int index = m_scenes.IndexOf(piScene);
			bool b = m_scenes.Remove(piScene);
			m_sections.Remove(piScene);
			if (b)
			{
				PIScene scene = item as PIScene;
				if (m_match != null && m_match.Scenes != null && null != scene && !scene.IsSceneNull)
				{
					int matchIndex = m_match.Scenes.IndexOf(scene.Scene);
					if (matchIndex >= 0)
					{
						m_match.Scenes.RemoveAt(matchIndex);
					}
				}

				this.NotifyPresenterItemRemoved(item, index);
			}

			return b;
		}

		/// <summary>
		/// Reorders a scene in m_scenes, m_sections and the document. It throws for an item that is
		/// not a scene, a scene not in the list, or an index outside 0..Count-1. The same index
		/// returns true with no notification. Example: [A,B,C] moving A to 2 removes A giving
		/// [B,C], then inserts at 2 giving [B,C,A].
		/// </summary>
		public override bool MoveChild(IPresenterItem item, int newIndex)
		{
			IPresenterItemScene piScene = item as IPresenterItemScene;
			if (piScene == null)
			{
				throw new PresenterModelException("PIMatch.MoveChild: PIScene expected");
			}
			int currentIndex = m_scenes.IndexOf(piScene);
			if (currentIndex < 0)
			{
				throw new PresenterModelException("PIMatch.MoveChild: item not in list");
			}
			if (newIndex < 0 || newIndex >= m_scenes.Count)
			{
				throw new PresenterModelException("PIMatch.MoveChild: newIndex invalid");
			}
			if (newIndex == currentIndex)
			{
				return true;
			}

			m_scenes.RemoveAt(currentIndex);
			m_sections.RemoveAt(currentIndex);

			m_scenes.Insert(newIndex, piScene);
			m_sections.Insert(newIndex, piScene);

			PIScene scene = item as PIScene;
			// The document list is reordered only if the library scene was found and removed from
			// it, so a scene missing from the document is not inserted there.
			if (m_match != null && m_match.Scenes != null && null != scene && !scene.IsSceneNull && m_match.Scenes.Remove(scene.Scene))
			{
				m_match.Scenes.Insert(newIndex, scene.Scene);
			}

			this.NotifyPresenterItemMoved(item, currentIndex, newIndex);

			return true;
		}

		/// <summary>
		/// Legacy overloads: updateDB true throws, and false delegates and then refreshes SceneList
		/// and OverallVideoDuration.
		/// </summary>
		[Obsolete("DB-related code will be removed from LocalPresenter", false)]
		public override void AddChild(IPresenterItem item, bool updateDB)
		{
			if (updateDB)
			{
				throw new PresenterModelException("PIMatch.AddChildDB: updateDB==true is not supported");
			}
			this.AddChild(item);
			this.RaisePropertyChanged("SceneList");
			this.RaisePropertyChanged("OverallVideoDuration");
		}

		[Obsolete("DB-related code will be removed from LocalPresenter", false)]
		public override bool RemoveChild(IPresenterItem item, bool updateDB)
		{
			if (updateDB)
			{
				throw new PresenterModelException("PIMatch.AddChildDB: updateDB==true is not supported");
			}
			bool b = this.RemoveChild(item);
			this.RaisePropertyChanged("SceneList");
			this.RaisePropertyChanged("OverallVideoDuration");
			return b;
		}

		/// <summary>
		/// Only the audio flag is honoured; the comment cache is dropped so the next read of
		/// AudioCommentList rebuilds it.
		/// </summary>
		public override void InvalidateData(PresenterItemInvalidateEnum invalidateFlags)
		{
			if ((invalidateFlags & PresenterItemInvalidateEnum.InvalidateAudio) != 0)
			{
				this.m_audioCommentList = null;
				this.RaisePropertyChanged("AudioCommentList");
			}
		}

		#endregion

		#region IPresenterItem Members
		/// <summary>
		/// The getter returns null while the document is still loading. The setter forces a
		/// blocking load and does nothing if no document results.
		/// </summary>
		public override string WebUrl
		{
			get
			{
				string url = null;
				if (m_match != null)
				{
					url = m_match.UrlOfUploadedInstance;
				}
				else if (GetMatchAsync())
				{
					url = m_match.UrlOfUploadedInstance;
				}
				return url;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					// ModifiedDate must be set before the url, because the ModifiedDate setter
					// clears UrlOfUploadedInstance; the other order would wipe the value just
					// written.
					ModifiedDate = DateTime.UtcNow;
					m_match.UrlOfUploadedInstance = value;
					TxManager.Instance.IsDirty(this, DBChange.UpdateWebUrl);
				}
			}
		}

		public override string PrintUrl { get { return null; } }

		/// <summary>
		/// The id is resolved by TxManager from the content reference, so it reflects any id
		/// assigned at commit; a null reference throws.
		/// </summary>
		public override long Id
		{
			get
			{
				if (m_contentReference != null)
				{
					return TxManager.Instance.GetMatchId(m_contentReference);
				}
				throw new PresenterModelException("PIMatch.Id: m_contentReference shouldn't be null");
			}
		}

		/// <summary>
		/// Fallback order is document, then summary, then an async load that yields null until the
		/// document is ready.
		/// </summary>
		public override string Name
		{
			get
			{
				string name = null;
				if (m_match != null)
				{
					name = m_match.Name;
				}
				else if (m_matchBasicPlus != null)
				{
					name = m_matchBasicPlus.Name;
				}
				else if (GetMatchAsync())
				{
					name = m_match.Name;
				}
				return name;
			}
			// Setters in this class share one pattern: force a blocking load, write the document,
			// stamp ModifiedDate, then mark the item dirty with a change kind for the next commit.
			set
			{
				if (GetMatch() && m_match != null)
				{
					m_match.Name = value;
					ModifiedDate = DateTime.UtcNow;
					TxManager.Instance.IsDirty(this, DBChange.RenameMatch);
				}
			}
		}

		public override string Description
		{
			get
			{
				if (m_match != null)
				{
					return m_match.CommentDescription;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.Description;
				}
				else if (GetMatchAsync())
				{
					return m_match.CommentDescription;
				}
				return null;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					m_match.CommentDescription = value;
					ModifiedDate = DateTime.UtcNow;
					TxManager.Instance.IsDirty(this, DBChange.CommentMatch);
				}
			}
		}

		/// <summary>
		/// A local thumbnail wins over the remote one. A rooted path is returned as is, and a
		/// relative one is resolved through the MediaManager. An empty string means no thumbnail;
		/// null means the document is still loading.
		/// </summary>
		public override string Thumbnail
		{
			get
			{
				if (m_match != null)
				{
					if (String.IsNullOrEmpty(m_match.Thumbnail))
					{
						if (!String.IsNullOrEmpty(m_match.ThumbnailRemote))
						{
							return m_match.ThumbnailRemote;
						}
						else
						{
							return String.Empty;
						}
					}
					else
					{
                        if (Path.IsPathRooted(m_match.Thumbnail))
                        {
                            return m_match.Thumbnail;
                        }
                        return m_presenterContext.MediaManager.GetFullPath(m_match.Thumbnail);
					}

				}
				else if (m_matchBasicPlus != null)
				{
					if (string.IsNullOrEmpty(m_matchBasicPlus.Thumbnail))
					{
						if (!String.IsNullOrEmpty(m_matchBasicPlus.ThumbnailRemote))
						{
							return m_matchBasicPlus.ThumbnailRemote;
						}
						else
						{
							return String.Empty;
						}
					}
					else
					{
                        if (Path.IsPathRooted(m_matchBasicPlus.Thumbnail))
                        {
                            return m_matchBasicPlus.Thumbnail;
                        }
                        return m_presenterContext.MediaManager.GetFullPath(m_matchBasicPlus.Thumbnail);
                    }
				}
				else if (GetMatchAsync())
				{
					if (string.IsNullOrEmpty(m_match.Thumbnail))
					{
						if (!String.IsNullOrEmpty(m_match.ThumbnailRemote))
						{
							return m_match.ThumbnailRemote;
						}
						else
						{
							return String.Empty;
						}
					}
					else
					{
						if (Path.IsPathRooted(m_match.Thumbnail))
						{
							return m_match.Thumbnail;
						}
                        return m_presenterContext.MediaManager.GetFullPath(m_match.Thumbnail);
					}
				}
				return null;
			}
			// An empty value resets the thumbnail. Any other value must parse as an absolute Uri,
			// and SetThumbnail further requires it to be a local file.
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					// reset the thumbnail ...
					this.ResetThumbnail();
				}
				else
				{
					this.SetThumbnail(new Uri(value));
				}
			}
		}

		public override DateTime CreatedDate
		{
			get
			{
				if (m_match != null)
				{
					return m_match.Date;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.Date;
				}
				else if (GetMatchAsync())
				{
					return m_match.Date;
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Setting the date also clears UrlOfUploadedInstance, so any edit that stamps ModifiedDate
		/// drops the uploaded url.
		/// </summary>
		public override DateTime ModifiedDate
		{
			get
			{
				if (m_match != null)
				{
					return m_match.ModifiedDate;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.ModifiedDate;
				}
				else if (GetMatchAsync())
				{
					return m_match.ModifiedDate;
				}
				return DateTime.MinValue;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					m_match.ModifiedDate = value;
					// UrlOfUploadedInstance will not necessarily be updated, but
					// we don't know, hence delete it if it exists.
					m_match.UrlOfUploadedInstance = null;
					TxManager.Instance.IsDirty(this, DBChange.UpdateMatchModifiedDate);
				}
			}
		}

		/// <summary>
		/// The loaded document's keyword collection is cast to the base KeywordList type; the
		/// summary's list is returned as is.
		/// </summary>
		public override Base.KeywordList KeywordList
		{
			get
			{
				if (m_match != null)
				{
					return (Base.KeywordList)m_match.Keywords;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.Keywords;
				}
				else if (GetMatchAsync())
				{
					return (Base.KeywordList)m_match.Keywords;
				}
				return null;
			}
		}

		/// <summary>
		/// Reads state only and never starts a load: true only when neither the document nor the
		/// summary is present.
		/// </summary>
		public override bool IsKeywordListNull
		{
			get
			{
				return m_match == null && m_matchBasicPlus == null;
			}
		}

		/// <summary>
		/// The getter returns the wrapper's document, or null when there is no wrapper or the
		/// document is still loading.
		/// </summary>
		public override IDocument DrawingDocument
		{
			get
			{
				if (m_match != null)
				{
					if (m_drawingDocumentWrapper != null)
					{
						return m_drawingDocumentWrapper.DrawingDocument;
					}
					return null;
				}
				else if (GetMatchAsync())
				{
					if (m_drawingDocumentWrapper != null)
					{
						return m_drawingDocumentWrapper.DrawingDocument;
					}
					return null;
				}
				return null;
			}
			// Creates the Drawing and its DrawingDocument through the session factory when they
			// are missing, so the wrapper can be taken from the document before the value is
			// stored.
			set
			{
				if (GetMatch() && m_match != null)
				{
					if (m_match.Drawing == null)
					{
						m_match.Drawing = TxManager.Instance.LibrarySession.Factory.CreateDrawing();
					}
					if (m_match.Drawing.DrawingDocument == null)
					{
						m_match.Drawing.DrawingDocument = TxManager.Instance.LibrarySession.Factory.CreateDrawingDocument();
					}
					if (m_drawingDocumentWrapper == null)
					{
						m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_match.Drawing.DrawingDocument.Document;
					}
					m_drawingDocumentWrapper.DrawingDocument = value;
					this.RaisePropertyChanged("DrawingDocument");
					ModifiedDate = DateTime.UtcNow;
					TxManager.Instance.IsDirty(this, DBChange.UpdateMatchDrawingDocument);
				}
			}
		}

		public override bool HasDrawingDocument
		{
			get
			{
				return m_drawingDocumentWrapper != null;
			}
		}

		public override bool IsEditable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Builds the list on first read and keeps it until InvalidateData. Match-level comments
		/// come first and have NameOrDescription set to this match's name; then each annotatable
		/// scene's comments follow. These objects are shared, so the renaming changes them in
		/// place.
		/// </summary>
		public override Base.AudioCommentList AudioCommentList
		{
			get
			{
				// With no scene list and no document comments there is nothing to merge, so null
				// is returned instead of an empty list.
				if (m_scenes == null)
				{
					if (m_match == null || m_match.AudioComments == null)
					{
						return null;
					}
				}

				if (m_audioCommentList == null)
				{
					m_audioCommentList = new Base.AudioCommentList();

					// We call getAudioComments to retrieve the matchLevel comments
					// from the library document.
					if (m_match != null && m_match.AudioComments != null)
					{
						foreach (Base.AudioComment audioComment in m_match.AudioComments)
						{
							if (audioComment != null)
							{
								if (m_matchBasicPlus != null || m_match != null)
								{
									audioComment.NameOrDescription = this.Name;
								}
								m_audioCommentList.Add(audioComment);
							}
						}
					}

					foreach (IPresenterItemScene scene in m_scenes)
					{
						IAnnotatableItem annotatable = scene as IAnnotatableItem;
						if (annotatable != null && annotatable.AudioCommentList != null)
						{
							foreach (Base.AudioComment audioComment in annotatable.AudioCommentList)
							{
								if (audioComment != null)
								{
									// With exactly one scene and a summary present, scene comments
									// take the match name too.
									if (m_scenes.Count == 1 && m_matchBasicPlus != null)
									{
										audioComment.NameOrDescription = m_matchBasicPlus.Name;
									}
									m_audioCommentList.Add(audioComment);
								}
							}
						}
					}
				}
				return m_audioCommentList;
			}
		}

		/// <summary>
		/// Uses the loaded document's text comments, then the summary count, then an async load; 0
		/// when nothing is available yet.
		/// </summary>
		public override int AnnotationCount
		{
			get
			{
				if (m_match != null && ((Base.Document)m_match).TextComments != null)
				{
					return ((Base.Document)m_match).TextComments.Count;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.AnnotationCount;
				}
				else if (GetMatchAsync() && ((Base.Document)m_match).TextComments != null)
				{
					return ((Base.Document)m_match).TextComments.Count;
				}
				else return 0;
			}
		}

		public override Base.TextualAnnotationList AnnotationList
		{
			get
			{
				if (GetMatchAsync())
				{
					return ((Base.Document)m_match).TextComments;
				}
				return null;
			}
		}

		/// <summary>
		/// Has no effect unless the document is loaded and has a text comment list; updateDB is not
		/// used.
		/// </summary>
		public override void AddAnnotation(Base.TextualAnnotation annotation, bool updateDB)
		{
			Base.TextualAnnotationList list = m_match != null ? ((Base.Document)m_match).TextComments : null;
			if (list == null)
			{
				return;
			}
			list.Add(annotation);
			int newCount = AnnotationCount + 1;
			AnnotationCount = newCount;
			RaisePropertyChanged("AnnotationList");
		}

		public override void RemoveAnnotation(Base.TextualAnnotation annotation, bool updateDB)
		{
			Base.TextualAnnotationList list = m_match != null ? ((Base.Document)m_match).TextComments : null;
			if (list == null)
			{
				return;
			}
			list.Remove(annotation);
			int newCount = AnnotationCount - 1;
			AnnotationCount = newCount;
			RaisePropertyChanged("AnnotationList");
		}

		/// <summary>
		/// Annotation objects are edited by the caller, so only the list notification is raised
		/// here.
		/// </summary>
		public override void UpdateAnnotation(Base.TextualAnnotation annotation, bool updateDB)
		{
			RaisePropertyChanged("AnnotationList");
		}

		public override Base.AuthorSignature Signature
		{
			get
			{
				if (GetMatchAsync())
				{
					return ((Base.Document)m_match).Signature;
				}
				else
				{
					return null;
				}
			}
		}
		#endregion

		#region IPresenterItem Members
		/// <summary>
		/// Precedence is Deleted, then NotInitialized when there is no document or children are
		/// still being built, then Initialized.
		/// </summary>
		public override PresenterItemStateEnum State
		{
			get
			{
				if (m_isDeleted)
				{
					return PresenterItemStateEnum.Deleted;
				}
				else
				{
					if (m_match == null)
					{
						return PresenterItemStateEnum.NotInitialized;
					}
					else
					{
						if (m_isTemporaryIncomplete)
						{
							return PresenterItemStateEnum.NotInitialized;
						}
						return PresenterItemStateEnum.Initialized;
					}
				}
			}
		}
		#endregion

		public override bool IsUpdatingData { get { return false; } }

		#region IPresenterItem update

		/// <summary>
		/// Skips deleted items and an empty property set. Otherwise it commits the pending changes
		/// and then refreshes all references with notification, because the commit can assign ids.
		/// Listeners are notified even when no document was loaded.
		/// </summary>
		public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
		{
			if (this.State == PresenterItemStateEnum.Deleted)
			{
				return;
			}

			if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
			{
				if (m_match != null)
				{
					TxManager.Instance.Commit(this);

					this.UpdateContentReferences(true);
				}
				this.NotifyPresenterItemUpdated(this);
			}
		}
		/// <summary>
		/// Fast path: the commit happens only for a LocalDocumentFastUpdateHint. Any other hint
		/// type skips the commit and reference refresh but still raises the updated notification.
		/// </summary>
		public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination, IDocumentFastUpdateHint hint)
		{			
			if (this.State == PresenterItemStateEnum.Deleted)
			{
				return;
			}

			if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
			{
				if (m_match != null)
				{
					LocalDocumentFastUpdateHint localHint = hint as LocalDocumentFastUpdateHint;
					if (localHint != null)
					{
						TxManager.Instance.FastCommit(this, localHint.LibraryDocumentFastUpdateHint);
						this.UpdateContentReferences(true);
					}
				}
				this.NotifyPresenterItemUpdated(this);
			}
		}

		#endregion

		#region IPresenterItemKeyword Members

		/// <summary>
		/// Creates a library keyword through the session factory and deep-copies the presenter
		/// keyword into it before adding.
		/// </summary>
		public override void AddKeyword(Base.Keyword keyword)
		{
			if (GetMatch() && m_match != null)
			{
				Library.IKeywordList libKeyword = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
				keyword.DeepCopyTo((Base.Keyword)libKeyword);
				m_match.Keywords.Add(libKeyword);
				ModifiedDate = DateTime.UtcNow;
				TxManager.Instance.IsDirty(this, DBChange.AddMatchKeyword);
			}
		}

		/// <summary>
		/// Removal passes a fresh copy, so it succeeds only if the keyword list matches entries by
		/// content rather than by object identity.
		/// </summary>
		public override void RemoveKeyword(Base.Keyword keyword)
		{
			if (GetMatch() && m_match != null)
			{
				Library.IKeywordList libKeyword = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
				keyword.DeepCopyTo((Base.Keyword)libKeyword);
				m_match.Keywords.Remove(libKeyword);
				ModifiedDate = DateTime.UtcNow;
				TxManager.Instance.IsDirty(this, DBChange.RemoveMatchKeyword);
			}
		}
		#endregion

		#region IPresenterItemOwner Members
		/// <summary>
		/// Returns null both when there is no content reference and when the owner list is empty,
		/// because GetOwnerCollectionList reports false in either case.
		/// </summary>
		public override ObservableCollection<IPresenterItemCollection> OwnerCollectionList
		{
			get
			{
				if (GetOwnerCollectionList())
				{
					return m_ownerCollectionList;
				}
				return null;
			}
			protected set
			{
				m_ownerCollectionList = value;
				this.RaisePropertyChanged("OwnerCollectionList");
			}
		}

		/// <summary>
		/// Forces a blocking load. Enumerable.All is true for an empty sequence, so a loaded match
		/// with no scenes counts as medialess.
		/// </summary>
		public override bool IsMedialess
		{
			get
			{
				if (GetMatch())
				{
					return SceneList.All(x => x.IsMedialess);
				}
				return false;
			}
		}

		/// <summary>
		/// Without a loaded document only the flag changes; a later CreateFromLibraryDocument
		/// overwrites it from the document Kind.
		/// </summary>
		public override bool IsContainerForStoryboard
		{
			get
			{
				return m_isContainerForStoryboard;
			}
			set
			{
				m_isContainerForStoryboard = value;
				if (m_match != null)
				{
					m_match.Kind = value ? Base.Document.KindEnum.Storyboard : Base.Document.KindEnum.Timeline;
				}
			}
		}

		/// <summary>
		/// A loaded document has a trailer when its Trailer string is non-empty; the summary
		/// provides its own HasTrailer flag.
		/// </summary>
		public override bool IsTrailer
		{
			get
			{
				if (m_match != null)
				{
					return !string.IsNullOrEmpty(m_match.Trailer);
				}
				if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.HasTrailer;
				}
				return GetMatchAsync() && !string.IsNullOrEmpty(m_match.Trailer);
			}
		}

		public override String Trailer
		{
			get
			{
				if (m_match != null)
				{
					return m_match.Trailer;
				}
				if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.Trailer;
				}
				if (GetMatchAsync())
				{
					return m_match.Trailer;
				}
				return null;
			}
		}

		/// <summary>
		/// Sums CueOut minus CueIn over the document scenes and returns ticks; for example cues
		/// 0–10 s and 5–20 s give 25 s, which is 250,000,000 ticks. It never starts a load and
		/// returns 0 when nothing is available.
		/// </summary>
		public override long OverallVideoDuration
		{
			get
			{
				if (m_match != null)
				{
					return m_match.Scenes.Aggregate(TimeSpan.Zero, (sum, scene) => sum + (scene.CueOut - scene.CueIn)).Ticks;
				}
				else if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.OverallVideoDuration;
				}
				return 0;
			}
		}

		public override int TotalViewCount
		{
			get { return 0; }
		}

		public override Library.Base.DCPReference TaggingTemplateReference
		{
			get
			{
				Library.Base.DCPReference docRef = null;
				if (m_match != null)
				{
					docRef = m_match.TaggingTemplateReference;
				}
				else if (GetMatchAsync())
				{
					docRef = m_match.TaggingTemplateReference;
				}
				return docRef;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					m_match.TaggingTemplateReference = value;
					ModifiedDate = DateTime.UtcNow;
					TxManager.Instance.IsDirty(this, DBChange.UpdateTaggingTemplateReference);
				}
			}
		}

		/// <summary>
		/// Reports true once the document is loaded. The setter ignores its value and only raises
		/// the notification.
		/// </summary>
		public override bool AreAllSegmentKeywordsRetrieved
		{
			get
			{
				if (GetMatchAsync())
				{
					return true;
				}
				return false;
			}
			protected set
			{
				RaisePropertyChanged("AreAllSegmentKeywordsRetrieved");
			}
		}

		public override bool IsFavorite
		{
			get { return false; }
		}

		public override bool HasPublicReadAccess
		{
			get { return true; }
		}

		public override int DownloadFileCount
		{
			get { return 0; }
		}

		public override ObservableCollection<Base.DownloadFileInfo> DownloadFileList
		{
			get { return null; }
		}

		/// <summary>
		/// Counts the library list of the loaded document only; it never starts a load.
		/// </summary>
		public override int AttachedFileCount
		{
			get
			{
				if (m_match != null && m_match.AttachedFileList != null)
				{
					return m_match.AttachedFileList.Count;
				}
				return 0;
			}
		}

		/// <summary>
		/// Rebuilds only when the counts differ. Library entries with an empty DownloadURL are
		/// skipped, so if any exist the counts stay unequal and the list is rebuilt on every read.
		/// </summary>
		public override ObservableCollection<Base.DownloadFileInfo> AttachedFileList
		{
			get
			{
				if (m_match != null && m_match.AttachedFileList != null)
				{
					var libFiles = m_match.AttachedFileList;
					if (m_attachedFiles.Count != m_match.AttachedFileList.Count)
					{
						m_attachedFiles.Clear();

						foreach (Base.FileDescriptionItem item in libFiles)
						{
							Base.DownloadFileInfo fileInfo = new Base.DownloadFileInfo();
							fileInfo.OriginalFilename = item.OriginalName;
							if (!string.IsNullOrEmpty(item.DownloadURL))
							{
								fileInfo.DirectUrl = item.DownloadURL;

								m_attachedFiles.Add(fileInfo);
							}
						}
					}
				}

				return m_attachedFiles;
			}
		}

		public override bool IsRetrievingOwnerCollectionList
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The first owner collection serves as parent. Setting it throws; ownership changes go
		/// through AddOwner, RemoveOwner or MoveToCollection.
		/// </summary>
		public override IPresenterItem Parent
		{
			get
			{
				if (GetOwnerCollectionList())
				{
					// Here we return the first item of the owner collection list
					// as the parent as PIMatch can only have one owner collection.
					return m_ownerCollectionList.ElementAt(0);
				}
				return null;
			}
			set
			{
				throw new NotSupportedException("Set the Parent not allowed in the context of LocalPresenter PIMatch");
			}
		}

		/// <summary>
		/// Builds the owner list on demand and ignores a collection that is already present.
		/// </summary>
		public override void AddOwner(IPresenterItemCollection ownerToAdd)
		{
			if (null == m_ownerCollectionList)
			{
				GetOwnerCollectionList();
			}

			// This is needed, otherwise it will accept two times the same collection
			if (!m_ownerCollectionList.Contains(ownerToAdd))
			{
				m_ownerCollectionList.Add(ownerToAdd);
			}
		}

		public override void RemoveOwner(IPresenterItemCollection ownerToRemove)
		{
			if (null == m_ownerCollectionList)
			{
				GetOwnerCollectionList();
			}
			// This is needed, otherwise it will throw an exception if remove is called for a non-existing collection
			if (m_ownerCollectionList.Contains(ownerToRemove))
			{
				m_ownerCollectionList.Remove(ownerToRemove);
			}
		}

		/// <summary>
		/// Has no effect without a loaded document. The path is stored relative to the
		/// MediaManager, the file length is added to the document's media size, and the presenter
		/// list gets a matching entry so its count stays equal to the library list.
		/// </summary>
		public override void AddAttachedFile(FileInfo localFile)
		{
			if (m_match != null)
			{
				if (m_match.AttachedFileList == null)
				{
					m_match.AttachedFileList = TxManager.Instance.LibrarySession.Factory.CreateAttachedFileList();
				}

				// Create a new attachment.
				Base.FileDescriptionItem attachedFile = (Base.FileDescriptionItem)TxManager.Instance.LibrarySession.Factory.CreateAttachedFile();

				string storedPath = m_presenterContext.MediaManager.GetRelativePath(localFile.FullName);

				// Fills in the attributes with the elements from the file info.
				attachedFile.OriginalName = localFile.Name;
				attachedFile.DownloadURL = storedPath;

				m_match.AttachedFileList.Add(attachedFile);

				m_match.OveralMediaSizeInBytes += localFile.Length;
				m_attachedFiles.Add(new Base.DownloadFileInfo(attachedFile.DownloadURL, attachedFile.OriginalName));
				ModifiedDate = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Matches the library entry by DownloadURL and subtracts the on-disk file size, resolving
		/// a relative url through the MediaManager.
		/// </summary>
		public override void RemoveAttachedFile(Base.DownloadFileInfo fileInfo, bool updateDB)
		{
			if (m_match != null && m_match.AttachedFileList != null)
			{
				var libList = m_match.AttachedFileList;
				foreach (Base.FileDescriptionItem item in libList)
				{
					if (item.DownloadURL == fileInfo.DirectUrl)
					{
						libList.Remove(item);

						FileInfo file = new FileInfo(Path.IsPathRooted(fileInfo.DirectUrl) ? fileInfo.DirectUrl : m_presenterContext.MediaManager.GetFullPath(fileInfo.DirectUrl));
						m_match.OveralMediaSizeInBytes -= file.Length;

						// Leaving the loop right after Remove avoids continuing to enumerate a
						// collection that was just modified.
						break;
					}
				}

				// The presenter list is cleaned separately, so an entry present in only one of the
				// two lists is still removed there.
				if (m_attachedFiles.Any(x => x.DirectUrl == fileInfo.DirectUrl))
				{
					Base.DownloadFileInfo attachedFile = m_attachedFiles.First(x => x.DirectUrl == fileInfo.DirectUrl);
					m_attachedFiles.Remove(attachedFile);
				}
			}
		}

		public override void IncrementTotalViewCount(bool updateDB)
		{
		}
		#endregion

		#region PIMatch Members
		public override ObservableCollection<Renmevik.Model.Presenter.IPresenterItemStatusInfo> StatusInfoList
		{
			get
			{
				return m_statusInfoList;
			}
		}

		public override void AddScene(IPresenterItemScene piScene)
		{
			AddScene(piScene, null, null);
		}

		/// <summary>
		/// Has no effect unless the document is loaded. The scene is appended with its optional
		/// device track and the match is marked dirty.
		/// </summary>
		public override void AddScene(IPresenterItemScene piScene, Uri videoMedia, Library.Base.MediaProperties videoMediaProperties)
		{
			if (m_match != null)
			{
				this.AddChild(piScene, videoMedia, videoMediaProperties);
				ModifiedDate = DateTime.UtcNow;
				TxManager.Instance.IsDirty(this, DBChange.AddScene);
			}
		}

		/// <summary>
		/// Has no effect unless the document is loaded. Device tracks are removed while the scene
		/// is still a child, so that RemoveDeviceTrack can compare against the other scenes in
		/// SceneList.
		/// </summary>
		public override void RemoveScene(IPresenterItemScene piScene)
		{
			if (m_match != null)
			{
				// PIScene are contained by PIMatch so:
				// 1. reset thumbnail of the scene - delete file
				piScene.ResetThumbnail();

				// 2. remove device track from scene - delete files
				RemoveDeviceTrack(piScene);

				// 3. remove from PIMatch
				this.RemoveChild(piScene);
				ModifiedDate = DateTime.UtcNow;

				// 4. Set dirty
				TxManager.Instance.IsDirty(this, DBChange.RemoveScene);
			}
		}

		/// <summary>
		/// Removes only the tracks this scene uses exclusively. For example, if scene A has T1 and
		/// T2 and scene B also uses T2, only T1 is removed, identified by the local URL of its
		/// first trimmed media.
		/// </summary>
		private void RemoveDeviceTrack(IPresenterItemScene piScene)
		{
			List<Library.Base.DeviceTrack> trackList = new List<Library.Base.DeviceTrack>();
			foreach (Library.Base.DeviceTrack track in piScene.DeviceTrackList)
			{
				trackList.Add(track);
			}
			// Scenes other than this one cross out any track they share, so only the tracks left
			// in trackList are removed below.
			if (trackList.Count > 0)
			{
				// Remove scene from item list
				foreach (IPresenterItemScene scene in SceneList)
				{
					if (scene != piScene)
					{
						foreach (Library.Base.DeviceTrack track in scene.DeviceTrackList)
						{
							if (trackList.Contains(track))
							{
								trackList.Remove(track);
							}
						}
					}
				}
				foreach (Library.Base.DeviceTrack track in trackList)
				{
					if (track.MediaList != null && track.MediaList.Count > 0)
					{
						Library.ITrimmedMedia trimmedMedia = track.MediaList[0] as Library.ITrimmedMedia;
						if (trimmedMedia != null && trimmedMedia.Media != null)
						{
							piScene.RemoveDeviceTrack(new Uri(trimmedMedia.Media.LocalURL));
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Accepts only a file Uri. The old thumbnail is reset first, which subtracts its size and
		/// may delete it; then the new relative path is stored and, if the file exists, its length
		/// is added to the media size.
		/// </summary>
		public override void SetThumbnail(Uri imageMedia)
		{
			Renmevik.Common.Guard.ArgumentNull("imageMedia", imageMedia);
			if (!imageMedia.IsFile)
			{
				throw new PresenterModelException("Image media must be a \"local\" file");
			}
			if (GetMatch() && m_match != null)
			{
				// delete the thumbnail
				this.ResetThumbnail();

				// Storing the path relative to the MediaManager lets the Thumbnail getter resolve
				// it again through GetFullPath.
				string relativeImagePath = m_presenterContext.MediaManager.GetRelativePath(imageMedia.LocalPath);

				m_match.Thumbnail = relativeImagePath;

				// Add the file to the total document size.
				if (System.IO.File.Exists(imageMedia.LocalPath))
				{
					FileInfo fileInfo = new System.IO.FileInfo(imageMedia.LocalPath);
					m_match.OveralMediaSizeInBytes += fileInfo.Length;
				}

				ModifiedDate = DateTime.UtcNow;
				TxManager.Instance.IsDirty(this, DBChange.SetMatchThumbnail);
			}
		}


		/// <summary>
		/// Returns early when there is no thumbnail. It clears both the local and the remote field,
		/// subtracts the file size when the file exists, and deletes the file only when it sits
		/// directly in MediaRootDir; delete errors are ignored.
		/// </summary>
		public override void ResetThumbnail()
		{
			if (string.IsNullOrEmpty(this.Thumbnail))
			{
				return;
			}

			if (GetMatch() && m_match != null)
			{
				// The resolved path is read before the fields are cleared, because after clearing
				// the Thumbnail getter returns an empty string.
				string fullpath = this.Thumbnail;

				if (!string.IsNullOrEmpty(fullpath))
				{
					m_match.Thumbnail = string.Empty;
					m_match.ThumbnailRemote = string.Empty;

					FileInfo fileInfo = new System.IO.FileInfo(fullpath);

					// Remove the thumbnail file size from the total document size.
					if (fileInfo.Exists)
					{
						m_match.OveralMediaSizeInBytes -= fileInfo.Length;
					}

					ModifiedDate = DateTime.UtcNow;
					TxManager.Instance.IsDirty(this, DBChange.ResetMatchThumbnail);

					// Delete the file.
					if (fileInfo.Exists && fileInfo.DirectoryName == MediaRootDir)
					{
						// Files in subfolders or outside the media root are never deleted here,
						// because DirectoryName must equal MediaRootDir exactly.
						try
						{
							fileInfo.Delete();
						}
						catch (Exception)
						{
						}
					}
				}
			}
		}


		/// <summary>
		/// A relative root is resolved through the MediaManager; the value is null while the
		/// document is still loading.
		/// </summary>
		public override string MediaRootDir
		{
			get
			{
				if (GetMatchAsync())
				{
					if (Path.IsPathRooted(this.m_match.MediaRootDir))
					{
						return m_match.MediaRootDir;
					}
					else
					{
						return m_presenterContext.MediaManager.GetFullPath(m_match.MediaRootDir);
					}
				}
				return null;
			}
		}
		#endregion

		#region Delete

		/// <summary>
		/// Deletes at once when the document is loaded. Otherwise it subscribes to PropertyChanged
		/// and starts an async load; the handler performs the delete once IsRetrieved becomes true.
		/// </summary>
		public override void DeleteMatch()
		{
			if (m_match != null)
			{
				DoDeleteMatch();
			}
			else
			{
				this.PropertyChanged += this.InsideDeleteMatch_PropertyChanged;
				GetMatchAsync();
			}
		}
		/// <summary>
		/// Order: commit pending edits, remove the match through TxManager, drop it from the global
		/// cache, delete its media folder recursively, then mark it deleted. Any exception is
		/// swallowed, which leaves m_isDeleted false and State unchanged.
		/// </summary>
		private void DoDeleteMatch()
		{
			if (Match != null)
			{
				try
				{
					TxManager.Instance.Commit(this);

					TxManager.Instance.RemoveMatch(this);

					m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.RemovePresenterItem(this);

					if (Directory.Exists(this.MediaRootDir))
					{
						Directory.Delete(this.MediaRootDir, true);
					}

					m_isDeleted = true;
					RaisePropertyChanged("State");
				}
				catch (Exception)
				{
				}
			}
		}
		/// <summary>
		/// The handler unsubscribes before deleting, so it runs once. A failed load raises
		/// IsRetrieved while it is still false, and the handler keeps waiting.
		/// </summary>
		private void InsideDeleteMatch_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
			{
				if (IsRetrieved)
				{
					this.PropertyChanged -= this.InsideDeleteMatch_PropertyChanged;
					DoDeleteMatch();
				}
			}
		}

		/// <summary>
		/// Same deferral as DeleteMatch, with the segment stored in m_piSegmentOnDeletion until the
		/// load completes.
		/// </summary>
		public override void DeleteSegment(IPresenterItemSegment piSegment)
		{
			if (m_match != null)
			{
				DoDeleteSegment(piSegment);
			}
			else
			{
				m_piSegmentOnDeletion = piSegment;
				this.PropertyChanged += this.InsideDeleteSegment_PropertyChanged;
				GetMatchAsync();
			}
		}
		/// <summary>
		/// The segment is removed from the first scene whose SegmentList contains it.
		/// </summary>
		private void DoDeleteSegment(IPresenterItemSegment piSegment)
		{
			if (Match != null)
			{
				foreach (IPresenterItemScene scene in SceneList)
				{
					if (scene.SegmentList.Contains(piSegment))
					{
						scene.RemoveSegment(piSegment);
						break;
					}
				}
			}
		}
		private void InsideDeleteSegment_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
			{
				if (IsRetrieved)
				{
					this.PropertyChanged -= this.InsideDeleteSegment_PropertyChanged;
					DoDeleteSegment(m_piSegmentOnDeletion);
					m_piSegmentOnDeletion = null;
				}
			}
		}
		#endregion
		#region IPresenterItemID
		/// <summary>
		/// Document value, then summary value, then -1 while an async load is pending.
		/// </summary>
		public override long OverallMediaSizeInBytes
		{
			get
			{
				if (m_match != null)
				{
					return m_match.OveralMediaSizeInBytes;
				}
				if (m_matchBasicPlus != null)
				{
					return m_matchBasicPlus.OverallMediaSizeInBytes;
				}
				if (GetMatchAsync())
				{
					return m_match.OveralMediaSizeInBytes;
				}

				return -1;
			}
		}

		/// <summary>
		/// The factory's checker delegate is optional; without one, the name is never considered a
		/// default.
		/// </summary>
		public override bool HasDefaultName
		{
			get
			{
				return m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameCheckerForPIMatch != null &&
					   m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameCheckerForPIMatch(this);
			}
		}

		public override String ExternalSerialization
		{
			get
			{
				return this.m_externalSerialization;
			}
			set
			{
				this.m_externalSerialization = value;
				RaisePropertyChanged("ExternalSerialization");
			}
		}
		#endregion

		/// <summary>
		/// Loads synchronously in a new session. The reference is rebuilt from the document Guid,
		/// the item is registered in the global cache, and then the tree is built; any failure is
		/// rethrown as a PresenterModelException.
		/// </summary>
		public override void LoadMatch()
		{
			try
			{
				TxManager.Instance.StartSession();
				Library.IDocument doc = TxManager.Instance.GetMatch(this);

				// Create the pi tree structure out of the library doc
				this.ContentReference = new Library.Base.DCPReference(doc.Guid);
				// Registration happens before the tree is built, so the cache already holds this
				// match when its scenes and segments are created.
				m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(this, false);
				this.CreateFromLibraryDocument(doc);
			}
			catch (Exception e)
			{
				throw new PresenterModelException("Get match from serialization failed", e);
			}
		}

		public override void UnloadMatch()
		{
			// Nothing to do ...
		}

		#region IBindablePIMatch
		/// <summary>
		/// AquireLock and ReleaseLock go through IsLocked, so the session lock is requested only
		/// when a document can be loaded.
		/// </summary>
		public override void AquireLock()
		{
			this.IsLocked = true;
		}
		public override void ReleaseLock()
		{
			this.IsLocked = false;
		}

		private bool m_isLocked = false;
		/// <summary>
		/// Getting the document lock can fail, in which case IsLocked reads false after the set.
		/// The setter has no effect if no document loads.
		/// </summary>
		public override bool IsLocked
		{
			get
			{
				return m_isLocked;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					if (value)
					{
						m_isLocked = TxManager.Instance.LibrarySession.TryLockDocument(m_match.Id);
					}
					else
					{
						TxManager.Instance.LibrarySession.UnlockDocument(m_match.Id);
						m_isLocked = false;
					}
					this.RaisePropertyChanged("IsLocked");
				}
			}
		}

		private bool m_isLocked2 = false;
		/// <summary>
		/// In-memory flag with no session involvement and no reentrancy: a second acquire returns
		/// false until ReleaseLock2, which throws when the flag is not held.
		/// </summary>
		public override bool TryAcquireLock2()
		{
			lock (m_lockObject2)
			{
				if (m_isLocked2)
				{
					return false;
				}
				m_isLocked2 = true;
				this.RaisePropertyChanged("IsLocked2");
				return true;
			}
		}
		public override void ReleaseLock2()
		{
			lock (m_lockObject2)
			{
				if (!m_isLocked2)
				{
					throw new PresenterModelException("PIMatch.ReleaseLock2: !m_isLocked2");
				}
				m_isLocked2 = false;
				this.RaisePropertyChanged("IsLocked2");
			}
		}
		public override bool IsLocked2
		{
			get { return m_isLocked2; }
		}
		/// <summary>
		/// Reads the loaded document or starts an async load, returning false until the document is
		/// ready.
		/// </summary>
		public override bool MediaAreLocal
		{
			get
			{
				if (m_match != null)
				{
					return m_match.MediaAreLocal;
				}

				return GetMatchAsync() && m_match.MediaAreLocal;
			}
			set
			{
				if (GetMatch() && m_match != null)
				{
					m_match.MediaAreLocal = value;
					TxManager.Instance.IsDirty(this, DBChange.MediaAreLocal);
				}
			}
		}
		/// <summary>
		/// Validation runs in order: the source must be an owner, the target must not be an owner,
		/// the two must differ, and duplicate must be false. A target id of -1 throws only after
		/// the document has loaded.
		/// </summary>
		public override void MoveToCollection(long fromCollectionId, long toCollectionId, bool duplicate)
		{
			// Check whether the source collection is contained in the list of owner collections
			if (OwnerCollectionList.FirstOrDefault(x => x.Id == fromCollectionId) == null)
			{
				throw new ArgumentOutOfRangeException("fromCollectionId", fromCollectionId, "Match not contained in source collection");
			}
			// Check whether the target collection is not already in the list of owner collections
			if (OwnerCollectionList.FirstOrDefault(x => x.Id == toCollectionId) != null)
			{
				throw new ArgumentOutOfRangeException("toCollectionId", toCollectionId, "Match is already contained in tagrget collection");
			}
			if (fromCollectionId == toCollectionId)
			{
				throw new NotSupportedException("Move to self not allowed");
			}
			if (duplicate)
			{
				throw new NotSupportedException("duplicate not yet supported");
			}

			if (GetMatch() && m_match != null)
			{
				if (toCollectionId == -1)
				{
					throw new NotSupportedException();
				}

				// Both collections must already be cached; if either is missing, nothing is moved
				// and no notification is raised.
				PICollection fromCollection = this.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new Library.Base.DCPReference(-1, fromCollectionId)) as PICollection;
				PICollection toCollection = this.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new Library.Base.DCPReference(-1, toCollectionId)) as PICollection;

				if (fromCollection != null && toCollection != null)
				{
					//Moving the document to a synchronized collection requires some extra work to be done and is
					//Handled by the transactionManager support. Effectively this splits storyboards into individual 
					//match per segment.
					if (fromCollectionId == -1)
					{
						//Moving document to a synchronized collection.
						TxManager.Instance.MoveLocalDocumentToSynchronizedCollection(m_match.Id, toCollectionId);

						//Libray has been modified, reset pi document so it gets reloaded from the new collection
						this.Match = null;
						this.GetMatch();
					}

					if (fromCollectionId != -1 || toCollectionId != -1)
					{
						//Moving document between two collections to a synchronized collection.
						//So Adjust libary links.

						TxManager.Instance.ModifyDocumentLinksToCollections(m_match.Id, new long[] { toCollectionId });
					}

					//Move pi presenter item
					if (!duplicate)
					{
						// The reference is repointed to the target collection before the presenter
						// item moves, so cache lookups after the move use the new collection id.
						this.ContentReference = new Library.Base.DCPReference(-1, toCollectionId, this.Id);
						PICollection.MoveToCollection(this, fromCollection, toCollection);
					}
					else
					{
						toCollection.AddChild(this);
					}

					RaisePropertyChanged("Parent");
					RaisePropertyChanged("ParentCollection");
					RaisePropertyChanged("OwnerCollectionList");
				}
			}
		}
		#endregion

		/// <summary>
		/// Drops unsaved state. The lock is released, pending changes are rolled back, and the
		/// document is detached, which copies its values into the summary and removes all scenes.
		/// Later reads go back to the summary or start a new load.
		/// </summary>
		public override void ResetMatch(bool notify)
		{
			// This method will reset the match (Match = null) in the case where GetMatch is called and the proper state
			// is not obtained: e.g., after rename...
			if (m_match != null)
			{
				if (IsLocked)
				{
					ReleaseLock();
				}
				TxManager.Instance.Rollback(this);
				Match = null;
				if (notify)
				{
					RaiseExtendedSetOfPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Rolls back, reloads the document and rebinds the existing presenter tree in place.
		/// UpdateFromLibraryDocument throws if the reloaded structure differs.
		/// </summary>
		public override void Rollback(bool notify)
		{
			if (m_match != null)
			{
				TxManager.Instance.Rollback(this);

				Library.IDocument doc = TxManager.Instance.GetMatch(this);

				this.UpdateFromLibraryDocument(doc);

				if (notify)
				{
					RaiseExtendedSetOfPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Id used for remote database's Id reference
		/// </summary>
		public static long DefaultRemoteDBId { get { return -1; } }

		/// <summary>
		/// Remote Id that match the local DB Id.
		/// </summary>
		public long RemoteDBId
		{
			// While the document is still loading the default of -1 is returned, so
			// HasBeenSynchronized stays false.
			get
			{
				if (GetMatchAsync())
					return m_match.RemoteDBId;
				return PIMatch.DefaultRemoteDBId;
			}
		}

		/// <summary>
		/// The channel to which the match is associated.
		/// </summary>
		public long RemoteChannelId
		{
			get { return TxManager.Instance.PersonalChannelId; }
		}

		/// <summary>
		/// Is the match contained in an IPresenterItemSynchronization container
		/// </summary>
		public bool IsInSyncCollection
		{
			get
			{
				// A parent counts as a sync container only when it implements
				// IPresenterItemSynchronization and has a RemoteDBId other than
				// PICollection.DefaultRemoteDBId.
				IPresenterItemSynchronization itemSync = this.ParentCollection as IPresenterItemSynchronization;
				return itemSync != null && (itemSync.RemoteDBId != PICollection.DefaultRemoteDBId);
			}
		}

		/// <summary>
		/// Does the match has a reference to a remote matchId.
		/// </summary>
		public bool HasBeenSynchronized
		{
			get
			{
				// Synchronized means inside such a container and holding a positive remote id;
				// RemoteContentReference returns null otherwise.
				return IsInSyncCollection && RemoteDBId > 0;
			}
		}

		/// <summary>
		/// Remote Content reference 
		/// </summary>
		public Library.Base.DCPReference RemoteContentReference
		{
			get
			{
				if (!HasBeenSynchronized)
				{
					return null;
				}
				IPresenterItemSynchronization itemSync = this.ParentCollection as IPresenterItemSynchronization;
				if (itemSync == null)
				{
					return null;
				}
				return new Library.Base.DCPReference(
						this.RemoteChannelId,
						itemSync.RemoteDBId,
						this.RemoteDBId);
			}
		}

		/// <summary>
		/// Goes through the Name setter, so a blocking load happens and the match is marked dirty
		/// with RenameMatch.
		/// </summary>
		internal void SetDefaultName()
		{
			if (m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPIMatch != null)
			{
				this.Name = m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPIMatch(this);
			}
		}

		// Override of the IPresenterItemID, need this one.
		/// <summary>
		/// See <see cref="Renmevik.Model.Presenter.IPresenterItemID"/>.
		/// </summary>
		public override bool IsRetrieved
		{
			// Purely derived from m_match; subscribers such as the delete handlers watch its
			// change notification.
			get
			{
				return m_match != null;
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		// Utilities to support the necessities to retrieve a Match Library object from the TxManager.
		/// <summary>
		/// This method trigger a background thread in order to retrieve the Library Match object.
		/// It returns true or false depending whether the match is immediately available or not.
		/// When the match is loaded, the property changed notification IsRetrieved is raised.
		/// </summary>
		/// <returns></returns>
		/// <see cref="GetMatch"/>
		#region Utilities
		internal bool GetMatchAsync()
		{
			// Only one worker runs at a time. The return value is true only when the document is
			// already loaded; a newly started or already pending load returns false.
			if (m_match != null)
			{
				// Request may have already been made: check the variable m_match
				return true;
			}

			if (m_isRetrievingMatchAsync)
			{
				return false;
			}
			m_isRetrievingMatchAsync = true;

			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += delegate (object sender, DoWorkEventArgs e)
			{
				e.Result = TxManager.Instance.GetMatch(this);
			};
			bw.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
			{
				// GetMatch clears this flag, so a worker whose result arrives after a blocking
				// load has taken over is discarded.
				if (m_isRetrievingMatchAsync)
				{
					m_isRetrievingMatchAsync = false;

					if (e.Error == null)
					{
						Library.IDocument doc = (Library.IDocument)e.Result;
						// An incomplete document or a missing reference is logged and m_match
						// stays null; notifications are still raised so listeners see the attempt
						// end.
						if (doc != null && doc.Scenes != null && doc.Medias != null && ContentReference != null)
						{
							// Sure that doc is valid (both medias & scenes) and that ContentReference is 
							// not null in order to be able to create the pi tree structure
							lock (m_criticalSectionObject)
							{
								// Check again inside, if the match is null since it may happen
								// that it has been retrieved by GetMatch: a user calls property that calls
								// directly GetMatch while this thread was retrieving the Match async.
								if (m_match == null)
								{
									CreateFromLibraryDocument(doc);
								}
							}
						}
						else
						{
							LogHelper.LogInfo(
								TxManager.Instance.ComponentLogger, 
								$"PIMatch.GetMatchAsync Error deserialiazing the document: {doc}, {doc?.Scenes}, {doc?.Medias}, {ContentReference}");
						}
						// In both outcomes the extended notifications fire, and IsRetrieved then
						// reads true only if the tree was built.
						RaiseExtendedSetOfPropertyChanged();
					}
					else
					{
						LogHelper.LogException(TxManager.Instance.ComponentLogger, "PIMatch.GetMatchAsync", e.Error);
						RaiseExtendedSetOfPropertyChanged();
					}
				}
			};
			bw.RunWorkerAsync();
			return false;
		}

		/// <summary>
		/// This method retrieves synchronously the Match.
		/// It retrieves it from an async request if the background thread is still loading from the server.
		/// Thus, GetMatch is blocking and will exit when the Match is available.
		/// Note: If there is an error, GetMatch returns false.
		/// </summary>
		/// <returns></returns>
		internal bool GetMatch()
		{
			// Returns true when the document is present. If the fetched document is incomplete it
			// logs and still returns true with m_match null, which is why callers check GetMatch()
			// && m_match != null. Fetch errors surface as DataRetrieverException.
			if (m_match != null)
			{
				// Request may have already been made: check the variable m_match
				return true;
			}

			// Be sure that the background worker flag is false.
			if (m_isRetrievingMatchAsync)
			{
				// Clearing the flag makes a pending async worker drop its result, so the tree is
				// not built twice.
				m_isRetrievingMatchAsync = false;
			}

			try
			{
				Library.IDocument doc = TxManager.Instance.GetMatch(this);
				if (doc != null && doc.Scenes != null && doc.Medias != null && ContentReference != null)
				{
					// Sure that doc is valid (both medias & scenes) and that ContentReference is 
					// not null in order to be able to create the pi tree structure
					lock (m_criticalSectionObject)
					{
						// Check again inside, if the match is null since it may happen
						// that it has been retrieved by GetMatchAsync
						if (m_match == null)
						{
							CreateFromLibraryDocument(doc);
						}
						else
						{
							// It will just return true in this case
							return true;
						}
					}
				}
				else
				{
					LogHelper.LogInfo(
						TxManager.Instance.ComponentLogger, 
						$"PIMatch.GetMatch Error deserialiazing the document: {doc}, {doc?.Scenes}, {doc?.Medias}, {ContentReference}");
				}
				// Notifies IsRetrieved and related properties after the blocking load, including
				// when the document was rejected.
				RaiseExtendedSetOfPropertyChanged();
			}
			catch (Exception e)
			{
				// Report error to upper layer ...
				throw new Session.DataRetrieverException(e.Message, e);
			}
			return true;
		}

		/// <summary>
		/// Raised after every load attempt; these are the properties whose value depends on whether
		/// a document is loaded.
		/// </summary>
		private void RaiseExtendedSetOfPropertyChanged()
		{
			// Notify that Match was retrieve successfully ...
			RaisePropertyChanged("IsRetrieved");
			RaisePropertyChanged("State");
			RaisePropertyChanged("MediaAreLocal");
			RaisePropertyChanged("RemoteDBId");
			RaisePropertyChanged("AttachedFileList");
		}

		/// <summary>
		/// Convenience overload that checks the global cache.
		/// </summary>
		public void CreateFromLibraryDocument(Library.IDocument document)
		{
			this.CreateFromLibraryDocument(document, true);
		}

		/// <summary>
		/// Important NOTE: it is supposed to be called in critical section. The
		/// critical section is managed by GetMatchAsync and GetMatch.
		/// </summary>
		/// <param name="document">Library document</param>
		/// <param name="checkDocumentInGlobalCache">Will check the Global Cache to see if
		/// individual scene or segment has already been created inside the PresenterItemFactory</param>
		public void CreateFromLibraryDocument(Library.IDocument document, bool checkDocumentInGlobalCache)
		{
			// Requires a document with scenes and medias and a non-null content reference. The
			// document is attached first so AddChild sees its scenes, and children are built under
			// the incomplete flag. Scene count mismatches throw. Segments are attached to the
			// scene at their scene's position in document.Scenes; segments whose scene is not
			// found are skipped.
			lock (m_criticalSectionObject)
			{
				if (document == null || document.Scenes == null || document.Medias == null)
				{
					throw new PresenterModelException("PIMatch.CreateFromLibraryDocument: invalid document");
				}
				if (this.ContentReference == null)
				{
					throw new PresenterModelException("PIMatch.CreateFromLibraryDocument: this.ContentReference == null");
				}

				// State reports NotInitialized from here until the flag is cleared, even though
				// m_match is set just below.
				m_isTemporaryIncomplete = true;

				// This cast is needed as PICollection implements both the ICommonPresenterItemFactory
				// and the IPresenterItemFactory.
				// We use here the ICommonPresenterItemFactory in order to be able to CreatePresenterItem.
				ICommonPresenterItemFactory factory =
					(ICommonPresenterItemFactory)this.PresenterContext.GlobalCacheManager.PresenterItemFactory;

				m_isContainerForStoryboard = (document.Kind == Library.Base.Document.KindEnum.Storyboard);

				if (checkDocumentInGlobalCache)
				{
					this.CommonPresenterDataGlobalCache.FindPresenterItem(this.ContentReference);
				}

				// Handle the case where the library document is not complete.
				this.Match = document;
				// The document is already attached at this point, so the AddChild calls below find
				// each library scene in m_match.Scenes and do not add it again.
				UpdateDrawingDocument(false);

				int sceneCount;
				foreach (Library.IScene libScene in document.Scenes)
				{
					// An unsaved scene has Id 0 and gets the long.MinValue marker, which AddChild
					// replaces with the scene's ReferenceId.
					Base.DCPReference reference = new Base.DCPReference(this.ContentReference);
					reference.SceneId = libScene.Id;
					if (libScene.Id == 0)
					{
						reference.SceneId = long.MinValue;
					}

					// Create a PIScene out of the factory
					// If it already exists, create anyway a new one and will merge the information
					PIScene scene = (PIScene)factory.CreatePresenterItem(reference, true, libScene);
					scene.UpdateDrawingDocument(false);
					this.AddChild(scene);
				}

				sceneCount = document.Scenes.Count;
				if (m_scenes == null)
				{
					throw new PresenterModelException("PIMatch.CreateFromLibraryDocument: m_scenes is null");
				}
				// Each library scene must produce exactly one child; for example 3 library scenes
				// with 2 children present throws.
				if (sceneCount != m_scenes.Count)
				{
					throw new PresenterModelException("PIMatch.CreateFromLibraryDocument: m_scenes invalid");
				}

				foreach (Library.ISegment libSegment in document.Segments)
				{
					int index = document.Scenes.IndexOf(libSegment.Scene);

					// The index comes from the document list, which matches m_scenes because the
					// scenes were added in the same order.
					if (0 <= index && index < sceneCount)
					{
						IPresenterItemScene scene = m_scenes[index];
						Base.DCPReference reference = new Base.DCPReference(scene.ContentReference);
						reference.SegmentId = libSegment.Id;
						if (libSegment.Id == 0)
						{
							reference.SegmentId = long.MinValue;
						}
						PISegment segment = (PISegment)factory.CreatePresenterItem(reference, true, libSegment);
						segment.UpdateDrawingDocument(false);
						scene.AddChild(segment);
					}
				}

				m_isTemporaryIncomplete = false;
				// Reassigning the same document runs the setter again; it removes the handler
				// before adding it, so only one subscription remains.
				Match = document;

				// Only storyboards link drawing nodes back to their owning scenes and segments.
				if (m_isContainerForStoryboard)
				{
					UpdateDrawingDocumentOwnerReferences();
				}
			}
		}
	
		/// <summary>
		/// Rebinds existing children to a reloaded document without rebuilding them. The first two
		/// passes only validate counts, scene ids in order and the presence of each segment,
		/// throwing before anything changes. The last two passes swap in the library objects and
		/// refresh their drawings.
		/// </summary>
		private void UpdateFromLibraryDocument(Library.IDocument document)
		{
			lock (m_criticalSectionObject)
			{
				if (document == null || document.Scenes == null || document.Medias == null)
				{
					throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: invalid document");
				}

				int sceneCount = document.Scenes.Count;
				if (m_scenes == null)
				{
					throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: m_scenes is null");
				}
				if (sceneCount != m_scenes.Count)
				{
					throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: sceneCount != m_scenes.Count");
				}

				int segmentCount = document.Segments.Count;
				int segmentCount2 = this.SegmentCount;
				if (segmentCount != segmentCount2)
				{
					throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: segmentCount != segmentCount2");
				}

				for (int i = 0; i < sceneCount; i++)
				{
					PIScene piScene = (PIScene)m_scenes[i];
					Library.IScene libScene = document.Scenes[i];
					// Ids compare against Id, or ReferenceId when Id is 0; for example a library
					// scene with Id 0 and ReferenceId 9 must face a PIScene whose Id is 9.
					if (piScene.Id != (libScene.Id != 0 ? libScene.Id : libScene.ReferenceId))
					{
						throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: piScene.Id != libScene.Id");
					}
				}

				for (int i = 0; i < segmentCount; i++)
				{
					Library.ISegment libSegment = document.Segments[i];
					int index = document.Scenes.IndexOf(libSegment.Scene);
					if (0 <= index && index < sceneCount)
					{
						IPresenterItemScene scene = m_scenes[index];
						PISegment foundPiSegment = null;
						for (int j = 0; j < scene.SegmentList.Count; j++)
						{
							IPresenterItemSegment piSegment = scene.SegmentList[j];
							if (piSegment.Id == (libSegment.Id != 0 ? libSegment.Id : libSegment.ReferenceId))
							{
								foundPiSegment = (PISegment)piSegment;
								break;
							}
						}
						if (foundPiSegment == null)
						{
							throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: piSegment == null");
						}
					}
				}

				// Mutation pass: reached only when every check above has passed, so a structural
				// mismatch leaves the tree untouched.
				for (int i = 0; i < sceneCount; i++)
				{
					PIScene piScene = (PIScene)m_scenes[i];
					Library.IScene libScene = document.Scenes[i];
					if (piScene.Id != (libScene.Id != 0 ? libScene.Id : libScene.ReferenceId))
					{
						throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: piScene.Id != libScene.Id");
					}
					piScene.Scene = document.Scenes[i];
					piScene.UpdateDrawingDocument(true);
				}

				for (int i = 0; i < segmentCount; i++)
				{
					Library.ISegment libSegment = document.Segments[i];
					int index = document.Scenes.IndexOf(libSegment.Scene);
					if (0 <= index && index < sceneCount)
					{
						IPresenterItemScene scene = m_scenes[index];
						PISegment piSegment = null;
						for (int j = 0; j < scene.SegmentList.Count; j++)
						{
							IPresenterItemSegment subsegment = scene.SegmentList[j];
							if (subsegment.Id == (libSegment.Id != 0 ? libSegment.Id : libSegment.ReferenceId))
							{
								piSegment = (PISegment)subsegment;
								break;
							}
						}
						if (piSegment != null)
						{
							piSegment.Segment = libSegment;
							piSegment.UpdateDrawingDocument(true);
						}
						else
						{
							throw new PresenterModelException("PIMatch.UpdateFromLibraryDocument: piSegment == null");
						}
					}
				}

				// The new document is attached last, after every child has its library object.
				this.Match = document;
				UpdateDrawingDocument(true);
			}
		}

		/// <summary>
		/// Builds the tree from a downloaded document, restamps both dates with the current UTC
		/// time, detaches the document from its remote origin and marks it dirty as a new match.
		/// </summary>
		public void CreateFromDownloadedDocument(Library.IDocument document)
		{
			this.CreateFromLibraryDocument(document);

			// Timestamp it.
			if (m_match != null)
			{
				m_match.Date = DateTime.UtcNow;
				m_match.ModifiedDate = DateTime.UtcNow;
			}

			document.DisassociateFromRemote();

			TxManager.Instance.IsDirty(this, DBChange.CreateMatch);
		}

		/// <summary>
		/// Searches each scene before that scene's segments and returns the first ReferenceId
		/// match, or null.
		/// </summary>
		private IPresenterItem FindPresenterItemFromReferenceId(int referenceId)
		{
			for (int i = 0; i < m_scenes.Count; i++)
			{
				IPresenterItemScene item = m_scenes[i];
				int referenceId1 = item.ReferenceId;
				if (referenceId == referenceId1)
					return item;

				for (int j = 0; j < item.SegmentList.Count; j++)
				{
					IPresenterItemSegment item2 = item.SegmentList[j];
					int referenceId2 = item2.ReferenceId;
					if (referenceId == referenceId2)
						return item2;
				}
			}

			return null;
		}

		/// <summary>
		/// Walks the drawing tree depth-first. Each library item node gets the scene or segment
		/// with the same ReferenceId as its owner, and groups recurse into their children.
		/// </summary>
		private void UpdateDrawingDocumentOwnerReferences(INode node)
		{
			if (node is ILibraryItemNode)
			{
				ILibraryItemNode libraryItemNode = node as ILibraryItemNode;
				IPresenterItem item = FindPresenterItemFromReferenceId(libraryItemNode.ReferenceId);
				if (item != null)
				{
					IDrawingDocumentOwner owner = item as IDrawingDocumentOwner;
					libraryItemNode.DrawingDocumentOwner = owner;
				}
			}

			if (node is IGroup)
			{
				foreach (INode child in (node as IGroup).Children)
				{
					this.UpdateDrawingDocumentOwnerReferences(child);
				}
			}
		}

		internal void UpdateDrawingDocumentOwnerReferences()
		{
			// DrawingDocument can be null here (no wrapper or no loaded document), in which case
			// neither type test matches and nothing happens.
			UpdateDrawingDocumentOwnerReferences(this.DrawingDocument);
		}

		/// <summary>
		/// Translates library property names into presenter names: CommentDescription becomes
		/// Description, both thumbnail fields become Thumbnail, OveralMediaSizeInBytes becomes
		/// OverallMediaSizeInBytes, Drawing becomes DrawingDocument, and UrlOfUploadedInstance
		/// becomes WebUrl.
		/// </summary>
		private void Match_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// We need to handle propagation of some properties from our model to PresenterModel.

			if (e.PropertyName == "Name")
			{
				this.RaisePropertyChanged("Name");
			}
			else
			if (e.PropertyName == "ModifiedDate")
			{
				this.RaisePropertyChanged("ModifiedDate");
			}
			else
			if (e.PropertyName == "CommentDescription")
			{
				this.RaisePropertyChanged("Description");
			}
			else
			if (e.PropertyName == "Thumbnail")
			{
				this.RaisePropertyChanged("Thumbnail");
			}
			else
			if (e.PropertyName == "ThumbnailRemote")
			{
				this.RaisePropertyChanged("Thumbnail");
			}
			else
			if (e.PropertyName == "OveralMediaSizeInBytes")
			{
				this.RaisePropertyChanged("OverallMediaSizeInBytes");
			}
			else
			if (e.PropertyName == "Drawing")
			{
				this.RaisePropertyChanged("DrawingDocument");
			}
			else
			if (e.PropertyName == "UrlOfUploadedInstance")
			{
				this.RaisePropertyChanged("WebUrl");
			}
			else
			if (e.PropertyName == "TaggingTemplateReference")
			{
				this.RaisePropertyChanged("TaggingTemplateReference");
			}
			else
			if (e.PropertyName == "MediaAreLocal")
			{
				this.RaisePropertyChanged("MediaAreLocal");
			}
		}
		/// <summary>
		/// A change to either cue of any scene changes the summed duration, so OverallVideoDuration
		/// is re-raised.
		/// </summary>
		protected override void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.Scene_PropertyChanged(sender, e);

			if (BindableObject.IsProperty(sender, e, "CueOut"))
			{
				this.RaisePropertyChanged("OverallVideoDuration");
			}
			else
			if (BindableObject.IsProperty(sender, e, "CueIn"))
			{
				this.RaisePropertyChanged("OverallVideoDuration");
			}
		}


		/// <summary>
		/// Copies current document values into the summary, so getters that fall back to the
		/// summary after the document is dropped still show the latest values. It does nothing
		/// unless both are present.
		/// </summary>
		private void UpdateMatchBasicPlus()
		{
			if (m_match != null && m_matchBasicPlus != null)
			{
				m_matchBasicPlus.Description = m_match.CommentDescription;
				m_matchBasicPlus.Id = m_match.Id;
				m_matchBasicPlus.ModifiedDate = m_match.ModifiedDate;
				m_matchBasicPlus.Name = m_match.Name;
				m_matchBasicPlus.OverallMediaSizeInBytes = m_match.OveralMediaSizeInBytes;
				// Same cue sum as OverallVideoDuration, stored as ticks.
				TimeSpan overallVideoDuration = m_match.Scenes.Aggregate(TimeSpan.Zero, (sum, scene) => sum + (scene.CueOut - scene.CueIn));

				m_matchBasicPlus.OverallVideoDuration = overallVideoDuration.Ticks;
				m_matchBasicPlus.SceneCount = m_match.Scenes.Count;
				m_matchBasicPlus.SegmentCount = m_match.Segments.Count;
				m_matchBasicPlus.Thumbnail = m_match.Thumbnail;
				m_matchBasicPlus.ThumbnailRemote = m_match.ThumbnailRemote;
			}
		}

		/// <summary>
		/// Sets the wrapper only when the document has a drawing document; an existing wrapper is
		/// left as it is otherwise.
		/// </summary>
		private void UpdateDrawingDocument(bool notify)
		{
			if (m_match != null && m_match.Drawing != null && m_match.Drawing.DrawingDocument != null)
			{
				m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_match.Drawing.DrawingDocument.Document;
				if (notify)
				{
					RaisePropertyChanged("DrawingDocument");
				}
			}
		}

		#region OwnersCollections
		/// <summary>
		/// Gets the owner collection, checks first whether it has already been contained by the presenter data global cache ...
		/// It uses the TxManager to get the ids of the owner collections ...
		/// </summary>
		/// <returns></returns>
		private bool GetOwnerCollectionList()
		{
			// Returns false with no reference. Once the list exists it is reused without asking
			// TxManager again, and false also means the list is empty.
			if (m_contentReference == null)
			{
				return false;
			}

			if (m_ownerCollectionList != null)
			{
				return m_ownerCollectionList.Count() == 0 ? false : true;
			}

			// Only the keys of the mapping returned by TxManager are used, as collection ids.
			Dictionary<long, long> ownerCollectionIds = TxManager.Instance.GetCollectionIdMappingForDocument(this.Id);

			InitOwnerCollectionList(ownerCollectionIds.Keys);

			return m_ownerCollectionList.Count() == 0 ? false : true;
		}

		/// <summary>
		/// Reuses the existing ObservableCollection instance, so anything bound to it keeps
		/// receiving changes. Ids of -1 and collections not already in the global cache are
		/// skipped.
		/// </summary>
		internal void InitOwnerCollectionList(IEnumerable<long> collectionsIds)
		{
			if (m_ownerCollectionList == null)
			{
				m_ownerCollectionList = new ObservableCollection<IPresenterItemCollection>();
			}
			else
			{
				m_ownerCollectionList.Clear();
			}

			if (collectionsIds != null)
			{
				foreach (long collectionId in collectionsIds)
				{
					if (collectionId != -1)
					{
						PICollection collection = this.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new Library.Base.DCPReference(-1, collectionId)) as PICollection;

						// We access only collections that have been already cached to avoid having
						// here any DB access ...
						if (collection != null)
						{
							m_ownerCollectionList.Add(collection);
						}
					}
				}
			}
		}
		#endregion // OwnersCollections
		#endregion
	}
}
