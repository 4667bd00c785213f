namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerSettings : ISettings
    {
        // playback rate (PV)
        double PlaybackRate { get; set; }


        // pause player on key positions (PV)
        bool PauseOnKeyPosition { get; set; }


        // indicates whether to go to start of next scene and select next scene when play button is hit (SC)
        bool KeepKeyPositionSelectedOnPlay { get; set; }


        // should the match navigator be shown (TV)
        bool ShowMatchNavigator { get; set; }


        // determines if the next time tagger is started, it must run the library cleaner to remove broken dcp references and deleted matches (MK)
        bool MustRunLibraryCleaner { get; set; }
    }
}
