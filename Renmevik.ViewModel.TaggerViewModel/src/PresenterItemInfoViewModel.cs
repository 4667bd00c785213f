/*
 * Holds two small types for presenting items. PresentCommandParameter bundles an item, a play mode
 * and an events-only flag as a command argument. PresenterItemInfoViewModel exposes the current
 * item, an availability flag and fixed title sizes to a bound info view. Its IsExpanded is derived
 * from the item and the availability flag, so both setters announce it too.
 */
using Renmevik.Common;
using Renmevik.ViewModel.Presenter;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
	public class PresentCommandParameter
	{
		/// <summary>
		/// Defaults: no item, ResetAndPlayOnce, and EventsOnly false.
		/// </summary>
		public PresentCommandParameter()
		{
			this.PresenterItem = null;
			this.PlayMode = PlayModeEnum.ResetAndPlayOnce;
			this.EventsOnly = false;
		}

		public PresentCommandParameter(IPresenterItem presenterItem, PlayModeEnum playMode, bool eventsOnly)
		{
			this.PresenterItem = presenterItem;
			this.PlayMode = playMode;
			this.EventsOnly = eventsOnly;
		}

		public IPresenterItem PresenterItem { get; set; }

		public PlayModeEnum PlayMode { get; set; }

		public bool EventsOnly { get; set; }
	}

	public class PresenterItemInfoViewModel : Renmevik.Common.BindableObject, IPresenterItemInfoViewModel, System.ComponentModel.INotifyPropertyChanged
	{
		public PresenterItemInfoViewModel()
		{
			// Starts available, so IsExpanded depends only on the item until IsAvailable is
			// cleared.
			m_isAvailable = true;
		}

		#region Model/View properties

		IPresenterItem m_presenterItem;
		public IPresenterItem PresenterItem
		{
			get { return m_presenterItem; }
			set
			{
				if ( value == m_presenterItem ) return;
				m_presenterItem = value;
				base.RaisePropertyChanged("PresenterItem");
				base.RaisePropertyChanged("IsExpanded");
			}
		}

		bool m_isAvailable;
		public bool IsAvailable
		{
			get { return m_isAvailable; }
			set
			{
				if ( value == m_isAvailable ) return;
				m_isAvailable = value;
				base.RaisePropertyChanged("IsAvailable");
				base.RaisePropertyChanged("IsExpanded");
			}
		}

		public bool IsExpanded
		{
			get
			{
				// True only for sector or section items; a null item or any other item type gives
				// false.
				return m_isAvailable && (m_presenterItem is IPresenterItemSector || m_presenterItem is IPresenterItemSection);
			}
		}

		float m_staticTitleWidth;
		public float StaticTitleWidth
		{
			get { return m_staticTitleWidth; }
			set { m_staticTitleWidth = value; }
		}

		float m_staticTitleHeight;
		public float StaticTitleHeight
		{
			get { return m_staticTitleHeight; }
			set { m_staticTitleHeight = value; }
		}

		/// <summary>
		/// Both dynamic sizes return the static title sizes, regardless of IsExpanded.
		/// </summary>
		public float DynamicWidth
		{
			get { return m_staticTitleWidth; }
		}

		public float DynamicHeight
		{
			get { return m_staticTitleHeight; }
		}

		#endregion Model/View properties
	}
}
