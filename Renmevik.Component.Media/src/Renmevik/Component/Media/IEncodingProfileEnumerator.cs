using System.Collections.Generic;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Lists the encoding profiles offered.
    /// </summary>
    public interface IEncodingProfileEnumerator
    {
        List<IEncodingProfile> EncodingProfiles { get; }
    }
}
