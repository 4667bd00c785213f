/*
 * Reports a download in progress: StatusInfo is always Downloading, and ProgressPercent raises
 * PropertyChanged on each set so bound views follow the progress. IsFinished is private and only
 * reachable within the class.
 */
using Renmevik.Common;

namespace Renmevik.Model.Presenter
{
    public class DownloadStatusInfo : BindableObject, IPresenterItemStatusInfo
    {
        public PresenterItemStatusInfoEnum StatusInfo
        {
            get { return PresenterItemStatusInfoEnum.Downloading; }
        }

        private bool IsFinished
        {
            get { return m_isFinished; }
            set
            {
                m_isFinished = value;
                this.RaisePropertyChanged("IsFinished");
            }
        }

        /// <summary>
        /// Any value is stored and announced, even an unchanged or out-of-range one; no clamping to
        /// 0–100 takes place.
        /// </summary>
        public double ProgressPercent
        {
            get { return m_downloadPercent; }
            set
            {
                m_downloadPercent = value;
                this.RaisePropertyChanged("ProgressPercent");
            }
        }

        private bool m_isFinished;

        private double m_downloadPercent;
    }
}
