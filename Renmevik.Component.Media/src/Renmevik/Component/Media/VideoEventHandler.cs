namespace Renmevik.Component.Media
{
    public delegate void VideoEventHandler(object sender, VideoEventArgs e);
}
