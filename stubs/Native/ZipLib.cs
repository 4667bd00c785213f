// Opaque types of the ZipLib zip and unzip library named by the decompiled native parts; declared, not run.

namespace ZipLib
{
    public struct HZIP__ { }
    public struct ZIPENTRY { }
}
