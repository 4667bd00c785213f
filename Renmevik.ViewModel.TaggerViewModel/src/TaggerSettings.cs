/*
 * Holds the tagger's playback and display options as read/write properties backed by private
 * fields, with defaults set by the field initializers: a playback rate of 1.0, pausing on key
 * positions on, and every other flag off.
 */
using Renmevik.Common;

namespace Renmevik.ViewModel.Tagger
{
	public class TaggerSettings : ITaggerSettings
	{
		/// <summary>
		/// Field initializers run before this body, so ReadTaggerSettings starts with the default
		/// values already in place.
		/// </summary>
		public TaggerSettings()
		{
			ReadTaggerSettings();
		}
		
		#region Private Methods
		private void ReadTaggerSettings()
		{
			
		}
		#endregion // Private Methods
		
		/// <summary>
		/// The setter stores any double as given, including zero or negative values.
		/// </summary>
		public double PlaybackRate
		{
			get{ return m_playbackRate;}
			set{ m_playbackRate = value;}
		}
		
		public bool PauseOnKeyPosition
		{
			get{return m_pauseOnKeyPosition;}
			set{ m_pauseOnKeyPosition = value;}
		}
		
		public bool KeepKeyPositionSelectedOnPlay
		{
			get{return m_keepKeyPositionSelectedOnPlay;}
			set{m_keepKeyPositionSelectedOnPlay = value;}
		}
		
		public bool ShowMatchNavigator
		{
			get{return m_showMatchNavigator;}
			set{m_showMatchNavigator = value;}
		}
		
		public bool MustRunLibraryCleaner
		{
			get{return m_mustRunLibraryCleaner;}
			set{m_mustRunLibraryCleaner = value;}
		}
		
		private double m_playbackRate = 1.0;
		private bool m_keepKeyPositionSelectedOnPlay;
		private const string PLAYBACKRATE_OPTION_KEY = "playbackRate";
		/// <summary>
		/// This is the only flag that defaults to true; the other bool fields start false.
		/// </summary>
		private bool m_pauseOnKeyPosition = true;
		private bool m_showMatchNavigator;
		private const string SHOW_MATCH_NAVIGATOR_OPTION_KEY = "showMatchNavigator";
		private const string PAUSEONKP_OPTION_KEY = "pauseOnKeyPosition";
		private bool m_mustRunLibraryCleaner;
		private const string MUST_RUN_LIBRARY_CLEANER = "mustRunLibraryCleaner";
    }
}
