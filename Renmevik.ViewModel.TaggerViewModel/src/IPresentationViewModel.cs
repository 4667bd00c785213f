/*
 * Declares a disposable view model that presents one presenter item. It exposes the item's name,
 * description, and index within a total count, along with playback and audio comment state, the
 * formatted video position and section-slide display. Play and pause toggles are offered both as
 * methods and as commands, and LastSectionCueOutReached is a plain EventHandler.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
	public interface IPresentationViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
	{
		#region Commands

		ICommand TogglePlayPauseCommand { get; }
		ICommand TogglePlayPauseAudioCommand { get; }

		#endregion Commands

		IPresenterItem PresenterItem { get; set; }

		string PresenterItemName { get; }
		string PresenterItemDescription { get; }

		int TotalPresenterItemCount { get; }
		int PresenterItemIndex { get; }

		bool IsPlaying { get; }
		bool IsReady { get; }

		bool HasAudioComment { get; }
		bool IsAudioCommentPlaying { get; }

		string FormattedVideoPosition { get; }

		bool ShouldDisplaySectionSlide { get; set; }

		void TogglePlayPauseAudioComment();
		void TogglePlayPause();

		event EventHandler LastSectionCueOutReached;
	}
}
