/*
 * Status info with no state of its own that always reports Recording and a progress of 0.
 */
using Renmevik.Common;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using System.Windows;
using Renmevik.Library.Base;

namespace Renmevik.Model.LocalPresenter
{
  public class RecordStatusInfo : BindableObject, IPresenterItemStatusInfo
  {
    #region IPresenterItemStatusInfo implementation
        public PresenterItemStatusInfoEnum StatusInfo
        {
            get { return PresenterItemStatusInfoEnum.Recording; }
        }

    /// <summary>
    /// Fixed at 0, so bound views never see this progress advance.
    /// </summary>
    public double ProgressPercent
    {
      get{ return 0; }
    }
    #endregion IPresenterItemStatusInfo implementation
  }
}
