using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Threading;
using Grenadine;
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Publishing;
using Renmevik.Library.Synchronization;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.LocalSession;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.ViewModel;

namespace Renmevik.Start
{
    /// <summary>
    /// The program's start: Renmevik.exe FILE..., each file a match (.dfp) or a video. It opens the
    /// local library, joins the media, publishing and synchronisation services, signs in to the cloud
    /// library with the automatic login id, converts (Grenadine.Converter) and publishes
    /// (Grenadine.Publisher) each file with the settings of its App.config, and waits for the
    /// synchronisation. Ctrl+C aborts. The exit code is 0 when all went well, else 1.
    /// </summary>
    public static class Program
    {
        private const string S3EndpointSetting = "AWS_ENDPOINT_URL_S3";

        public static int Main(string[] args)
        {
            ConsoleUIHandler console = new ConsoleUIHandler();
            ViewModelBase.SystemUIHandlerStatic = console;
            ManualResetEvent abort = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; abort.Set(); };
            bool failed = false;
            try
            {
                NameValueCollection settings = ConfigurationManager.AppSettings;
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(S3EndpointSetting)))
                {
                    Environment.SetEnvironmentVariable(S3EndpointSetting, settings[S3EndpointSetting]);
                }
                long channelId = long.Parse(settings["Renmevik.Uploader.ChannelId"]);
                string outputFolder = Path.GetFullPath(settings["Renmevik.Uploader.OutputFolder"]);

