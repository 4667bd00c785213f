/*
 * Connects data sources to a scene in the local library. Adding a source creates a device track
 * whose extension is a DataSourceWrapper, gives it media registered in the parent match, and
 * records the wrapper. Removing one drops the track and the wrapper. When a wrapper reports
 * written data, its contents are exported to a CSV file in the scene's media root and attached to
 * the parent match. Every add or remove marks the scene dirty, and changes to the wrapper list
 * raise a DataSourceInfos change.
 */
using System;
using System.IO;
using Renmevik.Library;
using Renmevik.Model.Data;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
	public class SceneDataSourceManager : PresenterCommon.SceneDataSourceManager
	{
		public SceneDataSourceManager(IPresenterItemScene scene)
			: base(scene)
		{
		}

        public override void AddDataSource(IDataSource dataSource)
        {
            // The track is created with the wrapper's kind, and its Extension is then used as the
            // DataSourceWrapper.
            var deviceTrack = TxManager.Instance.LibrarySession.Factory.CreateDeviceTrack(DataSourceWrapper.sKind);
            // Layout runs first so the track has a trimmed media entry with a media object before
            // the wrapper is configured.
            LayoutDeviceTrack(deviceTrack);            
           
            var dsw = deviceTrack.Extension as DataSourceWrapper;
            dsw.MediaRootDir = m_presenterItemScene.MediaRootDir;
            dsw.DataSource = dataSource;

            // The track is added to the scene before the wrapper is registered, so
            // RemoveDataSource can later find it through its Extension.
            m_presenterItemScene.DeviceTrackList.Add(deviceTrack as Library.Base.DeviceTrack);
            m_dataSourceWrappers.Add(dsw);
            
            RegisterDataSourceWrapper(dsw);
            MarkDirty();
            RaisePropertyChanged("DataSourceInfos");
        }

        protected override void OnDataSourceWrapperDataWritten(DataSourceWrapper dsw, string filePath)
        {
            if (dsw != null && m_presenterItemScene != null)
            {
                // A wrapper whose data source is gone produces no file and no attachment.
                if (dsw.DataSource == null)
                    return;
                
                try
                {
                    const string extension = ".csv";
                    // File name is tag + "_scene" + ReferenceId + ".csv"; for example, tag "hr"
                    // with ReferenceId 12 gives "hr_scene12.csv" under MediaRootDir. StreamWriter
                    // overwrites an existing file of that name.
                    var pathToUse = dsw.DataSource.DataSourceInfo.Tag + "_scene" +
                        m_presenterItemScene.ReferenceId + extension;
                    pathToUse = Path.Combine(m_presenterItemScene.MediaRootDir, pathToUse);
                    using (var stream = new StreamWriter(pathToUse))
                    {
                        var writer = new Common.CsvWriter(stream);
                        dsw.DataSource.WriteData(writer);
                        stream.Close();
                    }

                    // The file is attached only after the writer has been closed.
                    this.m_presenterItemScene.ParentMatch.AddAttachedFile(new FileInfo(pathToUse));
                }
                catch (Exception ex)
                {
                    // Any failure while writing or attaching is logged and swallowed, so the
                    // caller sees no exception and nothing is attached.
                    Renmevik.Component.ReporterLib.LogHelper.LogException(TxManager.Instance.ComponentLogger, "SceneDataSourceManager: could not write the data file", ex);
                }
            }
        }

        protected override void RemoveDataSource(DataSourceWrapper dsw)
        {
            var deviceTrackList = m_presenterItemScene.DeviceTrackList;
            // Only the first track whose Extension is this wrapper is removed; leaving the loop
            // right after Remove avoids enumerating the list after it has changed.
            foreach (var deviceTrack in deviceTrackList)
            {
                if (deviceTrack.Extension == dsw)
                {
                    deviceTrackList.Remove(deviceTrack);
                    break;
                }
            }

            // Unregistering and the DataSourceInfos notice happen only for a known wrapper, while
            // MarkDirty runs in every case.
            if (m_dataSourceWrappers.Contains(dsw))
            {
                m_dataSourceWrappers.Remove(dsw);
                UnregisterDataSourceWrapper(dsw);
                RaisePropertyChanged("DataSourceInfos");
            }

            MarkDirty();
        }

        private void LayoutDeviceTrack(IDeviceTrack deviceTrack)
        {
            // An empty media list gets one trimmed media so that index 0 can be read below.
            if (deviceTrack.MediaList.Count == 0)
                deviceTrack.MediaList.Add(TxManager.Instance.LibrarySession.Factory.CreateTrimmedMedia());

            // The new media is added to the parent match's media list as well; the parent is cast
            // to PIMatch for this.
            if (deviceTrack.MediaList[0].Media == null)
            {
                // Create the media object
                var media = TxManager.Instance.LibrarySession.Factory.CreateMedia();
                (m_presenterItemScene.Parent as PIMatch).Match.Medias.Add(media);

                deviceTrack.MediaList[0].Media = media;
            }
        }
	}
}
