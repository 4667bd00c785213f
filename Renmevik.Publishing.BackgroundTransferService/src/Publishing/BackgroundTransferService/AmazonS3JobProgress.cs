namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Implementation for returning transfer job progression when using Amazon.
    /// </summary>
    class AmazonS3JobProgress : ITransferJobProgress
    {
        /// <summary>
        /// Bytes transferred
        /// </summary>
        public ulong BytesTransferred { get; set; }

        /// <summary>
        /// Total number of bytes to Transfer
        /// </summary>
        public ulong BytesTotal { get; set; }

        /// <summary>
        /// Percentages of transfer
        /// </summary>
        public int Percent { get; set; }
    }
}
