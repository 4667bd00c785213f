using Renmevik.Math;
using Renmevik.Model.Presenter;
using System;
using System.Windows.Input;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Routed Event when the page is changed
    /// </summary>
    public class PageChangedEventArgs : EventArgs
    {
        public PageChangedEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; set; }
    }

    /// <summary>
    /// A sector has been added or removed
    /// </summary>
    public class SectorEventArgs : EventArgs
    {
        public SectorEventArgs(int index, int filteredIndex)
        {
            Index = index;
            FilteredIndex = filteredIndex;
        }
        public int Index { get; set; }
        public int FilteredIndex { get; set; }
    }
    /// <summary>
    /// A sector has been added
    /// </summary>
    public class SectorAddedEventArgs: SectorEventArgs
    {
        public SectorAddedEventArgs(int index, int filteredIndex, bool isTaggingSessionRemoteEvent):base(index,filteredIndex)
        {
            IsTaggingSessionRemoteEvent = isTaggingSessionRemoteEvent;
        }
        public bool IsTaggingSessionRemoteEvent { get; set; }
    }

    /// <summary>
    /// Routed Event when the context of tagger session is changed
    /// </summary>
    public class PresenterItemContextChangedEventArgs : EventArgs
    {
        public PresenterItemContextChangedEventArgs(IPresenterItem context)
        {
            PresentertItemContext = context;
        }

        public IPresenterItem PresentertItemContext { get; set; }
    }

    /// <summary>
    /// Parameters required for opening the info editor ("Tag String editor" window)
    /// </summary>
    public class OpenPresenterItemInfoEditorParams
    {
        public IPresenterItem PresenterItem { get; set; }
        public PropertyToEditEnum PropertyToEdit { get; set; }
    }

    /// <summary>
    /// Drawing argument. Can be used in any framework mouse event
    /// </summary>
    public class MouseDrawingEventArgs : EventArgs
    {
        public MouseDrawingEventArgs()
        {
            Position = Vector2.Invalid();
            CancelCurrentWork = false;
            ModifierKeys = System.Windows.Input.ModifierKeys.None;
            ResendEventRequested = false;
        }

        public Vector2 Position
        {
            get;
            set;
        }

        public bool CancelCurrentWork
        {
            get;
            set;
        }

        public System.Windows.Input.ModifierKeys ModifierKeys
        {
            get;
            set;
        }

        public bool ResendEventRequested
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Drawing argument. Can be used in any framework Key event
    /// </summary>
    public class KeyEventArgs : EventArgs
    {
        public Key Key
        {
            get;
            set;
        }
        public ModifierKeys ModifierKeys
        {
            get;
            set;
        }
    }

    public class CharEventArgs : EventArgs
    {
        public char Char { get; set; }    
    }

    public class KeyboardEventArgs : EventArgs
    {
        public bool IsVisible { get; set; }
        public Rect2 KeyboardRect { get; set; }
    }
}
