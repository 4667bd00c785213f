namespace Renmevik.Model.LocalPresenter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Renmevik.Component.ReporterLib;
    using Renmevik.Library;
    using Renmevik.Library.Base;
    using Renmevik.Model.Presenter;
    using Renmevik.Model.Session;
    using Renmevik.Model.PresenterCommon;

    /// <summary>
    /// Recover Corrupt matches and checks for missing thumbnails
    /// </summary>
    public class LibraryCleaner
    {
        /// <summary>
        /// The cache manager
        /// </summary>
        private IGlobalCacheManager m_globalCacheManager;

        #region Callback provided by a higher-level library

        /// <summary>
        /// Callback that provides media information (duration, etc.) but requires higher-level library functionality currently not available to the Presenter International package.
        /// </summary>
        GetMediaPropertiesCallback m_getMediaPropertiesCallback;

        /// <summary>
        /// Callback that provides that generates the thumbnail for a Presenter item but requires higher-level library functionality currently not available to the Presenter International package.
        /// </summary>
        CreatePresenterItemThumbnailCallback m_createPresenterItemThumbnailCallback;
        #endregion

        private IComponentLogger m_componentLogger;


        public LibraryCleaner()
        { 
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="globalCacheManager">The cache manager instance.</param>
        public LibraryCleaner(IGlobalCacheManager                   globalCacheManager,
                              GetMediaPropertiesCallback            getMediaPropertiesCallback,
                              CreatePresenterItemThumbnailCallback  createPresenterItemThumbnailCallback)
        {
            this.m_globalCacheManager = globalCacheManager;
            
            // Link up to the higher-level functionality
            this.m_getMediaPropertiesCallback = getMediaPropertiesCallback;
            this.m_createPresenterItemThumbnailCallback = createPresenterItemThumbnailCallback;
        } 


        /// <summary>
        /// Recover corrupt matches.
        /// 
        /// Corrupt matches could be: matches that can not be loaded, matches that the presenter doesn't know about but that
        /// it can load as new
        /// </summary>
        public void RecoverCorruptMatches()
        {
            try
            {
                List<String> guidsOfAllValidDocuments = new List<string>();
                List<long> matchIdsOfAllInvalidDocuments = new List<long>();
                ValidateDocuments(guidsOfAllValidDocuments, matchIdsOfAllInvalidDocuments);                

                // Get all the media folder guids
                List<string> mediaFolderGuids = GetGuidsOfAllMediaFolders();

                for (int i = 0; i < mediaFolderGuids.Count; i++)
                {
                    string guidOfOneMediaFolder = mediaFolderGuids[i];
                    if (!guidsOfAllValidDocuments.Contains(guidOfOneMediaFolder))
                    {
                        // Create a new match in an attempt to recover an orphaned media folder
                        try
                        {
                            bool recovered = CreateNewMatchFromMediaFolder(guidOfOneMediaFolder);
                            string mediaFolder = System.IO.Path.Combine(TxManager.Instance.MediaBasePath, guidOfOneMediaFolder);
                            if (recovered && System.IO.Directory.Exists(mediaFolder))
                            {
                                System.IO.Directory.Delete(mediaFolder, false);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Delete corrupt matches that we can retrieve from the library: those that we can not retrieve are corrupt too, but well, we can't do much about it
                for (int i = 0; i < matchIdsOfAllInvalidDocuments.Count; i++)
                {
                    long matchId = matchIdsOfAllInvalidDocuments[i];
                    try
                    {
                        TxManager.Instance.RemoveMatch(matchId);
                    }
                    catch (Exception)
                    {
                        // Ignore the  exception: corrupt matches for which we don't get at least an Id are lost to us :-(
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets or sets the logger used to report error in this component.
        /// </summary>
        public IComponentLogger ComponentLogger
        {
            get
            {
                return m_componentLogger;
            }
            set
            {
                m_componentLogger = value;
            }
        }


        /// <summary>
        /// Recover missing thumbnails
        /// </summary>
        public void RecoverMissingMatchThumbnails()
        {
            // This functionality is currently not implemented
        }

        private void HandleMatchLoaded(IPresenterItemMatch piMatch, object userState)
        {
        }


        /// <summary>
        /// Gets the guids of all folders that holds the media files, in the media root directory.
        /// </summary>
        /// <returns>Returns the guids of all folders that holds the media files, in the media root directory.</returns>
        private List<string> GetGuidsOfAllMediaFolders()
        {
            string mediaRootDir = TxManager.Instance.MediaBasePath;

            List<string> mediaFolderGuids = new List<string>();

            if (!Directory.Exists(mediaRootDir))
            {
                return mediaFolderGuids;
            }

            try
            {
                foreach (string directory in System.IO.Directory.EnumerateDirectories(mediaRootDir))
                {
                    if (this.ComponentLogger != null)
                    {
                        ComponentLogger.LogInfo("LibraryCleaner directory found: " + directory);
                    }

                    string folderName = System.IO.Path.GetFileName(directory);

                        mediaFolderGuids.Add(folderName);
                }
            }
            catch (Exception)
            {
            }
            return mediaFolderGuids;
        }

        /// <summary>
        /// Finds the guids of all the valid matches (destination list) and the document Ids of all corrupt matches (destination list)
        /// </summary>
        /// <param name="guidsOfAllValidDocuments">The destination list for the guids of the relevant valid matches</param>
        /// <param name="matchIdsOfAllInvalidDocuments">The destination list for the document ids of all the corrupt matches</param>
        private void ValidateDocuments(List<String> guidsOfAllValidDocuments, List<long> matchIdsOfAllInvalidDocuments)
        {
            TxManager.Instance.StartSession();
            IEnumerable<MatchBasic> matchBasics = TxManager.Instance.GetAllDocumentsForAllAccounts();
            if (matchBasics != null)
            {
                foreach (MatchBasic matchBasic in matchBasics)
                {                    
                    Renmevik.Library.IDocument doc;
                    try
                    {
                        doc = TxManager.Instance.GetMatch(matchBasic.Id);
                        guidsOfAllValidDocuments.Add(doc.Guid.ToString());
                    }
                    catch (Exception)
                    {
                        if (this.ComponentLogger != null)
                        {
                            ComponentLogger.LogInfo(string.Format("LibraryCleaner corrupt match found: {0} {1}", matchBasic.Id, matchBasic.Name));
                        }
                        matchIdsOfAllInvalidDocuments.Add(matchBasic.Id);
                        continue;
                    }

                    // While we have an opened document, do a quick validation for the MediaAreLocal field
                    try
                    {
                        IMedia media = null;

                        // Find one of the media : start at the first scene
                        if (doc.Scenes != null && doc.Scenes.Count > 0)
                        {
                            IScene scene = doc.Scenes[0];
                            if (scene != null)
                            {
                                if (scene.DeviceTracks != null && scene.DeviceTracks.Count > 0)
                                {
                                    IDeviceTrack deviceTrack = scene.DeviceTracks[0];
                                    if (deviceTrack != null)
                                    {
                                        if (deviceTrack.MediaList != null && deviceTrack.MediaList.Count > 0)
                                        {
                                            media = deviceTrack.MediaList[0].Media;
                                        }
                                    }
                                }
                            }
                        }

                        // If we found a media 
                        if (media != null)
                        {
                            // ... and the document is not marked has using local media and has no remote media root directory
                            if (!doc.MediaAreLocal
                                && doc != null
                                && string.IsNullOrEmpty(doc.MediaRootDirRemote))
                            {
                                // Fixup the MediaAreLocal field
                                doc.MediaAreLocal = true;
                                TxManager.Instance.LibrarySession.Commit(doc, null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        if (this.ComponentLogger != null)
                        {
                            this.ComponentLogger.LogError(string.Format("LibraryCleaner: error while upgrading 'MediaAreLocal' field {0} {1}", matchBasic.Id, matchBasic.Name));
                        }
                    }
                }
            }
            else
            {
                if (this.ComponentLogger != null)
                {
                    this.ComponentLogger.LogError("LibraryCleaner: the list returned by GetAllDocumentsForAllAccounts is null");
                }
            }
        }


        /// <summary>
        /// Finds the mp4 or mov file in the media folder, add scene to hold the media, computes the device track, and commits to the library
        /// </summary>
        /// <param name="mediafolderGuid"></param>
        /// <returns></returns>
        private bool CreateNewMatchFromMediaFolder(string mediafolderGuid)
        {
            bool foundAValidFile = false;

            string mediaFolder = System.IO.Path.Combine(TxManager.Instance.MediaBasePath, mediafolderGuid);
            List<string> mp4Files = new List<string>();
            foreach (string file in System.IO.Directory.EnumerateFiles(mediaFolder))
            {
                string extension = Path.GetExtension(file);
                if (!string.IsNullOrEmpty(extension))
                {
                    extension = extension.ToLower();
                }
                if (extension == ".mp4" || extension == ".mov")
                {
                    mp4Files.Add(file);
                }
            }

            foreach (String file in mp4Files)
            {
                IPresenterItemMatch newMatch = m_globalCacheManager.PresenterItemFactory.CreateTempMatch(true);

                string mediaRootDir = newMatch.MediaRootDir;
                if (!string.IsNullOrEmpty(mediaRootDir))
                {
                    // Get the file name 
                    string fileName = Path.GetFileName(file);
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // Combine with the match media folder to compute the retargeted path
                        string retargetedPath = Path.Combine(mediaRootDir, fileName);

                        // Move the media to its new location
                        try
                        {
                            if (!Directory.Exists(mediaRootDir))
                            {
                                Directory.CreateDirectory(mediaRootDir);
                            }
                            File.Move(file, retargetedPath);
                        }
                        catch (Exception)
                        {
                            if (this.ComponentLogger != null)
                            {
                                this.ComponentLogger.LogInfo(string.Format("Error moving file {0} to {1}", file, retargetedPath));
                            }
                            continue;
                        }

                        // fill the media properties
                        MediaProperties mediaProps = m_getMediaPropertiesCallback(retargetedPath);
                        if (mediaProps != null)
                        {
                            // create the media info
                            IMediaInfo mediaInfo = newMatch.PresenterContext.MediaManager.CreateMediaInfo(new Uri(retargetedPath));
                            mediaInfo.Init(null);

                            // check the existance
                            if (mediaInfo.FileExists == true)
                            {
                                try
                                {
                                    DateTime lastMod = File.GetLastWriteTime(retargetedPath);
                                    newMatch.Name = Renmevik.Common.DataFormatter.FormatNameBasedOnDateTime(lastMod) + " *";
                                }
                                catch (Exception)
                                {
                                    newMatch.Name = "Recovered " + mediafolderGuid;
                                }
                                newMatch.MediaAreLocal = true;
                                IPresenterItemScene newScene = m_globalCacheManager.PresenterItemFactory.CreateTempScene(true);
                                newMatch.AddScene(newScene);
                                newScene.AddDeviceTrack(mediaInfo, mediaProps);

                                m_createPresenterItemThumbnailCallback(newScene);

                                // Commit to the library
                                newMatch.UpdateDB(PresenterItemPropertyEnum.TempMatch);                               
                                m_globalCacheManager.PresenterDataGlobalCache.AddPresenterItem(newMatch, true);
                                foundAValidFile = true;

                                break;
                            }
                        }
                    }
                }
            }
            return foundAValidFile;
        }
    }
}
