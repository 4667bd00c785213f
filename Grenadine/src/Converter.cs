/*
 * Converts the media of a presenter document through a background DocumentMediaConverter and
 * blocks the calling thread until the job finishes, fails or is aborted. Execute checks its
 * inputs, installs a video component factory on the shared MediaConversionManager and builds the
 * converter from the preview encoding profile. ExecuteConversion then starts the job and waits on
 * waitHandle_, which the Completed and Failed handlers signal from the job's side. After a normal
 * return, single-track scene media can be renamed after the scene names, with matching attachments
 * copied alongside. The document is then saved to ProcessingDocPath. The handlers write to
 * m_logger, so Execute must store it before the job starts.
 */
using System;
using System.IO;
using System.Threading;

using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Component.ReporterLib;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Library.Base;
using Renmevik.Model.LocalPresenter;


namespace Grenadine
{
    public class Converter : IWorker
    {
        /// <summary>
        /// Scene names are left alone and the video factory gets an AudioVolume of 1 unless the
        /// caller changes them; Document, MediaManager and UploaderSettings must be set before
        /// Execute, which guards them.
        /// </summary>
        public Converter()
        {
            OverrideSceneLabel = false;
            AudioVolume = 1f;
            VideoAccelerationOption = 0;
        }
        public int VideoAccelerationOption { get; set; }
        public UploaderSettings UploaderSettings { get; set; }
        public IPresenterContext PresenterContext { get; set; }
        public IMediaManager MediaManager { get; set; }
        public IPresenterItemMatch Document { get; set; }
        public string OutputPath { get; set; }
        public string ProcessingDocPath { get; set; }
        public INotifyProgress NotifyProgress { get; set; }
        public string SoftwareCopyrightSignature { get; set; }
        public bool OverrideSceneLabel { get; set; }
        public float AudioVolume { get; set; }
        /// <summary>
        /// Set by the Completed and Failed handlers and awaited by ExecuteConversion; being
        /// AutoReset, a signal raised before the wait begins stays pending until one wait consumes
        /// it.
        /// </summary>
        private EventWaitHandle waitHandle_ = new EventWaitHandle(false, EventResetMode.AutoReset);

        /// <summary>
        /// Holds the logger given to Execute so the event handlers, which receive none, can log; it
        /// is null until Execute runs.
        /// </summary>
        private IComponentLogger m_logger;

        /// <summary>
        /// Builds a sibling path with "_original" before the extension, e.g. "C:\media\thumb.jpg"
        /// gives "C:\media\thumb_original.jpg".
        /// </summary>
        private string GetThumbnailConvertedPath(string path)
        {
            string extension = Path.GetExtension(path);
            string nameWithoutExt = Path.GetFileNameWithoutExtension(path);
            string outputPath = Path.Combine(
                Path.GetDirectoryName(path),
                nameWithoutExt + "_original" + extension
            );
            return outputPath;
        }


