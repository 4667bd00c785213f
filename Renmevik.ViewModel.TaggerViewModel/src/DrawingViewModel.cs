/*
 * Turns pointer, key and toolbar input into edits of a shared drawing group. The constructor
 * builds one instance of each drawing tool, and SetDrawingTool keeps one of them current. The
 * Raise methods convert view positions to model coordinates and pass them to whatever subscribed
 * to the MouseDown, MouseMove and MouseUp events. Most methods share the current group, the
 * selection flags of its children, a one-level pair of undo and redo snapshots, and an optional
 * group of anchor rectangles kept as the last child. A mouse-down takes the document lock that
 * mouse-up or cancel releases, and showing and hiding the keyboard brackets text editing.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;

using Renmevik.Component.Media;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger {
	/// <summary>
	/// DrawingViewModel serves as a flexible bridge from the GUI controller to the Model.
	/// Render a DrawingViewModel at the top level of the View Hierarchy (or use your own
	/// equivalent object that calls the following methods):
	/// 
	/// Call RaiseMouseDown(), RaiseMouseMove() or RaiseMouseUp() for any mouse event on the view.
	/// </summary>
	public class DrawingViewModel : DisposableViewModelBase, IDrawingViewModel, IDrawingEventSource {

		#region Construction methods and Dispose + Destruct
		/// <summary>
		/// Order matters here. Settings are assigned first, because every tool size and color comes
		/// from them. The palette is filled before any tool is built, because each tool's stroke is
		/// looked up by id through GetColorFromColorPalette. After the tools exist, dependent sizes
		/// are derived, the starting tool is chosen and the routed command bindings are attached.
		/// </summary>
		public DrawingViewModel(IViewBoxManager viewBoxManager, IDrawingSettings drawingSettings, IVideoPlayerViewModel videoPlayerViewModel, ICaptureComponentFactory captureComponentFactory) {
			ViewBoxManager = viewBoxManager;

			m_videoPlayerViewModel = videoPlayerViewModel;
			m_captureComponentFactory = captureComponentFactory;

			m_tempNodeList = new NodeList();

            m_isToolbarExpanded1 = true;
            m_isToolbarExpanded2 = true;
			m_isActive = true;
			m_lastActionWasRolledBack = true;

			// A null settings argument is replaced by a fresh DrawingSettings, so
			// m_drawingSettings is non-null once construction ends and later code dereferences it
			// without checks.
			if (drawingSettings == null) {
                // create a default
                DrawingSettings = new DrawingSettings();
			}
			else {
				DrawingSettings = drawingSettings;
			}

			// The insertion order fixes entry 0 as the fallback color for GetColorFromColorPalette
			// and for the selection tool in SetDrawingTool.
			m_colorPalette.Add(new DrawingColor(new Color(0.95, 0.1, 0.1, 1.0), DrawingColorIdsEnum.Ruby));
			m_colorPalette.Add(new DrawingColor(new Color(1.0, 88 / 255.0, 0, 1.0), DrawingColorIdsEnum.Red));
			m_colorPalette.Add(new DrawingColor(new Color(1.0, 1.0, 0, 1.0), DrawingColorIdsEnum.Yellow));
			m_colorPalette.Add(new DrawingColor(new Color(131 / 255f, 227 / 255f, 0, 1.0), DrawingColorIdsEnum.Green));
			m_colorPalette.Add(new DrawingColor(new Color(0, 164 / 255f, 1.0, 1.0), DrawingColorIdsEnum.Blue));
			m_colorPalette.Add(new DrawingColor(new Color(199 / 255f, 0, 247 / 255f, 1.0), DrawingColorIdsEnum.Purple));
			m_colorPalette.Add(new DrawingColor(new Color(9 / 255f, 0, 92 / 255f, 1.0), DrawingColorIdsEnum.Black));
			m_colorPalette.Add(new DrawingColor(new Color(1.0, 1.0, 1.0, 1.0), DrawingColorIdsEnum.White));

			// The thickness and font size lists are exposed for the view to offer; a chosen value
			// reaches the current tool through SelectStrokeThickness or SelectFontSize.
			m_strokeThicknessPalette.Add(0.2);
			m_strokeThicknessPalette.Add(0.4);
			m_strokeThicknessPalette.Add(0.6);
			m_strokeThicknessPalette.Add(1.2);

			m_fontSizePalette.Add(2.5);
			m_fontSizePalette.Add(3.5);
			m_fontSizePalette.Add(4.5);
			m_fontSizePalette.Add(5.5);

			// The add order below fixes the order of DrawingTools and puts the scribble tool at
			// index 0, the fallback used when no tool matches the stored default or when the
			// current tool is filtered out for a target.
			m_drawingTools = new List<IDrawingTool>();

			ScribbleDrawingTool scribbleDrawingTool = new ScribbleDrawingTool();
			scribbleDrawingTool.LineAttribute = new LineAttribute();
			scribbleDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.ScribbleColor));
			scribbleDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.ScribbleStrokeThickness;
			scribbleDrawingTool.FillAttribute = new FillAttribute();
			scribbleDrawingTool.FillAttribute.FillBrush = null;
			// These pixel limits are only starting values; UpdateScribbleSegmentLength rewrites
			// them in model units whenever a view box manager is set or its view box changes.
			scribbleDrawingTool.MinSegmentLength = MIN_SEGMENT_LENGTH_IN_PIXELS;
			scribbleDrawingTool.MaxSegmentLength = MAX_SEGMENT_LENGTH_IN_PIXELS;

			ScribbleDrawingTool = scribbleDrawingTool;
			m_drawingTools.Add(ScribbleDrawingTool);


			LineDrawingTool lineDrawingTool = new LineDrawingTool();
			lineDrawingTool.LineAttribute = new LineAttribute();
			lineDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.LineColor));
			lineDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.LineStrokeThickness;
			lineDrawingTool.FillAttribute = new FillAttribute();
			lineDrawingTool.FillAttribute.FillBrush = null;

			LineDrawingTool = lineDrawingTool;
			m_drawingTools.Add(LineDrawingTool);


			ArrowDrawingTool arrowDrawingTool = new ArrowDrawingTool();
			arrowDrawingTool.LineAttribute = new LineAttribute();
			arrowDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.ArrowColor));
			arrowDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.ArrowStrokeThickness;
			arrowDrawingTool.FillAttribute = new FillAttribute();
			arrowDrawingTool.FillAttribute.FillBrush = null;
			arrowDrawingTool.ArrowAttribute = new ArrowAttribute();
			arrowDrawingTool.ArrowAttribute.ArrowType = ArrowTypeEnum.Single;
			// Arrow head sizes start at zero; UpdateDependentDrawingToolProperties fills them in
			// from the stroke thickness at the end of the constructor.
			arrowDrawingTool.ArrowAttribute.Size = new Vector2(0.0, 0.0);
			arrowDrawingTool.ArrowAttribute.RelativeHeadPosition = 0;

			ArrowDrawingTool = arrowDrawingTool;
			m_drawingTools.Add(ArrowDrawingTool);


			EllipseDrawingTool ellipseDrawingTool = new EllipseDrawingTool();
			ellipseDrawingTool.LineAttribute = new LineAttribute();
			ellipseDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.EllipseColor));
			ellipseDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.EllipseStrokeThickness;
			ellipseDrawingTool.FillAttribute = new FillAttribute();
			ellipseDrawingTool.FillAttribute.FillBrush = null;

			EllipseDrawingTool = ellipseDrawingTool;
			m_drawingTools.Add(EllipseDrawingTool);


			RectangleDrawingTool rectangleDrawingTool = new RectangleDrawingTool();
			rectangleDrawingTool.LineAttribute = new LineAttribute();
			rectangleDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.RectangleColor));
			rectangleDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.RectangleStrokeThickness;
			rectangleDrawingTool.FillAttribute = new FillAttribute();
			rectangleDrawingTool.FillAttribute.FillBrush = null;

			RectangleDrawingTool = rectangleDrawingTool;
			m_drawingTools.Add(RectangleDrawingTool);


			SmartArrowDrawingTool smartArrowDrawingTool = new SmartArrowDrawingTool();
			smartArrowDrawingTool.LineAttribute = new LineAttribute();
			smartArrowDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.SmartArrowColor));
			smartArrowDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.SmartArrowStrokeThickness;
			smartArrowDrawingTool.FillAttribute = new FillAttribute();
			smartArrowDrawingTool.FillAttribute.FillBrush = null;
			smartArrowDrawingTool.ArrowAttribute = new ArrowAttribute();
			smartArrowDrawingTool.ArrowAttribute.ArrowType = ArrowTypeEnum.Single;
			smartArrowDrawingTool.ArrowAttribute.Size = new Vector2(0.0, 0.0);
			smartArrowDrawingTool.ArrowAttribute.RelativeHeadPosition = 0;

			SmartArrowDrawingTool = smartArrowDrawingTool;
			m_drawingTools.Add(SmartArrowDrawingTool);


			AngleDrawingTool angleDrawingTool = new AngleDrawingTool();
			angleDrawingTool.LineAttribute = new LineAttribute();
			angleDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.AngleColor));
			angleDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.AngleStrokeThickness;
			angleDrawingTool.FillAttribute = new FillAttribute();
			angleDrawingTool.FillAttribute.FillBrush = null;
			angleDrawingTool.TextAttribute = new TextAttribute();
			angleDrawingTool.TextAttribute.FontFamily = "System";
			angleDrawingTool.TextAttribute.FontWeight = FontWeight.Normal;
			angleDrawingTool.TextAttribute.Italic = false;
			angleDrawingTool.TextAttribute.Underline = false;
			angleDrawingTool.TextAttribute.Size = m_drawingSettings.AngleFontSize;
			angleDrawingTool.TextAttribute.Stroke = new SolidColorBrush(new Color(1, 1, 1, 1));
			angleDrawingTool.TextAttribute.HorizontalAlignment = HorizontalAlignment.Center;
			angleDrawingTool.TextAttribute.VerticalAlignment = VerticalAlignment.Center;
			angleDrawingTool.RelativeArcRadius = 0.8; // 80%
			angleDrawingTool.MaxArcRadius = m_drawingSettings.AngleMaxArcRadius;
			angleDrawingTool.AngleTextPlacement = AngleTextPlacementEnum.ArcMiddleOutwards;
			angleDrawingTool.AngleType = AngleTypeEnum.Acute;

			AngleDrawingTool = angleDrawingTool;
			m_drawingTools.Add(AngleDrawingTool);


			// The text tool's line stroke has zero alpha and only its fill is semi-transparent
			// black. The visible text color comes from TextAttribute.Stroke, which is what
			// SetDrawingTool and SetColorToCurrentDrawingTool read and write for text tools.
			Color clearBlueColor = new Color(1, 1, 1, 0.0);
			Color blackSemiTransparent = new Color(0, 0, 0, 0.3);
			TextDrawingTool textDrawingTool = new TextDrawingTool(m_drawingSettings.TextInputHandlerFactory);
			textDrawingTool.LineAttribute = new LineAttribute();
			textDrawingTool.LineAttribute.Stroke = new SolidColorBrush(clearBlueColor);
			textDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.TextStrokeThickness;
			textDrawingTool.FillAttribute = new FillAttribute();
			textDrawingTool.FillAttribute.FillBrush = new SolidColorBrush(blackSemiTransparent);
			textDrawingTool.TextAttribute = new TextAttribute();
			textDrawingTool.TextAttribute.FontFamily = "MarkerFelt-Wide";
			textDrawingTool.TextAttribute.FontWeight = FontWeight.Normal;
			textDrawingTool.TextAttribute.Italic = false;
			textDrawingTool.TextAttribute.Underline = false;
			textDrawingTool.TextAttribute.Size = m_drawingSettings.TextFontSize;
			textDrawingTool.TextAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.TextColor));
			textDrawingTool.TextAttribute.HorizontalAlignment = HorizontalAlignment.Left;
			textDrawingTool.TextAttribute.VerticalAlignment = VerticalAlignment.Top;
			textDrawingTool.MinTextBoxSize = new Vector2(0.0, 0.0);

			TextDrawingTool = textDrawingTool;
			m_drawingTools.Add(TextDrawingTool);


			Color semiTransparentBlack = new Color(0, 0, 0, 0.5);
			// The time code tool uses the same palette color for both its line and its text. It is
			// excluded from the text branches in SetDrawingTool and SetColorToCurrentDrawingTool,
			// so a later color change reaches only its line stroke.
			TimeCodeDrawingTool timeCodeDrawingTool = new TimeCodeDrawingTool();
			timeCodeDrawingTool.LineAttribute = new LineAttribute();
			timeCodeDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.TimeCodeColor));
			timeCodeDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.TimeCodeStrokeThickness;
			timeCodeDrawingTool.FillAttribute = new FillAttribute();
			timeCodeDrawingTool.FillAttribute.FillBrush = new SolidColorBrush(semiTransparentBlack);
			timeCodeDrawingTool.TextAttribute = new TextAttribute();
			timeCodeDrawingTool.TextAttribute.FontFamily = "System";
			timeCodeDrawingTool.TextAttribute.FontWeight = FontWeight.Normal;
			timeCodeDrawingTool.TextAttribute.Italic = false;
			timeCodeDrawingTool.TextAttribute.Underline = false;
			timeCodeDrawingTool.TextAttribute.Size = m_drawingSettings.TimeCodeFontSize;
			timeCodeDrawingTool.TextAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.TimeCodeColor));
			timeCodeDrawingTool.TextAttribute.HorizontalAlignment = HorizontalAlignment.Right;
			timeCodeDrawingTool.TextAttribute.VerticalAlignment = VerticalAlignment.Top;
			timeCodeDrawingTool.TextBoxSize = new Vector2(0.0, 0.0);

			TimeCodeDrawingTool = timeCodeDrawingTool;
			m_drawingTools.Add(TimeCodeDrawingTool);


			MeasureDrawingTool measureDrawingTool = new MeasureDrawingTool();
			measureDrawingTool.LineAttribute = new LineAttribute();
			measureDrawingTool.LineAttribute.Stroke = new SolidColorBrush(GetColorFromColorPalette(m_drawingSettings.MeasureColor));
			measureDrawingTool.LineAttribute.StrokeThickness = m_drawingSettings.MeasureStrokeThickness;
			measureDrawingTool.FillAttribute = new FillAttribute();
			measureDrawingTool.FillAttribute.FillBrush = null;
			measureDrawingTool.TextAttribute = new TextAttribute();
			measureDrawingTool.TextAttribute.FontFamily = "System";
			measureDrawingTool.TextAttribute.FontWeight = FontWeight.Normal;
			measureDrawingTool.TextAttribute.Italic = false;
			measureDrawingTool.TextAttribute.Underline = false;
			measureDrawingTool.TextAttribute.Size = m_drawingSettings.MeasureFontSize;
			measureDrawingTool.TextAttribute.Stroke = new SolidColorBrush(new Color(1, 1, 1, 1));
			measureDrawingTool.TextAttribute.HorizontalAlignment = HorizontalAlignment.Center;
			measureDrawingTool.TextAttribute.VerticalAlignment = VerticalAlignment.Center;

			MeasureDrawingTool = measureDrawingTool;
			m_drawingTools.Add(MeasureDrawingTool);


			// The selection tool gets fixed attributes rather than settings values, and the color
			// and thickness setters below leave its line attribute untouched.
			SelectionDrawingTool selectionDrawingTool = new SelectionDrawingTool(m_drawingSettings.TextInputHandlerFactory);
			selectionDrawingTool.LineAttribute = new LineAttribute();
			selectionDrawingTool.LineAttribute.Stroke = new SolidColorBrush(new Color(1, 1, 1, 1));
			selectionDrawingTool.LineAttribute.StrokeThickness = 0.12;

			SelectionDrawingTool = selectionDrawingTool;
			m_drawingTools.Add(SelectionDrawingTool);


			//
			// update properties
			//

			foreach (var drawingTool in m_drawingTools) {
				UpdateDependentDrawingToolProperties(drawingTool);
			}

			//
			// make the default drawing tool the current drawing tool
			//
			IDrawingTool initialDrawingTool = null;

			try {
				// List.Find returns null rather than throwing when no tool has the stored id, so
				// that case is handled by the ?? fallback to the first tool below. The catch only
				// covers exceptions raised while reading the ids.
				initialDrawingTool = m_drawingTools.Find(x => (x.Id == m_drawingSettings.DefaultDrawingTool));
			}
			catch (Exception) {
				initialDrawingTool = (m_drawingTools.Count > 0) ? m_drawingTools[0] : null;
			}
			
			m_previousDrawingTool = initialDrawingTool;

			// SetDrawingTool also writes the chosen id back into
			// DrawingSettings.DefaultDrawingTool, so after construction the stored default names
			// the tool actually in use.
			SetDrawingTool(initialDrawingTool ?? m_drawingTools[0]);

			InitCommandBindings();
		}

		/// <summary>
		/// Setting DrawingDocumentOwner to null runs the DrawingGroup setter with null, which
		/// finishes the current tool, clears the selection and takes the anchor group out of the
		/// old document. Clearing ViewBoxManager detaches the ViewBoxChanged handler. Only after
		/// that are the audio view models disposed and the base disposal run.
		/// </summary>
		protected override void DisposeDerived() {
			DrawingDocumentOwner = null;
			ViewBoxManager = null;
			if (m_audioAnnotationRecordingViewModel != null) {
				m_audioAnnotationRecordingViewModel.Dispose();
				m_audioAnnotationRecordingViewModel = null;
			}
			if (m_audioAnnotationRecorderViewModel != null) {
				m_audioAnnotationRecorderViewModel.Dispose();
				m_audioAnnotationRecorderViewModel = null;
			}

			base.DisposeDerived();
		}

		/// <summary>
		/// Derives sizes that depend on another attribute; it is rerun after every color, thickness
		/// or font change. For arrow tools, stroke 0.4 gives thickness 1.6 and height 2.4, so Size
		/// becomes (2.4, 1.6). For the text tool, font 3.5 gives MinTextBoxSize (17.5, 4.2). For
		/// time code, the font size is multiplied by RelativeTimeCodeTextBoxSize per axis. The
		/// branches are exclusive, so a tool matching an earlier test skips the later ones.
		/// </summary>
		private void UpdateDependentDrawingToolProperties(IDrawingTool drawingTool) {
			if (drawingTool is IArrowDrawingTool) {
				double strokeThickness = drawingTool.LineAttribute.StrokeThickness * 4;
				double height = strokeThickness * 1.5;

				(drawingTool as IArrowDrawingTool).ArrowAttribute.Size = new Vector2(height, strokeThickness);
			}
			else if (drawingTool is TimeCodeDrawingTool) {
				(drawingTool as TimeCodeDrawingTool).TextBoxSize = new Vector2(
					(drawingTool as TimeCodeDrawingTool).TextAttribute.Size * m_drawingSettings.RelativeTimeCodeTextBoxSize.X,
					(drawingTool as TimeCodeDrawingTool).TextAttribute.Size * m_drawingSettings.RelativeTimeCodeTextBoxSize.Y);
			}
			else if (drawingTool is TextDrawingTool) {
				(drawingTool as TextDrawingTool).MinTextBoxSize = new Vector2(
					(drawingTool as TextDrawingTool).TextAttribute.Size * 5,
					(drawingTool as TextDrawingTool).TextAttribute.Size * 1.2);
			}
		}

		/// <summary>
		/// Builds the time used for every anchor, text and measure read or write here. It takes the
		/// player's composer field position, with long.MaxValue as the second DataTime component.
		/// </summary>
		public DataTime GetTime() {
			return new DataTime(m_videoPlayerViewModel.ComposerFieldPosition, long.MaxValue);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Controller needs to set us up with something that knows the world
		/// coordinate system and knows how to translate into it.
		/// </summary>
		public IViewBoxManager ViewBoxManager {
			get {
				return m_viewBoxManager;
			}
			set {
				// Returning early on the same instance avoids unsubscribing and resubscribing the
				// handler. For a new manager the old subscription is dropped first, so a replaced
				// manager no longer triggers scribble updates.
				if (value == m_viewBoxManager) {
					return;
				}

				if (m_viewBoxManager != null) {
					m_viewBoxManager.ViewBoxChanged -= ViewBoxManager_ViewBoxChanged;
				}

				m_viewBoxManager = value;

				if (m_viewBoxManager != null) {
					m_viewBoxManager.ViewBoxChanged += ViewBoxManager_ViewBoxChanged;
					UpdateScribbleSegmentLength();
				}
			}
		}

		/// <summary>
		/// If this drawing viewModel is a descendent thumbnail viewmodel, the ParentViewBoxManager
		/// will represent the viewbox on the parent
		/// </summary>
		public IViewBoxManager ParentViewBoxManager {
			get {
				return m_parentViewBoxManager;
			}
			set {
				m_parentViewBoxManager = value;
			}
		}

		/// <summary>
		/// Cumulative image scale on pixels, taking all thumbnail zoom ancestors into account.
		/// </summary>
		public double CumulativePixelScale {
			// Without a parent manager, or when either width is zero, the scale is 1. Otherwise it
			// is the parent view box width over the parent viewport width: a view box 50 units
			// wide in a 500-wide viewport gives 0.1. It multiplies pixel-derived lengths in
			// UpdateScribbleSegmentLength, GetHitRect and StartEditingTextNode.
			get {
				if (m_parentViewBoxManager == null || m_parentViewBoxManager.ViewPort.Width == 0 || m_parentViewBoxManager.ViewBox.Width == 0) {
					return 1.0;
				}

				return m_parentViewBoxManager.ViewBox.Width / m_parentViewBoxManager.ViewPort.Width;
			}
		}
		public IDrawingDocumentOwner DrawingDocumentOwner {
			get {
				return m_drawingDocumentOwner;
			}
			// Switching the owner swaps the drawing group for the owner's DrawingDocument and
			// tells any open editing tool to finish. It then rechecks that the current tool is
			// still offered for the new owner, because presenter item segments drop the time code
			// tool. The DrawingTools notification follows for the same reason.
			set {
				m_drawingDocumentOwner = value;

				if (m_drawingDocumentOwner != null) {
					DrawingGroup = m_drawingDocumentOwner.DrawingDocument;
				}
				else {
					DrawingGroup = null;
				}

				if (m_editingToolViewModel != null) {
					m_editingToolViewModel.Finish();
				}

				RaisePropertyChanged("DrawingDocumentOwner");
				ValidateDrawingToolForTarget();
				RaisePropertyChanged("DrawingTools");
			}
		}
		public IGroup DrawingGroup {
			get {
				return m_drawingGroup;
			}
			set {
				// Before the old group is left, work in progress is finished, its selection is
				// cleared and the anchor group is removed, so no anchor rectangles stay behind in
				// a document that is no longer shown here.
				if (m_drawingGroup != null) {
					FinishCurrentWork();
					ClearSelection();
					if (m_anchorGroup != null) {
						m_drawingGroup.RemoveChild(m_anchorGroup);

						m_anchorGroup = null;
						MarkCompositionDrawingDocumentAsDirty();
					}
				}

				m_drawingGroup = value;

				// Each document gets its own new anchor group when anchors are enabled, so
				// rectangles are not shared between groups.
				if (m_drawingSettings.EnableAnchors && m_drawingGroup != null) {
					CreateAnchorGroup();
					m_drawingGroup.AddChild(m_anchorGroup);
				}

				UpdateScribbleSegmentLength();

				// Undo and redo snapshots belong to the previous group and are dropped; copying
				// one into the new group would replace that group's content.
				m_undoStack = null;
				m_redoStack = null;

				PopDrawingToolIfRequired();

				RaisePropertyChanged("HasDrawings");
				RaiseCanClear();
				RaiseCanUndoRedo();
			}
		}

		public IEditingToolFactory EditingToolFactory {
			set {
				m_editingToolFactory = value;
			}
		}
		public IEditingToolViewModel EditingToolViewModel {
			get {
				return m_editingToolViewModel;
			}
		}

		/// <summary>
		/// Replacing the lock provider releases the old provider's lock first, so a gesture in
		/// progress does not leave it held.
		/// </summary>
		public IDocumentLocking DocumentLocking {
			get {
				return m_documentLocking;
			}
			set {
				if (m_documentLocking != null) {
					m_documentLocking.ReleaseLock();
				}

				m_documentLocking = value;
			}
		}
		/// <summary>
		/// Undo here is a single-level toggle: Undo swaps the document with whichever snapshot
		/// exists, so it can run while either snapshot is present. CanRedo reports only the redo
		/// snapshot. Both are false while inactive.
		/// </summary>
		public bool CanUndo {
			get {
				if (IsActive == false) {
					return false;
				}

				return (m_undoStack != null || m_redoStack != null);
			}
		}
		public bool CanRedo {
			get {
				if (IsActive == false) {
					return false;
				}

				return (m_redoStack != null);
			}
		}
		public bool HasDrawings {
			get {
				return m_drawingGroup != null && m_drawingGroup.ChildCount > 0;
			}
		}
		public bool IsWorking {
			get { 
				return (m_currentDrawingTool != null) && (m_currentDrawingTool.IsWorking == true); 
			}
		}
		public bool IsActive {
			get { 
				return m_isActive; 
			}
			// Deactivating clears the selection, so no anchors or selection remain while input is
			// ignored. CanClear and CanUndo depend on IsActive, so both are raised again in either
			// direction.
			set {
				if (value == m_isActive) {
					return;
				}

				m_isActive = value;

				if (m_isActive == false) {
					ClearSelection();
				}

				RaiseCanClear();
				RaiseCanUndoRedo();

				RaisePropertyChanged("IsActive");
			}
		}

		private bool m_isDrawing;
		public bool IsDrawing {
			get {
				return m_isDrawing;
			}
			private set {
				if (value == m_isDrawing) {
					return;
				}

				m_isDrawing = value;
				RaisePropertyChanged("IsDrawing");
			}
		}

		/// <summary>
		/// Reports expanded only when both toolbar flags are set; each flag's setter also raises
		/// this property, since it changes with either flag.
		/// </summary>
		public bool IsToolbarExpanded {
			get {
                return (m_isToolbarExpanded1 && m_isToolbarExpanded2);
			}
		}

		public bool IsToolbarExpanded1 {
			get {
				return m_isToolbarExpanded1;
			}
			set {
				if (value == m_isToolbarExpanded1) {
					return;
				}

				m_isToolbarExpanded1 = value;
				RaisePropertyChanged("IsToolbarExpanded1");
				RaisePropertyChanged("IsToolbarExpanded");
			}
		}

        public bool IsToolbarExpanded2 {
            get {
                return m_isToolbarExpanded2;
            }
            set {
                if (value == m_isToolbarExpanded2) {
                    return;
                }

                m_isToolbarExpanded2 = value;
                RaisePropertyChanged("IsToolbarExpanded2");
                RaisePropertyChanged("IsToolbarExpanded");
            }
        }

		/// <summary>
		/// Set true by the constructor and by Rollback. Set false at mouse-down, and again when a
		/// resent mouse-down gesture ends in RaiseMouseUp or CancelCurrentWork.
		/// </summary>
		public bool LastActionWasRolledBack {
			get {
				return m_lastActionWasRolledBack;
			}
			set {
				m_lastActionWasRolledBack = value;
			}
		}

		public bool CanModifyStrokeThickness {
			get {
				// text tool is different. stroke thickness is only used to hand-draw
				// the caret. we change the Font size attribute instead of stroke
				// thickness.
				if (m_currentDrawingTool is ITextDrawingTool) {
					return false;
				}

				return true;
			}
		}
		public bool CanModifyFontSize {
			get {
				// for text tool only
				if (m_currentDrawingTool is ITextDrawingTool) {
					return true;
				}

				return false;
			}
		}


		private List<IDrawingColor> m_colorPalette = new List<IDrawingColor>();
		public List<IDrawingColor> ColorPalette {
			get {
				return m_colorPalette;
			}
		}

		private List<double> m_strokeThicknessPalette = new List<double>();
		public List<double> StrokeThicknessPalette {
			get {
				return m_strokeThicknessPalette;
			}
		}

		private List<double> m_fontSizePalette = new List<double>();
		public List<double> FontSizePalette {
			get {
				return m_fontSizePalette;
			}
		}

		public Color CurrentColor {
			get {
				return m_currentColor;
			}
			private set {
				if (m_currentColor != value) {
					m_currentColor = value;
					RaisePropertyChanged("CurrentColor");
				}
			}
		}

		public double CurrentStrokeThickness {
			get {
				return m_currentStrokeThickness;
			}
			private set {
				if (m_currentStrokeThickness != value) {
					m_currentStrokeThickness = value;
					RaisePropertyChanged("CurrentStrokeThickness");
				}
			}
		}

		public double CurrentFontSize {
			get {
				return m_currentFontSize;
			}
			private set {
				if (m_currentFontSize != value) {
					m_currentFontSize = value;
					RaisePropertyChanged("CurrentFontSize");
				}
			}
		}

		/// <summary>
		/// Assigning through this property discards any pending return tool, even when the same
		/// tool is assigned again. An explicit choice is therefore not undone later by
		/// PopDrawingToolIfRequired.
		/// </summary>
		public IDrawingTool CurrentDrawingTool {
			get {
				return m_currentDrawingTool;
			}
			set {
				m_popToDrawingTool = null;

				if (m_currentDrawingTool != value) {
					SetDrawingTool(value);
				}
			}
		}

		/// <summary>
		/// Each read builds a new filtered copy, so adding to or removing from the returned list
		/// does not affect m_drawingTools.
		/// </summary>
		public List<IDrawingTool> DrawingTools {
			get {
				return DrawingToolsForTarget();
			}
		}

		public IDrawingTool SelectionDrawingTool {
			get;
			private set;
		}

		public IDrawingTool ScribbleDrawingTool {
			get;
			private set;
		}
		public IDrawingTool LineDrawingTool {
			get;
			private set;
		}
		public IDrawingTool ArrowDrawingTool {
			get;
			private set;
		}
		public IDrawingTool SmartArrowDrawingTool {
			get;
			private set;
		}
		public IDrawingTool EllipseDrawingTool {
			get;
			private set;
		}
		public IDrawingTool RectangleDrawingTool {
			get;
			private set;
		}
		public IDrawingTool AngleDrawingTool {
			get;
			private set;
		}
		public IDrawingTool TextDrawingTool {
			get;
			private set;
		}
		public IDrawingTool TimeCodeDrawingTool {
			get;
			private set;
		}
		public IDrawingTool MeasureDrawingTool {
			get;
			private set;
		}

		public IDrawingSettings DrawingSettings {
			get {
				return m_drawingSettings;
			}
			set {
				m_drawingSettings = value;
			}
		}

		/// <summary>
		/// Non-selection tools are finished first so a half-drawn shape is completed. Every child
		/// is then marked selected, including the anchor group when present. With more than one
		/// selected node, UpdateAnchors hides all anchors.
		/// </summary>
		public void SelectAll() {
			if (m_drawingGroup == null) {
				return;
			}

			if (m_currentDrawingTool != null && m_currentDrawingTool != SelectionDrawingTool) {
				m_currentDrawingTool.Finish();
			}

			foreach (INode child in m_drawingGroup.Children) {
				child.IsSelected = true;
			}

			UpdateAnchors(highlightAnchorIndex: -1); // eliminate the anchors opportunistically
			SetDirty();
			RaiseCanClear();
		}

		/// <summary>
		/// Takes an immediate undo snapshot, then removes only the selected shapes when something
		/// is selected, or everything otherwise; the anchor group is kept. Afterwards a reference
		/// measure is re-established if the old one was removed, anchors are refreshed and a
		/// pending return tool is restored.
		/// </summary>
		public void Clear() {
			if (m_drawingGroup == null) {
				return;
			}

			if (m_currentDrawingTool != null && m_currentDrawingTool != SelectionDrawingTool) {
				m_currentDrawingTool.Finish();
			}

			// nothing to do
			if (m_drawingGroup.ChildCount == 0) {
				return;
			}

			// store the document for undo
			PushDocument(false);

			bool clearAll = Selection == null || Selection.Count == 0;
			// Walks from the last index down so that removing a child does not shift the indices
			// still to be visited; walking upward would skip the child after each removed one.
			for (int i = m_drawingGroup.ChildCount - 1; i >= 0; i--) {
				INode child = m_drawingGroup.Children[i];
				if (clearAll || child.IsSelected) {
					if (child != m_anchorGroup) {
						child.IsSelected = false;
						m_drawingGroup.RemoveChild(child);
					}
				}
			}

			UpdateMeasuresPrivate(null);
			UpdateAnchors(highlightAnchorIndex: -1);
			PopDrawingToolIfRequired();

			SetDirty();

			MarkCompositionDrawingDocumentAsDirty();

			RaisePropertyChanged("HasDrawings");
			RaiseCanClear();
		}

		/// <summary>
		/// Swaps the current document with the single stored snapshot. If a redo snapshot exists,
		/// the current state becomes the undo snapshot and the redo content is copied in. Otherwise
		/// the current state becomes the redo snapshot and the undo content is copied in. Two calls
		/// in a row therefore return to the starting content. undoRedoStack keeps the old reference
		/// before PushDocumentInternal overwrites the fields.
		/// </summary>
		public void Undo() {
			if (m_drawingGroup == null) {
				return;
			}

			IGroup undoRedoStack = null;
			if (m_currentDrawingTool != null) {
				m_currentDrawingTool.Finish();
			}

			if (m_redoStack != null) {
				undoRedoStack = m_redoStack;
				PushDocumentInternal(false);
			}
			else if (m_undoStack != null) {
				undoRedoStack = m_undoStack;
				PushDocumentInternal(true);
			}

			if (undoRedoStack != null) {
				// The anchor group is detached before the deep copy and added again after it, so
				// the live anchor rectangles end up as the last child of the restored document.
				if (m_anchorGroup != null) {
					m_drawingGroup.RemoveChild(m_anchorGroup);
				}

				// this is so that OUR selection is cleared
				// they are also cleared when selected = false is
				// deep-copied from the undo group.
				for (int i = 0; i < undoRedoStack.ChildCount; i++) {
					undoRedoStack.Children[i].IsSelected = false;
				}

				((IObjectBase)undoRedoStack).DeepCopyTo(m_drawingGroup);

				if (m_anchorGroup != null) {
					m_drawingGroup.AddChild(m_anchorGroup);
				}

				UpdateAnchors(highlightAnchorIndex: -1);
				PopDrawingToolIfRequired();
			}

			MarkCompositionDrawingDocumentAsDirty();

			RaisePropertyChanged("HasDrawings");
			RaiseCanClear();
			RaiseCanUndoRedo();
		}

		public void SelectColor(IDrawingColor color) {
			SetColorToCurrentDrawingTool(color);
		}

		public void SelectStrokeThickness(double strokeThickness) {
			SetStrokeThicknessToCurrentDrawingTool(strokeThickness);
		}

		public void SelectFontSize(double fontSize) {
			SetFontSizeToCurrentDrawingTool(fontSize);
		}

		/// <summary>
		/// With pendingUndo, the snapshot is staged and becomes the undo state only on Commit,
		/// unless no undo snapshot exists yet, in which case it is stored at once. Without
		/// pendingUndo, it replaces the undo state immediately. Either way any redo snapshot is
		/// dropped.
		/// </summary>
		public virtual void PushDocument(bool pendingUndo) {
			if (pendingUndo) {
				CreatePendingUndoGroup();
			}
			else {
				PushDocumentInternal(false);
			}

			RaiseCanUndoRedo();			
		}

		/// <summary>
		/// This is because the size of the drawing is not relative to the image scaling, as the cursor stroke is
		/// defined in logical pixels. So we create the illusion that the drawing experience is at a very high resolution,
		/// but at the end of the day the screen is at "normal" resolution.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double TransformLogicalPixelToModel(double value) {
			// Only tall original view boxes change the value: width 100 and height 150 turn 2
			// logical pixels into 3 model units. Square or wide view boxes, or no manager, return
			// the input unchanged.
			if (ViewBoxManager != null) {
				Rect2 originalViewBox = ViewBoxManager.OriginalViewBox;
				if (originalViewBox.Width < originalViewBox.Height) {
					value = value * (originalViewBox.Height / originalViewBox.Width);
				}
			}

			return value;
		}

		/// <summary>
		/// Returns the current ViewBox, in Model coordinates
		/// </summary>
		public Rect2 ViewBox {
			get {
				return m_viewBoxManager.ViewBox;
			}
		}

		public long CurrentVideoPosition {
			get {
				return m_videoPlayerViewModel.VideoPosition;
			}
		}

		/// <summary>
		/// Push a new shape into the document group.
		/// Commit() must be called to commit these changes
		/// </summary>
		/// <param name="node"></param>
		public virtual void AddShape(INode node) {
			// A new measure is matched against the existing reference before it joins the group,
			// so the reference search cannot find the new measure itself. Each added node is also
			// recorded in m_tempNodeList, so Rollback removes exactly the nodes added since the
			// last Commit.
			if (m_drawingGroup == null) {
				return;
			}

			if (node is IMeasure) {
				HandleNewMeasure(node as IMeasure);
			}

			// remove existing anchor group and add it last (for hit test order)
			m_drawingGroup.AddChild(node);

			// used for Rollback()
			m_tempNodeList.Add(node);

			MoveAnchorGroupToEnd();
		}

		/// <summary>
		/// Rollback the shapes pushed onto the document group
		/// </summary>
		public virtual void Rollback() {
			if (m_drawingGroup == null) {
				return;
			}

			// Removes nodes in reverse order of addition. The list is then cleared so a later
			// Rollback or Commit does not touch these nodes again.
			for (int i = m_tempNodeList.Count - 1; i >= 0; i--) {
				INode node = m_tempNodeList[i];
				m_drawingGroup.RemoveChild(node);
			}

			m_tempNodeList.Clear();

			MarkCompositionDrawingDocumentAsDirty();

			LastActionWasRolledBack = true;
		}

		/// <summary>
		/// Returns false without changing tools when no tool is waiting or when the waiting tool is
		/// a text tool.
		/// </summary>
		public virtual bool TryPopDrawingTool() {
			if (m_popToDrawingTool != null && (m_popToDrawingTool is ITextDrawingTool) == false) {
				PopDrawingToolIfRequired();
				return true;
			}

			return false;
		}

		/// <summary>
		/// SetDrawingTool clears m_popToDrawingTool, so the tool to return to is recorded only
		/// after the switch; swapping these two statements would lose it. The given node becomes
		/// the only selected node.
		/// </summary>
		public virtual void PushSelectionTool(INode node) {
			IDrawingTool currentDrawingTool = m_currentDrawingTool;

			SetDrawingTool(SelectionDrawingTool);
			m_popToDrawingTool = currentDrawingTool;

			if (node != null) {
				SelectNodeAndUnselectOthers(node);
				RaiseCanExecuteChanged(DeleteSelectedShapesCommand);
				RaiseCanClear();
            }
        }
		/// <summary>
		/// Defers PushSelectionTool through the dispatcher's TimedInvoke with a delay argument of
		/// 500, so the switch happens after the current call returns. The node is captured by the
		/// lambda.
		/// </summary>
		public virtual void PushSelectionToolSoon(INode node) {			
			Renmevik.Common.ExtendedDispatcher.Dispatcher.TimedInvoke(500,
			                                    () => PushSelectionTool(node));
		}
		
		/// <summary>
		/// Unlike PushSelectionTool, no return tool is recorded, so clearing the selection later
		/// does not switch back.
		/// </summary>
		public virtual void ActivateSelectionTool(INode node) {
			SetDrawingTool(SelectionDrawingTool);
			if (node != null) {
				SelectNodeAndUnselectOthers(node);
				RaiseCanExecuteChanged(DeleteSelectedShapesCommand);
				RaiseCanClear();
            }
		}
		public virtual void ActivateSelectionToolSoon(INode node) {
				Renmevik.Common.ExtendedDispatcher.Dispatcher.TimedInvoke(500,
			                                    () => ActivateSelectionTool(node));
        }
		
		/// <summary>
		/// Measures never open an editing tool. Action index 0 on a reference measure asks
		/// subscribers to edit it, and every other measure request stops there. Other nodes get an
		/// editing tool from the factory, unless no factory is configured, one is already open, or
		/// the factory returns null.
		/// </summary>
		public virtual void RequestSpecialAction(INode node, int specialActionIndex) {
			if (node is IMeasure) {
				IMeasure measure = node as IMeasure;
				
				if (specialActionIndex == 0 && measure.IsReference && EditReferenceMeasureRequested != null)
					EditReferenceMeasureRequested(measure);
				return;
			}

			if (m_editingToolFactory == null) {
				return;
			}

			if (m_editingToolViewModel != null) {
            try{
				    throw new Exception("DrawingViewModel.RequestSpecialAction: m_editingToolViewModel != null");
            }
            catch(Exception) {
            }
				return;
			}

			IEditingToolViewModel editingToolViewModel = m_editingToolFactory.CreateEditingToolViewModel(
				m_drawingGroup, node, specialActionIndex
			);

			if (editingToolViewModel == null) {
				return;
			}

			StartEditingTool(editingToolViewModel);
		}

		public virtual void RequestFullView(bool activate) {
			if (FullViewRequested != null) {
				FullViewRequested(activate);
			}
		}

		/// <summary>
		/// Remove node if its UTF8 text is empty (e.g. null or pure whitespace)
		/// </summary>
		public virtual bool RemoveTextNodeIfEmpty(ITextNode textNode) {
			// Text read at GetTime() is trimmed, so null, an empty string and pure spaces all
			// count as empty and the node is removed from the group, while a letter followed by a
			// space is kept. StopEditingTextNode uses the result to choose between selecting the
			// node and leaving full view.
			bool textNodeIsEmpty = false;
			if (textNode != null && m_drawingGroup != null) {
				DataTime time = GetTime();

				string utf8 = textNode.Text.GetValue(time);
				if (utf8 != null) {
					utf8 = utf8.Trim();
				}

				// delete empty text nodes
				textNodeIsEmpty = String.IsNullOrEmpty(utf8);
				if (textNodeIsEmpty) {
                    m_drawingGroup.RemoveChild(textNode);
					MarkCompositionDrawingDocumentAsDirty();
				}
			}

			return textNodeIsEmpty;
		}

		/// <summary>
		/// Raises EditTextRequested with the node and the current time when there is both a node
		/// and a subscriber.
		/// </summary>
		public virtual void SetEditedTextNode(IEditedTextNodeProvider etnp, ITextNode textNode) {
			if (textNode != null && EditTextRequested != null) {
				DataTime time = GetTime();

				EditTextRequested(textNode, time);
			}
		}

		/// <summary>
		/// Ends a gesture. A staged undo snapshot becomes the undo state, the rollback list is
		/// emptied so the added nodes stay, and the undo and clear commands are evaluated again.
		/// </summary>
		public virtual void Commit() {
			if (m_drawingGroup == null) {
				return;
			}

			CommitPendingUndoGroup();
			m_tempNodeList.Clear();
			SetDirty();

			RaisePropertyChanged("HasDrawings");
			RaiseCanClear();
			RaiseCanUndoRedo();
		}
		#endregion

		#region Drawing Editing
		//
		// SELECTION
		//
		private void SelectNodeAndUnselectOthers(INode node) {
			// Passing null clears the selection without selecting anything.
			if (m_drawingGroup != null) {
				foreach (INode child in m_drawingGroup.Children) {
					child.IsSelected = false;
				}
			}

			if (node != null) {
				node.IsSelected = true;
			}

			UpdateAnchors(highlightAnchorIndex: -1);
		}

		/// <summary>
		/// Thresholds come from g_maxLimitNumberOfShapes and g_maxNumberOfShapestoFade: with 16 and
		/// 4, fading starts above 12 children. With 14 children the loop visits indices 2, 1 and 0
		/// and scales their fill and stroke alpha by index/(index+1), that is 2/3, 1/2 and 0, so
		/// child 0 becomes invisible. Alphas are multiplied on every call, so repeated calls keep
		/// fading the same nodes. Above 16 children only child 0 is removed per call.
		/// </summary>
		private void FadeAndRemoveOlderShapes() {
			if (m_drawingGroup.Children.Count > g_maxLimitNumberOfShapes - g_maxNumberOfShapestoFade) {
				for (int childIndex = m_drawingGroup.Children.Count - (g_maxLimitNumberOfShapes - g_maxNumberOfShapestoFade); childIndex >= 0; childIndex--) {
					INode childNode = m_drawingGroup.Children[childIndex];
					IShape shape = childNode as IShape;
					// For a group, only its first child is faded, and only if it is a shape.
					if (childNode is IGroup) {
						IGroup group = (IGroup)childNode;
						if (group.ChildCount > 0) {
							shape = group.Children[0] as IShape;
						}
					}

					if (shape != null) {
						// opacity factor grows with the index of the node in the stack
						double nodeOpacity = ((double)childIndex / (double)(childIndex + 1));

						if (shape.FillAttribute != null) {
							SolidColorBrush solidColorBrush = shape.FillAttribute.FillBrush as SolidColorBrush;

							if (solidColorBrush != null) {
								double opacity = solidColorBrush.Color.A0;
								solidColorBrush.Color.A0 = opacity * nodeOpacity;
							}
						}
						
						if (shape.LineAttribute != null) {
							SolidColorBrush solidColorBrush = shape.LineAttribute.Stroke as SolidColorBrush;

							if (solidColorBrush != null) {
								double opacity = solidColorBrush.Color.A0;
								solidColorBrush.Color.A0 = opacity * nodeOpacity;
							}
						}
					}
				}
			}

			if (m_drawingGroup.Children.Count > g_maxLimitNumberOfShapes) {
				m_drawingGroup.RemoveChild(m_drawingGroup.Children[0]);
			}

			MarkCompositionDrawingDocumentAsDirty();
		}

		/// <summary>
		/// Set by RaiseKeyboardDisplayed and RaiseKeyboardHidden. KeyboardRect is in view
		/// coordinates and is converted to model units wherever text editing uses it.
		/// </summary>
		public bool IsKeyboardVisible {
			get;
			private set;
		}

		public Rect2 KeyboardRect {
			get;
			private set;
		}

		/// <summary>
		/// Raised only by the Raise methods and CancelCurrentWork below. Mouse positions are
		/// already converted to model coordinates; key and character events carry their raw values.
		/// </summary>
		public event MouseDrawingEventHandler MouseMove;
		public event MouseDrawingEventHandler MouseUp;
		public event MouseDrawingEventHandler MouseDown;
		public event KeyEventHandler KeyDown;
		public event KeyEventHandler KeyUp;
		public event CharEventHandler CharPressed;
		public event KeyboardVisibilityChangedHandler KeyboardVisibilityChanged;

		/// <summary>
		/// Returns the HitTestResult associated with the Shapes at hitPoint
		/// </summary>
		/// <param name="hitPoint"></param>
		/// <returns></returns>
		public HitTestResult HitTest(Vector2 hitPoint, bool findClosestAnchor) {
			Rect2 hitRect = GetHitRect(hitPoint);
			return HitTest(hitRect, findClosestAnchor);
		}

		/// <summary>
		/// Returns the HitTestResult associated with the Shapes in hitRect
		/// </summary>
		/// <param name="hitRect"></param>
		/// <returns></returns>
		public HitTestResult HitTest(Rect2 hitRect, bool findClosestAnchor) {
			// Anchor proximity is searched only when the caller asks for it and anchors are
			// enabled in settings. The visitor uses the player's video position and the shared
			// InfinityNodeTimeProvider. The result is null when no group is set.
			if (m_drawingGroup == null) {
				return null;
			}

			if (findClosestAnchor) {
				findClosestAnchor = m_drawingSettings.EnableAnchors;
			}

			long time = m_videoPlayerViewModel.VideoPosition;
			HitTestRectVisitor visitor = new HitTestRectVisitor(time, hitRect, g_nodeTimeProvider, findClosestAnchor);
			m_drawingGroup.Accept(visitor);

			return visitor.HitTestResult;
		}

		/// <summary>
		/// Move all selected shapes with offset
		/// </summary>
		/// <param name="offset"></param>
		public void TranslateSelectedShapes(Vector2 offset) {
			if (m_drawingGroup == null) {
				return;
			}

			long time = 0;

			// The move is applied at time 0, and the selection tool is passed as the custom move
			// callback; the as cast gives null if the selection tool does not implement
			// ICustomMoveCallback.
			MoveVisitor moveVisitor = new MoveVisitor(offset, time, SelectionDrawingTool as ICustomMoveCallback);
			m_drawingGroup.Accept(moveVisitor);

			SetDirty();

			UpdateAnchors(highlightAnchorIndex: -1);
		}

		/// <summary>
		/// Delete selected
		/// </summary>
		public void DeleteSelectedShapes() {
			if (m_drawingGroup == null) {
				return;
			}

			// Iterates downward so removals do not shift unvisited indices, and skips the anchor
			// group. Afterwards UpdateMeasuresPrivate(null) promotes another measure if the
			// reference was deleted, and anchors are recomputed for the now empty selection.
			for (int i = m_drawingGroup.ChildCount - 1; i >= 0; i--) {
				INode child = m_drawingGroup.Children[i];
				if (child.IsSelected == true) {
					if (child != m_anchorGroup) {
						m_drawingGroup.RemoveChild(child);
					}
				}
			}

			UpdateMeasuresPrivate(null);
			SetDirty();
			MarkCompositionDrawingDocumentAsDirty();
			UpdateAnchors(highlightAnchorIndex: -1);
			RaiseCanExecuteChanged(DeleteSelectedShapesCommand);
			RaiseCanClear();
		}

		/// <summary>
		/// Update the color of all selected shapes
		/// </summary>
		/// <param name="color"></param>
		private void UpdateColorOfSelectedShapes(Color color) {
			// Only the line stroke of shape children is recolored; fills and text keep their
			// colors, and selected children that are not IShape are skipped.
			if (m_drawingGroup == null) {
				return;
			}

			for (int i = m_drawingGroup.ChildCount - 1; i >= 0; i--) {
				INode child = m_drawingGroup.Children[i];
				if (child.IsSelected == true) {
					if (child != m_anchorGroup) {
						IShape shape = child as IShape;
						if (shape != null) {
							shape.LineAttribute.Stroke = new SolidColorBrush(color);
						}
					}
				}
			}

			SetDirty();
			MarkCompositionDrawingDocumentAsDirty();
		}

		/// <summary>
		/// Returns true if shapes are selected, else false
		/// </summary>
		/// <returns></returns>
		public bool HasSelection() {
			bool hasSelection = false;

			if (m_drawingGroup == null) {
				return false;
			}

			foreach (INode child in m_drawingGroup.Children) {
				if (child.IsSelected == true) {
					hasSelection = true;
					break;
				}
			}

			return hasSelection;
		}

		/// <summary>
		/// Returns the number of selected shapes
		/// </summary>
		public int SelectionCount {
			get {
				if (m_drawingGroup == null) {
					return 0;
				}

				int count = 0;
				foreach (INode child in m_drawingGroup.Children) {
					if (child.IsSelected == true) {
						count++;
					}
				}

				return count;
			}
		}


		/// <summary>
		/// Returns null, not an empty list, when nothing is selected or no group is set, so callers
		/// check for null before reading Count, as Clear and UpdateAnchors do.
		/// </summary>
		public NodeList Selection {
			get {
				if (m_drawingGroup == null) {
					return null;
				}

				NodeList selection = null;
				foreach (INode child in m_drawingGroup.Children) {
					if (child.IsSelected == true) {
						if (selection == null) {
							selection = new NodeList();
						}
						selection.Add(child);
					}
				}

				return selection;
			}
		}

		/// <summary>
		/// Unselect all
		/// </summary>
		public void ClearSelection() {
			// Clearing the selection also hides anchors and returns to a pending return tool,
			// which ends a temporary selection started by PushSelectionTool.
			if (m_drawingGroup == null) {
				return;
			}

			foreach (INode child in m_drawingGroup.Children) {
				child.IsSelected = false;
			}

			UpdateAnchors(highlightAnchorIndex: -1);
			PopDrawingToolIfRequired();
			RaiseCanExecuteChanged(DeleteSelectedShapesCommand);			
			RaiseCanClear();
		}

		/// <summary>
		/// For all selected items, sets the TempFlags on the DrawingTimeIsReplaced
		/// 
		/// This is used to tell the compositing system that time on the drawing items
		/// have been replaced in the scope of this single changeset.  Typically,
		/// programs that unite previous time every time a new time is set will 
		/// incorrectly chose the union of prev time and new time values.
		/// </summary>
		public void ResetDrawingObjectTimeOnSelectedShapes() {
			if (m_drawingGroup == null) {
				return;
			}

			foreach (INode child in m_drawingGroup.Children) {
				if (child.IsSelected == true) {
					child.TempFlags |= TempNodeFlags.DrawingTimeIsReplaced;
				}
			}
		}

		/// <summary>
		/// Call this when we are mouse-down and on an anchor (which is also still on the shape)
		/// </summary>
		public void ShowAnchor(INode node, int anchorIndex) {
			// Reveals only the given anchor of the node; other rectangles keep their visibility
			// and nothing is highlighted.
			ShowAnchors(node, anchorIndex, -1);
		}

		/// <summary>
		/// Call this when we unselect an anchor / shape and we want to clear all anchor-highlight-visibility states
		/// </summary>
		public void HideAllAnchors() {
			// Hides every rectangle in the anchor group. The video player check matches
			// UpdateAnchors and ShowAnchors, which rely on GetTime.
			if (m_anchorGroup == null || m_videoPlayerViewModel == null) {
				return;
			}

			for (int i = 0; i < m_anchorGroup.ChildCount; i++) {
				IRectangle anchorRectangle = m_anchorGroup.Children[i] as IRectangle;
				anchorRectangle.IsVisible = false;
			}
		}

		/// <summary>
		/// Set the anchor position, using MVC Notification Pattern
		/// </summary>
		public void SetAnchorPos(INode node, int index, DataTime time, Vector2 pos) {
			// After a measure anchor moves, lengths are recomputed: moving the reference updates
			// all other measures, and moving another measure updates only that one.
			node.SetAnchorPos(index, time, pos);

			if (node is IMeasure) {
				UpdateMeasuresPrivate(node as IMeasure);
			}
		}

		/// <summary>
		/// Replaces the selection with the given list, counting how many nodes were selected
		/// before. A pending return tool is restored only when a non-empty selection is cleared to
		/// nothing, for example two selected and an empty list passed. An empty list on an empty
		/// selection leaves the tool alone.
		/// </summary>
		public void SelectShapes(NodeList shapes) {
			if (m_drawingGroup == null) {
				return;
			}

			// unselect everything
			int selectionCount = 0;
			foreach (INode node in m_drawingGroup.Children) {
				if (node.IsSelected == true) {
					selectionCount++;
					node.IsSelected = false;
				}
			}

			// reselect only those in the list
			int numSelected = 0;
			if (shapes != null) {
				foreach (INode child in shapes) {
					child.IsSelected = true;
					numSelected++;
				}
			}

			if (m_popToDrawingTool != null && selectionCount > 0 && numSelected == 0) {
				PopDrawingToolIfRequired();
			}

			UpdateAnchors(highlightAnchorIndex: -1);
			RaiseCanExecuteChanged(DeleteSelectedShapesCommand);
			RaiseCanClear();
		}

		/// <summary>
		/// Find the anchor that pos is within its hit-test region, and highlight it
		/// </summary>
		public HitTestResult HighlightAnchor(Vector2 pos) {
			// Hit-tests with anchor search on and no node time provider. The closest anchor index
			// is then passed to UpdateAnchors, so that anchor of a single selected node is drawn
			// at HighlightAnchorSize.
			if (m_drawingGroup == null) {
				return null;				
			}

			if (m_drawingSettings.EnableAnchors == false) {
				return null;
			}

			Rect2 hitRect = GetHitRect(pos);

			long time = m_videoPlayerViewModel.VideoPosition;
			HitTestRectVisitor visitor = new HitTestRectVisitor(time, hitRect, null, true);
			m_drawingGroup.Accept(visitor);

			UpdateAnchors(visitor.HitTestResult.ClosestAnchorIndex);

			return visitor.HitTestResult;
		}
		#endregion

		#region Delegates
		/// <summary>
		/// Each routed command is created once, on first use, in a static field and shared by every
		/// instance. Per-instance behavior comes from the bindings that InitCommandBindings adds.
		/// </summary>
		private static RoutedCommand m_ClearCommand;
		public ICommand ClearCommand {
			get {
				if (m_ClearCommand == null) {
					m_ClearCommand = new RoutedCommand("Drawing.Clear", typeof(PresenterCommands));
				}
				return m_ClearCommand;
			}
		}

		private static RoutedCommand m_UndoCommand;
		public ICommand UndoCommand {
			get {
				if (m_UndoCommand == null) {
					m_UndoCommand = new RoutedCommand("Drawing.Undo", typeof(PresenterCommands));
				}
				return m_UndoCommand;
			}
		}

		private static RoutedCommand m_DeleteSelectedShapesCommand;
		public ICommand DeleteSelectedShapesCommand {
			get {
				if (m_DeleteSelectedShapesCommand == null) {
					m_DeleteSelectedShapesCommand = new RoutedCommand("Drawing.DeleteSelectedShapes", typeof(PresenterCommands));
				}
				return m_DeleteSelectedShapesCommand;
			}
		}

		private static RoutedCommand m_SelectDrawingToolCommand;
		public ICommand SelectDrawingToolCommand {
			get {
				if (m_SelectDrawingToolCommand == null) {
					m_SelectDrawingToolCommand = new RoutedCommand("Drawing.SelectDrawingTool", typeof(PresenterCommands));
				}
				return m_SelectDrawingToolCommand;
			}
		}

		private static RoutedCommand m_SelectColorCommand;
		public ICommand SelectColorCommand {
			get {
				if (m_SelectColorCommand == null) {
					m_SelectColorCommand = new RoutedCommand("Drawing.SelectColor", typeof(PresenterCommands));
				}
				return m_SelectColorCommand;
			}
		}

		private static RoutedCommand m_selectPreviousDrawingToolCommand;
		public ICommand SelectPreviousDrawingToolCommand {
			get {
				if (m_selectPreviousDrawingToolCommand == null) {
					m_selectPreviousDrawingToolCommand = new RoutedCommand("Drawing.SelectPreviousDrawingTool", typeof(PresenterCommands));
				}
				return m_selectPreviousDrawingToolCommand;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Each read creates a new DocumentLock over the video player. The event dispatchers wrap
		/// it in using, so it is disposed when dispatch ends.
		/// </summary>
		private DocumentLock Lock {
			get {
				return new DocumentLock(m_videoPlayerViewModel, null);
			}
		}

		/// <summary>
		/// Finishes the tool's gesture, clears IsDrawing and releases the document lock, so it can
		/// close a gesture started by RaiseMouseDown that has no matching mouse-up.
		/// </summary>
		public void FinishCurrentWork() {
			if (m_currentDrawingTool != null) {
				m_currentDrawingTool.Finish();
			}

			IsDrawing = false;

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		public void UpdateMeasures(IMeasure measure) {
			UpdateMeasuresPrivate(measure);
		}

		public void AddKeyword(string keywordString) {
			AddKeywordInternal(keywordString);
		}

		public void AddAudioAnnotationAndStartRecording() {
			AddAudioAnnotationInternal();
		}

		public void StopAudioAnnotationRecording() {
			if (m_audioAnnotationRecordingViewModel != null) {
				m_audioAnnotationRecordingViewModel.StopRecording();
			}
		}

		private void Undo_Execute(object sender, ExecutedRoutedEventArgs e) {
			Undo();
		}
		private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = CanUndo;
		}

		private void Clear_Execute(object sender, ExecutedRoutedEventArgs e) {
			Clear();
		}

		/// <summary>
		/// With the selection tool, Clear acts on the selection, so it is allowed only when
		/// something is selected. Otherwise an attached anchor group counts as a child that Clear
		/// keeps. A document holding only the anchor group has ChildCount 1 and reports false; one
		/// shape plus anchors gives 2 &gt; 1 and reports true.
		/// </summary>
		public bool CanClear {
			get {
				if (m_drawingGroup == null) {
					return false;
				}

				if (IsActive == false) {
					return false;
				}

				if (CurrentDrawingTool is SelectionDrawingTool) {
					return HasSelection();
				}

				int anchorGroupChildCount = 0;
				if (m_anchorGroup != null && m_drawingGroup.ContainsChild(m_anchorGroup)) {
					anchorGroupChildCount = 1;
				}

				return m_drawingGroup != null && (m_drawingGroup.ChildCount > anchorGroupChildCount);
			}
		}
		private void Clear_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = CanClear;
		}

		public bool CanSelectDrawingTool {
			get {
				return true;
			}
		}
		private void SelectDrawingTool_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = CanSelectDrawingTool;
		}

		private void SelectDrawingTool_Execute(object sender, ExecutedRoutedEventArgs e) {
			if (e.Parameter is IDrawingTool) {
				CurrentDrawingTool = (IDrawingTool)e.Parameter;
			}
		}

		public bool CanSelectPreviousDrawingTool {
			get {
				// The previous tool is not offered when it is the selection tool, so this command
				// only returns to a drawing tool.
				return m_previousDrawingTool != null && m_previousDrawingTool is SelectionDrawingTool == false;
			}
		}
		private void SelectPreviousDrawingTool_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = CanSelectPreviousDrawingTool;
		}

		private void SelectPreviousDrawingTool_Execute(object sender, ExecutedRoutedEventArgs e) {
			SetDrawingTool(m_previousDrawingTool);
		}

		public bool CanSelectColor {
			get {
				return CurrentDrawingTool != null;
			}
		}

		private void SelectColor_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = CanSelectColor;
		}

		private void SelectColor_Execute(object sender, ExecutedRoutedEventArgs e) {
			// Only DrawingColor parameters are applied; any other command parameter is ignored.
			if (e.Parameter is DrawingColor) {
				SetColorToCurrentDrawingTool(e.Parameter as DrawingColor);
			}
		}

		private void DeleteSelectedShapes_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
			e.CanExecute = HasSelection();
		}

		private void DeleteSelectedShapes_Execute(object sender, ExecutedRoutedEventArgs e) {
			DeleteSelectedShapes();
		}

		/// <summary>
		/// Binds each shared static command to this instance's handlers. It runs last in the
		/// constructor, after the tools and the current tool exist, because the CanExecute handlers
		/// read them.
		/// </summary>
		private void InitCommandBindings() {
			AddLocalCommandBinding(UndoCommand, Undo_Execute, Undo_CanExecute);
			AddLocalCommandBinding(ClearCommand, Clear_Execute, Clear_CanExecute);
			AddLocalCommandBinding(SelectDrawingToolCommand, SelectDrawingTool_Execute, SelectDrawingTool_CanExecute);
			AddLocalCommandBinding(SelectColorCommand, SelectColor_Execute, SelectColor_CanExecute);
			AddLocalCommandBinding(DeleteSelectedShapesCommand, DeleteSelectedShapes_Execute, DeleteSelectedShapes_CanExecute);
			AddLocalCommandBinding(SelectPreviousDrawingToolCommand, SelectPreviousDrawingTool_Execute, SelectPreviousDrawingTool_CanExecute);
		}

		private void RaiseCanClear() {
			RaiseCanExecuteChanged(ClearCommand);
			RaisePropertyChanged("CanClear");
		}

		private void RaiseCanUndoRedo() {
			RaiseCanExecuteChanged(UndoCommand);
			RaisePropertyChanged("CanUndo");
			RaisePropertyChanged("CanRedo");
		}

		/// <summary>
		/// Copies the tool list and removes the time code tool for presenter item segment owners.
		/// The break after Remove is required: changing a List during foreach makes the next
		/// MoveNext throw InvalidOperationException.
		/// </summary>
		private List<IDrawingTool> DrawingToolsForTarget() {
			List<IDrawingTool> tools = new List<IDrawingTool>(m_drawingTools);

			// remove timecode for presenter item segments
			if (DrawingDocumentOwner != null && DrawingDocumentOwner is IPresenterItemSegment) {

				foreach (IDrawingTool drawingTool in tools) {
					if (drawingTool is TimeCodeDrawingTool) {
						tools.Remove(drawingTool);
						break;
					}
				}
			}

			return tools;
		}


		private void ValidateDrawingToolForTarget() {
			// If the current tool was filtered out for the new target, the first remaining tool,
			// the scribble tool, becomes current. DrawingTools builds a fresh list on each of its
			// reads here.
			if (DrawingTools.Contains(m_currentDrawingTool) == false && DrawingTools.Count > 0) {
				SetDrawingTool(DrawingTools[0]);
			}
		}

		/// <summary>
		/// Throws on any broken precondition. The editing tool becomes current directly rather than
		/// through SetDrawingTool, which refuses to switch while an editing tool is open. The
		/// replaced tool is kept in m_preEditingDrawingTool for FinishEditingTool to restore.
		/// Finish is called before Activate so the new tool starts without leftover gesture state.
		/// </summary>
		private void StartEditingTool(IEditingToolViewModel editingToolViewModel) {
			if (m_editingToolViewModel != null) {
				throw new NotImplementedException("DrawingViewModel.StartEditingTool: m_editingToolViewModel != null");
			}

			if (editingToolViewModel == null) {
				throw new NotImplementedException("DrawingViewModel.StartEditingTool: editingToolViewModel == null");
			}

			if (editingToolViewModel.EditingTool == null) {
				throw new NotImplementedException("DrawingViewModel.StartEditingTool: editingToolViewModel.EditingTool == null");
			}

			if (m_currentDrawingTool != null) {
				m_currentDrawingTool.Finish();
				m_currentDrawingTool.Activate(null);
			}

			m_preEditingDrawingTool = m_currentDrawingTool;
			m_currentDrawingTool = editingToolViewModel.EditingTool;
			m_editingToolViewModel = editingToolViewModel;

			m_currentDrawingTool.Finish();
			m_currentDrawingTool.Activate(this);

			m_editingToolViewModel.FinishRequested += EditingToolViewModel_FinishRequested;

			RaisePropertyChanged("CurrentDrawingTool");
			RaisePropertyChanged("EditingToolViewModel");
			RaiseCanClear();
		}

		/// <summary>
		/// Reverses StartEditingTool. m_editingToolViewModel must be cleared before SetDrawingTool
		/// is called, otherwise SetDrawingTool would still see editing mode and return without
		/// restoring the previous tool. The handler is removed before disposal so the disposed view
		/// model no longer calls back.
		/// </summary>
		private void FinishEditingTool() {
			if (m_editingToolViewModel == null) {
				throw new NotImplementedException("DrawingViewModel.FinishEditingTool: m_editingToolViewModel == null");
			}

			if (m_currentDrawingTool == null) {
				throw new NotImplementedException("DrawingViewModel.FinishEditingTool: m_currentDrawingTool == null");
			}

			if (m_currentDrawingTool != m_editingToolViewModel.EditingTool) {
				throw new NotImplementedException("DrawingViewModel.FinishEditingTool: m_currentDrawingTool != m_editingToolViewModel.EditingTool");
			}

			m_currentDrawingTool.Finish();
			m_currentDrawingTool.Activate(null);

			m_editingToolViewModel.FinishRequested -= EditingToolViewModel_FinishRequested;
			m_editingToolViewModel.Dispose();
			m_editingToolViewModel = null;

			IDrawingTool drawingTool = m_preEditingDrawingTool;
			m_preEditingDrawingTool = null;

			SetDrawingTool(drawingTool);

			RaisePropertyChanged("EditingToolViewModel");
		}

		/// <summary>
		/// Central tool switch, refused while an editing tool is open. Otherwise it clears the
		/// pending return tool, finishes and deactivates the old tool, records it as previous and
		/// stores the new tool's id as the settings default. It then activates the new tool and
		/// copies its color, stroke thickness and font size into the Current properties shown by
		/// the view.
		/// </summary>
		private void SetDrawingTool(IDrawingTool drawingTool) {
			if (m_editingToolViewModel != null) {
            try {
				    throw new NotImplementedException("must not call SetDrawingTool() while in EditingTool mode");
            }
            catch(Exception) {
            }
				return;
			}

			m_popToDrawingTool = null;

			if (m_currentDrawingTool != null) {
				m_currentDrawingTool.Finish();
				m_currentDrawingTool.Activate(null);
			}

			m_previousDrawingTool = m_currentDrawingTool;
			m_currentDrawingTool = drawingTool;

			// A null tool stores Arrow as the default id.
			m_drawingSettings.DefaultDrawingTool = (m_currentDrawingTool != null)
				? m_currentDrawingTool.Id
			    : DrawingToolIdsEnum.Arrow;

			if (m_currentDrawingTool != null) {
				m_currentDrawingTool.Finish();
				m_currentDrawingTool.Activate(this);

				if (m_currentDrawingTool is SelectionDrawingTool == false) {
					// update current color
					IBrush stroke = null;
					double strokeThickness = m_currentDrawingTool.LineAttribute.StrokeThickness;
					ITextDrawingTool colorOverTextToolTextAttribute = m_currentDrawingTool as ITextDrawingTool;
					// Text tools other than time code show their text color as the current color;
					// all other tools show their line stroke. A brush that is not a
					// SolidColorBrush leaves CurrentColor unchanged.
					if (colorOverTextToolTextAttribute != null && (m_currentDrawingTool is TimeCodeDrawingTool) == false) {
						stroke = colorOverTextToolTextAttribute.TextAttribute.Stroke;
					}
					else if (m_currentDrawingTool.LineAttribute != null) {
                        stroke = m_currentDrawingTool.LineAttribute.Stroke;
					}

					if (stroke != null && stroke is SolidColorBrush) {
						CurrentColor = ((SolidColorBrush)stroke).Color;
					}

					// update current stroke thickness
					CurrentStrokeThickness = strokeThickness;

					// update current font size (if font size is applicable)
					IBaseTextDrawingTool baseTextTool = m_currentDrawingTool as IBaseTextDrawingTool;
					// Font size is copied only from tools exposing a text attribute; otherwise
					// CurrentFontSize keeps the last text tool's value.
					if (baseTextTool != null) {
						CurrentFontSize = baseTextTool.TextAttribute.Size;
					}
				} else {
					RaiseCanClear();

					// mediacomponent sets the currentColor (when selecting node as item)
                    // so we don't want to arbitrary reset it
					if (CurrentColor == null) {
						if (m_colorPalette.Count > 0) {
							CurrentColor = m_colorPalette[0].Color;
						}
						else {
							CurrentColor = new Color(1, 1, 1, 1);
						}
					}
				}
			}

			UpdateScribbleSegmentLength();

			RaisePropertyChanged("CurrentDrawingTool");
			RaisePropertyChanged("CanModifyStrokeThickness");
			RaisePropertyChanged("CanModifyFontSize");
			RaiseCanClear();
		}

		/// <summary>
		/// The color is persisted per tool id first, even for the selection tool, whose attributes
		/// do not change; for it only CurrentColor reflects the choice. Text tools other than time
		/// code get a new text brush. Other tools get a new line stroke brush, and a tool without a
		/// line attribute receives one using CurrentStrokeThickness. Dependent sizes are then
		/// recalculated.
		/// </summary>
		private void SetColorToCurrentDrawingTool(IDrawingColor drawingColor) {
			m_drawingSettings.PersistColor(m_currentDrawingTool.Id, drawingColor.Id);

			ITextDrawingTool colorOverTextToolTextAttribute = m_currentDrawingTool as ITextDrawingTool;
			if (colorOverTextToolTextAttribute != null && (m_currentDrawingTool is TimeCodeDrawingTool) == false) {
				colorOverTextToolTextAttribute.TextAttribute.Stroke = new SolidColorBrush(drawingColor.Color);
			}
			else if (m_currentDrawingTool is SelectionDrawingTool == false) {
				if (m_currentDrawingTool.LineAttribute != null) {
					m_currentDrawingTool.LineAttribute.Stroke = new SolidColorBrush(drawingColor.Color);
				}
				else {
					m_currentDrawingTool.LineAttribute = new LineAttribute() {
						Stroke = new SolidColorBrush(drawingColor.Color), 
						StrokeThickness = CurrentStrokeThickness
					};
				}
			}

			UpdateDependentDrawingToolProperties(m_currentDrawingTool);

			CurrentColor = drawingColor.Color;
		}

		/// <summary>
		/// Persists the thickness and writes it into non-selection tools, creating a line attribute
		/// in CurrentColor if one is missing. Dependent sizes are then recomputed: an arrow tool
		/// set to 0.6 gets head Size (3.6, 2.4).
		/// </summary>
		private void SetStrokeThicknessToCurrentDrawingTool(double strokeThickness) {
			m_drawingSettings.PersistStrokeThickness(m_currentDrawingTool.Id, strokeThickness);

			if (m_currentDrawingTool is SelectionDrawingTool == false) {
				if (m_currentDrawingTool.LineAttribute != null) {
					m_currentDrawingTool.LineAttribute.StrokeThickness = strokeThickness;
				}
				else {
					m_currentDrawingTool.LineAttribute = new LineAttribute() { 
						Stroke = new SolidColorBrush(CurrentColor),
						StrokeThickness = strokeThickness
					};
				}
			}

			UpdateDependentDrawingToolProperties(m_currentDrawingTool);

			CurrentStrokeThickness = strokeThickness;
		}

		/// <summary>
		/// Only tools exposing a text attribute change size. The float cast stores the value at
		/// single precision, so 4.5 stays exact while a value such as 0.1 is slightly altered.
		/// </summary>
		private void SetFontSizeToCurrentDrawingTool(double fontSize) {
			m_drawingSettings.PersistFontSize(m_currentDrawingTool.Id, fontSize);

			IBaseTextDrawingTool baseTextTool = m_currentDrawingTool as IBaseTextDrawingTool;
			if (baseTextTool != null && baseTextTool.TextAttribute != null) {
				baseTextTool.TextAttribute.Size = fontSize;
			}

			UpdateDependentDrawingToolProperties(m_currentDrawingTool);

			CurrentFontSize = (float)fontSize;
		}

		/// <summary>
		/// When no undo snapshot exists yet, the copy becomes the undo snapshot immediately and
		/// nothing is staged. Otherwise it waits in m_pendingUndoGroup until
		/// CommitPendingUndoGroup, so an uncommitted gesture leaves the older snapshot intact. Redo
		/// is dropped in both cases because a new change is starting.
		/// </summary>
		private void CreatePendingUndoGroup() {
			if (m_drawingGroup == null) {
				return;
			}

			if (m_undoStack == null) {
				m_undoStack = m_drawingGroup.Clone() as IGroup;
				m_pendingUndoGroup = null;
			}
			else {
				m_pendingUndoGroup = m_drawingGroup.Clone() as IGroup;
			}

			m_redoStack = null;
		}

		private void CommitPendingUndoGroup() {
			if (m_pendingUndoGroup != null) {
				m_undoStack = m_pendingUndoGroup;
				m_redoStack = null;
				m_pendingUndoGroup = null;
			}
		}

		/// <summary>
		/// Stores a copy of the current group in one snapshot slot and empties the other, which
		/// keeps undo and redo mutually exclusive: redo true fills the redo slot and clears undo,
		/// and false does the reverse.
		/// </summary>
		private void PushDocumentInternal(bool redo) {
			if (m_drawingGroup == null) {
				return;
			}

			if (redo) {
				m_redoStack = m_drawingGroup.Clone() as IGroup;
				m_undoStack = null;
			}
			else {
				m_undoStack = m_drawingGroup.Clone() as IGroup;
				m_redoStack = null;
			}
		}

		private void ViewBoxManager_ViewBoxChanged(IViewBoxManager sender) {
			UpdateScribbleSegmentLength();
		}

		/// <summary>
		/// Scribbles are a special kind of shape, for instance their segment length is variable, so that
		/// the cursor algoritm should have a "resolution" of a few pixels, and that means that the segment length in 
		/// world cooridnates will depend on the viewbox ratio. This method should be called everytime the viewbox will
		/// change.
		/// </summary>
		private void UpdateScribbleSegmentLength() {
			// Converts the 4 and 10 pixel limits into model lengths at the current zoom and
			// applies the parent scale. At 0.05 model units per pixel and a scale of 1, segments
			// run from 0.2 to 0.5 units. The update is skipped without a manager, or before its
			// view-to-model transform is valid, which leaves the previous limits.
			if (ViewBoxManager == null) {
				return;
			}

			// ensure a valid ViewToModel transform exists
			if (ViewBoxManager.ViewToModelTransform.IsValid == false) {
				return;
			}

			// the origin can be ignored, because distance vectors are unaffected by translation.
			Vector2 viewVectorMin = ViewBoxManager.ScaleViewToModel(new Vector2(MIN_SEGMENT_LENGTH_IN_PIXELS, 0));
			Vector2 viewVectorMax = ViewBoxManager.ScaleViewToModel(new Vector2(MAX_SEGMENT_LENGTH_IN_PIXELS, 0));

			ScribbleDrawingTool scribbleDrawingTool = ScribbleDrawingTool as ScribbleDrawingTool;
			if (scribbleDrawingTool != null) {
				scribbleDrawingTool.MinSegmentLength = viewVectorMin.X * CumulativePixelScale;
				scribbleDrawingTool.MaxSegmentLength = viewVectorMax.X * CumulativePixelScale;
			}
		}

		/// <summary>
		/// List.Find returns null for an unknown id, so reading .Color throws
		/// NullReferenceException. The catch then falls back to the first palette color, or to null
		/// for an empty palette.
		/// </summary>
		private Color GetColorFromColorPalette(DrawingColorIdsEnum id) {
			Color color = null;

			try {
				color = m_colorPalette.Find(x => (x.Id == id)).Color;
			}
			catch (Exception) {
				color = (m_colorPalette.Count > 0) ? m_colorPalette[0].Color : null;
			}

			return color;
		}

		/// <summary>
		/// Runs when the keyboard appears. It needs a current tool that provides an edited text
		/// node, and returns false otherwise, which suppresses the visibility event. Editing an
		/// existing node through the selection tool first takes an undo snapshot. The view box
		/// center and zoom are saved for StopEditingTextNode. The view is then moved relative to
		/// KeyboardRect, which must already be set.
		/// </summary>
		private bool StartEditingTextNode() {
			// no-op if we are not in EditedTextNodeProvider mode
			IEditedTextNodeProvider etnp = CurrentDrawingTool as IEditedTextNodeProvider;
			if (etnp == null) {
				return false;
			}

			ITextNode tn = etnp.EditedTextNode;
			if (tn == null) {
				return false;
			}

			m_isEditingTextNode = true;
			m_isParentViewBoxConstrained = false;

			if (CurrentDrawingTool is SelectionDrawingTool) {
				PushDocument(false);
			}

			m_oldViewBoxCenter = ViewBoxManager.ViewBoxCenter;
			m_oldZoomFactor = ViewBoxManager.ZoomFactor;

			DataTime time = GetTime();
			Vector2 size = tn.TextBoxSize.GetValue(time);

			// adjust ViewBoxManager so the drawing cursor becomes visible again
			if (size.X <= 0 || size.Y <= 0) {
				// When nested in a parent view, the parent is moved instead and its center and
				// zoom replace the saved ones. m_isParentViewBoxConstrained tells
				// StopEditingTextNode which manager to restore.
				if (m_parentViewBoxManager != null) {
					m_oldViewBoxCenter = m_parentViewBoxManager.ViewBoxCenter;
					m_oldZoomFactor = m_parentViewBoxManager.ZoomFactor;

					m_parentViewBoxManager.BeginViewBoxConstraintMode(ViewBoxConstraintMode.NoConstraint);
					m_isParentViewBoxConstrained = true;

					// now lets assume a height of two lines below text baseline
					Rect2 rect = tn.RenderedBoundingBox;
					// Line height is estimated as the bounding box height divided by the number of
					// newline-separated lines. Height 12 with three lines gives 4, so the offset
					// added to P11 is (0, 8).
					double fontSize = rect.Height;

					string text = tn.Text.GetValue(time);
					if (!String.IsNullOrEmpty(text)) {
						string[] lines = text.Split(new char[] { '\n' });
						if (lines.Length > 0) {
							fontSize = rect.Height / lines.Length;
						}
					}

					Vector2 offset = new Vector2(0, fontSize * 2);

					Rect2 keyboardRect = new Rect2(
						ViewBoxManager.TransformModelToView(rect.P00),
						ViewBoxManager.TransformModelToView(rect.P11 + offset)
					);

					// If the extended rect's P01.Y lies beyond the keyboard rect's P00.Y in view
					// coordinates, the parent is shifted by exactly that difference.
					if (keyboardRect.P01.Y > KeyboardRect.P00.Y) {
						Vector2 shift = new Vector2(0, keyboardRect.P01.Y - KeyboardRect.P00.Y);
						m_parentViewBoxManager.Shift(shift, true);
					}
				}
				else {
					// Without a parent, the zoom factor becomes 0.1. Then 50 pixels, scaled by
					// CumulativePixelScale, are converted to a model y, and the view is shifted by
					// the negated difference between that y and the node's position.
					ViewBoxManager.ZoomFactor = 0.1;
					ViewBoxManager.BeginViewBoxConstraintMode(ViewBoxConstraintMode.NoConstraint);

					Vector2 kdy = new Vector2(0, 50.0 * CumulativePixelScale);
					kdy = ViewBoxManager.TransformViewToModel(kdy);

					Vector2 shiftCenter = tn.Position.GetValue(time);
					Vector2 shiftVector = new Vector2(0, (kdy.Y - shiftCenter.Y));

					// Negate the shift to go upwards
					ViewBoxManager.Shift(-shiftVector, true);

					// K1: Left, Bottom
					Vector2 k1 = ViewBoxManager.TransformViewToModel(KeyboardRect.P00);
					// K2: Upper, Right
					Vector2 k2 = ViewBoxManager.TransformViewToModel(KeyboardRect.P11);
					double keyboardOverlapY = (k1.Y - ViewBoxManager.OriginalViewBox.P01.Y);

					Vector2 predictedScrollVector = new Vector2(0, keyboardOverlapY);

					// The follow-up scroll for keyboard overlap is applied only when positive, and
					// it is clamped to the earlier shift. With shiftVector.Y at -6 and an overlap
					// of 9, the scroll is limited to 6.
					if (predictedScrollVector.Y > 0) {
						if (predictedScrollVector.Y > -shiftVector.Y) {
							predictedScrollVector.Y = -shiftVector.Y;
						}

						// Reset ViewBoxManager to take scrolling into account
						ViewBoxManager.Shift(-predictedScrollVector, true);
					}
				}
			}
			else {
				ViewBoxManager.BeginViewBoxConstraintMode(ViewBoxConstraintMode.NoConstraint);

				// ev1 is the text box in model units. viewBoxWithKeyboard is the current view box
				// with its y range replaced by the model y of 50 pixels and the keyboard rect's
				// P10.Y.
				Rect2 ev1 = new Rect2(tn.Position.GetValue(time), tn.Position.GetValue(time) + tn.TextBoxSize.GetValue(time));
				bool ev1Contained = false;

				Vector2 k1 = ViewBoxManager.TransformViewToModel(KeyboardRect.P00);
				Vector2 k2 = ViewBoxManager.TransformViewToModel(KeyboardRect.P11);
				Rect2 keyboardRect = new Rect2(k1, k2);

				Vector2 kdy = new Vector2(0, 50.0);
				kdy = ViewBoxManager.TransformViewToModel(kdy);

				// find out if textbox would fit to a scrolled viewbox
				Rect2 ev2 = ViewBoxManager.ViewBox;
				Rect2 viewBoxWithKeyboard = ev2;
				viewBoxWithKeyboard[0] = new Vector2(ev2.P00.X, kdy.Y);
				viewBoxWithKeyboard[1] = new Vector2(ev2.P11.X, keyboardRect.P10.Y);
				// There are three outcomes. If the box already lies inside (the intersection
				// equals the box), nothing moves. If it is small enough, it is shifted per axis
				// just enough to bring the crossing edges inside. If it is too large, the zoom
				// resets to 1.0. Example of the second case: an allowed x range of 0 to 100 and a
				// box from -5 to 20 give v.X = 5, and the view shifts by -v.
				if (Rect2.Intersection(ev1, viewBoxWithKeyboard) == ev1) {
					ev1Contained = true;
				}
				else if (ev1.Width <= viewBoxWithKeyboard.Width && ev1.Height <= viewBoxWithKeyboard.Height) {
					Vector2 v = new Vector2(0, 0);

					if (ev1.P00.X < viewBoxWithKeyboard.P00.X) {
						v.X = (viewBoxWithKeyboard.P00.X - ev1.P00.X);
					} else if (ev1.P10.X > viewBoxWithKeyboard.P10.X) {
						v.X = (viewBoxWithKeyboard.P10.X - ev1.P10.X);
					}

					if (ev1.P00.Y < viewBoxWithKeyboard.P00.Y) {
						v.Y = (viewBoxWithKeyboard.P00.Y - ev1.P00.Y);
					} else if (ev1.P01.Y > viewBoxWithKeyboard.P01.Y) {
						v.Y = (viewBoxWithKeyboard.P01.Y - ev1.P01.Y);
					}

					ViewBoxManager.Shift(-v, true);
					ev1Contained = true;
				}

				// if textbox doesnt fit, zoom to keyboard rect
				if (ev1Contained == false) {
					ViewBoxManager.ZoomFactor = 1.0;

					Vector2 k3 = ViewBoxManager.TransformViewToModel(KeyboardRect.P00);
					Vector2 k4 = ViewBoxManager.TransformViewToModel(KeyboardRect.P11);
					Rect2 keyboardRectInModel = new Rect2(k3, k4);
					Rect2 zoomedViewBox = ViewBoxManager.ViewBox;
					Rect2 zoomedViewBoxWithKeyboard = zoomedViewBox;
					zoomedViewBoxWithKeyboard[1] = new Vector2(zoomedViewBox.P11.X, keyboardRectInModel.P10.Y);

					Vector2 topCenter = (keyboardRectInModel.P00 + keyboardRectInModel.P10) * 0.5;
					Vector2 textBoxBottomCenter = (ev1.P01 + ev1.P11) * 0.5;

					// After the zoom reset, a box is moved only if it overlaps the keyboard rect.
					// The midpoint of its P01 and P11 corners is then mapped onto the midpoint of
					// the keyboard's P00 and P10 corners.
					if (Rect2.Intersection(ev1, keyboardRectInModel).IsValid) {
						Vector2 shift = topCenter - textBoxBottomCenter;
						ViewBoxManager.Shift(-shift, true);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Runs when the keyboard hides and acts only if StartEditingTextNode began an edit. An
		/// empty node is removed. A non-empty node is reselected through PushSelectionToolSoon,
		/// while an empty node edited with a text tool instead ends full view. The saved center and
		/// zoom are then restored on whichever manager was moved, and its no-constraint mode is
		/// ended.
		/// </summary>
		private bool StopEditingTextNode() {
			// no-op if we are not in EditedTextNodeProvider mode
			if (m_isEditingTextNode == false) {
				return false;
			}

			m_isEditingTextNode = false;

			bool textNodeIsEmpty = false;
			IEditedTextNodeProvider etnp = CurrentDrawingTool as IEditedTextNodeProvider;
			if (etnp != null) {
				textNodeIsEmpty = RemoveTextNodeIfEmpty(etnp.EditedTextNode);

				if (etnp.EditedTextNode != null) {
					if (!textNodeIsEmpty)
						PushSelectionToolSoon(etnp.EditedTextNode);
					else if (CurrentDrawingTool is ITextDrawingTool)
						RequestFullView(false);
				}

				etnp.EditedTextNode = null;
			}

			if (ViewBoxManager != null) {
				// restore ViewBoxManager
				if (m_parentViewBoxManager != null && m_isParentViewBoxConstrained) {
					m_parentViewBoxManager.SetZoom(m_oldViewBoxCenter, m_oldZoomFactor, true);
					m_parentViewBoxManager.EndViewBoxConstraintMode(ViewBoxConstraintMode.NoConstraint);
				}
				else {
					ViewBoxManager.SetZoom(m_oldViewBoxCenter, m_oldZoomFactor, true);
					ViewBoxManager.EndViewBoxConstraintMode(ViewBoxConstraintMode.NoConstraint);
				}
			}

			// Removing an empty node changes the drawings, clear and undo state, so those
			// notifications are raised only in that case.
			if (textNodeIsEmpty == true) {
				RaisePropertyChanged("HasDrawings");
				RaiseCanClear();
				RaiseCanUndoRedo();
			}

			return true;
		}

		/// <summary>
		/// Add keyword annotation to the document
		/// </summary>
		private void AddKeywordInternal(string keywordString) {
			//
			// add keyword to document regardless of drawingstate
			//
			IDocument document = m_drawingGroup as IDocument;
			// Keywords can be added only when the group is a full document, because placement uses
			// the document's view box.
			if (document == null) {
				return;
			}

			// Adds a keyword text node whatever tool is current. Placement starts from the
			// document view box scaled about its center by 0.95 and 0.80, and the node's
			// attributes are cloned from the text tool.
			Rect2 originalQuadrant = document.ViewBox;
			Rect2 quadrant = originalQuadrant.Scale(originalQuadrant.Center, 0.95, 0.80);

			// previous keyword
			IKeywordNode prevNode = null;
			// Scans from the last child backward, so prevNode is the most recently added keyword,
			// or null when there is none.
			for (int i1 = m_drawingGroup.ChildCount - 1; i1 >= 0; i1--) {
				prevNode = m_drawingGroup.Children[i1] as IKeywordNode;
				if (prevNode != null) {
					break;
				}
			}

			//  Create annotation
			KeywordNode newNode = new KeywordNode(keywordString);

			// find default drawingtool for text to use its attributes
			TextDrawingTool textDrawingTool =
				DrawingTools.Find((IDrawingTool x) => x.Id == DrawingToolIdsEnum.Text) as TextDrawingTool;

			if (textDrawingTool != null) {
				// set line attribute (translate stroke thickness)
				if (textDrawingTool.LineAttribute != null) {
					// Attributes are cloned so later tool changes do not alter the node. Stroke
					// thickness and font size are converted from logical pixels to model units, as
					// TransformLogicalPixelToModel does for anchors.
					newNode.LineAttribute = textDrawingTool.LineAttribute.Clone();
					newNode.LineAttribute.StrokeThickness =
						TransformLogicalPixelToModel(
							newNode.LineAttribute.StrokeThickness);
				}

				// set fill attribute
				if (textDrawingTool.FillAttribute != null) {
					newNode.FillAttribute = textDrawingTool.FillAttribute.Clone();
				}

				// set text attribute
				if (textDrawingTool.TextAttribute != null) {
					newNode.TextAttribute = textDrawingTool.TextAttribute.Clone();
					newNode.TextAttribute.Size =
						TransformLogicalPixelToModel(
							newNode.TextAttribute.Size);
				}
			}

			// position of the node in the model
			DataTime time = GetTime();
			// The first keyword goes to the scaled box's P00 corner. Each later one starts at the
			// previous keyword's position plus its text box size, so a previous keyword at (10,
			// 10) with box (0, 4.2) puts the new one at (10, 14.2).
			Vector2 pos = quadrant.P00;
			if (prevNode != null) {
				pos = prevNode.Position.GetValue(time);
				pos += prevNode.TextBoxSize.GetValue(time);
			}

			DataHelper.SetValue(newNode.Position, time, pos);
			// The box starts with zero width and a height of 1.2 times the font size, the same
			// height factor UpdateDependentDrawingToolProperties uses for text tools.
			DataHelper.SetValue(newNode.TextBoxSize, time, new Vector2(0, newNode.TextAttribute.Size * 1.2));
			newNode.IsEditing = false;

			// push a document onto the undo stack and add node
			PushDocument(pendingUndo: false);
			AddShape(newNode);

			// finish editing
			newNode.IsEditing = true;
			// Committing both the node and the view model empties the rollback list, so a later
			// Rollback cannot remove the keyword.
			newNode.Commit();
			Commit();

			// Switching to the selection tool and handing it the new node as its edited text node
			// is what StartEditingTextNode reads when the keyboard next appears.
			CurrentDrawingTool = SelectionDrawingTool;
			IEditedTextNodeProvider etnd = CurrentDrawingTool as IEditedTextNodeProvider;
			if (etnd != null) {
				etnd.EditedTextNode = newNode;
			}

			return;
		}

		/// <summary>
		/// Only one recording may be in progress; starting another throws until the state-change
		/// handler disposes the current recording view model. The node goes to the P10 corner of
		/// the view box scaled by 0.95, moved left by the node width 12. After an earlier audio
		/// node it goes to that node's position plus its size, e.g. (80, 5) with size (12, 12)
		/// gives (92, 17).
		/// </summary>
		private void AddAudioAnnotationInternal() {
			if (m_audioAnnotationRecordingViewModel != null) {
				throw new Exception("AddAudioAnnotationInternal: still recording anoth audio annotation");
			}

			//
			// add audio annotation to document regardless of drawingstate
			//
			IDocument document = m_drawingGroup as IDocument;
			if (document == null) {
				return;
			}

			// The owner is required because it is passed, as IAnnotatableItem, to the recording
			// view model.
			if (m_drawingDocumentOwner == null) {
				return;
			}

			Rect2 originalQuadrant = document.ViewBox;
			Rect2 quadrant = originalQuadrant.Scale(originalQuadrant.Center, 0.95, 0.95);

			// previous audio annotation
			IAudioAnnotationNode prevNode = null;
			for (int i1 = m_drawingGroup.ChildCount - 1; i1 >= 0; i1--) {
				prevNode = m_drawingGroup.Children[i1] as IAudioAnnotationNode;
				if (prevNode != null) {
					break;
				}
			}

			//  Create audio annotation
			AudioAnnotationNode newNode = new AudioAnnotationNode();

			// position of the node in the model
			DataTime time = GetTime();
			Vector2 nodeSize = new Vector2(12, 12);
			Vector2 pos = quadrant.P10 - new Vector2(nodeSize.X, 0);
			if (prevNode != null) {
				pos = prevNode.Position.GetValue(time);
				pos += prevNode.Size.GetValue(time);
			}
			DataHelper.SetValue(newNode.Position, time, pos);
			DataHelper.SetValue(newNode.Size, time, nodeSize);
			newNode.State = AudioAnnotationNodeState.Recording;

			// push a document onto the undo stack and add node
			PushDocument(pendingUndo: false);
			AddShape(newNode);

			// finish editing
			newNode.Commit();
			Commit();

			//set and enable the selection drawing tool
			CurrentDrawingTool = SelectionDrawingTool;

			// make audio capture object
			if (m_audioAnnotationRecorderViewModel == null) {
				// The recorder view model is created once and reused, while a new recording view
				// model is made for each annotation.
				m_audioAnnotationRecorderViewModel = new AudioAnnotationRecorderViewModel(m_captureComponentFactory);
			}

			// start recording
			IAnnotatableItem annotatableItem = m_drawingDocumentOwner as IAnnotatableItem;
			m_audioAnnotationRecordingViewModel = new AudioAnnotationRecordingViewModel(
				m_audioAnnotationRecorderViewModel, annotatableItem, newNode);

			// take care of lifetime of m_audioAnnotationRecordingViewModel by
			// listening for the recording stopped state
			m_audioAnnotationRecordingViewModel.RecordingStateChanged += AudioAnnotationRecordingViewModel_RecordingStateChanged;

			// start recording
			m_audioAnnotationRecordingViewModel.StartRecording();

			return;
		}

		/// <summary>
		/// Any change out of Recording or Paused into a state other than Recording ends the
		/// recording, so Recording to Paused also ends it while Paused back to Recording keeps it.
		/// The recording view model is then disposed and cleared, which lets
		/// AddAudioAnnotationInternal start the next one. A notification from any other instance
		/// throws.
		/// </summary>
		void AudioAnnotationRecordingViewModel_RecordingStateChanged(
			IAudioAnnotationRecordingViewModel audioAnnotationRecordingViewModel, RecorderState oldState, RecorderState newState, Exception error) {
			if (audioAnnotationRecordingViewModel != m_audioAnnotationRecordingViewModel) {
				throw new Exception("AudioAnnotationRecordingViewModel_RecordingStateChanged: audioAnnotationRecordingViewModel != m_audioAnnotationRecordingViewModel");
			}

			// stop recording
			if ((oldState == RecorderState.Recording && newState != RecorderState.Recording) ||
				(oldState == RecorderState.Paused && newState != RecorderState.Recording)) {

				MediaRecorderException recorderException = error as MediaRecorderException;
				if (recorderException != null) {
					var errorType = recorderException.ErrorType;
				}

				m_audioAnnotationRecordingViewModel.Dispose();
				m_audioAnnotationRecordingViewModel = null;
			}
		}
	
		/// <summary>
		/// Builds g_nrOfAnchors hidden rectangles with a white stroke of 0.2 and black fill at
		/// alpha 0.2. They are reused for whichever node is selected; ShowAnchors positions and
		/// reveals them. The group and each rectangle carry IgnoreInAccept, and TempName labels the
		/// group.
		/// </summary>
		private void CreateAnchorGroup() {
			m_anchorGroup = new Group();
			m_anchorGroup.TempFlags |= TempNodeFlags.IgnoreInAccept;
			m_anchorGroup.TempName = "ANCHORGROUP";

			for (int i = 0; i < g_nrOfAnchors; i++) {
				IRectangle anchorRectangle = new Rectangle();
				anchorRectangle.TempFlags |= TempNodeFlags.IgnoreInAccept;

				anchorRectangle.LineAttribute = new LineAttribute() {
					Stroke = new SolidColorBrush(new Color(1.0, 1.0, 1.0, 1.0)),
					StrokeThickness = 0.2
				};
				anchorRectangle.FillAttribute = new FillAttribute() { 
					FillBrush = new SolidColorBrush(new Color(0.0, 0.0, 0.0, 1.0 / 5)) 
				};
				anchorRectangle.IsVisible = false;

				m_anchorGroup.AddChild(anchorRectangle);
			}
		}

		/// <summary>
		/// Set selection anchors:
		/// 1) clear selection anchors if more than one node is selected
		/// 2) clear selection anchors if no drawing is selected
		/// 3) clear selection anchors if none of the anchors is hit
		/// </summary>
		private void UpdateAnchors(int highlightAnchorIndex) {
			// Anchors are shown only when exactly one node is selected; with zero or several
			// selected, every rectangle stays hidden. The editing tool factory's
			// UpdateTemporaryAttributes runs after every update, including when no anchors are
			// shown.
			if (m_anchorGroup == null || m_videoPlayerViewModel == null) {
				return;
			}

			// disable all anchors. this will get called very often (e.g. opportunistic), so optimize for the common case (eDisabled)
			HideAllAnchors();

			// set single anchors
			NodeList selection = Selection;
			if (selection != null && selection.Count == 1) {
				INode node = selection[0] as INode;
				if (node != null) {
					ShowAnchors(node, -1, highlightAnchorIndex);
				}
			}

			// notify editing-tool-factory about events: selection, commit, rollback, anchor setpos
			if (m_editingToolFactory != null) {
				m_editingToolFactory.UpdateTemporaryAttributes(m_drawingGroup);
			}
		}

		/// <summary>
		/// A valid anchorIndex limits the loop to that one anchor; otherwise all the node's anchors
		/// are shown, capped by the number of rectangles, so a node with 10 anchors shows only 0 to
		/// 7. Each rectangle is centered on its anchor: AnchorSize 10 in a wide view gives a square
		/// from pos - 5 to pos + 5 with stroke 0.5. The highlighted index uses HighlightAnchorSize
		/// instead.
		/// </summary>
		private void ShowAnchors(INode node, int anchorIndex, int highlightAnchorIndex) {
			if (m_anchorGroup == null || m_videoPlayerViewModel == null) {
				return;
			}

			DataTime time = GetTime();

			int startIndex = 0;
			int stopIndex = node.AnchorCount - 1;
			if (anchorIndex >= 0 && anchorIndex < node.AnchorCount) {
				startIndex = anchorIndex;
				stopIndex = anchorIndex;
			}
			for (int i = startIndex; i <= stopIndex && i < m_anchorGroup.ChildCount; i++) {
				Anchor anchor = node.Anchors[i];
				Vector2 anchorPos = node.GetAnchorPos(i, time);

				IRectangle anchorRectangle = m_anchorGroup.Children[i] as IRectangle;
				anchorRectangle.IsVisible = true;

				// show anchor
				double anchorSizeInLogicalPixels = m_drawingSettings.AnchorSize;
				if (i == highlightAnchorIndex) {
					anchorSizeInLogicalPixels = m_drawingSettings.HighlightAnchorSize;
				}

				// transform logical pixels to model coordinates
				double anchorSizeInModelCoordinates = TransformLogicalPixelToModel(anchorSizeInLogicalPixels);

				Vector2 anchorRadiusOffset = new Vector2(anchorSizeInModelCoordinates, anchorSizeInModelCoordinates) * 0.5;
				Rect2 anchorRect = new Rect2(anchorPos - anchorRadiusOffset, anchorPos + anchorRadiusOffset);

				DataHelper.SetValue(anchorRectangle.P0, time, anchorRect.P00);
				DataHelper.SetValue(anchorRectangle.P1, time, anchorRect.P11);

				anchorRectangle.LineAttribute.StrokeThickness = TransformLogicalPixelToModel(m_drawingSettings.AnchorSize / 20);

				anchorRectangle.Commit();
			}
		}

		/// <summary>
		/// Builds a square around the point whose half side is half the touch size.
		/// AnchorTouchSizeInPixels 40 gives 20 pixels, which at 0.05 model units per pixel and a
		/// scale of 1 becomes 1, so the rect spans the point plus and minus (1, 1).
		/// </summary>
		private Rect2 GetHitRect(Vector2 hitPoint) {
			double hitDistanceInLogicalPixels = m_drawingSettings.AnchorTouchSizeInPixels * 0.50;

			// Get the "normal" pixel size, in x axis
			Vector2 viewVector = ViewBoxManager.ScaleViewToModel(new Vector2(hitDistanceInLogicalPixels, 0));
			double hitDistanceInModelCoordinates = viewVector.X * CumulativePixelScale;

			Vector2 distanceVector = new Vector2(hitDistanceInModelCoordinates, hitDistanceInModelCoordinates);
			Rect2 hitRect = new Rect2(hitPoint - distanceVector, hitPoint + distanceVector);
			return hitRect;
		}

		/// <summary>
		/// Starts a gesture. The document lock acquired here is held until RaiseMouseUp,
		/// CancelCurrentWork or FinishCurrentWork releases it, and a failed acquisition drops the
		/// event. The position is converted to model coordinates before MouseDown is raised.
		/// </summary>
		public void RaiseMouseDown(Vector2 position) {
			// ignore if view-model is not active
			if (IsActive == false) {
				return;
			}

			// sometimes the touch events are processed after the view was closed
			// in this cases document-locking is null
			if (m_documentLocking != null && m_documentLocking.TryAcquireLock() == false) {
				return;
			}

			using (DocumentLock documentLock = Lock) {
				LastActionWasRolledBack = false;

				if (MouseDown != null) {
					Vector2 transformedPos = ViewBoxManager.TransformViewToModel(position);
					MouseDrawingEventArgs args = new MouseDrawingEventArgs() { Position = transformedPos };

					MouseDown(this, args);

					// A handler may ask for the same event to be delivered again. It is resent
					// once with the flag reset, and the request is remembered so the matching
					// mouse-up marks the action as not rolled back.
					m_mouseDownEventWasResent = args.ResendEventRequested;

					if (args.ResendEventRequested) {
						args.ResendEventRequested = false;
						MouseDown(this, args);
					}
				}

				// The press time sets the start of the 800 ms threshold that RaiseMouseMove uses
				// for IsDrawing.
				m_mouseDownTime = DateTime.UtcNow;
			}
		}

		public void RaiseMouseMove(Vector2 position) {
			// ignore if view-model is not active
			if (IsActive == false) {
				return;
			}

			// Moves do not acquire the document lock themselves; during a gesture they run while
			// the lock from mouse-down is held.
			using (DocumentLock documentLock = Lock) {
				if (MouseMove != null) {
					Vector2 transformedPos = ViewBoxManager.TransformViewToModel(position);
					MouseDrawingEventArgs args = new MouseDrawingEventArgs() { Position = transformedPos };

					MouseMove(this, args);
				}
			}

			// IsDrawing turns on when a move arrives more than 800 ms after the last mouse-down,
			// e.g. 900 ms later. m_mouseDownTime starts at DateTime.MinValue, so moves before any
			// press also qualify.
			TimeSpan elapsedTime = (DateTime.UtcNow - m_mouseDownTime);
			if (elapsedTime.TotalMilliseconds > 800) {
				IsDrawing = true;
			}
		}

		/// <summary>
		/// Even while inactive, IsDrawing is cleared and the lock released, so a gesture begun
		/// before deactivation does not keep the document locked.
		/// </summary>
		public void RaiseMouseUp(Vector2 position) {
			// ignore if view-model is not active
			if (IsActive == false) {
				IsDrawing = false;

				if (m_documentLocking != null) {
					m_documentLocking.ReleaseLock();
				}
				return;
			}

			using (DocumentLock documentLock = Lock) {
				if (MouseUp != null) {
					Vector2 transformedPos = ViewBoxManager.TransformViewToModel(position);
					MouseUp(this, new MouseDrawingEventArgs() { Position = transformedPos });

					if (m_mouseDownEventWasResent) {
						LastActionWasRolledBack = false;
						m_mouseDownEventWasResent = false;
					}
				}
			}

			IsDrawing = false;

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		/// <summary>
		/// Ends the gesture as a cancel. The staged undo snapshot is dropped so the previous undo
		/// state survives, and MouseUp is raised with CancelCurrentWork set so handlers can tell it
		/// apart from a normal release.
		/// </summary>
		public void CancelCurrentWork(Vector2 position) {
			if (m_documentLocking != null && m_documentLocking.TryAcquireLock() == false) {
				return;
			}

			using (DocumentLock documentLock = Lock) {
				m_pendingUndoGroup = null;

				if (MouseUp != null) {
					Vector2 transformedPos = ViewBoxManager.TransformViewToModel(position);
					MouseUp(this, new MouseDrawingEventArgs() { Position = transformedPos, CancelCurrentWork = true });

					if (m_mouseDownEventWasResent) {
						LastActionWasRolledBack = false;
						m_mouseDownEventWasResent = false;						
					}
				}

			}

			IsDrawing = false;

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		/// <summary>
		/// Each key or character event acquires the lock, dispatches under a DocumentLock and
		/// releases the lock again; if acquisition fails, the event is dropped.
		/// </summary>
		public void RaiseKeyDown(Key key, ModifierKeys modifierKeys) {
			if (m_documentLocking != null && m_documentLocking.TryAcquireLock() == false) {
				return;
			}

			using (DocumentLock documentLock = Lock) {
				if (KeyDown != null) {
					KeyDown(this, new KeyEventArgs() { Key = key, ModifierKeys = modifierKeys });
				}
			}

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		public void RaiseKeyUp(Key key, ModifierKeys modifierKeys) {
			if (m_documentLocking != null && m_documentLocking.TryAcquireLock() == false) {
				return;
			}

			using (DocumentLock documentLock = Lock) {
				if (KeyUp != null) {
					KeyUp(this, new KeyEventArgs() { Key = key, ModifierKeys = modifierKeys });
				}
			}

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		public void RaiseCharPressed(char ch) {
			if (m_documentLocking != null && m_documentLocking.TryAcquireLock() == false) {
				return;
			}

			using (DocumentLock documentLock = Lock) {
				if (CharPressed != null) {
					CharPressed(this, new CharEventArgs() { Char = ch });
				}
			}

			if (m_documentLocking != null) {
				m_documentLocking.ReleaseLock();
			}
		}

		/// <summary>
		/// KeyboardRect is stored before StartEditingTextNode runs because that method positions
		/// the text against it. The visibility event fires only if an edit actually started.
		/// </summary>
		public void RaiseKeyboardDisplayed(Rect2 keyboardRect) {
            IsKeyboardVisible = true;
		    KeyboardRect = keyboardRect;

			bool visibilityChanged = StartEditingTextNode();

			if (visibilityChanged && KeyboardVisibilityChanged != null) {
				KeyboardVisibilityChanged(this, 
						new KeyboardEventArgs() { KeyboardRect = KeyboardRect, IsVisible = true });
			}
		}

		/// <summary>
		/// KeyboardRect is made invalid first. The event is raised only when StopEditingTextNode
		/// had an edit to end.
		/// </summary>
		public void RaiseKeyboardHidden() {
			IsKeyboardVisible = false;
			KeyboardRect = Rect2.Invalid();

			bool visibilityChanged = StopEditingTextNode();

			if (visibilityChanged && KeyboardVisibilityChanged != null) {
				KeyboardVisibilityChanged(this, 
						new KeyboardEventArgs() { KeyboardRect = Rect2.Invalid(), IsVisible = false });
			}
		}

		/// <summary>
		/// If there already is a measurement tool with IsReference == true,
		/// we will update that measurement tool.
		/// 
		/// If there is no measurement tool with IsReference == true, we will set
		/// the new measurement tool to be the reference 
		/// </summary>
		/// <param name="newMeasure"></param>
		private void HandleNewMeasure(IMeasure newMeasure) {
			// Called from AddShape before the measure joins the group. If the group already holds
			// a reference measure, that one is used; otherwise the new measure becomes the
			// reference and takes its unit from settings. Every non-reference measure in the group
			// is then recomputed against the reference at the current time.
			if (m_drawingGroup == null) {
				return;
			}

			FindMeasureVisitor findMeasureReferenceVisitor = new FindMeasureVisitor(true);
			m_drawingGroup.Accept(findMeasureReferenceVisitor);

			IMeasure measure = null;

			if (findMeasureReferenceVisitor.FoundMeasure != null) {
				measure = findMeasureReferenceVisitor.FoundMeasure;
			}
			else {
				measure = newMeasure;
				measure.IsReference = true;

				measure.Unit = m_drawingSettings.LengthMeasureUnit;
			}

			DataTime time = GetTime();
			UpdateNonReferenceMeasuresVisitor updateVisitor = new UpdateNonReferenceMeasuresVisitor(measure, time);
			m_drawingGroup.Accept(updateVisitor);
		}

		/// <summary>
		/// There are three cases. A null measure, passed after deletions, makes sure some measure
		/// is the reference by promoting a non-reference one when none is left. A reference measure
		/// refreshes every non-reference measure. A non-reference measure is updated against the
		/// existing reference; if none exists it becomes the reference itself, and the recursive
		/// call then takes the reference branch once.
		/// </summary>
		private void UpdateMeasuresPrivate(IMeasure measure) {
			DataTime time = GetTime();

			// update visibility of reference measure
			if (measure == null) {
				// find some other reference measure to use if it is not already assigned
				FindMeasureVisitor findMeasureReferenceVisitor = new FindMeasureVisitor(true);
				m_drawingGroup.Accept(findMeasureReferenceVisitor);

				if (findMeasureReferenceVisitor.FoundMeasure == null) {
					// no reference measure => make a non-reference measure the reference
					FindMeasureVisitor findMeasureNonReferenceVisitor = new FindMeasureVisitor(false);
					m_drawingGroup.Accept(findMeasureNonReferenceVisitor);

					if (findMeasureNonReferenceVisitor.FoundMeasure != null) {
						findMeasureNonReferenceVisitor.FoundMeasure.IsReference = true;
					}
				}

				return;
			}

			//  update length of non-reference measure
			if (measure.IsReference) {
				UpdateNonReferenceMeasuresVisitor updateVisitor = new UpdateNonReferenceMeasuresVisitor(measure, time);
				m_drawingGroup.Accept(updateVisitor);
			}
			else {
				FindMeasureVisitor findMeasureReferenceVisitor = new FindMeasureVisitor(true);
				m_drawingGroup.Accept(findMeasureReferenceVisitor);

				if (findMeasureReferenceVisitor.FoundMeasure != null) {
					UpdateNonReferenceMeasuresVisitor updateVisitor = new UpdateNonReferenceMeasuresVisitor(findMeasureReferenceVisitor.FoundMeasure, time);
					measure.Accept(updateVisitor);
				}
				else {
					// no reference => set this as the reference
					measure.IsReference = true;
					UpdateMeasuresPrivate(measure);
				}
			}
		}

		/// <summary>
		/// Removing and re-adding keeps the anchor rectangles as the group's last child after new
		/// shapes are added.
		/// </summary>
		private void MoveAnchorGroupToEnd() {
			if (m_anchorGroup != null) {
				m_drawingGroup.RemoveChild(m_anchorGroup);
				m_drawingGroup.AddChild(m_anchorGroup);
			}
		}

		/// <summary>
		/// Flags the document of the video player's interface provider, which may differ from
		/// m_drawingGroup, with ForceSynchronousCommit. Nothing happens without a player or when
		/// the provider is not a drawing document owner.
		/// </summary>
		private void MarkCompositionDrawingDocumentAsDirty() {
			// force a synchronous commit of the drawing document shown by the video player
			if (m_videoPlayerViewModel == null) {
				return;
			}

			IDrawingDocumentOwner drawingDocumentOwner = m_videoPlayerViewModel.VideoPlayerInterfaceProvider as IDrawingDocumentOwner;

			if (drawingDocumentOwner != null && drawingDocumentOwner.DrawingDocument != null) {
				IDocument document = drawingDocumentOwner.DrawingDocument;
				document.TempFlags |= TempNodeFlags.ForceSynchronousCommit;
			}
		}

		/// <summary>
		/// The target is read before SetDrawingTool, which clears m_popToDrawingTool. Returning to
		/// a text tool also calls RequestFullView(false).
		/// </summary>
		private void PopDrawingToolIfRequired() {
			if (m_popToDrawingTool != null) {
				IDrawingTool tmpDrawingTool = m_popToDrawingTool;

				SetDrawingTool(tmpDrawingTool);
				
				if (tmpDrawingTool is ITextDrawingTool)
					RequestFullView(false);
			}
		}

		public void SetDirty() {
		}

		/// <summary>
		/// Raised by the editing tool view model to close itself, which restores the tool active
		/// before editing began.
		/// </summary>
		void EditingToolViewModel_FinishRequested(IEditingToolViewModel sender) {
			FinishEditingTool();
		}
		#endregion

		#region Private Fields

		private IDocumentLocking m_documentLocking;

		private IDrawingDocumentOwner m_drawingDocumentOwner;

		private IGroup m_drawingGroup;

		private IGroup m_undoStack;					// contains the last document
		private IGroup m_pendingUndoGroup;			// pending copy of the document, becomes the undo document on commit
		private IGroup m_redoStack;					// contains the document to redo

		private NodeList m_tempNodeList;              	// list of _local_ shapes added in this drawing time frame

		private IGroup m_anchorGroup;					// contains temporary selection anchors

		private IDrawingTool m_currentDrawingTool;

		/// <summary>
		/// Tool that was current before the last SetDrawingTool call;
		/// SelectPreviousDrawingToolCommand switches back to it.
		/// </summary>
		private IDrawingTool m_previousDrawingTool;

		/// <summary>
		/// Tool to restore when the editing tool finishes; it is set only while an editing tool is
		/// open.
		/// </summary>
		private IDrawingTool m_preEditingDrawingTool;

		private IDrawingSettings m_drawingSettings;

		// current values
		private Color m_currentColor;
		private double m_currentStrokeThickness;
		private double m_currentFontSize;

		private List<IDrawingTool> m_drawingTools;

		// editing tool
		private IEditingToolFactory m_editingToolFactory;
		private IEditingToolViewModel m_editingToolViewModel;


		// view box manager for the bounding box of the visible drawing area
		private IViewBoxManager m_viewBoxManager;

		// if this is a sub-element, like a thumbail, this viewbox ancestor will represent the viewbox of the parent
		private IViewBoxManager m_parentViewBoxManager;

		/// <summary>
		/// Center and zoom saved when text editing starts; StopEditingTextNode restores them on the
		/// same manager that was moved.
		/// </summary>
		private Vector2 m_oldViewBoxCenter;
		private double m_oldZoomFactor;

		private bool m_isActive;
		private bool m_isToolbarExpanded1;
	    private bool m_isToolbarExpanded2;
		private bool m_lastActionWasRolledBack;

		private IDrawingTool m_popToDrawingTool;             // if this is set, then the selection tool will revert to having m_popToDrawingTool activated when another shape is created.
		private bool m_isEditingTextNode;
		/// <summary>
		/// True only when StartEditingTextNode moved the parent manager; it tells
		/// StopEditingTextNode which manager to restore.
		/// </summary>
		private bool m_isParentViewBoxConstrained;
		
		private IVideoPlayerViewModel m_videoPlayerViewModel;
		private ICaptureComponentFactory m_captureComponentFactory;
		/// <summary>
		/// The recorder is kept for reuse across annotations; the recording view model exists only
		/// while a recording is active.
		/// </summary>
		private IAudioAnnotationRecorderViewModel m_audioAnnotationRecorderViewModel;
		private IAudioAnnotationRecordingViewModel m_audioAnnotationRecordingViewModel;
		#endregion

		#region  Private static fields

		private static int g_maxLimitNumberOfShapes = 16;					// Max number of shapes to draw
		private static int g_maxNumberOfShapestoFade = 4;					// Number of shapes taken from the max limit to show in fade mode
		/// <summary>
		/// Pixel bounds for scribble segment length, converted to model units by
		/// UpdateScribbleSegmentLength.
		/// </summary>
		private static double MIN_SEGMENT_LENGTH_IN_PIXELS = 4;
		private static double MAX_SEGMENT_LENGTH_IN_PIXELS = 10;

		/// <summary>
		/// Fixed number of anchor rectangles; ShowAnchors shows at most this many anchors of a
		/// node.
		/// </summary>
		private const int g_nrOfAnchors = 8;

		/// <summary>
		/// Shared by every instance and passed to the visitor in HitTest; HighlightAnchor passes
		/// null instead.
		/// </summary>
		private static INodeTimeProvider g_nodeTimeProvider = new InfinityNodeTimeProvider();
		#endregion

		#region Time counters
		/// <summary>
		/// Set at each mouse-down; RaiseMouseMove reads it for the IsDrawing threshold.
		/// </summary>
		private DateTime m_mouseDownTime;
		/// <summary>
		/// Remembers that the last mouse-down was delivered twice, until that gesture's mouse-up or
		/// cancel.
		/// </summary>
		private bool m_mouseDownEventWasResent;

		#endregion

		#region Events
		/// <summary>
		/// Raised by RequestFullView. EditTextRequested is raised by SetEditedTextNode, and
		/// EditReferenceMeasureRequested by RequestSpecialAction.
		/// </summary>
		public event FullViewRequestedHandler FullViewRequested;
		
		public event EditTextRequestedHandler EditTextRequested;
		public event EditReferenceMeasureRequestedHandler EditReferenceMeasureRequested;
		#endregion
	}
}
