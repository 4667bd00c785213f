/*
 * Callback type that maps a video file path to its media properties.
 */
using Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
    public delegate MediaProperties GetMediaPropertiesCallback(string videoFilePath);
}
