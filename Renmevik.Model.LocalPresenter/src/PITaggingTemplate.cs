/*
 * Presents one locally stored tagging template as a presenter item. It starts from a lightweight
 * summary record and loads the full library template lazily: getters call GetTaggingTemplateAsync,
 * which starts a background load and falls back to the summary until it finishes, while setters
 * call the blocking GetTaggingTemplate so edits land on the full template. Each edit stamps
 * ModifiedDate and records a change kind with TxManager, and UpdateDB adds unsaved templates,
 * commits and re-points the content reference at the stored record. Change events from the loaded
 * template and from load completion are re-raised so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;

using Renmevik.Common;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Tagging;
using Renmevik.Model.Session;
using Renmevik.Model.Drawing;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
    /// <summary>
    /// A leaf presenter item whose values come either from the loaded library template or, before
    /// loading, from the TaggingTemplateBasic summary.
    /// </summary>
    public class PITaggingTemplate : PresenterCommon.PITaggingTemplate
    {
        /// <summary>
        /// Summary record given at construction or by Invalidate; it supplies Name, Kind,
        /// Description, Thumbnail and the dates while the full template is not loaded.
        /// </summary>
        protected TaggingTemplateBasic m_taggingTemplateBasic;
        /// <summary>
        /// Full library template, null until loaded; its nullness drives State, IsRetrieved and
        /// IsKeywordListNull, and it is assigned only through the TaggingTemplate setter so the
        /// event subscription stays paired.
        /// </summary>
        protected Library.ITaggingTemplate m_taggingTemplate;
        /// <summary>
        /// Created empty by the constructor; no other member of this class reads or fills it.
        /// </summary>
        protected ObservableCollection<IPresenterItemStatusInfo> m_statusInfoList;

        /// <summary>
        /// Set once DoDeleteTaggingTemplate finishes every step; State then reports Deleted ahead
        /// of any other state.
        /// </summary>
        protected bool m_isDeleted;
        /// <summary>
        /// True only inside CreateFromLibraryTaggingTemplate, between the cache lookup and the
        /// template assignment, so State reports Loading during that window.
        /// </summary>
        protected bool m_isTemporaryIncomplete;
        /// <summary>
        /// Stored and returned unchanged; the setter raises ExternalSerialization so bindings
        /// reread it.
        /// </summary>
        private string m_externalSerialization;

        /// <summary>
        /// Leaves the content reference unset, so Id throws until a reference is assigned.
        /// </summary>
        internal PITaggingTemplate()
        {
            m_statusInfoList = new ObservableCollection<IPresenterItemStatusInfo>();
        }

        /// <summary>
        /// Requires a non-null summary and keys the content reference by the summary's local id,
        /// which is what the Id getter later resolves through TxManager.
        /// </summary>
        internal PITaggingTemplate(TaggingTemplateBasic taggingTemplateBasic)
            : this()
        {
            if (taggingTemplateBasic == null)
                throw new PresenterModelException("Cannot create a PITaggingTemplate with a null TaggingTemplateBasic.");

            m_taggingTemplateBasic = taggingTemplateBasic;

            m_contentReference = DCPReference.CreateTaggingTemplateReferenceForLocalId((int)taggingTemplateBasic.Id);
        }

        /// <summary>
        /// Re-points the content reference at the stored template after a commit: a positive Id
        /// gives a local-id reference, otherwise a non-empty Guid gives a Guid reference, and
        /// neither throws NotSupportedException. For example a template with Id 0 and a Guid set
        /// takes the Guid branch. Requires the full template to be loaded.
        /// </summary>
        internal void UpdateContentReferences(bool bNotify)
        {
            long id = m_taggingTemplate.Id;

            // With bNotify the reference is replaced through the ContentReference setter; without
            // it the existing reference object is changed in place, which requires that a
            // reference already exists.
            if (bNotify)
            {
                if (id > 0)
                {
                    ContentReference = DCPReference.CreateTaggingTemplateReferenceForLocalId((int)id);
                }
                else if (m_taggingTemplate.Guid != Guid.Empty)
                {
                    ContentReference = DCPReference.CreateTaggingTemplateReference(m_taggingTemplate.Guid);
                }
                else
                {
                    throw new NotSupportedException();
                }

                // Keeps the summary's Id in step with the stored template so later
                // IsInvalidateRequired and Invalidate comparisons match.
                if (this.m_taggingTemplateBasic != null)
                {
                    this.m_taggingTemplateBasic.Id = id;
                }
            }
            else
            {
                if (id > 0)
                {
                    this.ContentReference.TaggingTemplateId = id;
                }
                else if (m_taggingTemplate.Guid != Guid.Empty)
                {
                    this.ContentReference.TaggingTemplateUuid = m_taggingTemplate.Guid;
                }
                else
                {
                    throw new NotSupportedException();
                }

                if (this.m_taggingTemplateBasic != null)
                {
                    this.m_taggingTemplateBasic.Id = id;
                }
            }
        }

        /// <summary>
        /// A tagging template has no children, so the count is fixed at zero.
        /// </summary>
        public override int GetChildCount()
        {
            return 0;
        }

        /// <summary>
        /// True only for the same Id with a strictly newer summary: ModifiedDate 10:00 against an
        /// incoming 10:05 gives true, equal times give false. Reading ModifiedDate here may start a
        /// background load.
        /// </summary>
        public override bool IsInvalidateRequired(TaggingTemplateBasic taggingTemplateBasic)
        {
            return taggingTemplateBasic != null 
                && taggingTemplateBasic.Id == this.Id 
                && this.ModifiedDate < taggingTemplateBasic.ModifiedDate;
        }
        /// <summary>
        /// A null summary or one with another Id throws; otherwise the summary is swapped through
        /// the property setter so every derived property is re-raised.
        /// </summary>
        public override void Invalidate(TaggingTemplateBasic taggingTemplateBasic)
        {
            if(taggingTemplateBasic == null || taggingTemplateBasic.Id != this.Id)
                throw new PresenterModelException("Cannot Invalidate PITaggingTemplate. Wrong matchBasic argument.");

            this.TaggingTemplateBasic = taggingTemplateBasic;
        }

        internal TaggingTemplateBasic TaggingTemplateBasic
        {
            get { return m_taggingTemplateBasic; }
            // A nonzero Id rebuilds a local-id content reference; with Id 0 the current reference
            // is kept. A null value fails at the Id read.
            set
            {
                m_taggingTemplateBasic = value;
                if (m_taggingTemplateBasic.Id != 0)
                    this.ContentReference = DCPReference.CreateTaggingTemplateReferenceForLocalId((int)m_taggingTemplateBasic.Id);

                // Raised for each property that can fall back to the summary, so views reread them
                // after Invalidate.
                RaisePropertyChanged("Id");
                RaisePropertyChanged("Name");
                RaisePropertyChanged("Description");
                RaisePropertyChanged("Thumbnail");
                RaisePropertyChanged("CreatedDate");
                RaisePropertyChanged("ModifiedDate");
                RaisePropertyChanged("Language");
            }
        }

        /// <summary>
        /// The getter does not block: before loading it returns null and starts a background load,
        /// so callers must handle null until IsRetrieved is raised.
        /// </summary>
        public Library.ITaggingTemplate TaggingTemplate
        {
            get
            {
                if(this.GetTaggingTemplateAsync())
                    return m_taggingTemplate;
                return null;
            }
            // Moves the PropertyChanged handler from the old template to the new one so only the
            // current template forwards events, then sorts the new template's keywords in place.
            internal set
            {
                if (this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.PropertyChanged -= new PropertyChangedEventHandler(TaggingTemplate_PropertyChanged);
                }

                this.m_taggingTemplate = value;

                if (this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.PropertyChanged += new PropertyChangedEventHandler(TaggingTemplate_PropertyChanged);
                    if (this.m_taggingTemplate.Keywords != null)
                    {
                        this.m_taggingTemplate.Keywords.Sort();
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks loading without starting one, unlike the TaggingTemplate getter.
        /// </summary>
        internal bool IsTaggingTemplateNull { get { return m_taggingTemplate == null; } }
        
        public override void AddChild(IPresenterItem item)
        {
            this.AddChild(item, null, null);
        }
        private void AddChild(IPresenterItem item, Uri videoMedia, MediaProperties videoMediaProperties)
        {
            throw new NotImplementedException();
        }
        public override void InsertChild(int index, IPresenterItem item)
        {
            throw new NotImplementedException();
        }
        public override bool RemoveChild(IPresenterItem item)
        {
            throw new NotImplementedException();
        }
        public override bool MoveChild(IPresenterItem item, int newIndex)
        {
            throw new NotImplementedException();
        }

        public override void AddChild(IPresenterItem item, bool updateDB)
        {
            throw new NotImplementedException();
        }
        public override bool RemoveChild(IPresenterItem item, bool updateDB)
        {
            throw new NotImplementedException();
        }
        public override bool MoveChild(IPresenterItem item, int newIndex, bool updateDB)
        {
            throw new NotImplementedException();
        }
        public override void InvalidateData(PresenterItemInvalidateEnum invalidateFlags)
        {
            
        }

        /// <summary>
        /// Resolved by TxManager from the content reference rather than from the loaded template,
        /// so it works before loading; a missing reference throws.
        /// </summary>
        public override long Id
        {
            get
            {
                if (m_contentReference != null)
                {
                    return TxManager.Instance.GetTaggingTemplateId(m_contentReference);
                }

                throw new PresenterModelException("PITaggingTemplate.Id: m_contentReference shouldn't be null");
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Read order is loaded template, then summary, then null; the first read starts a
        /// background load. The setter loads synchronously, writes the name, bumps ModifiedDate and
        /// marks RenameTaggingTemplate as dirty.
        /// </summary>
        public override string Name
        {
            get 
            {
                string name = null;
                if (this.GetTaggingTemplateAsync())
                {
                    name = m_taggingTemplate.Name;
                }
                else if(m_taggingTemplateBasic != null)
                {
                    name = m_taggingTemplateBasic.Name;
                }
                return name;
            }
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.Name = value;
                    this.ModifiedDate = DateTime.UtcNow;
                    TxManager.Instance.IsDirty(this, DBChange.RenameTaggingTemplate);
                }
            }
        }
        /// <summary>
        /// Same fallback order as Name, ending at Document when neither the template nor a summary
        /// is present.
        /// </summary>
        public override TaggingTemplateKindEnum Kind
        {
            get 
            {
                if(this.GetTaggingTemplateAsync())
                {
                    return this.m_taggingTemplate.Kind;
                }
                if (this.m_taggingTemplateBasic != null)
                {
                    return this.m_taggingTemplateBasic.Kind;
                }
                return TaggingTemplateKindEnum.Document;
            }
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.Kind = value;
                    this.ModifiedDate = DateTime.UtcNow;
                    TxManager.Instance.IsDirty(this, DBChange.KindTaggingTemplate);
                }
            }
        }
        public override string Description
        {
            get 
            {
                if (this.GetTaggingTemplateAsync())
                {
                    return this.m_taggingTemplate.Description;
                }
                if (this.m_taggingTemplateBasic != null)
                {
                    return m_taggingTemplateBasic.Description;
                }
                return null;
            }
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.Description = value;
                    this.ModifiedDate = DateTime.UtcNow;
                    TxManager.Instance.IsDirty(this, DBChange.CommentTaggingTemplate);
                }
            }
        }
        /// <summary>
        /// Stored thumbnails may be relative: a rooted path is returned unchanged and a relative
        /// one is resolved with MediaManager.GetFullPath, so "thumbs/a.png" becomes a full path
        /// under the media manager's root. Null or empty values give String.Empty; null is returned
        /// only with no template and no summary.
        /// </summary>
        public override string Thumbnail
        {
            get 
            {
                if (this.GetTaggingTemplateAsync())
                {
                    if (String.IsNullOrEmpty(m_taggingTemplate.Thumbnail))
                    {
                        return String.Empty;
                    }

                    if (Path.IsPathRooted(this.m_taggingTemplate.Thumbnail))
                    {
                        return this.m_taggingTemplate.Thumbnail;
                    }
                    else
                    {
                        return this.PresenterContext.MediaManager.GetFullPath(this.m_taggingTemplate.Thumbnail);
                    }
                }
                if (this.m_taggingTemplateBasic != null)
                {
                    if (String.IsNullOrEmpty(this.m_taggingTemplateBasic.Thumbnail))
                    {
                        return String.Empty;
                    }

                    if (System.IO.Path.IsPathRooted(this.m_taggingTemplateBasic.Thumbnail))
                    {
                        return this.m_taggingTemplateBasic.Thumbnail;
                    }

                    return this.PresenterContext.MediaManager.GetFullPath(this.m_taggingTemplateBasic.Thumbnail);
                }
                return null;
            }
            // An empty value clears through ResetThumbnail; anything else goes through new
            // Uri(value), which accepts only absolute strings, and SetThumbnail then insists on a
            // file URI.
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    this.ResetThumbnail();
                    return;
                }

                this.SetThumbnail(new Uri(value));
            }
        }
        /// <summary>
        /// The loaded template's signature date wins; the summary's date is converted to UTC, and
        /// DateTime.MinValue marks that nothing is known.
        /// </summary>
        public override DateTime CreatedDate 
        {
            get
            {
                if (this.GetTaggingTemplateAsync())
                {
                    return this.m_taggingTemplate.Signature.CreationDate;
                }
                if (this.m_taggingTemplateBasic != null)
                {
                    return m_taggingTemplateBasic.CreationDate.UtcDateTime;
                }
                return DateTime.MinValue;
            }
        }
        public override DateTime ModifiedDate
        {
            get
            {
                if (this.GetTaggingTemplateAsync())
                {
                    return this.m_taggingTemplate.Signature.ModifiedDate;
                }
                if (this.m_taggingTemplateBasic != null)
                {
                    return m_taggingTemplateBasic.ModifiedDate.UtcDateTime;
                }
                return DateTime.MinValue;
            }
            // Only writes the signature date and marks UpdateTaggingTemplateModifiedDate; it
            // raises no event itself, so views see the change through
            // TaggingTemplate_PropertyChanged if the template raises ModifiedDate.
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.Signature.ModifiedDate = value;
                    TxManager.Instance.IsDirty(this, DBChange.UpdateTaggingTemplateModifiedDate);
                }
            }
        }

        /// <summary>
        /// The keyword collection is cast through object, so it must be a KeywordList instance at
        /// run time or the cast throws; before loading the getter returns null.
        /// </summary>
        public override KeywordList KeywordList
        {
            get
            {
                if (this.GetTaggingTemplateAsync())
                {
                    return (KeywordList)(object)this.m_taggingTemplate.Keywords;
                }
                return null;
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Reports only whether the full template is loaded, without starting a load.
        /// </summary>
        public override bool IsKeywordListNull{ get { return m_taggingTemplate == null; } }

        public override IDocument DrawingDocument
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }
        public override bool HasDrawingDocument
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        public override DrawingDocumentMap DrawingDocumentMap
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        public override string TaggingPanelSerialized
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Unwraps either of the two wrapper types to return the inner panel; a missing panel or
        /// any other type yields null, as does reading before the template is loaded.
        /// </summary>
        public override Tagging.ITaggingPanel TaggingPanel
        {
            get 
            {
                if (this.GetTaggingTemplateAsync())
                {
                    if (this.m_taggingTemplate.TaggingPanel != null)
                    {
                        if (this.m_taggingTemplate.TaggingPanel is TaggingPanelWrapper)
                        {
                            return ((TaggingPanelWrapper)this.m_taggingTemplate.TaggingPanel).TaggingPanel;
                        }

                        if (this.m_taggingTemplate.TaggingPanel is TaggingPanelProWrapper)
                        {
                            return ((TaggingPanelProWrapper)this.m_taggingTemplate.TaggingPanel).TaggingPanel;                            
                        }                        
                    }
                    return null;
                }

                return null;
            }
            // Loads synchronously and stores the panel into whichever wrapper the template holds,
            // then raises TaggingPanel before the date bump and the UpdateTemplateTaggingPanel
            // dirty mark.
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    if (this.m_taggingTemplate.TaggingPanel is TaggingPanelWrapper)
                    {
                        ((TaggingPanelWrapper)this.m_taggingTemplate.TaggingPanel).TaggingPanel = value;
                    }
                    else if (this.m_taggingTemplate.TaggingPanel is TaggingPanelProWrapper)
                    {
                        ((TaggingPanelProWrapper)this.m_taggingTemplate.TaggingPanel).TaggingPanel = value;
                    }

                    RaisePropertyChanged("TaggingPanel");
                    this.ModifiedDate = DateTime.UtcNow;
                    TxManager.Instance.IsDirty(this, DBChange.UpdateTemplateTaggingPanel);
                }
            }
        }

        /// <summary>
        /// Unlike Name and Description there is no summary fallback, so Language is null until the
        /// template is loaded.
        /// </summary>
        public override string Language
        {
            get
            {
                if (this.GetTaggingTemplateAsync() )
                {
                    return this.m_taggingTemplate.Language;
                }
                return null;
            }
            set
            {
                if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
                {
                    this.m_taggingTemplate.Language = value;
                    this.ModifiedDate = DateTime.UtcNow;
                    TxManager.Instance.IsDirty(this, DBChange.UpdateTaggingTemplateLanguage);
                }
            }
        }

        public override void SetThumbnail(Uri imageMedia)
        {
            Guard.ArgumentNull("imageMedia", imageMedia);

            if (!imageMedia.IsFile)
            {
                throw new PresenterModelException("Image media must be a \"local\" file");
            }

            if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
            {
                this.ResetThumbnail();
                string imagePath = this.PresenterContext.MediaManager.GetRelativePath(imageMedia.LocalPath);
                m_taggingTemplate.Thumbnail = imagePath;

                this.ModifiedDate = DateTime.UtcNow;
                TxManager.Instance.IsDirty(this, DBChange.SetTaggingTemplateThumbnail);
            }
        }
        /// <summary>
        /// Works on the resolved full path from the Thumbnail getter and returns at once when it is
        /// empty; that first read may start a background load while the next check loads
        /// synchronously.
        /// </summary>
        public override void ResetThumbnail()
        {
            if (String.IsNullOrEmpty(this.Thumbnail))
            {
                return;
            }

            if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
            {
                string imagePath = this.Thumbnail;
                if (!String.IsNullOrEmpty(imagePath))
                {
                    // The stored value is cleared first; the date bump and the
                    // ResetTaggingTemplateThumbnail mark below happen only when the path parses as
                    // a file URI.
                    this.m_taggingTemplate.Thumbnail = null;

                    Uri uri;
                    if (Uri.TryCreate(imagePath, UriKind.RelativeOrAbsolute, out uri) &&
                        uri.IsFile)
                    {
                        FileInfo fileInfo = new FileInfo(imagePath);

                        this.ModifiedDate = DateTime.UtcNow;
                        TxManager.Instance.IsDirty(this, DBChange.ResetTaggingTemplateThumbnail);

                        // Deletes the image only when it sits directly in MediaRootDir, compared
                        // as plain strings: with root C:\media\t1 the file C:\media\t1\a.png is
                        // deleted, while a file in a subfolder is kept. Delete errors are ignored
                        // so the reset itself completes.
                        if (fileInfo.Exists && fileInfo.DirectoryName == this.MediaRootDir)
                        {
                            try
                            {
                                fileInfo.Delete();
                            }
                            catch (Exception)
                            {
                                //swallow
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolved like Thumbnail, rooted paths returned as they are and relative ones through
        /// MediaManager.GetFullPath; null until the template is loaded.
        /// </summary>
        public override string MediaRootDir
        {
            get
            {
                if (this.GetTaggingTemplateAsync())
                {
                    if (Path.IsPathRooted(this.m_taggingTemplate.MediaRootDir))
                    {
                        return this.m_taggingTemplate.MediaRootDir;
                    }
                    else
                    {
                        return this.PresenterContext.MediaManager.GetFullPath(this.m_taggingTemplate.MediaRootDir);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// With the template loaded the delete runs now; otherwise the item listens to its own
        /// IsRetrieved change and starts a background load, and the delete runs when that load
        /// completes. If a load is already in flight, no new one starts and the handler waits for
        /// it.
        /// </summary>
        public override void DeleteTaggingTemplate()
        {
            if (this.m_taggingTemplate != null)
            {
                this.DoDeleteTaggingTemplate();
            }
            else
            {
                this.PropertyChanged += new PropertyChangedEventHandler(this.InsideDeleteTaggingTemplate_PropertyChanged);
                this.GetTaggingTemplateAsync();
            }
        }
        /// <summary>
        /// Steps run in order: commit pending changes, remove the stored record, drop the item from
        /// the global cache, remove the media directory recursively, then flag deletion and raise
        /// State. A failure at any step is wrapped in DataUpdaterException and leaves m_isDeleted
        /// false, so State does not show Deleted.
        /// </summary>
        private void DoDeleteTaggingTemplate()
        {
            if (this.TaggingTemplate != null)
            {
                try
                {
                    TxManager.Instance.Commit(this);

                    TxManager.Instance.RemoveTaggingTemplate(this);

                    this.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.RemovePresenterItem(this);

                    if (Directory.Exists(this.MediaRootDir))
                    {
                        Directory.Delete(this.MediaRootDir, true);
                    }

                    this.m_isDeleted = true;

                    RaisePropertyChanged("State");
                }
                catch (Exception ex)
                {
                    throw new DataUpdaterException(ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// Unsubscribes before deleting so a later IsRetrieved notification does not delete a
        /// second time.
        /// </summary>
        private void InsideDeleteTaggingTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                if (this.IsRetrieved)
                {
                    this.PropertyChanged -= new PropertyChangedEventHandler(this.InsideDeleteTaggingTemplate_PropertyChanged);
                    this.DoDeleteTaggingTemplate();
                }
            }
        }

        /// <summary>
        /// Starts a TxManager session and fetches the template synchronously, then replaces the
        /// content reference with a Guid-only one, so Id is resolved by Guid from here on. The item
        /// is registered in the global cache before it is filled from the template, and any failure
        /// is wrapped in PresenterModelException.
        /// </summary>
        public override void LoadTaggingTemplate()
        {
            try
            {
                TxManager.Instance.StartSession();
                Library.ITaggingTemplate template = TxManager.Instance.GetTaggingTemplate(this);
                DCPReference newReference = new DCPReference();
                newReference.TaggingTemplateUuid = template.Guid;
                this.ContentReference = newReference;

                PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(this, false);

                this.CreateFromLibraryTaggingTemplate(template);
            }
            catch (Exception ex)
            {
                throw new PresenterModelException("Get template from serialization failed", ex);
            }
        }
        public override void UnloadTaggingTemplate()
        {
        }

        public override string ExternalSerialization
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


        /// <summary>
        /// A None mask does nothing, not even notify. With the template loaded, a template still at
        /// Id 0 is added before the commit, and UpdateContentReferences(true) then moves the
        /// reference to the new id, so a template stored as 7 gets a local-id reference 7 and its
        /// summary Id becomes 7. The update notification is raised even when nothing was loaded.
        /// </summary>
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
            if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
            {
                if (this.m_taggingTemplate != null)
                {
                    if ((presenterItemPropertyEnumCombination & PresenterItemPropertyEnum.TaggingPanel) != 0)
                    {
                        TxManager.Instance.IsDirty(this, DBChange.UpdateTemplateTaggingPanel);
                    }

                    // The template is loaded on this path, so the getter returns it without
                    // starting a background load.
                    if (this.TaggingTemplate.Id == 0)
                    {
                        TxManager.Instance.AddTaggingTemplate(this);
                    }

                    TxManager.Instance.Commit(this);
                    this.UpdateContentReferences(true);

                }

                this.NotifyPresenterItemUpdated(this);
            }
        }
        public override void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination, IDocumentFastUpdateHint hint)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Loads synchronously, creates a library keyword through the session factory and
        /// deep-copies the caller's keyword into it, so the template holds its own instance; the
        /// factory object must be a Keyword for the cast. The list is sorted only when a template
        /// is assigned, not after this add.
        /// </summary>
        public override void AddKeyword(Keyword keyword)
        {
            if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
            {
                Library.IKeywordList keywordL = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)keywordL);

                this.m_taggingTemplate.Keywords.Add(keywordL);
                this.ModifiedDate = DateTime.UtcNow;
                TxManager.Instance.IsDirty(this, DBChange.AddMatchKeyword);
            }
        }
        /// <summary>
        /// Removal passes a fresh copy, so whether an entry goes depends on how the Keywords
        /// collection matches keywords; the date bump and RemoveMatchKeyword mark happen either
        /// way.
        /// </summary>
        public override void RemoveKeyword(Keyword keyword)
        {
            if (this.GetTaggingTemplate() && this.m_taggingTemplate != null)
            {
                Library.IKeywordList keywordL = TxManager.Instance.LibrarySession.Factory.CreateKeyword();
                keyword.DeepCopyTo((Keyword)keywordL);

                this.m_taggingTemplate.Keywords.Remove(keywordL);
                this.ModifiedDate = DateTime.UtcNow;
                TxManager.Instance.IsDirty(this, DBChange.RemoveMatchKeyword);
            }
        }

        /// <summary>
        /// Precedence is Deleted, then Loading while no template is loaded or it is being finished,
        /// then Loaded.
        /// </summary>
        public override PresenterItemStateEnum State
        {
            get
            {
                if(this.m_isDeleted)
                {
                    return PresenterItemStateEnum.Deleted;
                }
                if (this.m_taggingTemplate == null)
                {
                    return PresenterItemStateEnum.Loading;
                }
                if (this.m_isTemporaryIncomplete)
                {
                    return PresenterItemStateEnum.Loading;
                }
                else
                {
                    return PresenterItemStateEnum.Loaded;
                }
            }
        }
        public override bool IsUpdatingData { get { return false; } }

        /// <summary>
        /// Runs only when the item factory implements IPresenterItemTaggingTemplateFactory and
        /// supplies a name setter; assigning Name loads the template synchronously and marks a
        /// rename as dirty.
        /// </summary>
        internal void SetDefaultName()
        {
            if (this.PresenterContext.GlobalCacheManager.PresenterItemFactory is IPresenterItemTaggingTemplateFactory)
            {
                Func<IPresenterItemTaggingTemplate, string> nameSetter = 
                    ((IPresenterItemTaggingTemplateFactory)this.PresenterContext.GlobalCacheManager.PresenterItemFactory).DefaultNameSetterForPITaggingTemplate;

                if (nameSetter != null)
                {
                    this.Name = nameSetter(this);
                }
            }
        }

        /// <summary>
        /// Derived from the loaded template; it is raised by both loaders so DeleteTaggingTemplate
        /// can wait on it.
        /// </summary>
        public override bool IsRetrieved
        {
            get
            {
                return this.m_taggingTemplate != null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns true when the template is loaded and false otherwise, starting at most one
        /// background load while m_isRetrieving is set. The completion handler installs the result
        /// only if no template arrived meanwhile, such as from a synchronous GetTaggingTemplate,
        /// and raises State and IsRetrieved on success and on error. Errors are not thrown, so the
        /// item stays Loading and the next call tries again. Thus the first Name read returns the
        /// summary name, and reads after IsRetrieved return the template's name.
        /// </summary>
        internal bool GetTaggingTemplateAsync()
        {
            if (this.m_taggingTemplate != null)
            {
                return true;
            }

            if (this.m_isRetrieving)
            {
                return false;
            }

            this.m_isRetrieving = true;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, e) =>
                {
                    // Runs on a worker thread; the fetched template travels to the completion
                    // handler only through e.Result.
                    e.Result = TxManager.Instance.GetTaggingTemplate(this);
                };
            worker.RunWorkerCompleted += (sender, e) =>
                {
                    this.m_isRetrieving = false;
                    if (e.Error == null)
                    {
                        if (e.Result is Library.ITaggingTemplate && this.m_taggingTemplate == null)
                        {
                            if (this.ContentReference != null)
                            {
                                this.CreateFromLibraryTaggingTemplate((Library.ITaggingTemplate)e.Result);
                            }
                        }
                        this.RaisePropertyChanged("State");
                    }
                    else
                    {
                        this.RaisePropertyChanged("State");
                    }
                    this.RaisePropertyChanged("IsRetrieved");
                };
            worker.RunWorkerAsync();
            return false;
        }
        /// <summary>
        /// Blocking load used by every setter; it ignores an in-flight background load, whose
        /// result is then dropped because the template is already set. Fetch or build errors are
        /// wrapped in DataRetrieverException.
        /// </summary>
        internal bool GetTaggingTemplate()
        {
            if (this.m_taggingTemplate != null)
            {
                return true;
            }

            try
            {
                Library.ITaggingTemplate template = TxManager.Instance.GetTaggingTemplate(this);
                this.CreateFromLibraryTaggingTemplate(template);
                this.RaisePropertyChanged("IsRetrieved");
                this.RaisePropertyChanged("State");
            }
            catch (Exception ex)
            {
                throw new DataRetrieverException(ex.Message, ex);
            }
            return true;
        }




        /// <summary>
        /// Requires both a template and a content reference; State reads Loading during the global
        /// cache lookup, and the final assignment goes through the TaggingTemplate setter so events
        /// are hooked and keywords are sorted.
        /// </summary>
        public void CreateFromLibraryTaggingTemplate(Library.ITaggingTemplate template)
        {
            if (template == null)
                throw new PresenterModelException("PITaggingTemplate.CreateFromLibraryDocument: invalid document");
            if (this.ContentReference == null)
                throw new PresenterModelException("PITaggingTemplate.CreateFromLibraryDocument: this.ContentReference == null");
            
            this.m_isTemporaryIncomplete = true;
            ((IPresenterDataGlobalCache)this.CommonPresenterDataGlobalCache).FindPresenterItem(this.ContentReference);

            ICommonPresenterItemFactory factory = (ICommonPresenterItemFactory)this.PresenterContext.GlobalCacheManager.PresenterItemFactory;

            this.m_isTemporaryIncomplete = false;
            this.TaggingTemplate = template;
            
        }

        /// <summary>
        /// Kind, Keywords and TaggingPanel changes on the template are not re-raised here; the
        /// TaggingPanel setter raises its own notification.
        /// </summary>
        private void TaggingTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // propagate to the doc only the properties that we know for sure.
            if (e.PropertyName == "Name")
            {
                this.RaisePropertyChanged("Name");
            }
            else if (e.PropertyName == "ModifiedDate")
            {
                this.RaisePropertyChanged("ModifiedDate");
            }
            else if (e.PropertyName == "Description")
            {
                this.RaisePropertyChanged("Description");
            }
            else if (e.PropertyName == "Thumbnail")
            {
                this.RaisePropertyChanged("Thumbnail");
            }
            else if (e.PropertyName == "Language")
            {
                this.RaisePropertyChanged("Language");
            }
        }
    }
}
