/*
 * Byte counts and a percentage that describe the progress of one job's transfer.
 */
namespace Renmevik.Library.Publishing
{
    public class JobProgress
    {
        public ulong BytesTransferred;
        public ulong BytesTotal;
        public int Percent;
    }
}
