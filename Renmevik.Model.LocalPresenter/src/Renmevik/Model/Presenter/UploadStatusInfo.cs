/*
 * Reports an upload in progress: StatusInfo is fixed to Uploading, and ProgressPercent raises
 * PropertyChanged on every set so bindings refresh. IsFinished stays private.
 */
using Renmevik.Common;

namespace Renmevik.Model.Presenter
{
    public class UploadStatusInfo : BindableObject, IPresenterItemStatusInfo
    {
        public PresenterItemStatusInfoEnum StatusInfo
        {
            get { return PresenterItemStatusInfoEnum.Uploading; }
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
        /// Every assignment stores the value and notifies, with no range check and no test for an
        /// unchanged value.
        /// </summary>
        public double ProgressPercent
        {
            get { return m_uploadPercent; }
            set
            {
                m_uploadPercent = value;
                this.RaisePropertyChanged("ProgressPercent");
            }
        }

        private bool m_isFinished;

        private double m_uploadPercent;
    }
}