        /// <summary>
        /// Throws when a guarded input is null, the document has no scene, the preview profile is
        /// missing or the conversion reports an error; otherwise it saves the document, possibly
        /// with renamed scene media.
        /// </summary>
        public virtual void Execute(EventWaitHandle abort, IComponentLogger logger)
        {
            m_logger = logger;

            Guard.ArgumentNull("Document", Document);
            Guard.ArgumentNull("MediaManager", MediaManager);
            Guard.ArgumentNull("UploaderSettings", UploaderSettings);
            Guard.ArgumentNull("UploaderSettings.EncodingProfiles", UploaderSettings.EncodingProfiles);
            Guard.ArgumentNull("UploaderSettings.ThumbnailSettings", UploaderSettings.ThumbnailSettings);

            logger.LogInfo("\n\nExecuting conversion task\n\n");

            // Checked before any factory or converter is created, so an empty document costs no
            // setup.
            if (Document.SceneList.Count == 0)
            {
                logger.LogInfo("The document is empty !!!");
                throw ExceptionFactory.CreateException("Error: The document does not have any scene");
            }

            // The factory is assigned to the MediaConversionManager singleton, so it must stay
            // undisposed until the conversion, renaming and save inside this block are done.
            using (DFSoftwareVideoComponentFactory factory = new DFSoftwareVideoComponentFactory(logger))
            {
                factory.SetVideoConverterAudioVolume(AudioVolume);
                IMediaConversionManager mediaConversionManager = MediaConversionManager.Instance;
                mediaConversionManager.VideoComponentFactory = factory;

                // Only the PREVIEW entry is required here; the whole EncodingProfiles dictionary
                // is still handed to the converter below.
                byte[] previewEncodingProfileContent;
                if (
                    !UploaderSettings.EncodingProfiles.TryGetValue(
                        EncodeProfileEnum.PREVIEW,
                        out previewEncodingProfileContent
                    )
                )
                {
                    throw ExceptionFactory.CreateException("Error: Missing preview profile");
                }

                XMLVideoAudioEncodingProfile videoAudioEncodingProfile = new XMLVideoAudioEncodingProfile(
                    previewEncodingProfileContent,
                    true,
                    SoftwareCopyrightSignature
                );

                // Document must be a PIMatch whose Match is a Document, otherwise these casts
                // throw InvalidCastException.
                DocumentMediaConverter documentConverter = new DocumentMediaConverter(
                    (Document)((PIMatch)Document).Match,
                    MediaManager,
                    mediaConversionManager
                )
                {
                    VideoAudioEncodingProfile = videoAudioEncodingProfile,
                    ConvertThumbnails = true,
                    ConvertVideos = true,
                    Logger = logger,
                    EncodingProfiles = UploaderSettings.EncodingProfiles,
                    ThumbnailSettings = UploaderSettings.ThumbnailSettings
                };

                // Blocks until the job signals, and throws itself when the converter reports an
                // error.
                ExecuteConversion(documentConverter, abort, logger);

                if (documentConverter.Error != null)
                {
                    logger.LogInfo("Conversion failed");
                    throw documentConverter.Error;
                }
                else
                {
                    // Also reached after an abort, because ExecuteConversion returns normally when
                    // canceled, so renaming and saving still run then.
                    if (OverrideSceneLabel)
                    {
                        foreach (IPresenterItemScene scene in Document.SceneList)
                        {
                            // Only scenes with no device track list or at most one track are
                            // renamed.
                            if (scene.DeviceTrackList == null || scene.DeviceTrackList.Count <= 1)
                            {
                                string extension = System.IO.Path.GetExtension(scene.MediaPath);
                                string newFileName = "";
                                // Each of : * ? " < > | \ / becomes a space, e.g. scene "Goal 1:
                                // A/B" yields "Goal 1  A B".
                                foreach (char c in scene.Name)
                                {
                                    switch (c)
                                    {
                                        case ':':
                                        case '*':
                                        case '?':
                                        case '\"':
                                        case '<':
                                        case '>':
                                        case '|':
                                        case '\\':
                                        case '/':
                                            newFileName += " ";
                                            break;

                                        default:
                                            newFileName += c;
                                            break;
                                    }
                                }

                                // Suffixes start at 1 because of the pre-increment, e.g.
                                // "Goal.mp4" existing gives "Goal(1).mp4", then "Goal(2).mp4"; a
                                // file already bearing the target name also gets a suffix.
                                int count = 0;
                                string newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(scene.MediaPath), newFileName + extension);
                                while (System.IO.File.Exists(newPath))
                                {
                                    newPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(scene.MediaPath), newFileName + "(" + (++count) + ")" + extension);
                                }

                                if (!System.IO.File.Exists(newPath))
                                {
                                    // move the file
                                    System.IO.File.Move(scene.MediaPath, newPath);

                                    if (Document.AttachedFileList != null)
                                    {
                                        // process the attachement
                                        foreach (DownloadFileInfo downloadFileInfo in Document.AttachedFileList)
                                        {
                                            // Compares the attachment's name without its last
                                            // extension to the scene file name,
                                            // case-insensitively, e.g. "clip.mp4.dartclip" matches
                                            // "clip.mp4"; MediaPath still holds the old path here,
                                            // and only the first match is handled.
                                            if (System.IO.Path.GetFileNameWithoutExtension(downloadFileInfo.OriginalFilename).ToLower() == System.IO.Path.GetFileName(scene.MediaPath).ToLower())
                                            {
                                                string attachmentPath = downloadFileInfo.DirectUrl;
                                                // A relative DirectUrl is resolved through
                                                // MediaManager before copying.
                                                if (!System.IO.Path.IsPathRooted(attachmentPath))
                                                {
                                                    attachmentPath = MediaManager.GetFullPath(attachmentPath);
                                                }
                                                string attachmentNewPath = newPath + ".dartclip";
                                                // The copy keeps the ".dartclip" pairing with the
                                                // new media name; File.Copy throws IOException if
                                                // that target already exists, and the old attachment
                                                // file stays on disk, only the document entry is
                                                // swapped.
                                                System.IO.File.Copy(attachmentPath, attachmentNewPath);

                                                Document.RemoveAttachedFile(downloadFileInfo, false);
                                                Document.AddAttachedFile(new FileInfo(attachmentNewPath));

                                                break;
                                            }
                                        }
                                    }
                                    // Updated after the attachment loop so the match above could
                                    // still use the pre-rename name.
                                    scene.MediaPath = newPath;
                                }
                            }
                        }
                    }

                    // Save document
                    PresenterContext.GlobalCacheManager.PresenterItemFactory.SaveMatch(Document, ProcessingDocPath);

                    logger.LogInfo("Conversion done");
                }
            }

