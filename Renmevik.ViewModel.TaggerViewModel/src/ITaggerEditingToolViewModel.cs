/*
 * Defines an editing tool view model whose settable flags switch parts of the tagger interface on
 * or off, such as navigators, toolbars, timelines and playback controls, and whether sector
 * navigation is allowed.
 */
using System;
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerEditingToolViewModel : IEditingToolViewModel, IViewModelBase, IDisposable, INotifyPropertyChanged
    {
        bool ShowMatchNavigator { get; set; }

        bool ShowNavigationBar { get; set; }

        bool ShowDrawingToolbar { get; set; }

        bool ShowPlaybackControls { get; set; }

        bool ShowMiniTimeline { get; set; }

        bool ShowLargeTimeline { get; set; }
        
        bool ShowPlaybackToolbar { get; set; }

        bool AllowSectorNavigation { get; set; }
    }
}
