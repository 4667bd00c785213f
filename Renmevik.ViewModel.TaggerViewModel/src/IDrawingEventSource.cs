/*
 * Declares what a drawing surface offers to drawing tools. It raises mouse, key, character and
 * virtual-keyboard visibility events. It also provides services for adding shapes, committing or
 * rolling back, switching or popping tools, hit testing, selection and anchor display. Through
 * ITimeProvider and CurrentVideoPosition it supplies the time that tools draw at, and it converts
 * logical pixels to model units against the current view box.
 */
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Interface for all mouse/keyboard events sources
	/// </summary>
	public interface IDrawingEventSource : ITimeProvider
	{
		#region Events

		event MouseDrawingEventHandler MouseMove;
		event MouseDrawingEventHandler MouseUp;
		event MouseDrawingEventHandler MouseDown;
		event KeyEventHandler KeyDown;
		event KeyEventHandler KeyUp;
		event CharEventHandler CharPressed;
		event KeyboardVisibilityChangedHandler KeyboardVisibilityChanged;

		#endregion Events

		#region Drawing Document Management

		void PushDocument(bool pendingUndo);

		#endregion Drawing Document Management

		#region Geometry Conversions

		/// <summary>
		/// Converts a length given in logical pixels into model units. This keeps screen-sized
		/// values, such as touch areas, consistent at any zoom.
		/// </summary>
		double TransformLogicalPixelToModel(double value);
		Rect2 ViewBox { get; }

		#endregion Geometry Conversions

		#region Time Provider Interface

		long CurrentVideoPosition { get; }

		#endregion Time Provider Interface

		#region Drawing Tool Management

        /// <summary>
        /// Commit and Rollback take no arguments, so they act on whatever pending change the source
        /// currently holds.
        /// </summary>
        void AddShape(INode node);
        void Commit();
        void Rollback();
        bool TryPopDrawingTool();

		void PushSelectionTool(INode node);
		void PushSelectionToolSoon(INode node);

		void ActivateSelectionTool(INode node);
		void ActivateSelectionToolSoon(INode node);

		bool RemoveTextNodeIfEmpty(ITextNode textNode);
		void SetEditedTextNode(IEditedTextNodeProvider etnp, ITextNode textNode);

		void RequestSpecialAction(INode node, int specialActionIndex);
		void RequestFullView(bool activate);

		#endregion Drawing Tool Management

		#region Hit Testing and Highlighting

		/// <summary>
		/// Hit testing accepts either a point or a rectangle. In both overloads findClosestAnchor
		/// chooses whether the closest anchor is sought.
		/// </summary>
		HitTestResult HitTest(Vector2 hitPoint, bool findClosestAnchor);
		HitTestResult HitTest(Rect2 hitRect, bool findClosestAnchor);
        void SelectShapes(NodeList shapes);
        void ClearSelection();
        void ResetDrawingObjectTimeOnSelectedShapes();
        void SetDirty();
        void ShowAnchor(INode node, int anchorIndex);
		void HideAllAnchors();
		/// <summary>
		/// Takes a DataTime as well as a position, so an anchor is moved at a given time rather
		/// than for all times.
		/// </summary>
		void SetAnchorPos(INode node, int index, DataTime time, Vector2 pos);
        NodeList Selection { get; }
		int SelectionCount { get; }
        void TranslateSelectedShapes(Vector2 offset);
        HitTestResult HighlightAnchor(Vector2 pos);
        #endregion Hit Testing and Highlighting

        #region Virtual Keyboard

        bool IsKeyboardVisible { get; }
        Rect2 KeyboardRect { get; }

        #endregion Virtual Keyboard

        #region Drawing Context UI Events

        /// <summary>
        /// Settable here and on the drawing view model, so the rollback state can be read and reset
        /// from either side.
        /// </summary>
        bool LastActionWasRolledBack { get; set; }

		#endregion Drawing Context UI Events
	}
}
