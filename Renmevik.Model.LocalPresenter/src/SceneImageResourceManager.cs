/*
 * Stores a scene's image resources as extensions of device tracks in the scene's track list, and
 * keeps a parallel list of their wrappers. Adding builds a device track of the wrapper kind, gives
 * it a media slot, fills the wrapper and registers both. Removing takes away the track that
 * carries the wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Renmevik.Common;
using Renmevik.Model.Drawing;
using Renmevik.Model.LibraryExtension;
using Renmevik.Model.Session;
using Renmevik.Library;
using Renmevik.Model.Presenter;
using Renmevik.Library.Base;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Model.LocalPresenter
{
    public class SceneImageResourceManager : PresenterCommon.SceneImageResourceManager
    {
        public SceneImageResourceManager(IPresenterItemScene scene) : base(scene) { }

        public override void AddImageResource(IImageResource imageResource)
        {
            // Ids must be unique, and the check runs before any track is built, so a rejected
            // resource leaves the scene unchanged.
            if (m_imageResourceWrappers.FindIndex(x => x.ImageResource.Id == imageResource.Id) != -1)
                throw new ArgumentException(String.Format("id {0} already exists in ImageResourceManager", imageResource.Id));

            // Add IImageResource as an extension to an IDeviceTrack
            IDeviceTrack deviceTrack = TxManager.Instance.LibrarySession.Factory.CreateDeviceTrack(ImageResourceWrapper.sKind);
            LayoutDeviceTrack(deviceTrack);

            // The track was created with the wrapper's kind, so its Extension is expected to be an
            // ImageResourceWrapper.
            ImageResourceWrapper irw = deviceTrack.Extension as ImageResourceWrapper;
            irw.MediaRootDir = m_presenterItemScene.MediaRootDir;
            irw.ImageResource = imageResource;

            m_presenterItemScene.DeviceTrackList.Add(deviceTrack as DeviceTrack);           // ADD here, so we don't dirty the scene...
            m_imageResourceWrappers.Add(irw);

            RaisePropertyChanged("ImageResources");
        }

        protected override void RemoveImageResource(ImageResourceWrapper irw)
        {
            // if the wrapper belongs to a device track, only remove that device track
            var myDeviceTrackList = m_presenterItemScene.DeviceTrackList;
            foreach (var iDeviceTrack in myDeviceTrackList)
            {
                // When a track carries this wrapper, it is removed and the method returns at once,
                // leaving the foreach before the changed list is enumerated again; the steps below
                // run only when no track holds the wrapper.
                if (iDeviceTrack.Extension == irw)
                {
                    myDeviceTrackList.Remove(iDeviceTrack);
                    return;
                }
            }

            // now remove the image from the wrappers
            if (m_imageResourceWrappers.Contains(irw))
                m_imageResourceWrappers.Remove(irw);

            irw.ImageResource = null;
        }
        #region Helper Methods

        private void LayoutDeviceTrack(IDeviceTrack deviceTrack)
        {
            // Makes sure the track has at least one trimmed media whose Media is set; a new media
            // is added to the Medias of the scene's parent, which must be a PIMatch.
            if (deviceTrack.MediaList.Count == 0)
                deviceTrack.MediaList.Add(TxManager.Instance.LibrarySession.Factory.CreateTrimmedMedia());
            if (deviceTrack.MediaList[0].Media == null)
            {
                // Create a fake media to store the image resource
                IMedia media = TxManager.Instance.LibrarySession.Factory.CreateMedia();
                (((IPresenterItem)m_presenterItemScene).Parent as PIMatch).Match.Medias.Add(media);
                deviceTrack.MediaList[0].Media = media;
            }
        }

        #endregion
    }
}
