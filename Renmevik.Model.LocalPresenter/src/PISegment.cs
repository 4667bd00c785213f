/*
 * Presents one video segment to the local presenter layer, backed by a lightweight SegmentBasic
 * summary, a fully loaded ISegment, or both, with getters preferring the full segment when it is
 * present. Assigning Segment hooks its change events so library-side edits come back out as
 * presenter property notifications. Most setters write only to the full segment and then call
 * UpdateModifiedDate, which stamps the segment and its parent PIMatch with one timestamp and flags
 * that match dirty with a specific DBChange. Media operations walk the Parent chain from PIScene
 * to PIMatch, keep the match's OveralMediaSizeInBytes in step with file sizes, and may delete
 * files kept in the match's media root directory.
 */
using Renmevik.Common;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using DrawingRect2 = Renmevik.Math.Rect2;
using Renmevik.Math;

namespace Renmevik.Model.LocalPresenter
{
    public class PISegment : PresenterCommon.PISegment
    {
        #region Internal
        /// <summary>
        /// Summary record of the segment; it feeds the getters when no full segment is loaded, and
        /// it holds AnnotationCount, which is kept nowhere else.
        /// </summary>
        protected SegmentBasic m_segmentBasic;
        /// <summary>
        /// Fully loaded segment. It is null until it is assigned through the Segment setter, and
        /// most setters do nothing while it is null.
        /// </summary>
        protected ISegment m_segment;
        /// <summary>
        /// Held only in memory. The SegmentType property reads and writes this field and nothing
        /// else, so it is never read from or written to the segment data.
        /// </summary>
        SegmentTypeEnum m_segmentType = SegmentTypeEnum.Segment;
        /// <summary>
        /// Bound lazily by the DrawingDocument setter or by UpdateDrawingDocument. Its presence is
        /// what makes HasDrawingDocument and IsEditable return true.
        /// </summary>
        protected DrawingDocumentWrapper m_drawingDocumentWrapper;
        protected SectorViewMap m_sectorViewMap;
        /// <summary>
        /// Set when the image-only drawing document is created, so that the next SectorViewMap read
        /// recomputes the map instead of returning a stale one.
        /// </summary>
        protected bool m_isSectorViewMapDirty = false;
        /// <summary>
        /// Hidden document that wraps DrawingUrl as a single image node. It is built only when the
        /// segment has no drawing wrapper of its own.
        /// </summary>
        protected Drawing.IDocument m_drawingDocumentForDrawingImage;
        protected Drawing.IImageNode m_drawingImageNode;
        /// <summary>
        /// Key 0 receives the image-only drawing document when it is built. It is handed out as is
        /// through DrawingDocumentMap.
        /// </summary>
        protected DrawingDocumentMap m_drawingDocumentMap = new DrawingDocumentMap();


        internal PISegment()
        {
            m_segmentType = SegmentTypeEnum.Segment;
        }

        /// <summary>
        /// The content reference combines the caller's pool and collection ids with the summary's
        /// document, scene and segment ids. The Id getter later reads SegmentId back from it, so it
        /// must be set before Id is used.
        /// </summary>
        internal PISegment(SegmentBasic segmentBasic, long poolId, long collectionId)
            : this()
        {
            // A null summary is rejected here so that every instance built through this
            // constructor has both a summary and a content reference from the start.
            if (segmentBasic is null)
            {
                throw new PresenterModelException("Cannot create a PISegment with a null SegmentBasic.");
            }
            else
            {
                m_segmentBasic = segmentBasic;

                m_contentReference = new DCPReference(poolId,
                                                      collectionId,
                                                      segmentBasic.DocumentId,
                                                      segmentBasic.SceneId,
                                                      segmentBasic.Id);
            }
        }

        public override bool IsInvalidateRequired(SegmentBasic segmentBasic)
        {
            // True only when the caller's summary carries this item's id and no summary is held
            // yet. A caller can use it to decide whether to call Invalidate, which fills the
            // summary in.
            return ((segmentBasic is object) && (segmentBasic.Id == this.Id) && (this.m_segmentBasic is null));
        }

        /// <summary>
        /// Installs a fresh summary and drops the full segment. Getters then fall back to the
        /// summary until a new full segment is assigned. The id check keeps a summary for another
        /// segment from being attached.
        /// </summary>
        public override void Invalidate(SegmentBasic segmentBasic)
        {
            if (segmentBasic is null || segmentBasic.Id != this.Id)
            {
                throw new PresenterModelException("Cannot Invalidate PISegment. Wrong segmentBasic argument.");
            }
            else
            {
                // Goes through the property setter so that every summary-backed property raises a
                // change notification.
                this.SegmentBasic = segmentBasic;

                // Clearing through the Segment setter detaches the event handlers from the old
                // segment before the reference is dropped.
                this.Segment = null;

                this.AnnotationList = null;
            }
        }

        /// <summary>
        /// The setter does not compare old and new values, so every assignment re-raises the whole
        /// list of summary-backed properties. That list includes Duration and TotalViewCount, which
        /// this class does not declare itself.
        /// </summary>
        internal SegmentBasic SegmentBasic
        {
            get { return m_segmentBasic; }
            set
            {
                m_segmentBasic = value;

                RaisePropertyChanged("Id");
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Description");
                RaisePropertyChanged("Thumbnail");
                RaisePropertyChanged("CueIn");
                RaisePropertyChanged("CueOut");
                RaisePropertyChanged("Duration");
                RaisePropertyChanged("SegmentType");
                RaisePropertyChanged("CreatedDate");
                RaisePropertyChanged("ModifiedDate");
                RaisePropertyChanged("TotalViewCount");
            }
        }

