namespace Renmevik.Library.Base
{
    /// <summary>
    /// A file attached to a match, as offered for download: its URL and original name.
    /// </summary>
    public class DownloadFileInfo
    {
        public DownloadFileInfo()
        {
        }

        public DownloadFileInfo(string directUrl, string originalFilename)
        {
            DirectUrl = directUrl;
            OriginalFilename = originalFilename;
        }

        public string DirectUrl { get; set; }
        public string OriginalFilename { get; set; }
    }
}
