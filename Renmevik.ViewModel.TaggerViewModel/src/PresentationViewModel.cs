/*
 * Combines a match player, a presenter-item navigator and an audio annotation player/recorder into
 * one presentation view model. The constructor subscribes to each collaborator's events. The
 * handlers translate the collaborators' property names into this class's own notifications. A
 * navigator context change sets PresenterItem, which in turn refreshes the item's name,
 * description and index properties. Play/pause for the video and for the audio comment is offered
 * both as methods and as routed commands, which are bound locally in the constructor. Disposal
 * detaches every subscription and drops all collaborator references.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    #region Internal IPresentationViewModel Implementation

    class PresentationViewModel : DisposableViewModelBase, IWeakEventListener, IPresentationViewModel
    {
        private IMatchPlayerViewModel m_matchPlayerViewModel;
        private IPresenterItemNavigatorViewModel m_presenterItemNavigatorViewModel;
        private IAudioAnnotationPlayerAndRecorderViewModel m_audioAnnotationPlayerAndRecorderViewModel;
        /// <summary>
        /// Set only through the PresenterItem property, which the navigator's context-change event
        /// drives. It stays null until the first context change.
        /// </summary>
        private IPresenterItem m_presenterItem;

        /// <summary>
        /// Created on first access by the TogglePlayPauseAudioCommand getter and reused after that.
        /// </summary>
        private ICommand m_TogglePlayPauseAudioCommand;

        /// <summary>
        /// Re-raised from the match player's last-section cue-out event, with this view model as
        /// the sender.
        /// </summary>
        public event EventHandler LastSectionCueOutReached;

        /// <summary>
        /// Defaults to true. It is only stored and returned here; nothing in this class reads it.
        /// </summary>
        private bool m_shouldDisplaySectionSlide = true;


        #region Constructor

        /// <summary>
        /// Each Register method skips a null collaborator. InitCommandBindings runs last because it
        /// reads TogglePlayPauseCommand from the match player, which must already be assigned.
        /// </summary>
        public PresentationViewModel(IMatchPlayerViewModel matchPlayerViewModel, IAudioAnnotationPlayerAndRecorderViewModel audioAnnotationPlayerAndRecorderViewModel, IPresenterItemNavigatorViewModel presenterItemNavigatorViewModel)
            : base()
        {
            m_matchPlayerViewModel = matchPlayerViewModel;
            RegisterMatchPlayerViewModelPropertiesChanged();

            m_presenterItemNavigatorViewModel = presenterItemNavigatorViewModel;
            RegisterPresenterItemNavigatorViewModelPropertiesChanged();

            m_audioAnnotationPlayerAndRecorderViewModel = audioAnnotationPlayerAndRecorderViewModel;
            RegisterAudioAnnotationPlayerAndRecorderViewModelPropertiesChanged();

            InitCommandBindings();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Each unregister call comes before its field is cleared, because the unregister methods
        /// return early when the field is null. Clearing a field first would leave this object's
        /// handlers attached to that collaborator.
        /// </summary>
        protected override void DisposeDerived()
        {
            UnRegisterPresenterItemPropertiesChanged();
            if (m_presenterItem != null)
            {
                m_presenterItem = null;
            }

            UnRegisterMatchPlayerViewModelPropertiesChanged();
            if (m_matchPlayerViewModel != null)
            {
                m_matchPlayerViewModel = null;
            }

            UnRegisterSectorNavigatorViewModelPropertiesChanged();
            if (m_presenterItemNavigatorViewModel != null)
            {
                m_presenterItemNavigatorViewModel = null;
            }

            UnRegisterAudioAnnotationPlayerAndRecorderViewModelPropertiesChanged();
            if (m_audioAnnotationPlayerAndRecorderViewModel != null)
            {
                m_audioAnnotationPlayerAndRecorderViewModel = null;
            }
        }

        #endregion IDisposable Implementation

        #region Change Events Registering

        private void RegisterMatchPlayerViewModelPropertiesChanged()
        {
            if (m_matchPlayerViewModel != null)
            {
                m_matchPlayerViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_matchPlayerViewModel_PropertyChanged);
                m_matchPlayerViewModel.LastSectionCueOutReached += new CueOutReachedHandler(HandleLastSectionCueOutReached);
            }
        }

        private void UnRegisterMatchPlayerViewModelPropertiesChanged()
        {
            if (m_matchPlayerViewModel != null)
            {
                // Removing a newly created delegate works because delegates compare equal when
                // they wrap the same method on the same target.
                m_matchPlayerViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(m_matchPlayerViewModel_PropertyChanged);
                m_matchPlayerViewModel.LastSectionCueOutReached -= new CueOutReachedHandler(HandleLastSectionCueOutReached);
            }
        }

        private void RegisterPresenterItemNavigatorViewModelPropertiesChanged()
        {
            if (m_presenterItemNavigatorViewModel != null)
            {
                m_presenterItemNavigatorViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_presenterItemNavigatorViewModel_PropertyChanged);
                m_presenterItemNavigatorViewModel.PresenterItemContextChanged += new PresenterItemContextChangedEventHandler(HandlePresenterItemContextChanged);
            }
        }

        private void UnRegisterSectorNavigatorViewModelPropertiesChanged()
        {
            if (m_presenterItemNavigatorViewModel != null)
            {
                m_presenterItemNavigatorViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(m_presenterItemNavigatorViewModel_PropertyChanged);
                m_presenterItemNavigatorViewModel.PresenterItemContextChanged -= new PresenterItemContextChangedEventHandler(HandlePresenterItemContextChanged);
            }
        }

        private void RegisterAudioAnnotationPlayerAndRecorderViewModelPropertiesChanged()
        {
            if (m_audioAnnotationPlayerAndRecorderViewModel != null)
            {
                m_audioAnnotationPlayerAndRecorderViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_audioAnnotationPlayerAndRecorderViewModel_PropertyChanged);
            }
        }

        private void UnRegisterAudioAnnotationPlayerAndRecorderViewModelPropertiesChanged()
        {
            if (m_audioAnnotationPlayerAndRecorderViewModel != null)
            {
                m_audioAnnotationPlayerAndRecorderViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(m_audioAnnotationPlayerAndRecorderViewModel_PropertyChanged);
            }
        }

        #endregion Change Events Registering

        #region Change Events Registering - WeakEvents - Obsolete

        /// <summary>
        /// Both bodies are empty, so changing PresenterItem attaches no listener to the item
        /// itself.
        /// </summary>
        private void RegisterPresenterItemPropertiesChanged()
        {
        }

        private void UnRegisterPresenterItemPropertiesChanged()
        {
        }

        #endregion

        #region IPresentationViewModel Implementation

        public string PresenterItemName
        {
            get
            {
                if (m_presenterItem != null)
                {
                    return m_presenterItem.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public string PresenterItemDescription
        {
            get
            {
                if (m_presenterItem != null)
                {
                    return m_presenterItem.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Only name, description and index are refreshed. TotalPresenterItemCount is refreshed
        /// only when the navigator's PresenterItemList changes.
        /// </summary>
        public IPresenterItem PresenterItem
        {
            get
            {
                return m_presenterItem;
            }
            set
            {
                UnRegisterPresenterItemPropertiesChanged();
                m_presenterItem = value;
                RegisterPresenterItemPropertiesChanged();

                RaisePropertyChanged("PresenterItemName");
                RaisePropertyChanged("PresenterItemDescription");
                RaisePropertyChanged("PresenterItemIndex");
            }
        }

        /// <summary>
        /// Counts the sectors in the parent section of the navigator's selected item. This applies
        /// only when that item is a sector whose Parent is a section. For example, selecting any
        /// sector of a five-sector section gives 5; every other case gives 0.
        /// </summary>
        public int TotalPresenterItemCount
        {
            get
            {
                if (m_presenterItemNavigatorViewModel != null
                    && m_presenterItemNavigatorViewModel.PresenterItemList != null
                    && m_presenterItemNavigatorViewModel.SelectedPresenterItem != null
                    && m_presenterItemNavigatorViewModel.SelectedPresenterItem is IPresenterItemSector)
                {
                    IPresenterItemSection section = m_presenterItemNavigatorViewModel.SelectedPresenterItem.Parent as IPresenterItemSection;

                    if (section != null)
                    {
                        return section.SectorList.Count;
                    }
                }

                return 0;
            }
        }

        /// <summary>
        /// Gives the position of the navigator's selected sector within its parent section's
        /// SectorList, so the third of five gives 2. It also requires a current PresenterItem,
        /// although the index itself comes from the navigator's selection. Otherwise it returns -1.
        /// </summary>
        public int PresenterItemIndex
        {
            get
            {
                if (m_presenterItem != null && m_presenterItemNavigatorViewModel != null
                    && m_presenterItemNavigatorViewModel.SelectedPresenterItem != null
                    && m_presenterItemNavigatorViewModel.SelectedPresenterItem is IPresenterItemSector)
                {
                    IPresenterItemSection section = m_presenterItemNavigatorViewModel.SelectedPresenterItem.Parent as IPresenterItemSection;

                    if (section != null)
                    {
                        return section.SectorList.IndexOf(m_presenterItemNavigatorViewModel.SelectedPresenterItem as IPresenterItemSector);
                    }
                }
                return -1;
            }
        }

        public bool ShouldDisplaySectionSlide
        {
            get
            {
                return m_shouldDisplaySectionSlide;
            }
            set
            {
                m_shouldDisplaySectionSlide = value;
            }
        }

        public bool IsPlaying
        {
            get
            {
                if (m_matchPlayerViewModel != null)
                {
                    return m_matchPlayerViewModel.IsPlaying;
                }

                return false;
            }
        }

        public bool IsReady
        {
            get
            {
                if (m_matchPlayerViewModel != null)
                {
                    return m_matchPlayerViewModel.IsReady;
                }

                return false;
            }
        }

        /// <summary>
        /// Mirrors the audio view model's IsPlayingEnabled flag; no recording is inspected here.
        /// </summary>
        public bool HasAudioComment
        {
            get
            {
                if (m_audioAnnotationPlayerAndRecorderViewModel != null)
                {
                    return m_audioAnnotationPlayerAndRecorderViewModel.IsPlayingEnabled;
                }

                return false;
            }
        }

        public bool IsAudioCommentPlaying
        {
            get
            {
                if (m_audioAnnotationPlayerAndRecorderViewModel != null)
                {
                    return m_audioAnnotationPlayerAndRecorderViewModel.IsPlaying;
                }

                return false;
            }
        }

        /// <summary>
        /// Builds text in the form "position / duration".
        /// </summary>
        public string FormattedVideoPosition
        {
            get
            {
                if (m_matchPlayerViewModel != null)
                {
                    int resolution = 2;
                    // The section length sets the resolution for the position part: 3600 s or more
                    // gives 0, 600 s or more gives 1, and anything shorter gives 2. For example, a
                    // 2700 s section uses 1. The duration part is always formatted with 0 and
                    // true.
                    Double totalDurationInSeconds = TimeConversion.ReferenceTimeToSeconds(m_matchPlayerViewModel.SectionDuration);

                    if (totalDurationInSeconds >= 3600)
                        // Contains hours
                    {
                        resolution = 0;
                    }
                    else if (totalDurationInSeconds >= 600)
                        // At least 10 minutes
                    {
                        resolution = 1;
                    }
                    return DataFormatter.FormatReferenceTime(m_matchPlayerViewModel.VideoPosition, resolution, false) + " / " + DataFormatter.FormatReferenceTime(m_matchPlayerViewModel.SectionDuration, 0, true);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Starts playback when the audio view model reports CanStartPlay, and otherwise stops it.
        /// Repeated calls therefore alternate as long as CanStartPlay follows the playback state.
        /// </summary>
        public void TogglePlayPauseAudioComment()
        {
            if (m_audioAnnotationPlayerAndRecorderViewModel == null)
            {
                return;
            }

            if (m_audioAnnotationPlayerAndRecorderViewModel.CanStartPlay)
            {
                m_audioAnnotationPlayerAndRecorderViewModel.StartPlay();
            }
            else
            {
                m_audioAnnotationPlayerAndRecorderViewModel.StopPlay();
            }
        }


        public void TogglePlayPause()
        {
            if (m_matchPlayerViewModel == null)
            {
                return;
            }

            m_matchPlayerViewModel.TogglePlayPause();
        }
        #endregion IPresentationViewModel Implementation


        #region PropertyChanged event handler

        /// <summary>
        /// Both VideoPosition and VideoDuration refresh FormattedVideoPosition, because that text
        /// depends on the player's timing values.
        /// </summary>
        void m_matchPlayerViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VideoPosition")
            {
                RaisePropertyChanged("FormattedVideoPosition");
            }
            else if (e.PropertyName == "VideoDuration")
            {
                RaisePropertyChanged("FormattedVideoPosition");
            }
            else if (e.PropertyName == "IsPlaying")
            {
                RaisePropertyChanged("IsPlaying");
            }
            // PlayPauseState is raised when a play-related change is made
            // that does not necessarily mean that the IsPlaying flag changed.
            else if (e.PropertyName == "PlayPauseState")
            {
                RaisePropertyChanged("IsPlaying");
            }
        }

        /// <summary>
        /// Only list changes matter here. A selection change in the navigator raises nothing from
        /// this handler.
        /// </summary>
        void m_presenterItemNavigatorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PresenterItemList")
            {
                RaisePropertyChanged("TotalPresenterItemCount");
            }
        }

        /// <summary>
        /// Renames the audio view model's notifications to this class's property names:
        /// IsPlayingEnabled becomes HasAudioComment, and IsPlaying becomes IsAudioCommentPlaying.
        /// </summary>
        void m_audioAnnotationPlayerAndRecorderViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsPlayingEnabled")
            {
                RaisePropertyChanged("HasAudioComment");
            }
            else if (e.PropertyName == "IsPlaying")
            {
                RaisePropertyChanged("IsAudioCommentPlaying");
            }
        }

        #endregion PropertyChanged event handler

        #region IWeakEventListener Implementation

        /// <summary>
        /// Only events from PropertyChangedEventManager are considered, and their args are cast to
        /// PropertyChangedEventArgs.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            bool handled = false;

            if (managerType == typeof(PropertyChangedEventManager))
            {
                // A Name or Description change on the current item refreshes the matching
                // property. Any event from that item counts as handled.
                if (sender != null && sender == m_presenterItem)
                {
                    if (sender.IsProperty((System.ComponentModel.PropertyChangedEventArgs)e, "Name"))
                    {
                        RaisePropertyChanged("PresenterItemName");
                    }
                    else if (sender.IsProperty((System.ComponentModel.PropertyChangedEventArgs)e, "Description"))
                    {
                        RaisePropertyChanged("PresenterItemDescription");
                    }

                    handled = true;
                }
                else if (sender != null && m_presenterItem != null && sender == m_presenterItem.Parent)
                {
                    if (sender.IsProperty((System.ComponentModel.PropertyChangedEventArgs)e, "Name"))
                    {
                        RaisePropertyChanged("PresenterItemName");
                    }
                    else if (sender.IsProperty((System.ComponentModel.PropertyChangedEventArgs)e, "Description"))
                    {
                        RaisePropertyChanged("PresenterItemDescription");
                    }
                }
            }

            return handled;
        }

        #endregion IWeakEventListener Implementation

        #region EventHandlers

        /// <summary>
        /// Forwards the player's event with this view model as the sender and empty arguments, and
        /// only when someone is subscribed.
        /// </summary>
        private void HandleLastSectionCueOutReached()
        {
            if(LastSectionCueOutReached != null)
            {
                LastSectionCueOutReached(this, new EventArgs());
            }
        }

        /// <summary>
        /// Goes through the PresenterItem setter, so the name, description and index notifications
        /// all fire.
        /// </summary>
        void HandlePresenterItemContextChanged(object sender, PresenterItemContextChangedEventArgs e)
        {
            PresenterItem = e.PresentertItemContext;
        }

        #endregion EventHandlers

        #region Command Handling

        /// <summary>
        /// Marking the event handled stops it from routing further up the element tree.
        /// </summary>
        private void TogglePlayPauseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_matchPlayerViewModel.TogglePlayPause();
            e.Handled = true;
        }

        /// <summary>
        /// Disabled when there is no match player or the player reports that it cannot toggle.
        /// </summary>
        private void TogglePlayPauseCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_matchPlayerViewModel != null && m_matchPlayerViewModel.CanTogglePlayPause);
        }

        /// <summary>
        /// Returns the match player's own command instance, so the local binding attaches this
        /// class's handlers to that same instance.
        /// </summary>
        public ICommand TogglePlayPauseCommand
        {
            get
            {
                return m_matchPlayerViewModel.TogglePlayPauseCommand;
            }
        }

        private void TogglePlayPauseAudioCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            TogglePlayPauseAudioComment();
            e.Handled = true;
        }

        private void TogglePlayPauseAudioCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_audioAnnotationPlayerAndRecorderViewModel != null);
        }

        /// <summary>
        /// Created once and cached. Routed command bindings match by instance, so the binding and
        /// the view must receive the same object.
        /// </summary>
        public ICommand TogglePlayPauseAudioCommand
        {
            get
            {
                if (m_TogglePlayPauseAudioCommand == null)
                {
                    m_TogglePlayPauseAudioCommand = new RoutedCommand("Presentation.TogglePlayPauseAudioCommand", typeof(PresenterCommands));
                }

                return m_TogglePlayPauseAudioCommand;
            }
        }


        /// <summary>
        /// Binds each command to this class's execute and can-execute handlers through the base
        /// class.
        /// </summary>
        private void InitCommandBindings()
        {
            AddLocalCommandBinding(TogglePlayPauseCommand,
                                    new ExecutedRoutedEventHandler(TogglePlayPauseCommand_Execute),
                                    new CanExecuteRoutedEventHandler(TogglePlayPauseCommand_CanExecute));

            AddLocalCommandBinding(TogglePlayPauseAudioCommand,
                                    new ExecutedRoutedEventHandler(TogglePlayPauseAudioCommand_Execute),
                                    new CanExecuteRoutedEventHandler(TogglePlayPauseAudioCommand_CanExecute));
        }

        #endregion Command Handling
    }

    #endregion Internal IPresentationViewModel Implementation

}
