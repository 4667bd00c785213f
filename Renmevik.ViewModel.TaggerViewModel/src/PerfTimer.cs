using System;


namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Small performance timer to get some time logs.
	/// Logs go out to the logger as info messages.
	/// </summary>
	public class PerfTimer {
		string m_text;
		DateTime now00, now0;
		string m_indent;
		public PerfTimer(int indent, string s) {
			m_indent = "";
			for ( int i = 0; i < indent; i++ ) {
				m_indent += " ";
			}
			m_text = s;
			now00 = DateTime.UtcNow;
			now0 = now00;
		}
		public void Lap(string t) {
			DateTime now = DateTime.UtcNow;
			long ticks = (now - now0).Ticks;
			long totalTicks00 = (now - now00).Ticks;
			double totalTime = (now-now0).TotalSeconds;
			double totalTimeTotal = (now-now00).TotalSeconds;
			Component.Media.Logger.LogInfo(System.String.Format("*****{4}{0:0.0000} {1:0.0000} {2} {3}", totalTimeTotal, totalTime, m_text, t, m_indent));
			now0 = now;
		}
	}
}
