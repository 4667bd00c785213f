/*
 * Holds a transferred and a total byte count and derives a whole-number percentage from them; the
 * setters are internal, so only this assembly can change the counts.
 */
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Thread unsafe implementation of a progress object for transfer jobs.
    /// </summary>
    internal class TransferJobProgress : ITransferJobProgress
    {
        public TransferJobProgress(ulong bytesTransferred, ulong bytesTotal)
        {
            BytesTransferred = bytesTransferred;
            BytesTotal = bytesTotal;
        }

        public TransferJobProgress()
            : this(0, 0)
        {
        }

        #region Implementation of ITransferJobProgress
        
        public ulong BytesTransferred { get; internal set; }

        public ulong BytesTotal { get; internal set; }

        public int Percent
        {
            get
            {
                if (BytesTotal == 0)
                {
                    return 0;
                }
                // Multiplies before dividing in ulong arithmetic and truncates: 250 of 1000 gives
                // 25000 / 1000 = 25, and 999 of 1000 gives 99; a zero total returns 0 before any
                // division.
                return (int)(100 * BytesTransferred / BytesTotal);
            }
        }

        #endregion

    }
}
