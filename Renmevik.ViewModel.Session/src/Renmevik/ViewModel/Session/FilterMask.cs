using System;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// What a search keeps of the sectors: by keywords, star, annotations and segment colour.
    /// </summary>
    [Flags]
    public enum FilterMask
    {
        None = 0,
        WithKeywords = 0x1,
        WithoutKeywords = 0x2,
        Starred = 0x4,
        WithAnnotations = 0x8,
        Untagged = 0x10,
        NotSet = 0x20,
        Green = 0x40,
        Blue = 0x80,
        Orange = 0x100,
        Pink = 0x200,
        Purple = 0x400,
        Red = 0x800,
        Yellow = 0x1000,
        All = WithKeywords | WithoutKeywords | Untagged | NotSet | Green | Blue | Orange | Pink | Purple | Red | Yellow
    }
}
