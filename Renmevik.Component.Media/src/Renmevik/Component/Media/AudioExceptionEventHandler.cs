namespace Renmevik.Component.Media
{
    public delegate void AudioExceptionEventHandler(object sender, AudioExceptionEventArgs e);
}
