/*
 * Implements the select tool, which picks one of four behaviours when the button goes down and
 * then applies it on each move and on release. The four behaviours are dragging one anchor of the
 * single selected shape, triggering a special-zone action, translating the selected shapes, or
 * rubber-band selecting with a temporary rectangle. The press handler resets the shared drag state
 * (press position, m_hasMoved, m_modifications) and sets SelectionMode, which the move and release
 * handlers then read. The rubber-band rectangle is added to the document uncommitted and rolled
 * back on release. A quick tap on a single selected constant-text node starts text editing, and
 * key and character events then go to the text input handler. Activate must attach an event source
 * before any handler does work.
 */
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using System;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Selection drawing tool
    /// Handles the creation of a rectangular selection using the select tool
    /// </summary>
    public class SelectionDrawingTool : DrawingToolBase, IDrawingTool, IEditedTextNodeProvider, ITimeProvider, ICustomMoveCallback
    {
        #region Constructor

        /// <summary>
        /// The text input handler is built only when a factory is given, so every later use of
        /// m_textInputHandler checks it for null.
        /// </summary>
        public SelectionDrawingTool(ITextInputHandlerFactory textInputHandlerFactory)
        {
            Id = DrawingToolIdsEnum.Selection;
            // Default stroke for the selector rectangle; its thickness is in logical pixels and is
            // converted to model units each time a rectangle is created.
            LineAttribute = new LineAttribute() { Stroke = new SolidColorBrush(new Color(1, 1, 1, 0.5)), StrokeThickness = 1 };

            // Create text input handler
            if (textInputHandlerFactory != null)
            {
                // This tool is passed twice, once as the provider of the edited text node and once
                // as the time provider, so the handler reads both through this object.
                m_textInputHandler = textInputHandlerFactory.CreateTextInputHandler(this, this);
            }
        }

        #endregion

        #region IDrawingTool

        /// <summary>
        /// Detaches every handler from the previous source and clears its selection before
        /// attaching to the new one, so events from the old view cannot reach this tool; passing
        /// null simply detaches.
        /// </summary>
        public void Activate(IDrawingEventSource drawingEventSource)
        {
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp -= new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
                m_drawingEventSource.KeyDown -= new KeyEventHandler(m_drawingEventSource_KeyDown);
                m_drawingEventSource.KeyUp -= new KeyEventHandler(m_drawingEventSource_KeyUp);
                m_drawingEventSource.CharPressed -= new CharEventHandler(m_drawingEventSource_CharPressed);
                m_drawingEventSource.ClearSelection();
            }

            m_drawingEventSource = drawingEventSource;

            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp += new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
                m_drawingEventSource.KeyDown += new KeyEventHandler(m_drawingEventSource_KeyDown);
                m_drawingEventSource.KeyUp += new KeyEventHandler(m_drawingEventSource_KeyUp);
                m_drawingEventSource.CharPressed += new CharEventHandler(m_drawingEventSource_CharPressed);
            }

            // Runs after the source switch, so the end of editing is reported to the new source,
            // or to none when it is null.
            EditedTextNode = null;
        }

        /// <summary>
        /// Runs the release handler with the arguments built by CreateFinishMouseDrawingEventArgs,
        /// so a pending rubber-band rectangle is rolled back and pending modifications are flagged
        /// before the shape is dropped.
        /// </summary>
        public void Finish()
        {
            m_drawingEventSource_MouseUp(null, CreateFinishMouseDrawingEventArgs());
            m_shape = null;
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.ClearSelection();
            }
        }

        public bool IsWorking
        {
            // The tool is busy while a selector rectangle exists or a text node is being edited.
            get { return m_shape != null || m_editedTextNode != null; }
        }

        public LineAttribute LineAttribute { get; set; }
        public FillAttribute FillAttribute { get; set; }
        public DrawingToolIdsEnum Id { get; private set; }

        #endregion

        #region IEditedTextNodeProvider

        /// <summary>
        /// Setting the same node again does nothing. Otherwise the old node leaves editing mode,
        /// and a keyword node gets its KeywordString refreshed from its text value at the current
        /// time. The new node then enters editing mode and the event source is notified.
        /// </summary>
        public ITextNode EditedTextNode {
            get { return m_editedTextNode; }
            set {
                if (value == m_editedTextNode) { return; }

                if (m_editedTextNode != null)
                {
                    m_editedTextNode.IsEditing = false;

                    // Record the actual value in the keyword
                    IKeywordNode keywordNode = m_editedTextNode as IKeywordNode;
                    if (keywordNode != null)
                    {
                        DataTime t = GetTime();
                        keywordNode.KeywordString = keywordNode.Text.GetValue(t);
                    }
                }

                m_editedTextNode = value;

                if (m_editedTextNode != null)
                {
                    m_editedTextNode.IsEditing = true;
                }

                if (m_drawingEventSource != null)
                {
                    m_drawingEventSource.SetEditedTextNode(this, m_editedTextNode);
                }
            }
        }

        #endregion

        #region ICustomMoveCallback

        // Custom move for smart arrows: the arrow translates linearly
        public bool MoveNode(INode node, DataTime time, Vector2 offset)
        {
            // Only smart arrows are handled here; returning false leaves the move to the caller's
            // default handling.
            if (SmartArrowDrawingTool.IsSmartArrow(node))
            {
                // This is a linear move on unresolved time data
                DataTime t = new DataTime(time.Time, long.MaxValue);
                // Both end points are read with the unresolved time value, shifted by the same
                // offset and rewritten as a new expression. For example, P0 (0,0), P1 (10,0) and
                // offset (5,2) give (5,2) and (15,2).
                ILine line = node as ILine;
                Vector2 a = line.P0.GetValue(t);
                Vector2 b = line.P1.GetValue(t);

                a = a + offset;
                b = b + offset;

                // Passes false, so the ResetDrawingObjectTime flag is not set on the arrow.
                SmartArrowDrawingTool.SetSmartArrowEndPoints(line, a, b, false);

                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Private methods

        #region UI events

        /// <summary>
        /// Chooses SelectionMode from a hit test at the pointer. Anchor and special-zone hits on
        /// the single selected shape come first. Next comes a click on one unselected shape, then
        /// hits that include selected shapes, and finally empty space or only unselected shapes,
        /// which start rubber-band selection.
        /// </summary>
        private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            if (m_drawingEventSource == null)
            {
                return;
            }

            // Saved so the release handler can tell whether a rubber-band selection changed
            // nothing at all.
            m_selectionCountOnMouseDown = m_drawingEventSource.SelectionCount;
            DoMouseDown();

            if (EditedTextNode != null && m_textInputHandler != null)
            {
                // Lets the text handler place its caret or end editing before the hit test changes
                // the selection.
                m_textInputHandler.ProcessMouseDown(e.Position, e.ModifierKeys);
            }

            // Selection tool working
            m_mouseDownPosition = e.Position;
            m_hasMoved = false;
            m_modifications = false;

            // This hit test uses exact fill testing; HandleTap and UpdateSelection pass false
            // instead.
            Boolean exactHitTestFill = true;
            HitTestResult hitTestResult = m_drawingEventSource.HitTest(e.Position, exactHitTestFill);
            NodeList nodesUnderPointer = hitTestResult != null ? hitTestResult.HitNodes : null;

            // Anchor handling needs exactly one selected shape, and that shape must be the node
            // owning the closest anchor. A special zone wins over an anchor, and this path returns
            // without touching the selection.
            NodeList selectedNodes = m_drawingEventSource.Selection;

            // Special handling for anchor: move it or perform special action
            if (selectedNodes != null && selectedNodes.Count == 1 && hitTestResult != null && hitTestResult.ClosestAnchorNode != null)
            {
                // If the mouse is over the anchor, move it or perform special action
                if (hitTestResult.ClosestAnchorIndex >= 0 || hitTestResult.ClosestSpecialZoneIndex >= 0)
                {
                    // Check that the selected shape is the one with the anchor
                    if (selectedNodes[0] == hitTestResult.ClosestAnchorNode)
                    {
                        // If a special zone is found, it gets the priority
                        if (hitTestResult.ClosestSpecialZoneIndex >= 0) {
                            SelectionMode = SelectionModeEnum.SpecialAction;
                            // Generic special action handling
                            m_drawingEventSource.RequestSpecialAction(hitTestResult.ClosestAnchorNode, hitTestResult.ClosestSpecialZoneIndex);
                        } else {
                            SelectionMode = SelectionModeEnum.TranslatingAnchor;
                            // The hit result is kept for the whole drag, because the move handler
                            // reads the anchor node and index from it.
                            m_anchorHitTestResult = hitTestResult;
                        }

                        return;
                    }
                }
            }

            // General case: select shapes and possibly move them
            if (nodesUnderPointer != null && nodesUnderPointer.Count > 0)
            {
                // Counts the hit nodes that are already selected, to decide between translating
                // and selecting when more than one node is hit.
                int effectiveSelectedCount = 0;

                // Count how many shapes under the pointer are selected
                for (int i = 0; i < nodesUnderPointer.Count; ++i)
                {
                    if (nodesUnderPointer[i].IsSelected)
                    {
                        ++effectiveSelectedCount;
                    }
                }

                // A single shape under the pointer that is not selected yet: select it
                if (nodesUnderPointer.Count == 1)
                {
                    // One hit that is not yet selected replaces the selection with that node and
                    // returns at once, so the same press can immediately drag it or fire its
                    // special zone.
                    if (selectedNodes == null || !selectedNodes.Contains(nodesUnderPointer[0]))
                    {
                        NodeList selection = new NodeList();
                        selection.Add(nodesUnderPointer[nodesUnderPointer.Count - 1]);
                        m_drawingEventSource.SelectShapes(selection);

                        // A special zone of the newly selected shape was hit
                        if (hitTestResult != null && hitTestResult.ClosestAnchorNode != null && hitTestResult.ClosestSpecialZoneIndex >= 0)
                        {
                            SelectionMode = SelectionModeEnum.SpecialAction;
                            // Generic special action handling
                            m_drawingEventSource.RequestSpecialAction(hitTestResult.ClosestAnchorNode, hitTestResult.ClosestSpecialZoneIndex);
                        }
                        else
                        {
                            SelectionMode = SelectionModeEnum.Translating;
                            m_lastPosition = e.Position;
                        }

                        return;
                    }
                }

                // Translation starts when at least one hit node is selected; the first two
                // branches give the same mode.
                if (effectiveSelectedCount == nodesUnderPointer.Count)
                {
                    // They all are selected
                    SelectionMode = SelectionModeEnum.Translating;
                }
                else if (effectiveSelectedCount > 0)
                {
                    // Some are selected
                    SelectionMode = SelectionModeEnum.Translating;
                }
                else
                {
                    // None of the effective nodes were selected
                    SelectionMode = SelectionModeEnum.Selecting;
                }
            }
            else
            {
                // No shape found under the pointer
                SelectionMode = SelectionModeEnum.Selecting;
            }

            // Before starting a rubber band, a previously active drawing tool may be restored; if
            // so, the event is flagged for resending to that tool and this tool does nothing more.
            if (SelectionMode == SelectionModeEnum.Selecting)
            {
                //
                // Check if a previous drawing tool must be reactivated
                // 
                
                if (m_drawingEventSource.TryPopDrawingTool())
                {
                    e.ResendEventRequested = true;
                    return;
                }

                //
                // Selecting tool
                //

                // Create the selector shape: it will define the zone where we select stuff
                m_shape = new Rectangle(e.Position, e.Position);
                // The selector starts as a zero-size rectangle at the pointer, and its P1 follows
                // the mouse.
                m_shape.TempFlags |= TempNodeFlags.NeverSet;

                if (LineAttribute != null)
                {
                    m_shape.LineAttribute = LineAttribute.Clone();
                    // Converts the logical-pixel stroke thickness to model units, so the
                    // rectangle's outline keeps the same screen width at any zoom.
                    m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
                }

                if (FillAttribute != null)
                {
                    m_shape.FillAttribute = FillAttribute.Clone();
                }

                // Add it to the doc but do not commit
                m_drawingEventSource.AddShape(m_shape);

                // Update the selection with the selector
                UpdateSelection();
            }
            else if (SelectionMode == SelectionModeEnum.Translating)
            {
                // Remember previous position
                m_lastPosition = e.Position;
            }
        }

        /// <summary>
        /// HighlightAnchor and DoMouseMove run on every move, before MustIgnoreMouseMove can stop
        /// the rest of the handler.
        /// </summary>
        private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            if (m_drawingEventSource == null)
            {
                return;
            }

            m_drawingEventSource.HighlightAnchor(e.Position);
            DoMouseMove(e.Position);

            if (MustIgnoreMouseMove()) {
                return;
            }

            // One time value is used for every read and write during this move.
            DataTime t = GetTime();

            // Anchor of the selected shape
            if (SelectionMode == SelectionModeEnum.TranslatingAnchor)
            {
                // Move the anchor of this shape only
                INode node = m_anchorHitTestResult.ClosestAnchorNode;
                if (node != null)
                {
                    int anchorIndex = m_anchorHitTestResult.ClosestAnchorIndex;

                    // The document is pushed only on the first effective move of a drag, so a
                    // whole drag becomes one undo step and a press without movement pushes
                    // nothing.
                    if (!m_hasMoved)
                    {
                        m_drawingEventSource.PushDocument(false);
                    }

                    // Special case for moving smart arrows
                    if (SmartArrowDrawingTool.IsSmartArrow(node) && (anchorIndex == 0 || anchorIndex == 1))
                    {
                        // This is a linear move on unresolved time data
                        DataTime unresolvedT = new DataTime(t.Time, long.MaxValue);
                        // Dragging end 0 or 1 of a smart arrow rebuilds its whole expression, with
                        // the other end read at the unresolved time and left unchanged.
                        ILine line = node as ILine;
                        Vector2 p0 = line.P0.GetValue(unresolvedT);
                        Vector2 p1 = line.P1.GetValue(unresolvedT);

                        if (anchorIndex == 0)
                        {
                            p0 = e.Position;
                        }
                        else if (anchorIndex == 1)
                        {
                            p1 = e.Position;
                        }

                        SmartArrowDrawingTool.SetSmartArrowEndPoints(line, p0, p1, false);
                    }
                    else
                    {
                        // Every other anchor is set through the event source at the current time.
                        m_drawingEventSource.SetAnchorPos(
                            node,
                            m_anchorHitTestResult.ClosestAnchorIndex,
                            t,
                            e.Position);
                    }

                    // Marks the drag so that the release handler resets drawing-object time on the
                    // selected shapes and sets the document dirty.
                    m_modifications = true;

                    node.Commit();
                }
            }

            // Selection tool
            else if (SelectionMode == SelectionModeEnum.Selecting)
            {
                if (m_shape != null)
                {
                    // Stretches the selector to the pointer and reselects live, so the selection
                    // follows the rectangle while dragging.
                    DataHelper.SetValue(m_shape.P1, t, e.Position);
                    m_shape.Commit();
                    UpdateSelection();
                }
            }

            // Translation: move the selected shapes
            else if (SelectionMode == SelectionModeEnum.Translating)
            {
                if (!m_hasMoved)
                {
                    m_drawingEventSource.PushDocument(false);
                }

                m_modifications = true;
                // Translates by the change since the last event rather than since the press. For
                // example, positions (10,10), (13,10) and (15,12) give steps of (3,0) and (2,2).
                m_drawingEventSource.TranslateSelectedShapes(e.Position - m_lastPosition);
                m_lastPosition = e.Position;
            }

            // Set even when a branch did nothing, so later moves in the same drag do not push the
            // document again.
            m_hasMoved = true;
        }

        /// <summary>
        /// Ends the current gesture according to SelectionMode. It finalizes or drops the rubber
        /// band, treats a short translate as a tap, and flags any modifications.
        /// </summary>
        private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (m_drawingEventSource == null) {
                return;
            }

            m_drawingEventSource.HighlightAnchor(e.Position);
            DoMouseUp();

            DataTime t = GetTime();
            Vector2 dPos = e.Position - m_mouseDownPosition;
            TimeSpan dTime = m_mouseUpTime - m_mouseDownTime;

            // A tap needs both movement under 3 and duration under 300 ms. For example, a press at
            // (10,10) and release at (12,11) move about 2.24, so this is a tap if released within
            // 300 ms.
            bool isTap = dPos.Length() < 3 && dTime.TotalMilliseconds < 300;    // Duration in milliseconds

            if (SelectionMode == SelectionModeEnum.Selecting)
            {
                    // Create the selection rectangle if the mouse has moved
                    if (m_shape != null)
                    {
                        // Modify the shape
                        if (!e.CancelCurrentWork)
                        {
                            // A cancelled gesture keeps the last rectangle instead of moving it to
                            // the release point.
                            DataHelper.SetValue(m_shape.P1, t, e.Position);
                        }

                        // But as the selector does not really change the document and
                        // is there only for us to do the selection, do not commit

                        // Rollback previous commits
                        m_drawingEventSource.Rollback();

                        // Now, let's see which shapes are in the rectangle and select them
                        UpdateSelection();

                        // Let the selected drawing tool know whether it should undo the action
                        // as it creates nothing
                        int selectionCountAfter = m_drawingEventSource.SelectionCount;
                        // True only when nothing was selected before the press and nothing is
                        // selected after it, which means the rubber band produced nothing.
                        m_drawingEventSource.LastActionWasRolledBack = (m_selectionCountOnMouseDown == 0 && selectionCountAfter == 0);

                        // The shape is not really part of the document
                        m_shape = null;
                    }

                // Ending a rubber band also ends text editing, and an edited text node left empty
                // is removed.
                if (EditedTextNode != null)
                {
                    m_drawingEventSource.RemoveTextNodeIfEmpty(EditedTextNode);
                }

                EditedTextNode = null;
            }
            else if (SelectionMode == SelectionModeEnum.Translating)
            {
                // Only a translate gesture can become a tap, so a real drag never opens text
                // editing.
                if (isTap)
                {
                    // Handle tap
                    HandleTap(e);
                }
            }

            if (m_modifications)
            {
                // Runs only after an anchor drag or a translation actually moved something.
                m_drawingEventSource.ResetDrawingObjectTimeOnSelectedShapes();
                m_drawingEventSource.SetDirty();
            }

            // Cleared here so the next gesture starts unflagged, even when Finish called this
            // handler.
            m_modifications = false;
        }

        private void m_drawingEventSource_KeyDown(object sender, KeyEventArgs e)
        {
            if (m_textInputHandler != null)
            {
                // Key and character events go to the text handler whenever it exists, whether or
                // not a node is being edited; the handler decides what to do with them.
                m_textInputHandler.ProcessKeyDown(e.Key, e.ModifierKeys);
            }
        }

        private void m_drawingEventSource_KeyUp(object sender, KeyEventArgs e)
        {
        }

        private void m_drawingEventSource_CharPressed(object sender, CharEventArgs e)
        {
            if (m_textInputHandler != null)
            {
                m_textInputHandler.ProcessChar(e.Char);
            }
        }

        /// <summary>
        /// A node is editable when its text is a StringConstData and the node does not carry the
        /// Locked flag; text of any other data kind is not editable here.
        /// </summary>
        private Boolean IsTextNodeEditable(ITextNode textNode)
        {
            // Only constant text on an unlocked node is editable
            Boolean isEditable = (textNode.Text is StringConstData)
                && !textNode.IsFlagSet(NodeFlags.Locked);

            return isEditable;
        }

        /// <summary>
        /// Starts editing only when the single selected node is a text node under the tap, is not
        /// already being edited and passes IsTextNodeEditable. A tap on empty space ends editing,
        /// while a tap on other shapes leaves it unchanged.
        /// </summary>
        private void HandleTap(MouseDrawingEventArgs e)
        {
            if (m_drawingEventSource == null) {
                return;
            }

            // Get shape at this pos
            HitTestResult hitTestResult = m_drawingEventSource.HitTest(e.Position, false);
            NodeList nodesUnderPointer = hitTestResult != null ? hitTestResult.HitNodes : null;

            if (nodesUnderPointer != null && nodesUnderPointer.Count > 0)
            {
                // Get the current selection
                NodeList selection = m_drawingEventSource.Selection;
                if (selection != null
                    && selection.Count == 1
                    && selection[0] is ITextNode)
                {
                    if (nodesUnderPointer.Contains(selection[0]))
                    {
                        ITextNode textNode = selection[0] as ITextNode;

                        if (!textNode.IsEditing && IsTextNodeEditable(textNode))
                        {
                            EditedTextNode = textNode;

                            // Start text input
                            if (m_textInputHandler != null)
                            {
                                // Forwards the tap position so text input starts at the tapped
                                // point.
                                m_textInputHandler.ProcessMouseDown(e.Position, e.ModifierKeys);
                            }
                        }
                    }
                }
            }
            else
            {
                // Stop editing text
                EditedTextNode = null;
            }
        }

        /// <summary>
        /// Reselects from the selector rectangle. A diagonal shorter than LENGTH_THRESHOLD is
        /// treated as a click at P0, and a larger one uses a rectangle hit test; neither uses exact
        /// fill testing.
        /// </summary>
        private void UpdateSelection()
        {
            if (m_shape == null) {
                return;
            }

            // Use the shape to build the temp shape
            NodeList shapeUnder = null;

            // If the shape is too small (no rectangle), do pure point intersection
            DataTime t = GetTime();
            if (System.Math.Abs((m_shape.P1.GetValue(t) - m_shape.P0.GetValue(t)).Length()) < LENGTH_THRESHOLD)
            {
                HitTestResult hitTestResult = m_drawingEventSource.HitTest(m_shape.P0.GetValue(t), false);
                if (hitTestResult != null)
                {
                    shapeUnder = hitTestResult.HitNodes;
                }
            }
            else
            {
                // Bounding rectangle test
                Rect2 rect = new Rect2(m_shape.P0.GetValue(t), m_shape.P1.GetValue(t));
                Boolean exactHitTestFill = false;
                HitTestResult hitTestResult = m_drawingEventSource.HitTest(rect, exactHitTestFill);
                if (hitTestResult != null)
                {
                    shapeUnder = hitTestResult.HitNodes;
                }
            }

            // Apply selection (even if shapeUnder is NULL)
            m_drawingEventSource.SelectShapes(shapeUnder);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Starts at None and is set again on every press.
        /// </summary>
        private SelectionModeEnum SelectionMode { get; set; }

        #endregion

        #endregion

        #region Variables

        /// <summary>
        /// Selector shape used to select other shapes
        /// </summary>
        private Rectangle m_shape;

        /// <summary>
        /// Pointer position from the previous translate event, used to compute incremental offsets.
        /// </summary>
        private Vector2 m_lastPosition;

        private ITextInputHandler m_textInputHandler;
        /// <summary>
        /// Set during anchor or translate drags and read and cleared on release.
        /// </summary>
        private Boolean m_modifications;

        #endregion

        #region Constants

        /// <summary>
        /// In model position units; for example, a rectangle from (5,5) to (5.6,5.4) has a diagonal
        /// of about 0.72 and is treated as a point click.
        /// </summary>
        private const Double LENGTH_THRESHOLD = 1;

        #endregion

        private enum SelectionModeEnum
        {
            None,
            Selecting,
            Translating,
            TranslatingAnchor,
            SpecialAction
        }

        private ITextNode m_editedTextNode;
        private Vector2 m_mouseDownPosition;
        /// <summary>
        /// False from the press until the first processed move; it gates the one-time document
        /// push.
        /// </summary>
        private Boolean m_hasMoved;

        /// <summary>
        /// Hit result saved at the press of an anchor drag.
        /// </summary>
        private HitTestResult m_anchorHitTestResult;
        /// <summary>
        /// Selection count at the press, compared with the count after a rubber band.
        /// </summary>
        private int m_selectionCountOnMouseDown;
    }
}