            logger.LogInfo("\n\nFinished conversion task\n\n");
        }


        /// <summary>
        /// Forwards progress as a percentage; a fractional Progress of 0.456 becomes 45 because the
        /// int cast truncates.
        /// </summary>
        private void documentConverter_BackgroundWorkModified(IBackgroundWorker job, string propertyName)
        {
            if (propertyName == "Progress")
            {
                m_logger.LogInfo(String.Format("BackgroundWorkModified: {0}: Progress {1}", job.Name, job.Progress));

                // Progress listeners are optional; without one the change is only logged.
                if (NotifyProgress != null)
                {
                    NotifyProgressArgs args = new NotifyProgressArgs();
                    args.Percent = (int)(job.Progress * 100);

                    NotifyProgress.OnProgress(args);
                }
            }
            else
            {
                m_logger.LogInfo(String.Format("BackgroundWorkModified: {0}: {1}", job.Name, propertyName));
            }
        }

        /// <summary>
        /// Only logs and releases the waiting thread; the failure itself is read afterwards from
        /// documentConverter.Error.
        /// </summary>
        private void documentConverter_BackgroundWorkFailed(IBackgroundWorker job)
        {
            m_logger.LogInfo(String.Format("BackgroundWorkFailed: {0}", job.Name));
            waitHandle_.Set();
        }

        private void documentConverter_BackgroundWorkCompleted(IBackgroundWorker job)
        {
            m_logger.LogInfo(String.Format("BackgroundWorkCompleted: {0}", job.Name));
            waitHandle_.Set();
        }

        /// <summary>
        /// Starts the converter, blocks until it signals completion, failure or, via abort,
        /// cancellation, then clears it and rethrows any error it recorded.
        /// </summary>
        private void ExecuteConversion(DocumentMediaConverter documentConverter, EventWaitHandle abort, IComponentLogger logger)
        {
            // CreateDirectory also creates missing parent folders.
            if (!Directory.Exists(OutputPath))
            {
                Directory.CreateDirectory(OutputPath);
            }

            documentConverter.DestinationFolder = OutputPath;

            documentConverter.IsEndOfChain = true;
            // Handlers are attached before Resume so events raised as the job starts are not
            // missed.
            documentConverter.BackgroundWorkCompleted += documentConverter_BackgroundWorkCompleted;
            documentConverter.BackgroundWorkFailed += documentConverter_BackgroundWorkFailed;
            documentConverter.BackgroundWorkModified += documentConverter_BackgroundWorkModified;

            // Go
            documentConverter.Resume();

            logger.LogInfo("Conversion started");

            // Wait
            bool canceled = false;
            if (abort != null)
            {
                // Index 0 is the job's handle and 1 the abort handle; if both are signaled,
                // WaitAny returns the smaller index, so completion wins over abort.
                int waitHandleUsedIndex = WaitHandle.WaitAny(
                    new WaitHandle[] { waitHandle_, abort }
                );

                if (waitHandleUsedIndex == 0)
                {
                    logger.LogInfo("Conversion signaled completion...");
                }
                else if (waitHandleUsedIndex == 1)
                {
                    logger.LogInfo("Aborting...");

                    documentConverter.Cancel();

                    // avoid timing issue, wait for the job to actually cancel
                    waitHandle_.WaitOne();
                    // Marks the run as canceled so Clear below receives true.
                    canceled = true;

                    logger.LogInfo("Aborted.");
                }
                else
                {
                    logger.LogInfo(String.Format("Invalid handle value {0}", waitHandleUsedIndex));
                }
            }
            else
            {
                // With no abort handle the wait can only end through the job's Completed or Failed
                // event.
                waitHandle_.WaitOne();
                logger.LogInfo("Conversion signaled completion...");
            }

            // Cleanup
            if (documentConverter.Error != null)
            {
                // An error takes precedence over cancellation: it is logged, Clear gets true and
                // the same exception propagates to Execute's caller.
                logger.LogError("Publish failed", documentConverter.Error);
                documentConverter.Clear(true);
                throw documentConverter.Error;
            }
            else
            {
                // Clear receives true after an abort and false after normal completion.
                documentConverter.Clear(canceled);
            }
        }
    }

    /// <summary>
    /// Progress payload for INotifyProgress; Converter fills only Percent, while Publisher also
    /// fills the byte counts when the job reports them.
    /// </summary>
    public class NotifyProgressArgs
    {
        public ulong Current;
        public ulong Total;
        public int Percent;
    }
}
