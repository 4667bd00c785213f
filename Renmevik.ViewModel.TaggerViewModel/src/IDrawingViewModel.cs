/*
 * Declares the drawing view model contract. It covers commands and actions for undo, clear, tool
 * and color selection, the drawing tools with their color, stroke and font palettes, and view-box
 * management. It also holds the drawing document owner and group being edited, and editing through
 * an injected tool factory and document lock. It raises requests for full view, text editing and
 * reference-measure editing, and exposes state flags such as CanUndo, IsDrawing and toolbar
 * expansion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Renmevik.Component.Media;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    #region Delegates

    public delegate void FullViewRequestedHandler(bool activate);
    /// <summary>
    /// Carries the text node together with the DataTime at which its text is to be edited.
    /// </summary>
    public delegate void EditTextRequestedHandler(ITextNode textNode, DataTime time);
    public delegate void EditReferenceMeasureRequestedHandler(IMeasure measure);

    #endregion Delegates

    /// <summary>
    /// Interface to reference the Drawing ViewModel from the Model namespace
    /// </summary>
	public interface IDrawingViewModel : IViewModelBase, IUIEventListener, IDisposable, INotifyPropertyChanged
	{
        #region Drawing UI Events

        event FullViewRequestedHandler FullViewRequested;
        event EditTextRequestedHandler EditTextRequested;
        event EditReferenceMeasureRequestedHandler EditReferenceMeasureRequested;

        #endregion Drawing UI Events

        #region Drawing UI Command Properties

        ICommand ClearCommand { get; }
        ICommand UndoCommand { get; }
        ICommand SelectDrawingToolCommand { get; }
		ICommand SelectColorCommand { get; }
		ICommand SelectPreviousDrawingToolCommand { get; }
		ICommand DeleteSelectedShapesCommand { get; }

		#endregion Drawing UI Command Properties

		#region ViewBox Management

		/// <summary>
		/// Two view box managers are held, the drawing's own and its parent's, which
		/// CumulativePixelScale combines.
		/// </summary>
		IViewBoxManager ViewBoxManager { get; set; }
        IViewBoxManager ParentViewBoxManager { get; set; }
        double CumulativePixelScale { get; } // scale that includes parent view box (necessary for FullView)

        #endregion ViewBox Management

        #region Drawing Document

        IDrawingDocumentOwner DrawingDocumentOwner { get; set; }
        IGroup DrawingGroup { get; set; }

        #endregion Drawing Document

        #region Editing

        /// <summary>
        /// The factory can only be set. The editing tool view model in use is read separately
        /// through EditingToolViewModel.
        /// </summary>
        IEditingToolFactory EditingToolFactory { set; }
        IEditingToolViewModel EditingToolViewModel { get; }
        IDocumentLocking DocumentLocking { get; set; }

        #endregion

        #region Drawing Tools & Settings

        IDrawingTool CurrentDrawingTool { get; set; }
        IDrawingSettings DrawingSettings { get; set; }

        /// <summary>
        /// The full tool list, followed by named properties for individual tools;
        /// SelectionDrawingTool sits alongside the palette tools.
        /// </summary>
        List<IDrawingTool> DrawingTools { get; }
        IDrawingTool SelectionDrawingTool { get; }
        IDrawingTool ScribbleDrawingTool { get; }
        IDrawingTool LineDrawingTool { get; }
        IDrawingTool ArrowDrawingTool { get; }
        IDrawingTool SmartArrowDrawingTool { get; }
        IDrawingTool EllipseDrawingTool { get; }
        IDrawingTool RectangleDrawingTool { get; }
        IDrawingTool AngleDrawingTool { get; }
        IDrawingTool TextDrawingTool { get; }
        IDrawingTool TimeCodeDrawingTool { get; }
        IDrawingTool MeasureDrawingTool { get; }

        List<IDrawingColor> ColorPalette { get; }
        List<double> StrokeThicknessPalette { get; }
        List<double> FontSizePalette { get; }

		/// <summary>
		/// The current color, stroke thickness and font size have no setters. They change only
		/// through SelectColor, SelectStrokeThickness and SelectFontSize below.
		/// </summary>
		Color CurrentColor { get; }
		double CurrentStrokeThickness { get; }
		double CurrentFontSize { get; }

		#endregion Drawing Tools & Settings

		#region Drawing Control State

		bool IsActive { get; set; }

		bool CanUndo { get; }
		bool CanRedo { get; }
		bool CanSelectColor { get; }
		bool CanSelectDrawingTool { get; }
		bool CanSelectPreviousDrawingTool { get; }
		bool CanClear { get; }

		bool HasDrawings { get; }
		bool IsWorking { get; }
		bool IsDrawing { get; }

		/// <summary>
		/// The combined toolbar flag is read-only, while the two numbered flags next to it can be
		/// set.
		/// </summary>
		bool IsToolbarExpanded { get; }

		bool IsToolbarExpanded1 { get; set; }
		bool IsToolbarExpanded2 { get; set; }

		bool LastActionWasRolledBack { get; set; }

		bool CanModifyStrokeThickness { get; }
		bool CanModifyFontSize { get; }

		#endregion Drawing Control State

		#region Drawing UI Actions

		void Clear();
        void Undo();

		void SelectColor(IDrawingColor color);
        void SelectStrokeThickness(double strokeThickness);
        void SelectFontSize(double fontSize);

        void ClearSelection();
        void SelectAll();

		void FinishCurrentWork();

		void UpdateMeasures(IMeasure measure);

        void AddKeyword(string keywordString);
        /// <summary>
        /// Adding an audio annotation and starting its recording happen in one call;
        /// StopAudioAnnotationRecording ends the recording.
        /// </summary>
        void AddAudioAnnotationAndStartRecording();
        void StopAudioAnnotationRecording();

        #endregion Drawing UI Actions
    }
}
