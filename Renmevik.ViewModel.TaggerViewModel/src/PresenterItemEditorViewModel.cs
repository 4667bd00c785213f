/*
 * Edits the name and description of one presenter item (a match, segment or scene) and exposes
 * formatted, read-only details of it for binding. Assigning PresenterItem copies the item's name
 * and description into local edit buffers, subscribes weakly to four of its property changes and
 * raises notifications. ReceiveWeakEvent then keeps the buffers and the formatted values in step
 * with the item. SaveEditedContent writes changed buffers back, records the name in a
 * recency-ordered auto-completion map and a small per-kind stable list, and asks the item to
 * persist. DiscardEditedContent reloads the buffers from the item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Presenter;
using System.Linq;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Implements IWeakEventListener so that PropertyChangedEventManager holds this view model
    /// weakly. Subscriptions are added and removed in matching sets by the PresenterItem setter and
    /// DisposeDerived.
    /// </summary>
    internal class PresenterItemEditorViewModel : DisposableViewModelBase, IPresenterItemEditorViewModel, IWeakEventListener
    {
        /// <summary>
        /// When settings are given, the auto-completion collections are taken from them, and
        /// AddIntoNames later writes them back. With null settings, empty collections are used and
        /// nothing is written back. No item is attached until PresenterItem is set.
        /// </summary>
        public PresenterItemEditorViewModel(IAutoCompletionSettings autoCompletionSettings)
        {
            if (autoCompletionSettings != null)
            {
                this.autoCompletionSettings = autoCompletionSettings;
                this.names = autoCompletionSettings.Names;
                this.stableNamesForMatch = autoCompletionSettings.StableNamesForMatch;
                this.stableNamesForSegment = autoCompletionSettings.StableNamesForSegment;
                this.stableNamesForScene = autoCompletionSettings.StableNamesForScene;
            }
            else
            {
                this.names = new SortedDictionary<string, DateTime>();
                this.stableNamesForMatch = new List<string>();
                this.stableNamesForSegment = new List<string>();
                this.stableNamesForScene = new List<string>();
            }
            this.presenterItem = null;
        }

        /// <summary>
        /// Removes the four property listeners from the current item before dropping it, so the
        /// weak event manager no longer delivers its changes here. With no item attached there is
        /// nothing to detach.
        /// </summary>
        protected override void DisposeDerived()
        {
            if (this.presenterItem != null)
            {
                // Remove event subscriptions
                this.RemovePropertyChangedEventListener();

                this.presenterItem = null;
            }
        }

        /// <summary>
        /// PresenterItem property
        /// </summary>
        public IPresenterItem PresenterItem
        {
            get { return this.presenterItem; }
            // Listeners are detached from the old item before the field is replaced, because
            // RemovePropertyChangedEventListener reads the field to know which item to detach
            // from. A null value empties the buffers, and listeners are attached only to a
            // non-null item.
            set
            {
                if (this.presenterItem != null)
                {
                    this.RemovePropertyChangedEventListener();
                }

                this.presenterItem = value;
                if (this.presenterItem != null)
                {
                    this.Name = this.presenterItem.Name;
                    this.Description = this.presenterItem.Description;
                }
                else
                {
                    this.ClearProperties();
                }

                if (this.presenterItem != null)
                {
                    this.AddPropertyChangedEventListener();
                }

                // The kind flags, the item itself and every formatted value depend on which item
                // is attached. All of them are re-raised on each assignment, even when the same
                // item is set again.
                RaisePropertyChanged("IsDocument");
                RaisePropertyChanged("IsSegment");
                RaisePropertyChanged("IsScene");
                RaisePropertyChanged("PresenterItem");
                NotifyInnerProperties();
            }
        }

        /// <summary>
        /// The event manager has used the current thread's dispatcher object to post an event that causes the OnChanged method to be invoked on this thread
        /// </summary>
        /// <param name="managerType">The type of the calling manager</param>
        /// <param name="sender">Event source</param>
        /// <param name="e">Event Args from EventManager</param>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returns true for any change from the current item delivered through
            // PropertyChangedEventManager, including properties that no branch below handles.
            // Other managers and other senders, such as a previously attached item, give false.
            bool bHandled = false;
            if (managerType == typeof(PropertyChangedEventManager))
            {
                if (sender != null && sender == this.presenterItem)
                {
                    // A state change to InBin empties the edit buffers and raises
                    // IsPresenterItemDeleted, which the Can properties also test. A change to
                    // Complete refreshes all formatted values. Any other state is ignored.
                    if(BindableObject.IsProperty(sender, (System.ComponentModel.PropertyChangedEventArgs)e, "State"))
                    {
                        // When the state is changed, we simply notify all our properties
                        if (this.IsPresenterItemDeleted)
                        {
                            this.ClearProperties();
                            this.RaisePropertyChanged("IsPresenterItemDeleted");
                        }
                        else if (this.IsPresenterItemComplete)
                        {
                            NotifyInnerProperties();
                        }
                    }
                    else if (this.presenterItem is IPresenterItemMatch && BindableObject.IsProperty(sender, (System.ComponentModel.PropertyChangedEventArgs)e, "OverallMediaSizeInBytes"))
                    {
                        // Update Formatted Media Size
                        this.RaisePropertyChanged("FormattedMediaSize");
                        // Resolution is raised together with size because the combined string is
                        // built from both; only matches report a media size.
                        this.RaisePropertyChanged("FormattedMediaResolution");
                        this.RaisePropertyChanged("FormattedMediaSizeAndResolution");
                    }
                    else if (this.presenterItem is IPresenterItemMatch && BindableObject.IsProperty(sender, (System.ComponentModel.PropertyChangedEventArgs)e, "WebUrl"))
                    {
                        // Update Published Url properties
                        this.RaisePropertyChanged("IsPublished");
                        // IsPublished is derived from PublishedUrl, so both follow a WebUrl
                        // change.
                        this.RaisePropertyChanged("PublishedUrl");
                    }
                    else if (BindableObject.IsProperty(sender, (System.ComponentModel.PropertyChangedEventArgs)e, "Name"))
                    {
                        // Set our name from the presenter item
                        this.Name = this.presenterItem.Name;
                    }

                    // Reached for every change from the current item. The Name branch above
                    // overwrites the name buffer, so an unsaved name edit is replaced when the
                    // item's name changes.
                    bHandled = true;
                }
            }
            return bHandled;
        }

        /// <summary>
        /// Adds our property change listener to the presenter item
        /// </summary>
        private void AddPropertyChangedEventListener()
        {
            // Listens to exactly the four properties that ReceiveWeakEvent reacts to. Each
            // AddListener here must be matched by a RemoveListener below on the same item.
            PropertyChangedEventManager.AddListener(this.presenterItem, this, "State");
            PropertyChangedEventManager.AddListener(this.presenterItem, this, "OverallMediaSizeInBytes");
            PropertyChangedEventManager.AddListener(this.presenterItem, this, "WebUrl");
            PropertyChangedEventManager.AddListener(this.presenterItem, this, "Name");
        }

        /// <summary>
        /// Removes our property change listener to the presenter item
        /// </summary>
        private void RemovePropertyChangedEventListener()
        {
            // Must run while presenterItem still refers to the item the listeners were added to,
            // which is why the setter and DisposeDerived replace or clear the field only
            // afterwards.
            PropertyChangedEventManager.RemoveListener(this.presenterItem, this, "State");
            PropertyChangedEventManager.RemoveListener(this.presenterItem, this, "OverallMediaSizeInBytes");
            PropertyChangedEventManager.RemoveListener(this.presenterItem, this, "WebUrl");
            PropertyChangedEventManager.RemoveListener(this.presenterItem, this, "Name");
        }

        /// <summary>
        /// Notifies the inner properties
        /// </summary>
        private void NotifyInnerProperties()
        {
            // Duration
            this.RaisePropertyChanged("FormattedDuration");

            // Created date
            this.RaisePropertyChanged("FormattedCreatedDate");

            // Media size
            this.RaisePropertyChanged("FormattedMediaSize");

            // Media resolution
            this.RaisePropertyChanged("FormattedMediaResolution");

            // Media size and resolution
            this.RaisePropertyChanged("FormattedMediaSizeAndResolution");

            // Cue in
            this.RaisePropertyChanged("FormattedCueIn");

            // Published
            this.RaisePropertyChanged("IsPublished");

            // Published Url
            this.RaisePropertyChanged("PublishedUrl");

            // Stable names preloaded
            this.RaisePropertyChanged("StableNames");
        }


        /// <summary>
        /// Clears the properties
        /// </summary>
        private void ClearProperties()
        {
            // Used when no item is attached or when the item moves to the bin. Each assignment
            // goes through the setters, so Name, HasDefaultName and Description are raised.
            this.Name = string.Empty;
            this.Description = string.Empty;
        }

        /// <summary>
        /// true if we are editing a match
        /// </summary>
        public bool IsDocument
        {
            // All three kind flags are false when no item is attached. They are re-raised only by
            // the PresenterItem setter.
            get { return (this.presenterItem is IPresenterItemMatch); }
        }

        /// <summary>
        /// true if we are editing a segment
        /// </summary>
        public bool IsSegment
        {
            get { return (this.presenterItem is IPresenterItemSegment); }
        }

        /// <summary>
        /// true if we are editing a scene
        /// </summary>
        public bool IsScene
        {
            get { return (this.presenterItem is IPresenterItemScene); }
        }

        /// <summary>
        /// Name property
        /// </summary>
        public string Name
        {
            get { return this.name; }
            set
            {
                // Only the local buffer changes; the item's name is written by SaveEditedContent.
                // HasDefaultName is re-raised on every change.
                this.name = value;
                this.RaisePropertyChanged("Name");
                this.RaisePropertyChanged("HasDefaultName");
            }
        }
        private string name;

        /// <summary>
        /// Description property
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                // As with Name, only the buffer changes until SaveEditedContent runs.
                this.description = value;
                this.RaisePropertyChanged("Description");
            }
        }
        private string description;

        /// <summary>
        /// The Duration to use
        /// </summary>
        private long Duration
        {
            // A match uses its overall video duration. A segment uses its own duration only when
            // its Extension reports a non-zero duration, and 0 otherwise. A scene uses the span
            // between its cues, e.g. CueIn 100 and CueOut 450 give 350. Any other item, or no
            // item, gives 0.
            get
            {
                if (this.presenterItem != null)
                {
                    if (this.presenterItem is IPresenterItemMatch)
                    {
                        return (this.presenterItem as IPresenterItemMatch).OverallVideoDuration;
                    }
                    else if (this.presenterItem is IPresenterItemSegment)
                    {
                        // Extension is cast with as to PISegmentViewModel and used directly, so a
                        // segment must carry that extension type here.
                        if ((this.presenterItem.Extension as PISegmentViewModel).IsDurationNotZero)
                        {
                            return (this.presenterItem as IPresenterItemSegment).Duration;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else if (this.presenterItem is IPresenterItemScene)
                    {
                        IPresenterItemScene scene = this.presenterItem as IPresenterItemScene;
                        return scene.CueOut - scene.CueIn;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Formatted Duration
        /// </summary>
        public string FormattedDuration
        {
            // Reformatted only when NotifyInnerProperties runs, that is, on item assignment or
            // when the item's state becomes Complete.
            get { return Common.DataFormatter.FormatReferenceTime(this.Duration, DataFormatter.DEFAULT_DURATION_DECIMALS_FORMATTER); }
        }

        /// <summary>
        /// Formatted cue in
        /// </summary>
        public string FormattedCueIn
        {
            get
            {
                // Matches and an empty editor show a cue-in of 0. Segments and scenes use their
                // own CueIn.
                long cueIn = 0;
                if (this.presenterItem is IPresenterItemSegment)
                {
                    cueIn = (this.presenterItem as IPresenterItemSegment).CueIn;
                }
                else if (this.presenterItem is IPresenterItemScene)
                {
                    cueIn = (this.presenterItem as IPresenterItemScene).CueIn;
                    System.Console.WriteLine("---------------------------------------------- " + cueIn.ToString());
                }

                // Passes "2" in the place where FormattedDuration passes
                // DataFormatter.DEFAULT_DURATION_DECIMALS_FORMATTER.
                return Common.DataFormatter.FormatReferenceTime(cueIn, "2");
            }
        }

        /// <summary>
        /// Formatted Created Date
        /// </summary>
        public string FormattedCreatedDate
        {
            get
            {
                if (this.presenterItem != null)
                {
                    // The stored date is converted to local time and formatted with the current
                    // culture, so the text depends on the machine's time zone and culture
                    // settings.
                    return Common.DataFormatter.FormatDateTime(this.presenterItem.CreatedDate.ToLocalTime(), "{0:G__}", System.Globalization.CultureInfo.CurrentCulture);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Formatted Media Size
        /// </summary>
        public string FormattedMediaSize
        {
            get
            {
                if (this.presenterItem is IPresenterItemMatch)
                {
                    // Only matches carry a media size, and the byte count is widened to double for
                    // FormatByteSize. This value is refreshed by the OverallMediaSizeInBytes
                    // listener as well as by NotifyInnerProperties.
                    return Common.DataFormatter.FormatByteSize((double)(this.presenterItem as IPresenterItemMatch).OverallMediaSizeInBytes);
                }
                else
                {
                    return string.Empty;
                }                
            }
        }

        /// <summary>
        /// Formatted media resolution
        /// </summary>
        public string FormattedMediaResolution
        {
            get
            {
                // The resolution always comes from a scene: the match's first scene, the scene
                // itself, or the segment's Parent when that is a scene. A match with no scenes, or
                // any other case, gives an empty string.
                if (this.IsDocument)
                {
                    IPresenterItemMatch match = this.presenterItem as IPresenterItemMatch;
                    if (match.SceneList != null && match.SceneList.Count > 0)
                    {
                        IPresenterItemScene scene = match.SceneList[0];
                        return FormattedMediaResolutionFromScene(scene);
                    }
                }
                else if (this.IsScene)
                {
                    return FormattedMediaResolutionFromScene(this.presenterItem as IPresenterItemScene);
                }
                else if (this.IsSegment)
                {
                    if (this.presenterItem.Parent is IPresenterItemScene)
                    {
                        return FormattedMediaResolutionFromScene(this.presenterItem.Parent as IPresenterItemScene);
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Formatted media resolution from a scene
        /// </summary>
        private string FormattedMediaResolutionFromScene(IPresenterItemScene scene)
        {
            // Follows the first device track, then its first media, then that media's video
            // properties, and returns an empty string at the first missing or empty link. Only the
            // first track and the first media are examined. The boolean passed to the formatter
            // tells it whether the frames are interlaced.
            if (scene != null)
            {
                // Get the 1st device track
                if (scene.DeviceTrackList != null && scene.DeviceTrackList.Count > 0)
                {
                    DeviceTrack track = scene.DeviceTrackList[0];

                    // Get the 1st media
                    if (track != null && track.MediaList != null && track.MediaList.Count > 0)
                    {
                        TrimmedMedia trimmedMedia = track.MediaList[0];

                        if (trimmedMedia != null && trimmedMedia.Media != null)
                        {
                            MediaProperties videoProperties = trimmedMedia.Media.VideoProperties;

                            if (videoProperties != null)
                            {
                                return DataFormatter.FormatVideoResolution(videoProperties.Width, videoProperties.Height, videoProperties.FrameType == MediaProperties.FrameTypeKind.Interlaced);
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Formatted media size + media resolution
        /// </summary>
        public string FormattedMediaSizeAndResolution
        {
            get
            {
                if (this.IsDocument)
                {
                    // Both parts are read separately. A match with no resolution therefore still
                    // shows its size followed by " / " with nothing after it.
                    string mediaSize = this.FormattedMediaSize;
                    string mediaResolution = this.FormattedMediaResolution;

                    return mediaSize + " / " + mediaResolution;
                }
                else if (this.IsScene || this.IsSegment)
                {
                    // Only media resolution is shown in case of scene / segment
                    return this.FormattedMediaResolution;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// true when the document is published
        /// </summary>
        public bool IsPublished
        {
            // Only matches can count as published, because PublishedUrl is empty for every other
            // kind.
            get { return !string.IsNullOrEmpty(this.PublishedUrl); }
        }

        /// <summary>
        /// Published URL. Returns empty string when unpublished
        /// </summary>
        public string PublishedUrl
        {
            get
            {
                if (this.presenterItem != null)
                {
                    if (this.IsDocument)
                    {
                        // WebUrl is returned as it is. A null URL also counts as unpublished,
                        // through the IsNullOrEmpty check in IsPublished.
                        return (this.presenterItem.WebUrl);
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Saves the edited content
        /// </summary>
        public void SaveEditedContent()
        {
            // Requires an attached item, which CanSaveEditedContent checks. A null or empty name
            // buffer is never written, so clearing the name keeps the item's old name. Only a
            // changed, non-empty name is written and recorded for auto-completion.
            if (!this.HasSameName && !string.IsNullOrEmpty(this.name))
            {
                this.presenterItem.Name = this.name;
                this.AddIntoNames();
            }

            // Unlike the name, the description may be cleared: any difference is written,
            // including an empty buffer.
            if (!this.HasSameDescription)
            {
                this.presenterItem.Description = this.description;
            }

            // Both properties are flagged for the database regardless of which one changed.
            PresenterItemPropertyEnum alteredProperties = PresenterItemPropertyEnum.Name | PresenterItemPropertyEnum.Description;
            this.UpdateDB(alteredProperties);
        }

        /// <summary>
        /// <see cref="IPresenterItemEditorViewModel"/>
        /// </summary>
        public bool CanSaveEditedContent
        {
            // True only with an attached item that is not in the bin and whose buffers differ from
            // it. CanDiscardEditedContent uses the same rule.
            get { return this.presenterItem != null && this.IsDirty && !this.IsPresenterItemDeleted; }
        }

        /// <summary>
        /// Discards the edited content
        /// </summary>
        public void DiscardEditedContent()
        {
            // Reloads both buffers from the item, dropping edits. It reads the item directly, so
            // an item must be attached.
            this.Name = this.presenterItem.Name;
            this.Description = this.presenterItem.Description;
        }

        /// <summary>
        /// <see cref="IPresenterItemEditorViewModel"/>
        /// </summary>
        public bool CanDiscardEditedContent
        {
            get
            {
                return this.presenterItem != null && this.IsDirty && !this.IsPresenterItemDeleted;
            }
        }

        /// <summary>
        /// Tells if the name is the same than the presenter item
        /// </summary>
        private bool HasSameName
        {
            get
            {
                // Null and empty strings count as equal, e.g. an item name of null with a buffer
                // of "" is the same. With no item this is false, which makes IsDirty true; that is
                // why the Can properties also test for an item.
                return this.presenterItem != null &&
                    (this.presenterItem.Name == this.name ||
                    (string.IsNullOrEmpty(this.presenterItem.Name) &&
                    string.IsNullOrEmpty(this.name)));
            }
        }

        /// <summary>
        /// Tells if the description is the same than the presenter item
        /// </summary>
        private bool HasSameDescription
        {
            get
            {
                // Uses the same null-or-empty equivalence as HasSameName, applied to the
                // description.
                return this.presenterItem != null &&
                    (this.presenterItem.Description == this.description ||
                    (string.IsNullOrEmpty(this.presenterItem.Description) &&
                    string.IsNullOrEmpty(this.description)));
            }
        }

        /// <summary>
        /// <see cref="IPresenterItemEditorViewModel"/>
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Dirty when either buffer differs from the item.
                return !this.HasSameName ||
                    !this.HasSameDescription;
            }
        }

        /// <summary>
        /// <see cref="IPresenterItemEditorViewModel"/>
        /// </summary>
        public bool HasDefaultName
        {
            get
            {
                // Read from the item, not from the name buffer. Scenes and an empty editor report
                // false.
                if (this.presenterItem is IPresenterItemMatch)
                {
                    return (this.presenterItem as IPresenterItemMatch).HasDefaultName;
                }
                else if (this.presenterItem is IPresenterItemSegment)
                {
                    return (this.presenterItem as IPresenterItemSegment).HasDefaultName;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// true if our presenter item is complete
        /// </summary>
        private bool IsPresenterItemComplete
        {
            get
            {
                // Used by ReceiveWeakEvent to refresh the formatted values once the item reaches
                // Complete.
                return this.presenterItem != null && this.presenterItem.State == PresenterItemStateEnum.Complete;
            }
        }

        /// <summary>
        /// true if our presenter item is deleted / moved to the bin
        /// </summary>
        public bool IsPresenterItemDeleted
        {
            get
            {
                // InBin marks an item moved to the bin. It blocks saving and discarding, and a
                // change to it empties the buffers.
                return this.presenterItem != null && this.presenterItem.State == PresenterItemStateEnum.InBin;
            }
        }

        /// <summary>
        /// The document that needs to be published when PresenterItem is either a document or a segment
        /// </summary>
        public IPresenterItemMatch GetDocumentToPublish()
        {
            // A segment's document is found through its parent scene's parent match, and a match
            // returns itself. A scene, or no item, yields null through the as cast.
            if (this.presenterItem is IPresenterItemSegment)
            {
                return (this.presenterItem as IPresenterItemSegment).ParentScene.ParentMatch;
            }
            else
            {
                return this.presenterItem as IPresenterItemMatch;
            }
        }

        /// <summary>
        /// Returns the names that can be used in auto-completion
        /// </summary>
        public IEnumerable<string> Names
        {
            get
            {
                // These are the keys of a SortedDictionary, so names are offered in key order, not
                // by recency.
                return names.Keys;
            }
        }

        /// <summary>
        /// Returns the maximum number needed for autoCompletion
        /// </summary>
        public int MaxNamesCount
        {
            get
            {
                // Exposes the same cap that AddIntoNames enforces when trimming the names map.
                return MAX_NAMES;
            }
        }

        /// <summary>
        /// Returns the stable names that can be used in auto-completion
        /// </summary>
        public IEnumerable<string> StableNames
        {
            get
            {
                
                // Picks the list for the item's kind. With no item attached, the getter throws
                // NotSupportedException rather than returning an empty list.
                if (PresenterItem is IPresenterItemMatch)
                {
                    return stableNamesForMatch;
                }
                else if (PresenterItem is IPresenterItemSegment)
                {
                    return stableNamesForSegment;
                }
                else if (PresenterItem is IPresenterItemScene)
                {
                    return stableNamesForScene;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Returns the maximum number needed for stable name collection
        /// </summary>
        public int MaxStableNamesCount
        {
            get
            {
                // Exposes the cap on each per-kind stable list, which AddIntoNames enforces when
                // it inserts or replaces.
                return MAX_STABLE_NAMES;
            }
        }

        /// <summary>
        /// Adds the document or segment name into the names
        /// </summary>
        private void AddIntoNames()
        {
            // Do not add default names to the name list
            if (this.HasDefaultName)
            {
                // Checked against the item after SaveEditedContent has already copied the new name
                // into it. When the item reports a default name, nothing is recorded in either
                // list.
                return;
            }

            // Re-using a name refreshes its UTC timestamp, which moves it to the newest end of the
            // recency order.
            if (names.ContainsKey(name))
            {
                // Name already exists => update it's date
                names[name] = DateTime.UtcNow;
            }
            else
            {
                names.Add(name, DateTime.UtcNow);
            }

            //Remove oldest names
            IEnumerable<KeyValuePair<string, DateTime>> sortedNames = names.OrderBy(x => x.Value).Reverse();

            // sortedNames orders entries newest first. When the map exceeds MAX_NAMES, it is
            // rebuilt from the 70 newest entries, e.g. 71 names lose the one with the oldest
            // timestamp; the rebuilt map is again sorted by key.
            if (names.Count() > MAX_NAMES)
            {
              
                names = new SortedDictionary<string, DateTime>(
                    sortedNames.Take(MAX_NAMES).ToDictionary(x => x.Key, x => x.Value)
                    );
            }            

            //Insert in stable names
            List<string> stableNames = null;

            // Picks the stable list for the item's kind. An unknown kind throws only after the
            // names map has already been updated.
            if(PresenterItem is IPresenterItemMatch)
            {
                stableNames = this.stableNamesForMatch;
            }
            else if (PresenterItem is IPresenterItemSegment)
            {
                stableNames = this.stableNamesForSegment;
            }
            else if (PresenterItem is IPresenterItemScene)
            {
                stableNames = this.stableNamesForScene;
            }
            else
            {
                throw new NotSupportedException();
            }

            bool wasStableUpdated = false;
            // While the list holds fewer than MAX_STABLE_NAMES (6) entries, a new name is appended
            // unless it is already present.
            if (stableNames.Count() < MAX_STABLE_NAMES)
            {
                if(!stableNames.Contains(name))
                {
                    stableNames.Add(name);
                    wasStableUpdated = true;
                }
            }
            else
            {
                // When the stable list is full, this list is built from the keys of sortedNames,
                // read from the map as it was before any trimming.
                List<string> fromOldestButNot = new List<string>(sortedNames.ToDictionary(x => x.Key, x => x.Value).Keys);

                //Search for the least recently used name that matches any one in stable names
                int minIndex = -1;
                // The stable name with the largest index in that list is chosen for replacement.
                // For example, with stable names A and B at indexes 1 and 2, B is chosen. Stable
                // names absent from the list give -1 and do not count.
                foreach (var stableName in stableNames)
                {
                    minIndex = System.Math.Max(minIndex, fromOldestButNot.IndexOf(stableName));
                }
                // If no stable name appears in the list, nothing is replaced. The method then
                // returns before the settings are written and before Names is raised.
                if (minIndex == -1)
                {
                    return;
                }

                var wordToRemove = fromOldestButNot.ElementAt(minIndex);
                var wordToInsert = name;
                // The new name takes the chosen name's slot, so the list keeps six entries. If the
                // new name is already stable, the list is left unchanged.
                if(!stableNames.Contains(wordToInsert))
                {
                    stableNames[stableNames.IndexOf(wordToRemove)] = wordToInsert;
                    wasStableUpdated = true;
                }
            }

            // The names map and the match and segment stable lists are assigned back to the
            // settings. This matters for the names map at least, since trimming replaces it with a
            // new instance.
            if(autoCompletionSettings != null)
            {
                autoCompletionSettings.Names = names;
                autoCompletionSettings.StableNamesForMatch = stableNamesForMatch;
                autoCompletionSettings.StableNamesForSegment = stableNamesForSegment;
            }
            // StableNames is raised only when a list actually changed. Names is raised every time
            // this method reaches its end.
            if (wasStableUpdated)
            {
                this.RaisePropertyChanged("StableNames");
            }
            this.RaisePropertyChanged("Names");
        }

        /// <summary>
        /// Tells to the on disk database the mentionned properties have to commit updates
        /// </summary>
        private void UpdateDB(PresenterItemPropertyEnum presenterItemProperties)
        {
            // Dispatches to the kind-specific UpdateDB. Any exception is caught and, when a
            // SystemUIHandler is set, reported wrapped as "Cannot save document"; otherwise it is
            // dropped, so persistence errors never propagate out of SaveEditedContent.
            try
            {
                if(this.presenterItem is IPresenterItemMatch)
                {
                    (this.presenterItem as IPresenterItemMatch).UpdateDB(presenterItemProperties);
                }
                else if(this.presenterItem is IPresenterItemSegment)
                {
                    (this.presenterItem as IPresenterItemSegment).UpdateDB(presenterItemProperties);
                }
                else if(this.presenterItem is IPresenterItemScene)
                {
                    (this.presenterItem as IPresenterItemScene).UpdateDB(presenterItemProperties);
                }
            }
            catch (Exception e)
            {
                // Log exception
                if (this.SystemUIHandler != null)
                {
                    this.SystemUIHandler.ReportException(new Exception("Cannot save document", e));
                }
            }
        }

        /// <summary>
        /// Null when nothing is attached. The getters above then return empty strings, 0 or false,
        /// except StableNames, which throws.
        /// </summary>
        private IPresenterItem presenterItem;


        // The list of names
        private SortedDictionary<string, DateTime> names;

        // The lists of stable names
        private List<string> stableNamesForMatch;
        private List<string> stableNamesForSegment;
        private List<string> stableNamesForScene;

        /// <summary>
        /// Null when constructed without settings; changes to the lists then stay within this
        /// instance.
        /// </summary>
        private IAutoCompletionSettings autoCompletionSettings;

        // The maximum count of names
        private const int MAX_NAMES = 70;

        // The maximum count of stable names
        private const int MAX_STABLE_NAMES = 6;
    }
}
