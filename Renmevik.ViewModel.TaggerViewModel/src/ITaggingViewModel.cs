using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

using Renmevik.Model.Presenter;
using Renmevik.Component.Media;

using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggingViewModel : IViewModelBase, INotifyPropertyChanged, IDisposable
    {
        // creates and adds an event
        ICommand CreateEventCommand { get; }
 

        TaggingPanel Panel { get; set; }


        // A video player view model provider
        IVideoPlayerViewModel VideoPlayerViewModel { get; }


        // indicates whether to go to start of next scene and select next scene when play button is hit (SC)
        bool KeepKeyPositionSelectedOnPlay { get; set; }


        // the current state of the import notebook process
        ImportNotebookState ImportNotebookState { get; }


        // the progress of the current 
        double ImportNotebookProgress { get; }


        // start creating the thumbnail in the background
        // result is stored in the object PresenterItemSector.ThumbnailStill.
        void CreateThumbnailImageAsync(IPresenterItemSector sector);


        // start creating the drawing image in the background
        // result are two images
        // - a "scene drawing image" that is stored in the object Scene.BackgroundStill
        // - a "sector drawing image" that is stored in the object Sector.DrawingStill
        void CreateDrawingImageAsync(IPresenterItemSector sector);


        // start creating both, the drawing image and the thumbnail in the background
        // result are three images
        // - a "scene drawing image" that is stored in the object Scene.BackgroundStill
        // - a "sector drawing image" that is stored in the object Sector.DrawingStill
        // - a "thumbnail image" that is stored in the object PresenterItemSector.ThumbnailStill
        void CreateDrawingImageAndThumbnailAsync(IPresenterItemSector sector);


        // creates a new memory image with the drawing at the specified sector's cue-in-time
        void CreateMemoryDrawingImageAsync(IPresenterItemSector sector, CreateMemoryImageCompletedHandler completedHandler, ICreateMemoryImageClientObject clientObject);


        // create a segment
        IPresenterItemSegment CreateSegment(IPresenterItemSegment segmentTemplate, long videoPosition, bool createThumbnail, bool createDrawingImage);


        // create a match
        IPresenterItemSegment CreateSegment(string label, long videoPosition, long preroll, long duration, ColorTag color, List<List<string>> keywordList, bool createThumbnail, bool createDrawingImage, bool isTaggingSessionRemoteEvent);


        // import a notebook
        List<IPresenterItemSegment> ImportNotebook(IPresenterItemMatch notebook, int sceneToImport, SynchronizationMethod synchronizationMethod, long synchronizationPosition, bool createThumbnail, bool createDrawingImage, out bool isImportAllowed);


        // raised before any operation can be started to create and add a thumbnail/drawing image to a segment
        event SegmentImageCreationStartedEventHandler SegmentImageCreationStarted;


        // raised after all operations have been stopped to create and add a thumbnail/drawing image to a segment
        event SegmentImageCreationFinishedEventHandler SegmentImageCreationFinished;


        // event being raised when an already presented segment template has been updated
        event SegmentUpdatedEventHandler   SegmentUpdated;


        // event being raised when a new segment template has been created
        event SegmentCreatedEventHandler   SegmentCreated;


        // event being raised when a new segment template collection has been created
        event SegmentsCreatedEventHandler  SegmentsCreated;
    }

    public delegate void SegmentUpdatedEventHandler(object sender, SegmentUpdatedEventArgs e);


    public delegate void SegmentCreatedEventHandler(object sender, SegmentCreatedEventArgs e);


    public delegate void SegmentsCreatedEventHandler(object sender, SegmentsCreatedEventArgs e);


    public delegate void SegmentImageCreationStartedEventHandler(object sender, SegmentImageEventArgs e);


    public delegate void SegmentImageCreationFinishedEventHandler(object sender, SegmentImageEventArgs e);


    public enum ImportNotebookState
    {
        Importing,
        Finished
    }


    public enum SynchronizationMethod
    {
        // normal synchronization that uses: 
        UseRecordingTime,

        // synchronizes recording time of notebook with first scene (uses first scene start-time as reference for set alignment of scenes)
        PlayheadOnFirstScene,

        // synchronizes recording time of notebook with first event (uses first event start-time as reference for set alignment of scenes)
        PlayheadOnFirstEvent
    }
}
