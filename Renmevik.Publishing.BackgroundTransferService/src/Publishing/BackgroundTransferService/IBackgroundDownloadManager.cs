/*
 * Extends the general transfer manager with members used only for downloads: a check of whether a
 * URI scheme can be handled, and a TaskFactory whose tasks never run at the same time as each
 * other. Work that must not overlap, such as writing a downloaded file, is started through that
 * factory and waited on. A download step therefore ends only when its scheduled task ends.
 */
using Renmevik.Common;
using System.Threading.Tasks;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Job creation, lookup, sessions and logging come from IBackgroundTransferManager; this
    /// contract adds scheme checks and one-at-a-time scheduling.
    /// </summary>
    public interface IBackgroundDownloadManager : IBackgroundTransferManager
    {
        /// <summary>
        /// Tells if a specified scheme is supported by the FileDownloadManager
        /// </summary>
        /// <param name="scheme">the specified scheme</param>
        /// <returns>True if the scheme is supported, false otherwise</returns>
        bool SupportsScheme(string scheme);

        /// <summary>
        /// Returns a TaskFactory instance that ensures non-concurrent
        /// operation. This can be used in download operations: the operation
        /// will terminate only when the scheduled task terminates. 
        /// </summary>
        /// <see cref="T:http://msdn.microsoft.com/en-us/library/dd321487.aspx"/>
        /// <example>
        // Use the Representation creation TaskScheduler to make sure the representation
        // is being created by a worker thread.
        //
        // Note that TaskScheduler.FromCurrentSynchronizationContext() does not
        // guarantee that the created task be executed by a worker thread.
        // We need to explicitly stick to a non-concurrent task scheduler instead.
        ///     
        /// try
        /// {
        ///    TaskFactory nonConcurrentTaskFactory = m_downloadManager.NonConcurrentTaskFactory;
        ///    nonConcurrentTaskFactory.StartNew(() => WriteText("privet", toTargetFile)).Wait();
        /// }
        ///    catch (Exception e)
        ///    {
        ///        // Full story = e.ToString()
        ///        MessageBox.Show(string.Format("Exception: {0}", e.Message));
        ///    } 
        /// </example>
        TaskFactory NonConcurrentTaskFactory { get; }

    }
}
