namespace Renmevik.Component.Media
{
    public delegate void VideoExceptionEventHandler(object sender, VideoExceptionEventArgs e);
}