        /// <summary>
        /// GetSegment only tests the field for null, so this getter returns m_segment as it stands
        /// and loads nothing.
        /// </summary>
        internal ISegment Segment
        {
            get
            {
                if (GetSegment())
                {
                    return m_segment;
                }
                else
                {
                    return null;
                }
            }
            // The setter is the single place where event subscriptions are managed. It unhooks the
            // old segment's handlers, stores the new value, and hooks the new one. Setting it to
            // null only unhooks and then notifies.
            set
            {
                if (m_segment is object)
                {
                    ((INotifyPropertyChanged)m_segment).PropertyChanged -= this.Segment_PropertyChanged;
                    if (m_segment.Keywords is object)
                    {
                        (m_segment.Keywords as INotifyPropertyChanged).PropertyChanged -= this.Keywords_PropertyChanged;
                    }
                    if (m_segment.AudioComments is object)
                    {
                        m_segment.AudioComments.CollectionChanged -= this.AudioComments_CollectionChanged;
                    }
                }
                m_segment = value;
                if (m_segment is object)
                {
                    ((INotifyPropertyChanged)m_segment).PropertyChanged += this.Segment_PropertyChanged;
                    // An empty keyword list is created when the segment has none, so that
                    // KeywordList, AddKeyword and RemoveKeyword can rely on a non-null list from
                    // here on.
                    if (m_segment.Keywords is null)
                    {
                        m_segment.Keywords = TxManager.Instance.LibrarySession.Factory.CreateKeywordList();
                    }
                    (m_segment.Keywords as INotifyPropertyChanged).PropertyChanged += this.Keywords_PropertyChanged;
                    // The list is sorted once on attach. Keywords added later through AddKeyword
                    // are not re-sorted here.
                    m_segment.Keywords.Sort();

                    if (m_segment.AudioComments is object)
                    {
                        // Every audio comment's NameOrDescription is overwritten with the
                        // segment's name on attach. If the segment is renamed afterwards, existing
                        // comments are not updated.
                        foreach (var ac in m_segment.AudioComments)
                        {
                            var litem = (AudioComment)ac;
                            if (litem is object)
                            {
                                litem.NameOrDescription = m_segment.Name;
                            }
                        }
                        m_segment.AudioComments.CollectionChanged += this.AudioComments_CollectionChanged;
                    }
                }

                // These are the properties derived only from the full segment. Summary-backed ones
                // such as Name are not raised here and reach listeners through
                // Segment_PropertyChanged instead.
                RaisePropertyChanged("KeywordList");
                RaisePropertyChanged("IsKeywordListNull");
                RaisePropertyChanged("AudioCommentList");
                RaisePropertyChanged("Signature");
                RaisePropertyChanged("DrawingUrl");
            }
        }

        internal bool IsSegmentNull
        {
            get { return m_segment is null; }
        }

        //Could use a clone interface instead of re-implementing this
        public override void DeepCopyTo(IPresenterItem target)
        {
            // The base copy runs first. After it, the summary is copied only if this item has one,
            // while the full segment is copied unconditionally by casting both sides to the
            // concrete library Segment.
            base.DeepCopyTo(target);

            // Despite its name, this variable is the target item, not the source.
            PISegment sourceSection = (PISegment)target;

            if (m_segmentBasic is object)
            {
                m_segmentBasic.DeepCopyTo(sourceSection.m_segmentBasic);
            }

            var me = (Segment)this.m_segment;
            var targetSeg = (Segment)sourceSection.m_segment;
            me.DeepCopyTo(targetSeg);
        }

        public override void InvalidateData(PresenterItemInvalidateEnum invalidateFlags)
        {
            // Only the Information flag has an effect. Clearing the full segment drops this item
            // back to the summary for reads and to ContentReference for State.
            if ((invalidateFlags & PresenterItemInvalidateEnum.Information) > 0)
            {
                this.Segment = null;
            }
        }

        #endregion

        #region IPresenterItem

