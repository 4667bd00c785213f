using System;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalSession
{
    /// <summary>
    /// Implements a playlist manager interface class 
    ///  that provides access to playlists and playlist context for other
    ///  libraries.
    /// </summary>
    /// <summary>
    /// Encapusoltes the fields and access to the playlist context and
    /// active playlists as well as a list of playlists for the current
    /// library model.
    /// </summary>
    public class PlaylistManager : IPlaylistManager
    {
        #region IPlaylistManager Members

        /// <summary>
        /// Indicates if the library contains any playlists or not.
        /// </summary>
        public bool HasPlaylists
        {
            get { return false; }
        }

        /// <summary>
        /// Returns a list of playlists of the library.
        /// </summary>
        public PlaylistList PlaylistList
        {
            get { return null; }
        }

        /// <summary>
        /// Load and verify the contexts of the playlists of a library.
        /// </summary>
        /// <remarks>
        /// This will raise <see cref="PlaylistContextLoaded"/> event
        /// if the loading process succeeds.
        /// </remarks>
        public void LoadPlaylistContext()
        {
            throw new NotSupportedException("LoadPlaylistContext not supported for Local session");
        }

        /// <summary>
        /// This delegate is used whenever the application manages to open a
        /// new library (eg from right-click on a server stats collection or
        /// from opening a .PLF playlist file).
        /// </summary>
        public event PlaylistContextLoadedHandler PlaylistContextLoaded;

        #endregion
    }
}
