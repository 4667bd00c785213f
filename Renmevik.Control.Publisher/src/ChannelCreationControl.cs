/*
 * Hosts the personal channel view model: Init passes the model and command bindings to the base
 * control and then calls SetDataContext. Whenever the data context becomes a ViewModelBase, that
 * model's local commands are added to this control's CommandBindings. ShowCreateButton is a bool
 * dependency property that defaults to false and shows or hides the create button.
 */
using System.Windows;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Control.Common;
using Renmevik.ViewModel;
using Renmevik.ViewModel.Publisher;
using Renmevik.ViewModel.Session;

namespace Renmevik.Control.Publisher
{
	public partial class ChannelCreationControl : DFUserControl
	{
		public ChannelCreationControl()
		{
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var viewModelBase = DataContext as ViewModelBase;
			// A DataContext that is null or is not a ViewModelBase adds nothing.
			if (viewModelBase != null)
				viewModelBase.AddLocalCommandsTo(CommandBindings);
		}

		public void Init(IPersonalChannelViewModel personalChannelViewModel,
						  CommandBindingCollection commandBindings)
		{
			base.Init(personalChannelViewModel, commandBindings);
			SetDataContext();
		}

		public static readonly DependencyProperty ShowCreateButtonProperty = DependencyProperty.Register("ShowCreateButton", typeof(bool), typeof(ChannelCreationControl));
		public bool ShowCreateButton
		{
			get { return (bool)GetValue(ShowCreateButtonProperty); }
			set { SetValue(ShowCreateButtonProperty, value); }
		}
	}
}
