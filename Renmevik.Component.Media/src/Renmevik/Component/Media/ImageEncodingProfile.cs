namespace Renmevik.Component.Media
{
    /// <summary>
    /// Encoding of a still image: the JPEG written fits in Width x Height, with a quality from 0
    /// to 1.
    /// </summary>
    public class ImageEncodingProfile : IEncodingProfile
    {
        public ImageEncodingProfile(string id, string name, int width, int height, int offset, bool keepOriginal, double quality)
        {
            Id = id;
            Name = name;
            Width = width;
            Height = height;
            Offset = offset;
            KeepOriginal = keepOriginal;
            Quality = quality;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public MediaContainerType MediaContainerType { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int Offset { get; private set; }

        public bool KeepOriginal { get; private set; }

        public double Quality { get; private set; }
    }
}
