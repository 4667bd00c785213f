namespace Renmevik.Component.Media
{
    public delegate void MediaConverterProgressChangedHandler(IMediaConverter converter);
}
