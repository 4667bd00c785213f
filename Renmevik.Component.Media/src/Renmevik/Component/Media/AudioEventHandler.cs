namespace Renmevik.Component.Media
{
    public delegate void AudioEventHandler(object sender, AudioEventArgs e);
}
