/*
 * Declares a disposable view model that wraps one editing tool. Settable flags choose which
 * toolbar buttons appear, and the CanFinish, CanCancel and CanUndo guards pair with the Finish,
 * Cancel and Undo actions.
 */
using System;
using System.ComponentModel;

namespace Renmevik.ViewModel.Tagger
{
	#region Delegates

	/// <summary>
	/// Receives the view model that is asking to be finished.
	/// </summary>
	public delegate void EditingToolFinishRequestedHandler(IEditingToolViewModel sender);

	#endregion Delegates

	/// <summary>
	/// Interface for editing tool viewmodels
	/// </summary>
	public interface IEditingToolViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
	{
		#region Events

		event EditingToolFinishRequestedHandler FinishRequested;

		#endregion Events

		#region Properties

		IEditingTool EditingTool { get; }

		bool HasEditingToolbar { get; set; }

		bool HasDoneButton { get; set; }
		bool HasCancelButton { get; set; }
		bool HasUndoButton { get; set; }

		bool CanFinish { get; }
		bool CanCancel { get; }
		bool CanUndo { get; }

		#endregion Properties

		#region Methods

		void Finish();
		void Cancel();
		void Undo();

		#endregion Methods
	}
}