                // The local library
                string libraryFolder = Path.GetFullPath(settings["Renmevik.Uploader.LibraryFolder"]);
                LibraryCoreHeimdallSession librarySession = new LibraryCoreHeimdallSession
                {
                    DocumentBasePath = Path.Combine(libraryFolder, "Documents"),
                    MediaBasePath = Path.Combine(libraryFolder, "Media"),
                    CachedMediaBasePath = Path.Combine(libraryFolder, "Media"),
                    DataCaptureTemplateBasePath = Path.Combine(libraryFolder, "Templates")
                };
                PresenterData library = new PresenterData("en", new[] { "en" }, librarySession);
                library.Init();
                TxManager.Instance.StartSession();
                try
                {
                    // The media component, the cloud library's session and the schedulers
                    DFSoftwareVideoComponentFactory media = new DFSoftwareVideoComponentFactory(console);
                    MediaConversionManager.Instance.VideoComponentFactory = media;
                    MediaGenerationManager.Instance.VideoComponentFactory = media;
                    WebSessionManager sessionManager = new WebSessionManager();
                    WebSessionContext remote = new WebSessionContext(sessionManager);
                    ConsoleApplicationLifeCycle lifeCycle = new ConsoleApplicationLifeCycle();
                    DocumentPublisherScheduler.Instance.Initialize(library, remote, lifeCycle);
                    // The subscription's status, fetched after sign-in, lets the synchronisation run by itself (two passes).
                    myRenmevikSubscription subscription = new myRenmevikSubscription(sessionManager) { Settings = new myRenmevikSubscriptionSettings(Path.Combine(libraryFolder, "Subscription.xml")), Logger = console };
                    ManualResetEvent statusKnown = new ManualResetEvent(false), synchronized = new ManualResetEvent(false);
                    subscription.PropertyChanged += (sender, e) => { if (e.PropertyName == "ChannelStatus") statusKnown.Set(); };
                    SynchronizationScheduler synchronization = SynchronizationScheduler.Instance;
                    synchronization.Initialize(library, remote, subscription, lifeCycle, null, console);
                    int passes = 0;
                    string synchronizationError = null;
                    synchronization.SynchronizationManager.ReconciliationCompleted += (withErrors, time) =>
                    {
                        synchronizationError = withErrors ? "it ended with errors or was cancelled" : null;
                        if (withErrors || ++passes == 2)
                        {
                            synchronized.Set();
                        }
                    };
                    synchronization.SynchronizationManager.ReconciliationFailed += exception => { synchronizationError = exception.Message; synchronized.Set(); };

                    AutomaticLoginInfo loginInfo = new AutomaticLoginInfo { AutomaticLoginId = settings["Renmevik.Uploader.AutomaticLoginId"], ClientAppInfo = new ClientAppInfo() };
                    SignIn(sessionManager, loginInfo);
                    if (!subscription.HasSubscription)
                    {
                        statusKnown.Set();
                    }
                    ConversionSettingsRetriever settingsRetriever = new ConversionSettingsRetriever(channelId, sessionManager);
                    Run(settingsRetriever);

                    foreach (string file in args)
                    {
                        if (abort.WaitOne(0))
                        {
                            failed = true;
                            Console.Error.WriteLine("{0}: aborted", file);
                            break;
                        }
                        try
                        {
                            string name = Path.GetFileNameWithoutExtension(file);
                            string outputPath = Path.Combine(outputFolder, name);
                            IPresenterItemMatch match = OpenMatch(library, media, Path.GetFullPath(file));

                            new Converter
                            {
                                UploaderSettings = settingsRetriever.UploaderSettings,
                                PresenterContext = library,
                                MediaManager = library.MediaManager,
                                Document = match,
                                OutputPath = outputPath,
                                ProcessingDocPath = Path.Combine(outputPath, name + ".dfp"),
                                NotifyProgress = console
                            }.Execute(abort, console);
                            // The converter used a media component of its own.
                            MediaConversionManager.Instance.VideoComponentFactory = media;

                            new Publisher
                            {
                                UploaderSettings = settingsRetriever.UploaderSettings,
                                RemotePresenterContext = remote,
                                PresenterContext = library,
                                MediaManager = library.MediaManager,
                                Document = match,
                                ChannelId = channelId,
                                TargetCollectionName = settings["Renmevik.Uploader.TargetCollectionName"],
                                CreateTargetCollection = bool.Parse(settings["Renmevik.Uploader.CreateTargetCollection"]),
                                AutomaticLoginId = loginInfo.AutomaticLoginId,
                                ClientAppInfo = loginInfo.ClientAppInfo,
                                PublishingDocPath = Path.Combine(outputPath, name + ".published.dfp"),
                                NotifyProgress = console
                            }.Execute(abort, console);
                            Console.WriteLine("Published {0}: {1}", file, match.WebUrl);
                        }
                        catch (Exception exception)
                        {
                            failed = true;
                            Console.Error.WriteLine("{0}: {1}", file, BackgroundWorkerException.IsUserCancelException(exception) ? "aborted" : exception.Message);
                        }
                    }

                    // The synchronisation: it ran and ends, or it did not run and says what it misses.
                    WaitHandle.WaitAny(new WaitHandle[] { abort, statusKnown });
                    if (!synchronization.IsSynchronizing && passes == 0 && !synchronized.WaitOne(0))
                    {
                        Console.WriteLine("Not synchronised, missing: {0}", synchronization.MissingPrecondition);
                    }
                    else if (WaitHandle.WaitAny(new WaitHandle[] { synchronized, abort }) == 1)
                    {
                        // Aborted: the synchronisation is cancelled and given time to end.
                        synchronization.SynchronizationManager.CancelReconciliation();
                        synchronization.SynchronizationJobScheduler.Cancel();
                        synchronized.WaitOne(30000);
                        failed = true;
                        Console.Error.WriteLine("Synchronisation aborted");
                    }
                    else if (synchronizationError != null)
                    {
                        failed = true;
                        Console.Error.WriteLine("Synchronisation failed: {0}", synchronizationError);
                    }
                    else
                    {
                        Console.WriteLine("Synchronised");
                    }
                }
                finally
                {
                    TxManager.Instance.StopSession();
                }
            }
            catch (Exception exception)
            {
                failed = true;
                Console.Error.WriteLine(exception.Message);
            }
            return failed ? 1 : 0;
        }

        /// <summary>
        /// Signs in and waits for the answer; throws when the cloud library refuses.
        /// </summary>
        private static void SignIn(ISessionManager sessionManager, AutomaticLoginInfo loginInfo)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                LoginSuccessHandler loggedIn = (sender, response) => done.Set();
                LoginoutErrorHandler loginFailed = (sender, response, exception) => { error = exception; done.Set(); };
                sessionManager.LoggedIn += loggedIn;
                sessionManager.LoginFailed += loginFailed;
                sessionManager.Login(loginInfo);
                done.WaitOne();
                sessionManager.LoggedIn -= loggedIn;
                sessionManager.LoginFailed -= loginFailed;
            }
            if (error != null)
            {
                throw new UnauthorizedAccessException("Sign-in failed: " + error.Message, error);
            }
        }

        /// <summary>
        /// Runs a job to its end; throws its error when it fails.
        /// </summary>
        private static void Run(IBackgroundWorker job)
        {
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                WorkCompletedHandler completed = worker => done.Set();
                WorkFailedHandler failed = worker => done.Set();
                job.BackgroundWorkCompleted += completed;
                job.BackgroundWorkFailed += failed;
                job.Resume();
                done.WaitOne();
                job.BackgroundWorkCompleted -= completed;
                job.BackgroundWorkFailed -= failed;
            }
            if (job.Error != null)
            {
                throw job.Error;
            }
        }

        /// <summary>
        /// A match of the library: loaded from a .dfp file, or created from a video, which joins
        /// the match's media folder as its single scene.
        /// </summary>
        private static IPresenterItemMatch OpenMatch(PresenterData library, IVideoComponentFactory media, string file)
        {
            IPresenterItemFactory factory = library.GlobalCacheManager.PresenterItemFactory;
            if (string.Equals(Path.GetExtension(file), ".dfp", StringComparison.OrdinalIgnoreCase))
            {
                return factory.LoadMatch(file, false);
            }
            IPresenterItemMatch match = factory.CreateSingleSceneDocument(-1);
            match.Name = Path.GetFileNameWithoutExtension(file);
            string video = Path.Combine(match.MediaRootDir, Path.GetFileName(file));
            File.Copy(file, video, true);
            using (IMediaPropertiesRetriever retriever = media.CreateMediaPropertiesRetriever())
            {
                match.SceneList[0].AddDeviceTrack(new Uri(video), retriever.GetMediaProperties(video));
            }
            match.MediaAreLocal = true;
            match.UpdateDB(PresenterItemPropertyEnum.All);
            return match;
        }
    }
}
