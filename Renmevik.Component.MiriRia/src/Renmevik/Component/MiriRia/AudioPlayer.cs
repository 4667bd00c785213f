/*
 * Implements the audio player contract without playing anything: Preload, Play and Stop do
 * nothing, and Position, Duration, AudioUrl and AudioPlayerState always return fixed values.
 * Volume and IsMute are plain stored values that a caller can set and read back. Each of the three
 * events keeps its own handler list, added to and removed from under a lock on the instance. Each
 * event also has a protected raise method that a derived class can call to notify listeners.
 * Disposal follows the standard pattern, and the inner Dispose is left empty for a derived class
 * to override.
 */
using System;
using System.Collections.Generic;
using Renmevik.Component.Media;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Renmevik.Component.MiriRia
{
    /// <summary>
	/// MiriRia.AudioPlayer class
	/// </summary>
    public class AudioPlayer : IAudioPlayer
    {
        #region Construction & Destruction

        #region Constructor

        /// <summary>
        /// Constructor that initializes the AudioPlayer
        /// </summary>
        /// <param name="compositionView"></param>
        public AudioPlayer(ICompositionView compositionView)
        {
        }

        #endregion

        #region Destructors & Disposers

        #region dispose

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose()
        {
            // Runs the inner cleanup with disposing set to true; a derived class overrides
            // Dispose(bool) to release its own resources there.
            this.Dispose(true);
            // Tells the runtime not to run a finalizer for this instance, since cleanup has
            // already been done.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Inner Dispose method.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }


        #endregion

        #endregion

        #endregion Construction & Destruction

        #region IAudioPlayer Members

        #region Events

        #region AudioExceptionEventHandler Event

        #region Event declaration

        /// <summary>
        /// Declaration of the event that a class listening to this object could register onto.
        /// </summary>
        private event AudioExceptionEventHandler pevtMediaFailed;

        /// <summary>
        /// Event that notifies the listener(s) of a media failure.
        /// </summary>
        public virtual event AudioExceptionEventHandler MediaFailed
        {
            // Synchronized on an instance accessor locks on this object, so two threads
            // subscribing at once cannot both combine from the same old list and lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Combine builds a new delegate list; subscribing the same handler twice adds it
                // twice, and it then runs twice per raise.
                pevtMediaFailed = (AudioExceptionEventHandler)System.Delegate.Combine(pevtMediaFailed, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Remove drops the last matching occurrence, leaves the list unchanged if the
                // handler is absent, and yields null once the last handler is gone.
                pevtMediaFailed = (AudioExceptionEventHandler)System.Delegate.Remove(pevtMediaFailed, value);
            }
        }

        #endregion

        #region Event raising method

        /// <summary>
        /// Raises the event to the listener(s).
        /// </summary>
        /// <param name="sender">
        /// The object originating the request.
        /// </param>
        /// <param name="e">
        /// AudioExceptionEventArgs event info.
        /// </param>
        protected virtual void raise_MediaFailed(object sender, AudioExceptionEventArgs e)
        {
            // Copying the field into a local first means a handler removed on another thread after
            // the null check cannot leave a null delegate to invoke.
            AudioExceptionEventHandler handler = this.pevtMediaFailed;
            if (handler != null)
            {
                // Handlers run synchronously on the calling thread in subscription order; an
                // exception from one stops the rest from running.
                handler(sender, e);
            }
        }

        #endregion

        #endregion

        #region AudioEventHandler Event

        #region Event declaration

        /// <summary>
        /// Declaration of the event that a class listening to this object could register onto.
        /// </summary>
        private event AudioEventHandler pevtMediaEnded;

        /// <summary>
        /// Event that notifies the listener(s) of a end of media playback.
        /// </summary>
        public virtual event AudioEventHandler MediaEnded
        {
            // Same lock as the other events: every synchronized accessor on this instance locks
            // the same object, so no two of them ever interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                pevtMediaEnded = (AudioEventHandler)System.Delegate.Combine(pevtMediaEnded, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                pevtMediaEnded = (AudioEventHandler)System.Delegate.Remove(pevtMediaEnded, value);
            }
        }

        #endregion

        #region Event raising method

        /// <summary>
        /// Raises the event to the listener(s).
        /// </summary>
        /// <param name="sender">
        /// The object originating the request.
        /// </param>
        /// <param name="e">
        /// AudioEventArgs event info.
        /// </param>
        protected virtual void raise_MediaEnded(object sender, AudioEventArgs e)
        {
            AudioEventHandler handler = this.pevtMediaEnded;
            if (handler != null)
            {
                // With no subscribers nothing is invoked and no error is raised.
                handler(sender, e);
            }
        }

        #endregion

        #endregion

        #region AudioEventArgs Event

        #region Event declaration

        /// <summary>
        /// Declaration of the event that a class listening to this object could register onto.
        /// </summary>
        private event AudioEventHandler pevtAudioPlayerStateChanged;

        /// <summary>
        /// Event that notifies the listener(s) of a change in the internal state of the AudioPlayer.
        /// </summary>
        public virtual event AudioEventHandler AudioPlayerStateChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                pevtAudioPlayerStateChanged = (AudioEventHandler)System.Delegate.Combine(pevtAudioPlayerStateChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                pevtAudioPlayerStateChanged = (AudioEventHandler)System.Delegate.Remove(pevtAudioPlayerStateChanged, value);
            }
        }

        #endregion

        #region Event raising method

        /// <summary>
        /// Raises the event to the listener(s).
        /// </summary>
        /// <param name="sender">
        /// The object originating the request.
        /// </param>
        /// <param name="e">
        /// AudioEventArgs event info.
        /// </param>
        protected virtual void raise_AudioPlayerStateChanged(object sender, AudioEventArgs e)
        {
            AudioEventHandler handler = this.pevtAudioPlayerStateChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        #endregion

        #endregion

        #region Public Properties Accessors

        #region Volume

        /// <summary>
        /// <para>Accessor that gets/sets the volume.</para>
        /// </summary>
		public virtual double Volume
        {
			get
			{
				return volume_;
			}
			set
			{
				// Stored as given with no range check, so any double, including a negative one, is
				// kept.
				volume_ = value;
			}
		}

    	private double volume_;

		#endregion

        #region IsMute

        /// <summary>
        /// <para>Accessor that checks/mutes the volume setting for the media element.</para>
        /// </summary>
		public virtual bool IsMute
        {
      		// U1 marshals the bool as a single byte when it crosses to native code, instead of the
      		// default four-byte form.
      		[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return isMute_;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Muting only records the flag; the stored Volume is left unchanged, so the two
				// values stay independent.
				isMute_ = value;
			}
		}

    	private bool isMute_;

		#endregion

        #region Position

        public virtual long Position
        {
            get
            {
                // Always zero, whatever has been played or preloaded.
                return 0;
            }
        }

        #endregion

        #region Duration

        public virtual long Duration
        {
            get
            {
                return 0;
            }
        }

        #endregion

        #region AudioUrl

        public virtual System.Uri AudioUrl
        {
            get
            {
                // Always null, even after Play has been given an address.
                return null;
            }
        }

        #endregion

        #region AudioPlayerState

        public virtual AudioPlayerState AudioPlayerState
        {
            get
            {
                // Casts -1 to the enum instead of using a named member, so comparisons against
                // named states fail unless one of them is defined as -1.
                return (AudioPlayerState)(-1);
            }
        }

        #endregion

        #endregion

        #region Public Methodss

        #region Preload

        public virtual void Preload(Uri audioUrl)
        {
        }

        #endregion

        #region Play

        /// <summary>
        /// Plays nothing and raises neither MediaEnded nor AudioPlayerStateChanged, so listeners
        /// waiting for the end of playback are not notified by this class.
        /// </summary>
        public virtual void Play(Uri audioUrl)
        {
            
        }

        #endregion

        #region Stop

        /// <summary>
        /// Has no effect, because there is no playback to stop.
        /// </summary>
        public virtual void Stop()
        {
        }

        #endregion

        #endregion

        #endregion IAudioPlayer Members

    }
}
