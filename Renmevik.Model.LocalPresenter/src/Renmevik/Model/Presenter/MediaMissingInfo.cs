/*
 * Describes media that could not be found. MediaMissingInfo records one missing URL with its
 * reason and an extra note. MediaMissingStatusInfo exposes an observable list of them under the
 * MediaMissing status, with progress fixed at 0.
 */
using System.Collections.ObjectModel;
using Renmevik.Common;

namespace Renmevik.Model.Presenter
{
	public class MediaMissingInfo
	{
		public string MediaURL { get; set; }

		public MediaMissingReason Reason { get; set; }

		public string ReasonAddendum { get; set; }
	}

	public class MediaMissingStatusInfo : BindableObject, IPresenterItemStatusInfo
	{
		public ObservableCollection<MediaMissingInfo> MediaMissingInfoList
		{
			get { return m_mediaMissingInfoList; }
		}

		public PresenterItemStatusInfoEnum StatusInfo
		{
			get { return PresenterItemStatusInfoEnum.MediaMissing; }
		}

		public double ProgressPercent
		{
			get { return 0; }
		}

		/// <summary>
		/// Created once and exposed without a setter, so callers edit this same collection and
		/// observers receive its change notifications.
		/// </summary>
		private ObservableCollection<MediaMissingInfo> m_mediaMissingInfoList = new ObservableCollection<MediaMissingInfo>();
	}
}
