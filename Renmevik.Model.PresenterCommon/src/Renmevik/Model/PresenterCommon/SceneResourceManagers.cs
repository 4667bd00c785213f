using System;
using System.Collections.Generic;
using System.Linq;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Data;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// The image resources of a scene, each held by a device track of the scene; the
    /// library-specific class adds and removes the tracks.
    /// </summary>
    public abstract class SceneImageResourceManager : BindableObject
    {
        protected IPresenterItemScene m_presenterItemScene;
        protected List<ImageResourceWrapper> m_imageResourceWrappers;

        protected SceneImageResourceManager(IPresenterItemScene scene)
        {
            m_presenterItemScene = scene;
            m_imageResourceWrappers = scene.DeviceTrackList == null ? new List<ImageResourceWrapper>()
                : scene.DeviceTrackList.Select(track => track.Extension as ImageResourceWrapper).Where(irw => irw != null).ToList();
        }

        public IEnumerable<IImageResource> ImageResources
        {
            get { return m_imageResourceWrappers.Select(irw => irw.ImageResource).Where(ir => ir != null).ToList(); }
        }

        public void RemoveImageResource(IImageResource imageResource)
        {
            ImageResourceWrapper irw = m_imageResourceWrappers.FirstOrDefault(x => x.ImageResource == imageResource);
            if (irw != null)
            {
                RemoveImageResource(irw);
                m_imageResourceWrappers.Remove(irw);
                RaisePropertyChanged("ImageResources");
            }
        }

        public abstract void AddImageResource(IImageResource imageResource);
        protected abstract void RemoveImageResource(ImageResourceWrapper irw);
    }

    /// <summary>
    /// The data sources of a scene, each held by a device track of the scene; when the document is
    /// written the library-specific class writes their data beside it.
    /// </summary>
    public abstract class SceneDataSourceManager : BindableObject, IDataSourceManager
    {
        protected IPresenterItemScene m_presenterItemScene;
        protected List<DataSourceWrapper> m_dataSourceWrappers;

        protected SceneDataSourceManager(IPresenterItemScene scene)
        {
            m_presenterItemScene = scene;
            m_dataSourceWrappers = new List<DataSourceWrapper>();
            if (scene.DeviceTrackList != null)
            {
                foreach (DataSourceWrapper dsw in scene.DeviceTrackList.Select(track => track.Extension as DataSourceWrapper).Where(x => x != null))
                {
                    m_dataSourceWrappers.Add(dsw);
                    RegisterDataSourceWrapper(dsw);
                }
            }
        }

        public IEnumerable<DataSourceInfo> DataSourceInfos
        {
            get { return m_dataSourceWrappers.Where(dsw => dsw.DataSource != null).Select(dsw => dsw.DataSource.DataSourceInfo).ToList(); }
        }

        /// <summary>
        /// The time offset of the data against the video is kept by each data graph; nothing to move here.
        /// </summary>
        public void ModifyOffset(long deltaOffset)
        {
            MarkDirty();
        }

        public void RemoveDataSource(IDataSource dataSource)
        {
            DataSourceWrapper dsw = m_dataSourceWrappers.FirstOrDefault(x => x.DataSource == dataSource);
            if (dsw != null)
            {
                RemoveDataSource(dsw);
            }
        }

        protected void RegisterDataSourceWrapper(DataSourceWrapper dsw)
        {
            dsw.DataWritten += OnDataSourceWrapperDataWritten;
        }

        protected void UnregisterDataSourceWrapper(DataSourceWrapper dsw)
        {
            dsw.DataWritten -= OnDataSourceWrapperDataWritten;
        }

        /// <summary>
        /// The scene changed: its match must be written.
        /// </summary>
        protected void MarkDirty()
        {
            m_presenterItemScene.ModifiedDate = DateTime.UtcNow;
        }

        public abstract void AddDataSource(IDataSource dataSource);
        protected abstract void OnDataSourceWrapperDataWritten(DataSourceWrapper dsw, string filePath);
        protected abstract void RemoveDataSource(DataSourceWrapper dsw);
    }
}
