namespace Renmevik.Component.Media
{
    /// <summary>
    /// Makes the players, image makers, converters and property readers of a media component.
    /// </summary>
    public interface IVideoComponentFactory : IBasicVideoComponentFactory
    {
        IImageComposer CreateImageComposer();

        IPresenterItemThumbnailCreator CreatePresenterItemThumbnailCreator();

        IVideoConverter CreateVideoConverter();

        IMediaPropertiesRetriever CreateMediaPropertiesRetriever();

        IImageCreator CreateImageCreator();

        IImageConverter CreateImageConverter();
    }
}