        public override string WebUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Id comes only from the content reference, so an item built with the parameterless
        /// constructor throws here until a reference is set elsewhere.
        /// </summary>
        public override long Id
        {
            get
            {
                if (m_contentReference is object)
                {
                    return m_contentReference.SegmentId;
                }
                else
                {
                    throw new PresenterModelException("PISegment.Id: m_contentReference shouldn't be null");
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override string Name
        {
            get
            {
                if (m_segment is object)
                {
                    return m_segment.Name;
                }
                else if (m_segmentBasic is object)
                {
                    return m_segmentBasic.Name;
                }
                else
                {
                    throw new PresenterModelException("PISegment.Name: No data");
                }
            }
            // With only a summary loaded, the assignment is silently ignored. The same holds for
            // the Description, Color, CueIn and CueOut setters.
            set
            {
                if (m_segment is object)
                {
                    m_segment.Name = value;

                    UpdateModifiedDate(DBChange.RenameSegment);
                }
            }
        }

        public override string Description
        {
            get
            {
                if (m_segment is object)
                {
                    return m_segment.Description;
                }
                else if (m_segmentBasic is object)
                {
                    return m_segmentBasic.Description;
                }
                else
                {
                    throw new PresenterModelException("PISegment.Description: No data");
                }
            }
            set
            {
                if (m_segment is object)
                {
                    m_segment.Description = value;

                    UpdateModifiedDate(DBChange.CommentSegment);
                }
            }
        }

        /// <summary>
        /// Resolution order on the full segment: a local path that is already rooted is returned as
        /// is; a relative one, such as "thumbs/a.jpg", is expanded through
        /// MediaManager.GetFullPath; an empty local value falls back to ThumbnailRemote and then to
        /// an empty string. The summary has no remote fallback.
        /// </summary>
        public override string Thumbnail
        {
            get
            {
                if (m_segment is object)
                {
                    if (string.IsNullOrEmpty(m_segment.Thumbnail))
                    {
                        if (!string.IsNullOrEmpty(m_segment.ThumbnailRemote))
                        {
                            return m_segment.ThumbnailRemote;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else if (Path.IsPathRooted(m_segment.Thumbnail))
                    {
                        return m_segment.Thumbnail;
                    }
                    else
                    {
                        return m_presenterContext.MediaManager.GetFullPath(m_segment.Thumbnail);
                    }
                }
                else if (m_segmentBasic is object)
                {
                    if (string.IsNullOrEmpty(m_segmentBasic.Thumbnail))
                    {
                        return string.Empty;
                    }
                    else if (Path.IsPathRooted(m_segmentBasic.Thumbnail))
                    {
                        return m_segmentBasic.Thumbnail;
                    }
                    else
                    {
                        return m_presenterContext.MediaManager.GetFullPath(m_segmentBasic.Thumbnail);
                    }
                }
                else
                {
                    throw new PresenterModelException("PISegment.Thumbnail: No data");
                }
            }
            // An empty value clears the thumbnail and may delete its file. Any other value must
            // parse as an absolute URI, because new Uri(string) throws on a relative path, and it
            // then goes through the full media checks in DoSetImageMedia.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.ResetThumbnail();
                }
                else
                {
                    this.SetThumbnail(new Uri(value));
                }
            }
        }

        /// <summary>
        /// Prefers the summary's creation date over the full segment's, unlike most other getters.
        /// With neither present it falls back to ModifiedDate, which may itself be
        /// DateTime.MinValue.
        /// </summary>
        public override DateTime CreatedDate
        {
            get
            {
                if (m_segmentBasic is object)
                {
                    return m_segmentBasic.CreationDate;
                }

                if (m_segment is object)
                {
                    return m_segment.CreationDate.UtcDateTime;
                }

                return ModifiedDate;
            }
        }

        /// <summary>
        /// A segment date whose DateTime part equals DateTime.MinValue counts as unset. In that
        /// case the parent match's date is used instead, and with no match chain the result is
        /// DateTime.MinValue.
        /// </summary>
        public override DateTime ModifiedDate
        {
            get
            {
                if (m_segment is object)
                {
                    if (m_segment.ModifiedDate.DateTime != DateTime.MinValue)
                    {
                        return m_segment.ModifiedDate.UtcDateTime;
                    }
                }

                if (ParentScene is object && ParentScene.ParentMatch is object)
                {
                    return ParentScene.ParentMatch.ModifiedDate;
                }
                else
                {
                    return DateTime.MinValue;
                }
            }
            // Writes to the segment and the match together, but only when a scene with a parent
            // match exists. Without that chain, the assignment does nothing and no notification is
            // raised.
            set
            {
                if (ParentScene is object && ParentScene.ParentMatch is object)
                {
                    m_segment.ModifiedDate = value;
                    ParentScene.ParentMatch.ModifiedDate = value;
                    RaisePropertyChanged("ModifiedDate");
                }
            }
        }

        public override KeywordList KeywordList
        {
            get
            {
                if (GetSegment())
                {
                    // Cast to the concrete KeywordList. The Segment setter has already guaranteed
                    // a non-null list by this point.
                    return (KeywordList)m_segment.Keywords;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override bool IsKeywordListNull
        {
            // Tests the full segment rather than the keyword list, which matches the Segment
            // setter's rule that an attached segment always has a list.
            get { return (m_segment is null); }
        }

        public override Drawing.IDocument DrawingDocument
        {
            // Returns the segment's own drawing when a wrapper is bound. Otherwise it builds,
            // once, a hidden image-only document from DrawingUrl, unless the inherited flags ask
            // for drawing images to be ignored. In that case the image document is not created and
            // null is returned until it is.
            get
            {
                if (m_segment is object)
                {
                    if (m_drawingDocumentWrapper is object)
                    {
                        return m_drawingDocumentWrapper.DrawingDocument;
                    }
                    else
                    {
                        var uri = DrawingUrl;
                        if (!(uri is null))
                        {
                            // Both conditions must hold for the image to be skipped. For example,
                            // an item with IgnoreDrawingImageForEvents set but zero duration still
                            // gets its image document.
                            bool ignoreDrawingImage = IgnoreDrawingImageForEvents && IsDurationNotZero;
                            if (m_drawingDocumentForDrawingImage is null && !ignoreDrawingImage)
                            {
                                CreateDrawingDocumentForDrawingImage(uri);
                                // Key 0 in the map is reserved for this generated document.
                                // Marking the sector map dirty makes the next SectorViewMap read
                                // include it.
                                this.m_drawingDocumentMap[0] = m_drawingDocumentForDrawingImage;
                                m_isSectorViewMapDirty = true;
                            }
                            return m_drawingDocumentForDrawingImage;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    throw new PresenterModelException("PISeagment.Thumbnail: m_segment==null");
                }
            }
            // Creates the library drawing and its drawing document on first use, binds the wrapper
            // once, and then replaces the wrapped document. Each call stamps the modified dates
            // and flags the parent match dirty.
            set
            {
                if (m_segment is object)
                {
                    if (m_segment.Drawing is null)
                    {
                        m_segment.Drawing = TxManager.Instance.LibrarySession.Factory.CreateDrawing();
                    }
                    if (m_segment.Drawing.DrawingDocument is null)
                    {
                        m_segment.Drawing.DrawingDocument = TxManager.Instance.LibrarySession.Factory.CreateDrawingDocument();
                    }
                    if (m_drawingDocumentWrapper is null)
                    {
                        m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_segment.Drawing.DrawingDocument.Document;
                    }
                    m_drawingDocumentWrapper.DrawingDocument = value;
                    RaisePropertyChanged("DrawingDocument");

                    UpdateModifiedDate(DBChange.UpdateSegmentDrawingDocument);
                }
            }
        }

        /// <summary>
        /// The image node's destination rectangle comes from a rect built with the false argument
        /// when that rect reports valid. Otherwise it is computed from the parent scene's media
        /// properties. With no parent scene, the invalid rect is used as is.
        /// </summary>
        protected void CreateDrawingDocumentForDrawingImage(string drawingUrl)
        {
            m_drawingDocumentForDrawingImage = new Model.Drawing.Document();
            // The generated document starts hidden; only the image node added below gives it
            // content.
            m_drawingDocumentForDrawingImage.IsVisible = false;
            m_drawingImageNode = new Model.Drawing.ImageNode();
            m_drawingImageNode.Path = drawingUrl;
            DrawingRect2 drawingImageRect = new DrawingRect2(false);
            if (!drawingImageRect.IsValid)
            {
                //Compute the drawing image rect based on media properties...
                if (null != this.ParentScene)
                {
                    drawingImageRect = Session.ViewBoxHelper.ComputeViewBoxFromMediaProperties(ParentScene.MediaProperties);
                }
            }

            m_drawingImageNode.DestRect = new Rect2ConstData(drawingImageRect);
            m_drawingDocumentForDrawingImage.AddChild(m_drawingImageNode);
        }

        public override bool HasDrawingDocument
        {
            get
            {
                return m_drawingDocumentWrapper is object;
            }
        }

        /// <summary>
        /// Holds the generated image document at key 0 once DrawingDocument has built it.
        /// </summary>
        public override DrawingDocumentMap DrawingDocumentMap { get { return m_drawingDocumentMap; } }

        public override bool HasColor
        {
            // Goes through the Color getter, so a color string that does not parse also counts as
            // no color.
            get { return this.Color != ColorTag.NONE; }
        }

        /// <summary>
        /// Does nothing when the segment already has no color string, which avoids a needless dirty
        /// flag and date stamp.
        /// </summary>
        public override void ResetColor()
        {
            if (m_segment is object && !string.IsNullOrEmpty(m_segment.Color))
            {
                m_segment.Color = null;
                UpdateModifiedDate(DBChange.UpdateSegmentColor);
            }
        }

        public override ColorTag Color
        {
            get
            {
                // When Enum.TryParse fails, it writes the enum's default value into result. The
                // summary string is consulted only when no full segment is loaded.
                ColorTag result = ColorTag.NONE;

                if (m_segment is object)
                {
                    if (!string.IsNullOrEmpty(m_segment.Color))
                    {
                        Enum.TryParse(m_segment.Color, out result);
                    }
                }
                else if (m_segmentBasic is object && !string.IsNullOrEmpty(m_segmentBasic.Color))
                {
                    Enum.TryParse(m_segmentBasic.Color, out result);
                }

                return result;
            }
            set
            {
                if (m_segment is object)
                {
                    // NONE is stored as a null string rather than as its name, so a round trip
                    // through the getter gives NONE again.
                    if (value == ColorTag.NONE)
                    {
                        m_segment.Color = null;
                    }
                    else
                    {
                        m_segment.Color = value.ToString();
                    }
                    UpdateModifiedDate(DBChange.UpdateSegmentColor);
                }
            }
        }

        public override bool IsEditable
        {
            // Only a segment with its own bound drawing wrapper counts as editable. The generated
            // image-only document does not.
            get { return HasDrawingDocument; }
        }

        /// <summary>
        /// Returns the library interface list, while AudioCommentList below returns the same object
        /// cast to the concrete AudioCommentList type.
        /// </summary>
        public IAudioCommentList AudioComments
        {
            get
            {
                if (GetSegment())
                {
                    return m_segment.AudioComments;
                }
                else
                {
                    return null;
                }
            }
        }


        public override AudioCommentList AudioCommentList
        {
            get
            {
                if (GetSegment())
                {
                    return (AudioCommentList)m_segment.AudioComments;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The comment's file is referenced rather than copied. Its path is stored relative to the
        /// media root when the media manager reports it lies under that root, and absolute
        /// otherwise. The file's size is added to the match's media total. Nothing at all happens
        /// unless a full segment and a Parent chain from PIScene to PIMatch with a loaded Match
        /// exist.
        /// </summary>
        public override void AddAudioComment(AudioComment audioComment, bool updateDB)
        {
            Guard.ArgumentNull("audioComment", audioComment);

            if (!audioComment.AudioURL.IsFile)
            {
                throw new PresenterModelException("Audio comment must be a \"local\" file");
            }

            if (Segment is object)
            {
                if (this.Parent is PIScene parentScene)
                {
                    if (parentScene.Parent is PIMatch parentMatch)
                    {
                        var doc = parentMatch.Match;
                        if (doc is object)
                        {
                            //Forces to update local DB for the parent match...
                            TxManager.Instance.IsDirty(parentMatch, DBChange.AddSegmentAudioComment);

                            var relativeIndicator = m_presenterContext.MediaManager.IsRelativeToMediaRootDirBasePath(audioComment.AudioURL.LocalPath);
                            var relativeURI = m_presenterContext.MediaManager.GetRelativePath(audioComment.AudioURL.LocalPath);

                            IAudioComment newAudioComment = TxManager.Instance.LibrarySession.Factory.CreateAudioComment();
                            // A fresh library comment is built rather than storing the caller's
                            // object. It carries only the translated URL and a non-empty
                            // description.
                            newAudioComment.AudioURL = new Uri(relativeURI, relativeIndicator ? UriKind.Relative : UriKind.Absolute);
                            if (!string.IsNullOrEmpty(audioComment.NameOrDescription))
                            {
                                newAudioComment.NameOrDescription = audioComment.NameOrDescription;
                            }
                            if (m_segment.AudioComments is null)
                            {
                                m_segment.AudioComments = TxManager.Instance.LibrarySession.Factory.CreateAudioCommentList();
                                // A list created here gets the collection handler attached
                                // straight away, because the Segment setter only hooked lists that
                                // existed when the segment was assigned.
                                m_segment.AudioComments.CollectionChanged += this.AudioComments_CollectionChanged;
                            }
                            m_segment.AudioComments.Add(newAudioComment);

                            if (File.Exists(audioComment.AudioURL.LocalPath))
                            {
                                var info = new FileInfo(audioComment.AudioURL.LocalPath);
                                doc.OveralMediaSizeInBytes += info.Length;
                            }

                            // Assigning through the ModifiedDate property also stamps the parent
                            // match and raises the change notification.
                            ModifiedDate = DateTime.UtcNow;

                            if (updateDB)
                            {
                                parentMatch.UpdateDB(PresenterItemPropertyEnum.All);
                            }
                        }
                    }
                }
            }
        }

        public override void RemoveAudioComment(AudioComment audioComment, bool updateDB)
        {
            Guard.ArgumentNull("audioComment", audioComment);
            // Relative URLs are resolved first so that FileInfo below sees a real path and the
            // directory comparison with MediaRootDir can match.
            if (!audioComment.AudioURL.IsAbsoluteUri)
            {
                audioComment.AudioURL = m_presenterContext.MediaManager.GetAbsoluteUri(audioComment.AudioURL);
            }

            if (Segment is object)
            {
                if (this.Parent is PIScene parentScene)
                {
                    if (parentScene.Parent is PIMatch parentMatch)
                    {
                        var doc = parentMatch.Match;
                        if (doc is object)
                        {
                            //Forces to update local DB for the parent match...
                            TxManager.Instance.IsDirty(parentMatch, DBChange.RemoveSegmentAudioComment);

                            var relativeAC = (IAudioComment)audioComment;

                            var info = new FileInfo(relativeAC.AudioURL.LocalPath);
                            // The size is subtracted only when it is strictly less than the
                            // current total, which keeps the total from going to zero or below.
                            // For example, with a total of 500 bytes and a 200-byte file, the
                            // total becomes 300.
                            if (info.Exists && info.Length < doc.OveralMediaSizeInBytes)
                            {
                                doc.OveralMediaSizeInBytes -= info.Length;
                            }

                            m_segment.AudioComments.Remove(relativeAC);
                            ModifiedDate = DateTime.UtcNow;

                            if (updateDB)
                            {
                                parentMatch.UpdateDB(PresenterItemPropertyEnum.All);
                            }

                            // The file is deleted only when its directory is exactly the match's
                            // media root. Comments pointing elsewhere leave their files in place.
                            // A failed delete is swallowed after the comment has already been
                            // removed and saved.
                            if (info.Exists && info.DirectoryName == parentMatch.MediaRootDir)
                            {
                                //This is visibly safe to remove the physical file
                                try
                                {
                                    info.Delete();
                                }
                                catch (System.Exception)
                                {
                                    //I know, but if the media file isn't there to start with, this isn't a big deal...
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Annotation counts live only on the summary. With no summary the getter reports 0, while
        /// the setter throws.
        /// </summary>
        public override int AnnotationCount
        {
            get
            {
                if (m_segmentBasic is object)
                {
                    return m_segmentBasic.AnnotationCount;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (m_segmentBasic is object)
                {
                    m_segmentBasic.AnnotationCount = value;
                    RaisePropertyChanged("AnnotationCount");
                }
                else
                {
                    throw new PresenterModelException("PISegment.AnnotationCount.set: m_segmentBasic==null");
                }

            }
        }

        /// <summary>
        /// The setter accepts only null, which is what Invalidate passes. Any other value throws.
        /// </summary>
        public override TextualAnnotationList AnnotationList
        {
            get
            {
                if (GetSegment())
                {
                    return ((Segment)m_segment).TextComments;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value is object)
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Adding the same annotation twice is ignored. A new annotation increments both the
        /// summary's counter and the parent match's counter when the match implements
        /// IAnnotatableItem.
        /// </summary>
        public override void AddAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            var list = m_segment is object ? ((Segment)this.m_segment).TextComments : null;

            if (list is null) { return; }

            if (!list.Contains(annotation))
            {
                list.Add(annotation);
                if (m_segmentBasic is object)
                {
                    ++m_segmentBasic.AnnotationCount;
                }
                if (ParentScene is object && ParentScene.ParentMatch is object)
                {
                    if (ParentScene.ParentMatch is IAnnotatableItem item)
                    {
                        ++item.AnnotationCount;
                    }
                }
                RaisePropertyChanged("AnnotationCount");
                RaisePropertyChanged("AnnotationList");
            }
        }

        /// <summary>
        /// The count is decremented through the AnnotationCount setter, so a missing summary throws
        /// at this point, after the list has already been changed.
        /// </summary>
        public override void RemoveAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            var list = m_segment is object ? ((Segment)this.m_segment).TextComments : null;

            if (list is null) { return; }

            list.Remove(annotation);

            var annotationCount = AnnotationCount;
            AnnotationCount = annotationCount - 1;

            if (ParentScene is object && ParentScene.ParentMatch is object)
            {
                if (ParentScene.ParentMatch is IAnnotatableItem item)
                {
                    --item.AnnotationCount;
                }
            }
            RaisePropertyChanged("AnnotationList");
        }

        public override void UpdateAnnotation(TextualAnnotation annotation, bool updateDB)
        {
            RaisePropertyChanged("AnnotationList");
        }

        /// <summary>
        /// A signature is created and stored on the segment the first time it is read, so reading
        /// it changes the segment.
        /// </summary>
        public override AuthorSignature Signature
        {
            get
            {
                if (GetSegment())
                {
                    var libSeg = (Segment)m_segment;
                    if (libSeg.Signature is null)
                    {
                        libSeg.Signature = new AuthorSignature();
                    }
                    return libSeg.Signature;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A negative segment id marks placeholder content whatever else is loaded. Otherwise, the
        /// presence of the full segment separates full content from a bare reference. This reads
        /// m_contentReference without a null check.
        /// </summary>
        public override PresenterItemStateEnum State
        {
            get
            {
                PresenterItemStateEnum state = new PresenterItemStateEnum();
                if (
                m_contentReference.SegmentId < 0
                )
                {
                    state = PresenterItemStateEnum.DummyContent;
                }
                else if (
                    m_segment is null
                )
                {
                    state = PresenterItemStateEnum.ContentReference;
                }
                else
                {
                    state = PresenterItemStateEnum.FullCustomContent;
                }
                return state;
            }
        }

        public override bool IsUpdatingData { get { return false; } }

        /// <summary>
        /// Persistence is delegated to the parent match, which is always saved with All. The
        /// DrawingDocument flag only adds a dirty mark first. Listeners are notified whenever the
        /// flags are not None, even when no match chain exists.
        /// </summary>
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
            if (this.Parent is PIScene)
            {
                if (((PIScene)this.Parent).Parent is PIMatch)
                {
                    PIMatch parent = ((PIScene)this.Parent).Parent as PIMatch;

                    if ((presenterItemPropertyEnumCombination & PresenterItemPropertyEnum.DrawingDocument) != 0)
                    {
                        TxManager.Instance.IsDirty(parent, DBChange.UpdateSegmentDrawingDocument);
                    }
                    parent.UpdateDB(PresenterItemPropertyEnum.All);
                }
            }
            if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
            {
                NotifyPresenterItemUpdated(this);
            }
        }

        /// <summary>
        /// Same flow as the overload above, with the fast-update hint passed on to the match's
        /// save.
        /// </summary>
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination, IDocumentFastUpdateHint hint)
        {
            if (this.Parent is PIScene)
            {
                if (((PIScene)this.Parent).Parent is PIMatch)
                {
                    PIMatch parent = ((PIScene)this.Parent).Parent as PIMatch;
                    if ((presenterItemPropertyEnumCombination & PresenterItemPropertyEnum.DrawingDocument) != 0)
                    {
                        TxManager.Instance.IsDirty(parent, DBChange.UpdateSegmentDrawingDocument);
                    }
                    parent.UpdateDB(PresenterItemPropertyEnum.All, hint);
                }
            }
            if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
            {
                NotifyPresenterItemUpdated(this);
            }
        }

        public override void AddKeyword(Keyword keyword)
        {
            if (m_segment is object)
            {
                // The factory object is filled with a deep copy of the caller's keyword, so the
                // segment's list never holds the caller's instance.
                IKeywordList keyCopy = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)keyCopy);
                m_segment.Keywords.Add(keyCopy);

                UpdateModifiedDate(DBChange.AddSegmentKeyword);
            }
        }

        public override void RemoveKeyword(Keyword keyword)
        {
            if (m_segment is object)
            {
                // Removal uses a fresh copy, so it finds an entry only if the list's comparison
                // treats keywords with equal content as equal.
                IKeywordList keyCopy = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)keyCopy);
                m_segment.Keywords.Remove(keyCopy);

                UpdateModifiedDate(DBChange.RemoveSegmentKeyword);
            }
        }

        /// <summary>
        /// Returns -1 when no full segment is loaded.
        /// </summary>
        public override int ReferenceId
        {
            get
            {
                if (m_segment is object)
                {
                    return ((Segment)m_segment).ReferenceId;
                }

                return -1;
            }
        }

        /// <summary>
        /// The dirty flag is cleared only after the inherited helper has refilled the map.
        /// </summary>
        void UpdateSectorViewMap()
        {
            UpdateSectorViewMap(this, m_sectorViewMap);
            m_isSectorViewMapDirty = false;
        }

        /// <summary>
        /// The map is built on first read and rebuilt on any later read after the image document
        /// has been created.
        /// </summary>
        public override SectorViewMap SectorViewMap
        {
            get
            {
                if (null == m_sectorViewMap)
                {
                    m_sectorViewMap = new SectorViewMap();
                    UpdateSectorViewMap();
                }

                if (m_isSectorViewMapDirty)
                {
                    UpdateSectorViewMap();
                }

                return m_sectorViewMap;
            }
        }

        #region Segment management


        /// <summary>
        /// The full segment stores a MediaPosition and reports its Ticks, while the summary already
        /// holds a raw long. The setter wraps the value back into a MediaPosition.
        /// </summary>
        public override long CueIn
        {
            get
            {
                if (m_segment is object)
                {
                    return m_segment.CueIn.Ticks;
                }
                else if (m_segmentBasic is object)
                {
                    return m_segmentBasic.CueIn;
                }
                else
                {
                    throw new PresenterModelException("PISegment.CueIn: m_segmentBasic==null");
                }
            }
            set
            {
                if (m_segment is object)
                {
                    m_segment.CueIn = new MediaPosition(value);

                    UpdateModifiedDate(DBChange.UpdateSegmentCueIn);
                }


            }
        }

        public override long CueOut
        {
            get
            {
                if (m_segment is object)
                {
                    return m_segment.CueOut.Ticks;
                }
                else if (m_segmentBasic is object)
                {
                    return m_segmentBasic.CueOut;
                }
                else
                {
                    throw new PresenterModelException("PISegment.CueOut: m_segmentBasic==null");
                }
            }
            set
            {
                if (m_segment is object)
                {
                    m_segment.CueOut = new MediaPosition(value);

                    UpdateModifiedDate(DBChange.UpdateSegmentCueOut);
                }
            }
        }


        public override long PresentationDuration
        {
            // A fixed value, independent of CueIn and CueOut.
            get { return 50000000; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Only the in-memory field is read and written. CreateNewSegmentCreationInfo reads it to
        /// build creation specs.
        /// </summary>
        public override SegmentTypeEnum SegmentType
        {
            get
            {
                return m_segmentType;
            }
            set
            {
                m_segmentType = value;
            }
        }
        #endregion

        #endregion//IPresenterItem

        //INew virtual Functions
        public override string DrawingUrl
        {
            get
            {
                // Resolution order: with no local image URI, the remote URI's AbsolutePath or
                // null; an absolute local URI gives its LocalPath; a relative one is resolved
                // against the media root through MediaManager.GetAbsoluteUri.
                if (GetSegment() && m_segment.Drawing is object)
                {
                    if (m_segment.Drawing.ImageUri is null)
                    {
                        if (m_segment.Drawing.ImageUriRemote is object)
                        {
                            return m_segment.Drawing.ImageUriRemote.AbsolutePath;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        if (m_segment.Drawing.ImageUri.IsAbsoluteUri)
                        {
                            return m_segment.Drawing.ImageUri.LocalPath;
                        }
                        else
                        {
                            return m_presenterContext.MediaManager.GetAbsoluteUri(m_segment.Drawing.ImageUri).LocalPath;
                        }
                    }
                }
                return null;
            }
            // Mirrors the Thumbnail setter: an empty value clears the image and may delete its
            // file, while any other value must be an absolute URI string.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.ResetDrawingImage();
                }
                else
                {
                    this.SetDrawingImage(new Uri(value));
                }
            }
        }

        public override DeviceTrackProperties DeviceTrackProperties
        {
            get
            {
                // The secondary track list is created on first read, so SetThumbnail and
                // SetDrawingImage for non-zero tracks always have a list to search or extend.
                if (GetSegment())
                {
                    if (m_segment.SecundaryTracksProperties is null)
                    {
                        m_segment.SecundaryTracksProperties = TxManager.Instance.LibrarySession.Factory.CreateDeviceTrackPropertyList();
                    }
                    return (DeviceTrackProperties)m_segment.SecundaryTracksProperties;
                }
                else
                {
                    return null;
                }
            }
        }

        #region Statistics
        public override int TotalViewCount
        {
            get
            {
                // NOT SUPPORTED IN PRESENTER LOCAL YET
                return 0;
            }
            protected set
            {
                // NOT SUPPORTED IN PRESENTER LOCAL YET
            }
        }

        public override void IncrementTotalViewCount(bool updateDB)
        {
            // NOT SUPPORTED IN PRESENTER LOCAL YET
        }
        #endregion

        #region Media management

        /// <summary>
        /// Set the thumbnail for a time code track (Inferred from UI design not sure that's really what is needed)
        /// </summary>
        /// <param name="trackIndex"></param>
        /// <param name="imageMedia"></param>
        public override void SetThumbnail(int trackIndex, Uri imageMedia)
        {
            // Track 0 is the segment itself and goes through the full media path. Other tracks
            // only record the URI's original string, with no file checks, size accounting or dirty
            // flag.
            if (0 == trackIndex)
            {
                SetThumbnail(imageMedia);
                return;
            }
            DeviceTrackProperties.FindOrCreateItem(trackIndex).Thumbnail = imageMedia?.OriginalString;
        }

        public override void SetDrawingImage(int trackIndex, Uri imageMedia)
        {
            if (0 == trackIndex)
            {
                SetDrawingImage(imageMedia);
                return;
            }
            // Each call replaces the track's drawing with a new library drawing that holds only
            // the image URI.
            DeviceTrackProperty deviceTrackProperty = DeviceTrackProperties.FindOrCreateItem(trackIndex);
            Library.Base.Drawing drawing = (Library.Base.Drawing)TxManager.Instance.LibrarySession.Factory.CreateDrawing();
            drawing.ImageUri = imageMedia;
            deviceTrackProperty.Drawing = drawing;
        }

        public override void SetThumbnail(Uri imageMedia)
        {
            DoSetImageMedia(imageMedia, ImageMediaUsage.Thumbnail);
        }

        public override void ResetThumbnail()
        {
            DoResetImageMedia(ImageMediaUsage.Thumbnail, true);
        }

        public override void SetDrawingImage(Uri imageMedia)
        {
            DoSetImageMedia(imageMedia, ImageMediaUsage.DrawingUrl);
        }

        public override void ResetDrawingImage()
        {
            DoResetImageMedia(ImageMediaUsage.DrawingUrl, true);
        }
        #endregion

        public override bool HasDefaultName
        {
            // A missing checker delegate yields false rather than throwing.
            get { return m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameCheckerForPISegment != null && m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameCheckerForPISegment(this); }
        }

        /// <summary>
        /// Assigns through the Name setter, so the new name is ignored while no full segment is
        /// loaded, and otherwise stamps dates and flags the match dirty.
        /// </summary>
        internal void SetDefaultName()
        {
            if (m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPISegment != null)
            {
                Name = m_presenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPISegment(this);
            }
        }

        #region RandomCommonFunctions

        /// <summary>
        /// Despite its name it fetches nothing; it only reports whether the full segment is loaded.
        /// </summary>
        protected bool GetSegment()
        {
            if (m_segment is object)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        static public NewSegmentCreationInfo CreateNewSegmentCreationInfo(IPresenterItemSegment segment)
        {
            NewSegmentCreationInfo specs = new NewSegmentCreationInfo();
            specs.SceneId = segment.ContentReference.SceneId;
            specs.CueIn = segment.CueIn;
            specs.CueOut = segment.CueOut;
            specs.Name = segment.Name;
            specs.Description = segment.Description;
            // Only the Segment and Event kinds are mapped. Any other kind leaves specs.SegmentType
            // at its default value.
            if (segment.SegmentType == SegmentTypeEnum.Segment)
            {
                specs.SegmentType = SegmentBasic.SegmentTypeEnum.Segment;
            }
            else if (segment.SegmentType == SegmentTypeEnum.Event)
            {
                specs.SegmentType = SegmentBasic.SegmentTypeEnum.Event;
            }
            specs.Keywords = segment.KeywordList;
            return specs;
        }

        #endregion

        #region Events
        /// <summary>
        /// Translates library property names into this item's names. ThumbnailRemote is reported as
        /// Thumbnail, since the getter falls back to it, and cue changes also raise Duration.
        /// Unlisted names are dropped.
        /// </summary>
        void Segment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    RaisePropertyChanged("Name");
                    break;
                case "Description":
                    RaisePropertyChanged("Description");
                    break;
                case "Thumbnail":
                    RaisePropertyChanged("Thumbnail");
                    break;
                case "ThumbnailRemote":
                    RaisePropertyChanged("Thumbnail");
                    break;
                case "CueIn":
                    RaisePropertyChanged("CueIn");
                    RaisePropertyChanged("Duration");
                    break;
                case "CueOut":
                    RaisePropertyChanged("CueOut");
                    RaisePropertyChanged("Duration");
                    break;
                case "Drawing":
                    RaisePropertyChanged("DrawingDocument");
                    RaisePropertyChanged("DrawingUrl");
                    break;
                case "AudioComments":
                    RaisePropertyChanged("AudioCommentList");
                    break;
                case "ModifiedDate":
                    RaisePropertyChanged("ModifiedDate");
                    break;
                case "Color":
                    RaisePropertyChanged("Color");
                    break;
                default:
                    break;
            }
        }

        void Keywords_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("KeywordList");
        }

        void AudioComments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("AudioCommentList");
        }

        /// <summary>
        /// Rebinds the wrapper to the segment's current drawing document, for example after the
        /// library drawing has been replaced. If any link in the chain is null, the old wrapper is
        /// kept.
        /// </summary>
        internal void UpdateDrawingDocument(bool notify)
        {
            if (m_segment is object && m_segment.Drawing is object && m_segment.Drawing.DrawingDocument is object)
            {
                m_drawingDocumentWrapper = (DrawingDocumentWrapper)m_segment.Drawing.DrawingDocument.Document;
                if (notify)
                {
                    RaisePropertyChanged("DrawingDocument");
                }
            }
        }

        #endregion

        #region SegmentEventManagement

        enum ImageMediaUsage
        {
            Thumbnail,
            DrawingUrl
        }

        /// <summary>
        /// The image must be a local file and the item must have a parent and grandparent,
        /// otherwise it throws. The previous media is cleared first, and its file is deleted only
        /// if the new relative path differs. Re-setting the same file clears the entry, writes the
        /// same path back, and keeps the file.
        /// </summary>
        void DoSetImageMedia(Uri imageMedia, ImageMediaUsage usage)
        {
            Guard.ArgumentNull("imageMedia", imageMedia);

            if (!imageMedia.IsFile)
            {
                throw new PresenterModelException("Image media must be a \"local\" file");
            }

            if (this.Parent is null || this.Parent.Parent is null)
            {
                throw new PresenterModelException("Parent and parent's parent must be non NULL");
            }
            if (Segment is object)
            {
                if (this.Parent is PIScene parentScene)
                {
                    if (parentScene.Parent is PIMatch parentMatch)
                    {
                        var doc = parentMatch.Match;
                        if (doc is object)
                        {
                            switch (usage)
                            {
                                case ImageMediaUsage.Thumbnail:
                                    // The current thumbnail is compared with the relative form
                                    // that is about to be stored, so an unchanged selection is
                                    // detected before the reset runs.
                                    bool changed = Segment.Thumbnail != m_presenterContext.MediaManager.GetRelativePath(imageMedia.LocalPath);
                                    DoResetImageMedia(ImageMediaUsage.Thumbnail, changed);
                                    Segment.Thumbnail = m_presenterContext.MediaManager.GetRelativePath(imageMedia.LocalPath);
                                    break;
                                case ImageMediaUsage.DrawingUrl:
                                    if (Segment.Drawing is null)
                                    {
                                        Segment.Drawing = TxManager.Instance.LibrarySession.Factory.CreateDrawing();
                                    }
                                    //to know whetehr we changed
                                    var drawingChanged = Segment.Drawing.ImageUri != m_presenterContext.MediaManager.GetRelativeUri(imageMedia);
                                    DoResetImageMedia(ImageMediaUsage.DrawingUrl, drawingChanged);
                                    Segment.Drawing.ImageUri = m_presenterContext.MediaManager.GetRelativeUri(imageMedia);
                                    break;
                                default:
                                    break;
                            }

                            // The new file's size is added after the reset has subtracted the old
                            // one. If the same file is set again and the total exceeded its size,
                            // the total ends where it started.
                            if (File.Exists(imageMedia.LocalPath))
                            {
                                var info = new FileInfo(imageMedia.LocalPath);
                                doc.OveralMediaSizeInBytes += info.Length;
                            }

                            ModifiedDate = DateTime.UtcNow;

                            switch (usage)
                            {
                                case ImageMediaUsage.Thumbnail:
                                    TxManager.Instance.IsDirty(parentMatch, DBChange.SetSegmentThumbnail);
                                    break;
                                case ImageMediaUsage.DrawingUrl:
                                    // DrawingUrl is raised here explicitly, while the Thumbnail
                                    // change reaches listeners through Segment_PropertyChanged.
                                    RaisePropertyChanged("DrawingUrl");
                                    TxManager.Instance.IsDirty(parentMatch, DBChange.SetSegmentDrawingUrl);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        void DoResetImageMedia(ImageMediaUsage usage, bool deleteMedia)
        {
            // Returns early when nothing is set, so clearing an already empty slot does not throw
            // on a missing parent chain and does not flag the match dirty.
            switch (usage)
            {
                case ImageMediaUsage.Thumbnail:
                    if (string.IsNullOrEmpty(Thumbnail))
                    {
                        return;
                    }
                    break;
                case ImageMediaUsage.DrawingUrl:
                    if (string.IsNullOrEmpty(DrawingUrl))
                    {
                        return;
                    }
                    break;
                default:
                    break;
            }

            if (this.Parent is null || this.Parent.Parent is null)
            {
                throw new PresenterModelException("Parent and parent's parent must be non NULL");
            }
            if (Segment is object)
            {
                if (this.Parent is PIScene parentScene)
                {
                    if (parentScene.Parent is PIMatch parentMatch)
                    {
                        var doc = parentMatch.Match;
                        if (doc is object)
                        {
                            //Get Current Thumbnail File Information...
                            string currentMedia = null;
                            switch (usage)
                            {
                                case ImageMediaUsage.Thumbnail:
                                    // The getters return full paths, so the FileInfo below works
                                    // on the resolved file rather than on the stored relative
                                    // string.
                                    currentMedia = Thumbnail;
                                    break;
                                case ImageMediaUsage.DrawingUrl:
                                    currentMedia = DrawingUrl;
                                    break;
                                default:
                                    break;
                            }

                            if (!string.IsNullOrEmpty(currentMedia))
                            {
                                switch (usage)
                                {
                                    case ImageMediaUsage.Thumbnail:
                                        // Both the local and the remote reference are cleared, so
                                        // the Thumbnail getter's remote fallback cannot bring the
                                        // old image back.
                                        Segment.Thumbnail = null;
                                        Segment.ThumbnailRemote = null;
                                        break;
                                    case ImageMediaUsage.DrawingUrl:
                                        if (null != Segment.Drawing)
                                        {
                                            Segment.Drawing.ImageUri = null;
                                            Segment.Drawing.ImageUriRemote = null;
                                        }
                                        break;
                                    default:
                                        break;
                                }

                                var info = new FileInfo(currentMedia);
                                // Same guard as in RemoveAudioComment: only a strictly smaller
                                // size is subtracted from the match total.
                                if (info.Exists && info.Length < doc.OveralMediaSizeInBytes)
                                {
                                    doc.OveralMediaSizeInBytes -= info.Length;
                                }

                                ModifiedDate = DateTime.UtcNow;

                                switch (usage)
                                {
                                    case ImageMediaUsage.Thumbnail:
                                        TxManager.Instance.IsDirty(parentMatch, DBChange.ResetSegmentThumbnail);
                                        break;
                                    case ImageMediaUsage.DrawingUrl:
                                        RaisePropertyChanged("DrawingUrl");
                                        TxManager.Instance.IsDirty(parentMatch, DBChange.ResetSegmentDrawingUrl);
                                        break;
                                    default:
                                        break;
                                }

                                // Deletion needs the caller's permission and a file that sits
                                // directly in the match's media root. A failed delete is ignored
                                // after the references have already been cleared and the match
                                // marked dirty.
                                if (true == deleteMedia && info.Exists && info.DirectoryName == parentMatch.MediaRootDir)
                                {
                                    //This is visibly safe to remove the physical file
                                    try
                                    {
                                        info.Delete();
                                    }
                                    catch (Exception)
                                    {
                                        //I know, but if the media file isn't there to start with, this isn't a big deal...
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One timestamp is written to the segment and to the parent match so that the two agree.
        /// The DBChange passed in tells the transaction manager which kind of edit made the match
        /// dirty. Without a match chain, only the segment is stamped.
        /// </summary>
        private void UpdateModifiedDate(DBChange change)
        {
            DateTime now = DateTime.UtcNow;
            if (m_segment is object)
            {
                m_segment.ModifiedDate = now;
            }

            if (Parent is PIScene parentScene)
            {
                if (parentScene.Parent is PIMatch parentMatch)
                {
                    parentMatch.ModifiedDate = now;
                    TxManager.Instance.IsDirty(parentMatch, change);
                }
            }
        }
        #endregion
    }
}
