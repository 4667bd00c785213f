/*
 * Declares an editor view model for one presenter item, with flags telling whether it is a
 * document, a segment or a scene. Name and description can be edited, and the formatted metadata
 * is read-only. Edits are saved or discarded through SaveEditedContent and DiscardEditedContent,
 * guarded by their Can flags. Name suggestions come as Names and StableNames, each with a maximum
 * count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
	public interface IPresenterItemEditorViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
	{
		IPresenterItem PresenterItem { get; set; }

		bool IsDocument { get; }
		bool IsSegment { get; }
		bool IsScene { get; }

		string Name { get; set; }
		string Description { get; set; }

		string FormattedDuration { get; }
		string FormattedCreatedDate { get; }
		string FormattedMediaSize { get; }
		string FormattedMediaResolution { get; }
		string FormattedMediaSizeAndResolution { get; }
		string FormattedCueIn { get; }
		bool IsPublished { get; }
		string PublishedUrl { get; }

		bool IsDirty { get; }
		bool HasDefaultName { get; }
		bool IsPresenterItemDeleted { get; }

		bool CanSaveEditedContent { get; }
		bool CanDiscardEditedContent { get; }

		IEnumerable<string> Names { get; }
		int MaxNamesCount { get; }

		IEnumerable<string> StableNames { get; }
		int MaxStableNamesCount { get; }

		void SaveEditedContent();
		void DiscardEditedContent();


		IPresenterItemMatch GetDocumentToPublish();
	}
}
