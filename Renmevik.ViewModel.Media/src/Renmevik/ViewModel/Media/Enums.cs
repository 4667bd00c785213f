namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// What a player does when it goes to a document, section or sector.
    /// </summary>
    public enum PlayModeEnum
    {
        /// <summary>Opens without positioning.</summary>
        Idle,
        /// <summary>Positions and pauses.</summary>
        PlayOnly,
        /// <summary>Positions at the start and pauses; playing goes through the whole document.</summary>
        PlayAll,
        /// <summary>Positions at the start of the section and pauses.</summary>
        PLAY_ONE_SECTION,
        /// <summary>Positions without any effect (live jump) and pauses.</summary>
        PLAY_START_NO_EFFECT,
        /// <summary>Plays the sector once, then pauses at its end.</summary>
        PLAY_ONE_SECTOR_PLAY,
        /// <summary>Positions at the sector and pauses.</summary>
        PLAY_ONE_SECTOR_PAUSE,
        /// <summary>Goes to the sector and keeps playing or pausing as before.</summary>
        PLAY_ONE_SECTOR_CONTINUE,
        /// <summary>Plays the sector, then the next ones while multi-play lasts.</summary>
        PLAY_MULTIPLE,
        /// <summary>Jumps to the sector and plays it once.</summary>
        JumpAndPlayOnce,
        /// <summary>Plays the sector once from its start.</summary>
        ResetAndPlayOnce
    }

    /// <summary>
    /// How playback goes through the sectors of a section.
    /// </summary>
    public enum PlaybackModeEnum
    {
        /// <summary>Plays through.</summary>
        PlayOnly,
        /// <summary>Pauses on the positions of still shots (sectors without duration).</summary>
        StopOnModelPosition,
        /// <summary>Pauses at the end of the selected sector.</summary>
        PlayAndPauseOnSpecialSector
    }

    public enum PlayStopState
    {
        Stop,
        Play
    }
}
