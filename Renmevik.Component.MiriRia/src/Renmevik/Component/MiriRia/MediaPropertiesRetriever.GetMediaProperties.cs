using Renmevik.Library.Base;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// Reads a media file's properties through the shared source cache.
    /// </summary>
    public partial class MediaPropertiesRetriever
    {
        public virtual unsafe MediaProperties GetMediaProperties(string path)
        {
            return MediaPropertiesReader.ToMediaProperties(this.m_iop.m_sourceCache.op_MemberSelection()->GetSourceInfo(path), path);
        }
    }
}
