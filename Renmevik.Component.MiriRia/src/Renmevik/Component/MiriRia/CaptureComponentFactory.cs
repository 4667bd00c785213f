/*
 * Creates capture-side objects. Only the device enumerator is actually produced, and it always
 * lists no devices; every other factory method throws NotImplementedException.
 */
using System;
using Renmevik.Component.Media;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
    /// MiriRia.CaptureComponentFactory
    /// </summary>
	public class CaptureComponentFactory : ICaptureComponentFactory
    {
        #region Public Methods

        #region CreateSceneRecorder

        public virtual ISceneRecorder CreateSceneRecorder(ICaptureDocument captureDocument)
        {
            // Throws on every call, so callers cannot get a scene recorder from this factory.
            throw new NotImplementedException();
        }

        #endregion

        #region CreateAudioAnnotationRecorder

        public virtual IAudioAnnotationRecorder CreateAudioAnnotationRecorder(ICaptureDocument captureDocument)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region CreateCaptureDeviceEnumerator

        /// <summary>
        /// <para>Creates an ICaptureDeviceEnumerator.</para>
        /// </summary>
        /// <param name="kind">
        /// The kind of enumerator to create.
        /// </param>
        /// <returns>
        /// The initialized ICaptureDeviceEnumerator.
        /// </returns>
        public virtual ICaptureDeviceEnumerator CreateCaptureDeviceEnumerator(CaptureDeviceEnumeratorKindEnum kind)
        {
            // The kind argument is ignored, and each call returns a fresh, separate enumerator.
            return new CaptureDeviceEnumerator();
        }

        #endregion

        #region CreateCaptureEncodingProfileEnumerator

        public virtual IEncodingProfileEnumerator CreateCaptureEncodingProfileEnumerator()
        {
            // Throws on every call, like the recorder creators in this class.
            throw new NotImplementedException();
        }

        #endregion

        #region CreateDataSourceRecorder

        public virtual IDataSourceRecorder CreateDataSourceRecorder()
        {
            throw new NotImplementedException();
        } 

        #endregion

        #endregion

    }
}
