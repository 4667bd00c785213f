using Renmevik.Math;

using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface IZoomViewModel
    {
        // called when a zoom drag operation is started
        void BeginZoom(Vector2 posInViewSpace);


        // called when the zoom drag operation has ended
        void EndZoom();


        // called when a shift drag operation is started
        void BeginShift(Vector2 posInViewSpace);


        // called when the shift drag operation has ended
        void EndShift();


        // zooms the viewbox by the given relative zoom factor with the given center in view space
        void Zoom(Vector2 centerInViewSpace, double relativeZoomFactor);


        // shifts the viewbox by the given delta
        void Shift(Vector2 deltaInViewSpace);


        // toggles between 100% and 200% zoom with the given center in view space
        void ToggleZoom100And200(Vector2 centerInViewSpace);


        // maximizes the height of the current port using the video's aspect ratio of the given track
        void MaximizeHeight(int trackIndex);


        // maximizes the width of the current port using the video's aspect ratio of the given track
        void MaximizeWidth(int trackIndex);


        // Determines the shift distance that will be used within the ShiftUp/Left/Down/Right methods. 
        double ShiftMultiplier { get; set; } // only used by the arrow up/down/left/right commands. 
    }
}
