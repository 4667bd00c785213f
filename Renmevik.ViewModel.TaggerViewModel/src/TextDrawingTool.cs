/*
 * Places and edits text nodes on a drawing surface. A press creates a hidden TextNode with a small
 * box just above the pointer, pushes the document and adds the node. Moves drag the node, and a
 * release marks it pending and schedules TryCommit 200 ms later. A second press inside that window
 * rolls the node back; otherwise TryCommit commits the document and makes the node the
 * EditedTextNode. While a node is edited, key and char events go to a TextInputHandler, which the
 * factory builds with this tool as both node provider and time provider and which rewrites the
 * node's Text and selection at the current time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Renmevik.Math;
using Renmevik.Common;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public class TextDrawingTool : DrawingToolBase, ITextDrawingTool, IEditedTextNodeProvider, ITimeProvider
    {
        /// <summary>
        /// Node being placed between a press and TryCommit. It is cleared on rollback, on commit,
        /// or when editing ends.
        /// </summary>
        ITextNode       m_shape         = null;
        /// <summary>
        /// Node receiving keyboard input. Assign it through EditedTextNode so its editing flags and
        /// the event source stay in step.
        /// </summary>
        ITextNode       m_editedTextNode = null;
        ITextInputHandler   m_textInputHandler  = null;
        /// <summary>
        /// Added to the pointer position to get the node position. It is reset on each press to
        /// shift the node by minus the box height.
        /// </summary>
        Vector2             m_offset;
        Vector2             m_mouseDownPos;

        /// <summary>
        /// True from a successful release until TryCommit runs. While it is set, moves and releases
        /// are ignored and a press counts as a double tap.
        /// </summary>
        bool                m_pendingCommit     = false;
        /// <summary>
        /// Set when a press during the pending window rolled the node back. It blocks further
        /// presses and stops TryCommit from committing until TryCommit or Finish clears it.
        /// </summary>
        bool                m_didRollbackDueToDoubleTap = false;

        /// <summary>
        /// Without a factory there is no input handler, so keys and chars are ignored and any press
        /// on an edited node ends editing.
        /// </summary>
        public TextDrawingTool(ITextInputHandlerFactory textInputHandlerFactory) : base()
        {
            Id = DrawingToolIdsEnum.Text;

            if (textInputHandlerFactory != null)
                m_textInputHandler = textInputHandlerFactory.CreateTextInputHandler(this, this);
        }

        public LineAttribute LineAttribute { get; set; }

        public TextAttribute TextAttribute { get; set; }

        public FillAttribute FillAttribute { get; set; }

        public Vector2 MinTextBoxSize { get; set; }
        
        #region IDrawingTool members

        public DrawingToolIdsEnum Id { get; private set; }

        /// <summary>
        /// Unhooks the previous source before hooking the new one so handlers are not attached
        /// twice; passing null only detaches. Clearing EditedTextNode afterwards drops the edit
        /// flags on any old node and reports the empty state to the new source.
        /// </summary>
        public void Activate(IDrawingEventSource drawingEventSource)
        {
            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp   -= new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
                m_drawingEventSource.KeyDown   -= new KeyEventHandler(m_drawingEventSource_KeyDown);
                m_drawingEventSource.KeyUp     -= new KeyEventHandler(m_drawingEventSource_KeyUp);
                m_drawingEventSource.CharPressed -= new CharEventHandler(m_drawingEventSource_CharPressed);
            }

            m_drawingEventSource = drawingEventSource;

            if (m_drawingEventSource != null)
            {
                m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp   += new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
                m_drawingEventSource.KeyDown   += new KeyEventHandler(m_drawingEventSource_KeyDown);
                m_drawingEventSource.KeyUp     += new KeyEventHandler(m_drawingEventSource_KeyUp);
                m_drawingEventSource.CharPressed += new CharEventHandler(m_drawingEventSource_CharPressed);
            }

            EditedTextNode = null;
        }

        /// <summary>
        /// Clearing both flags first turns a TryCommit still queued into a no-op. With no edited
        /// node, Rollback discards whatever was pushed, including a node still pending commit.
        /// Otherwise an empty edited node is removed with a full view requested, and a non-empty
        /// one is handed to the selection tool.
        /// </summary>
        public void Finish()
        {
            m_pendingCommit = false;
            m_didRollbackDueToDoubleTap = false;

            if (m_drawingEventSource == null) 
                return;

            if (m_editedTextNode == null)
                m_drawingEventSource.Rollback();
            else
            {
                if (!m_drawingEventSource.RemoveTextNodeIfEmpty(EditedTextNode))
                    m_drawingEventSource.PushSelectionToolSoon(EditedTextNode);
                else
                    m_drawingEventSource.RequestFullView(false);

                EditedTextNode = null;
            }

            m_shape = null;
        }

        public bool IsWorking
        {
            get { return m_shape != null ||
                         m_editedTextNode != null; }
        }

        void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            // After a double-tap rollback, every press is ignored until TryCommit or Finish clears
            // the flag.
            if (m_didRollbackDueToDoubleTap)
                return;

            // A press while the previous node waits for TryCommit is a double tap: undo that node
            // instead of starting another.
            if (m_pendingCommit)
            {
                m_drawingEventSource.Rollback();
                EditedTextNode = null;
                m_shape = null;
                m_didRollbackDueToDoubleTap = true;
                return;
            }

            DoMouseDown();
            m_mouseDownPos = e.Position;

            // A press during editing first lets the handler move the caret if it hits a character.
            // A miss ends editing the same way Finish does, and this press creates no new node.
            if (EditedTextNode != null)
            {
                if (m_textInputHandler != null &&
                    m_textInputHandler.ProcessMouseDown(e.Position, e.ModifierKeys))
                {
                    return;
                }

                if (!m_drawingEventSource.RemoveTextNodeIfEmpty(EditedTextNode))
                    m_drawingEventSource.PushSelectionToolSoon(EditedTextNode);
                else
                    m_drawingEventSource.RequestFullView(false);

                EditedTextNode = null;
                m_shape = null;
                return;
            }
                        
            EditedTextNode = null;
            DataTime time = GetTime();

            m_shape = new TextNode();

            // factor is the model length of one logical pixel, so the first box is 4 by 3 logical
            // pixels. With factor 0.5 the size is (2, 1.5) and the offset (0, -1.5), so a press at
            // (10, 10) puts the node at (10, 8.5).
            double factor = m_drawingEventSource.TransformLogicalPixelToModel(1);
            Vector2 size = new Vector2(4.0, 3.0) * factor;
            m_offset = new Vector2(0, -size.Y);

            DataHelper.SetValue(m_shape.Position, time, e.Position + m_offset);
            DataHelper.SetValue(m_shape.TextBoxSize, time, size);
            m_shape.IsEditing = false;

            // Attributes are cloned so the tool's templates stay unchanged when the stroke is set
            // to ColorDouble(1, 1, 1, 1) and widths and sizes are converted from logical pixels to
            // model units.
            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();
                m_shape.LineAttribute.Stroke = ColorHelper.GetSolidColorBrush(new ColorDouble(1.0, 1.0, 1.0, 1.0));
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }
                            
            if (FillAttribute != null)
                m_shape.FillAttribute = FillAttribute.Clone();

            if (TextAttribute != null)
            {
                m_shape.TextAttribute = TextAttribute.Clone();
                m_shape.TextAttribute.Size = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.TextAttribute.Size);
            }

            // The node starts hidden and the dispatcher shows and selects it 50 ms later. The
            // local copy keeps that callback on this node even if m_shape is cleared first.
            m_shape.IsVisible = false;
            
            ITextNode shape = m_shape;
            ExtendedDispatcher.Dispatcher.TimedInvoke(50, delegate { shape.IsVisible = true;  shape.IsSelected = true; } );

            
            // PushDocument comes before AddShape, and placements abandoned later are undone
            // through Rollback rather than by removing the node directly.
            m_drawingEventSource.PushDocument(false);

            m_drawingEventSource.AddShape(m_shape);      
        }

        void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null) 
                return;

            if (m_pendingCommit)
                return;

            DoMouseMove(e.Position);

            // A drag within 400 ms of the press that moves more than 1 unit hides the node. Slower
            // or smaller motion shows it while it follows the pointer.
            if ((DateTime.Now - m_mouseDownTime).TotalMilliseconds < 400 &&
                (e.Position - m_mouseDownPos).Length() > 1)
            {
                m_shape.IsVisible = false;
            }
            else
            {
                m_shape.IsVisible = true;
            }

            DataTime time = GetTime();
            DataHelper.SetValue(m_shape.Position, time, e.Position + m_offset);
            m_shape.Commit();
        }

        void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (m_shape == null)
                return;

            if (m_pendingCommit)
                return;

            DoMouseUp();

            DataTime time = GetTime();
            
            Vector2 pos = m_shape.Position.GetValue(time);
            Vector2 size = e.Position - pos;

            size = new Vector2(0, 0);

            bool abort = false;
       
            DataHelper.SetValue(m_shape.Position, time, pos);
            DataHelper.SetValue(m_shape.TextBoxSize, time, size);
           
            // The line attribute is cloned again without the white stroke applied on press, so the
            // committed node keeps the template's own stroke with a converted width.
            if (LineAttribute != null)
            {
                m_shape.LineAttribute = LineAttribute.Clone();
                m_shape.LineAttribute.StrokeThickness = m_drawingEventSource.TransformLogicalPixelToModel(m_shape.LineAttribute.StrokeThickness);
            }

            bool mouseMovedTooMuch = false;
            // A release flagged as cancel aborts only if the pointer moved more than 3 units from
            // the press. A smaller move still places the node.
            if (e.CancelCurrentWork)
            {
                if ((e.Position - m_mouseDownPos).Length() > 3)
                    mouseMovedTooMuch = true;
            }

            if (mouseMovedTooMuch || m_editedTextNode != null || abort)
            {
                m_drawingEventSource.Rollback();
                EditedTextNode = null;
                m_shape = null;
            }
            else
            {
                // On success the text starts empty and the node is committed visible. The final
                // document commit waits 200 ms for a possible second press.
                DataHelper.SetValue(m_shape.Text, time, String.Empty);
                m_shape.IsVisible = true;
                m_shape.Commit();

                m_pendingCommit = true;
                m_didRollbackDueToDoubleTap = false;
                ExtendedDispatcher.Dispatcher.TimedInvoke(200, TryCommit);
            }
        }

        /// <summary>
        /// Runs from the dispatcher after a release and does nothing if Finish already cleared the
        /// pending flag; without a source it only resets the flags. Unless a double tap rolled the
        /// node back, it commits the document and starts editing the node. In every case the flags
        /// and m_shape are cleared, so the next press starts fresh.
        /// </summary>
        void TryCommit()
        {
            if (!m_pendingCommit)
                return;

            if (m_drawingEventSource == null)
            {
                m_pendingCommit = false;
                m_didRollbackDueToDoubleTap = false;
                return;
            }

            if (!m_didRollbackDueToDoubleTap)
            {
                m_drawingEventSource.Commit();
                EditedTextNode = m_shape;
            }

            m_pendingCommit = false;
            m_didRollbackDueToDoubleTap = false;
            m_shape = null;
        }

        void m_drawingEventSource_KeyDown(object sender, KeyEventArgs e)
        {
            // The handler ignores keys and chars unless its provider reports a node that is in
            // editing mode.
            if (m_textInputHandler != null)
                m_textInputHandler.ProcessKeyDown(e.Key, e.ModifierKeys);
        }

        void m_drawingEventSource_KeyUp(object sender, KeyEventArgs e)
        {
        }

        void m_drawingEventSource_CharPressed(object sender, CharEventArgs e)
        {
            if (m_textInputHandler != null)
                m_textInputHandler.ProcessChar(e.Char);
        }

        #endregion

        /// <summary>
        /// Setting this clears IsEditing and IsSelected on the previous node, sets both on the new
        /// one, and reports the change to the event source. Assigning null ends editing without
        /// touching the document.
        /// </summary>
        public ITextNode EditedTextNode
        {
            get { return m_editedTextNode;  }
            set 
            { 
                if (m_editedTextNode != null)
                {
                    m_editedTextNode.IsEditing = false;
                    m_editedTextNode.IsSelected = false;
                }

                m_editedTextNode = value;

                if (m_editedTextNode != null)
                { 
                    m_editedTextNode.IsEditing = true;
                    m_editedTextNode.IsSelected = true;
                }

                if (m_drawingEventSource != null)
                    m_drawingEventSource.SetEditedTextNode(this, m_editedTextNode);
            }
        }
    }

    /// <summary>
    /// The handler it builds holds no node of its own and asks the given providers for the edited
    /// node and the time on each call.
    /// </summary>
    public class TextInputHandlerFactory : ITextInputHandlerFactory
    {
        public ITextInputHandler CreateTextInputHandler(IEditedTextNodeProvider editedTextNodeProvider, ITimeProvider timeProvider)
        {
            return new TextInputHandler(editedTextNodeProvider, timeProvider);
        }
    }

    /// <summary>
    /// Selection is SelectionStart plus a signed SelectionLength, and the caret is their sum, so a
    /// selection extended leftwards has a negative length.
    /// </summary>
    public class TextInputHandler : ITextInputHandler
    {
        IEditedTextNodeProvider m_editedTextNodeProvider = null;
        ITimeProvider           m_timeProvider = null;

        const char NewLine = '\n';

        public TextInputHandler(IEditedTextNodeProvider editedTextNodeProvider, ITimeProvider timeProvider)
        {
            m_editedTextNodeProvider = editedTextNodeProvider;
            m_timeProvider = timeProvider;
        }

        public void ProcessKeyDown(Key key, ModifierKeys modifierKeys)
        {            
            ITextNode textNode = m_editedTextNodeProvider.EditedTextNode;

            if (textNode == null)
                return;

            if (!textNode.IsEditing)
                return;

            DataTime time = m_timeProvider.GetTime();
            String text = textNode.Text.GetValue(time);

            bool shift   = (modifierKeys & ModifierKeys.Shift)   != 0;
            bool control = (modifierKeys & ModifierKeys.Control) != 0;

            // Example: start 5 with length -2 selects indices 3 and 4, and the caret is at 3.
            int caretIndex = textNode.SelectionStart + textNode.SelectionLength;
            // Stays -1 when the key does not move the caret or the move is impossible, such as Up
            // on the first line, and then the selection is left unchanged.
            int destinationIndex = -1;

            if (key == Key.Left && !control)
            {
                // Without Shift, Left over a selection collapses it to its left end instead of
                // moving one character; Right collapses to the right end.
                if (!shift && textNode.SelectionLength != 0)
                    destinationIndex = System.Math.Min(textNode.SelectionStart, caretIndex);
                else if (caretIndex > 0)
                    destinationIndex = caretIndex - 1;
            }
            else if (key == Key.Right && !control)
            {
                if (!shift && textNode.SelectionLength != 0)
                    destinationIndex = System.Math.Max(textNode.SelectionStart, caretIndex);
                else if (caretIndex < text.Length)
                    destinationIndex = caretIndex + 1;
            }
            else if (key == Key.Left && control)
            {
                destinationIndex = GetPreviousWord(text, caretIndex);
            }
            else if (key == Key.Right && control)
            {
                destinationIndex = GetNextWord(text, caretIndex);
            }
            else if (key == Key.Home && !control)
            {
                destinationIndex = GetBeginOfLine(text, caretIndex);
            }
            else if (key == Key.End && !control)
            {
                destinationIndex = GetEndOfLine(text, caretIndex);
            }
            else if (key == Key.Home && control)
            {
                destinationIndex = 0;
            }
            else if (key == Key.End && control)
            {
                destinationIndex = text.Length;
            }
            else if (key == Key.Up)
            {
                destinationIndex = GetCharAbove(textNode.CharBoundingBoxes, text, caretIndex);
            }
            else if (key == Key.Down)
            {
                destinationIndex = GetCharBelow(textNode.CharBoundingBoxes, text, caretIndex);
            }
            else if (key == Key.Escape)
            {
                // Escape collapses any selection onto the caret.
                destinationIndex = caretIndex;
            }
            else if (key == Key.Delete)
            {
                // With no selection, Delete removes the character at the caret and does nothing at
                // the end of the text. With a selection, it removes the selected range whichever
                // way it runs.
                if (textNode.SelectionLength == 0)
                {
                    if (textNode.SelectionStart < text.Length)
                        ReplaceSubstring(textNode, time, textNode.SelectionStart, 1, null);
                }
                else
                {
                    ReplaceSubstring(textNode, time, textNode.SelectionStart, textNode.SelectionLength, null);
                }
            }
            else if (key == Key.Back)
            {
                // With no selection, Backspace removes the character before the caret and does
                // nothing at index 0.
                if (textNode.SelectionLength == 0)
                {
                    if (textNode.SelectionStart > 0)
                        ReplaceSubstring(textNode, time, textNode.SelectionStart - 1, 1, null);
                }
                else
                {
                    ReplaceSubstring(textNode, time, textNode.SelectionStart, textNode.SelectionLength, null);
                }
            }

            if (destinationIndex >= 0)
            {
                // Without Shift the caret jumps and the selection empties. With Shift only the
                // length changes, so the anchor stays at SelectionStart: start 5, length 0 and
                // Shift+Left give length -1 with the caret at 4.
                if (!shift)
                {
                    textNode.SelectionStart  = destinationIndex;
                    textNode.SelectionLength = 0;
                }
                else
                {
                    textNode.SelectionLength += destinationIndex - caretIndex;
                }
            }
        }

        /// <summary>
        /// Types one character and replaces any selection. ch is cast to a single UTF-16 char.
        /// </summary>
        public void ProcessChar(int ch)
        {
            ITextNode textNode = m_editedTextNodeProvider.EditedTextNode;

            if (textNode == null)
                return;

            if (!textNode.IsEditing)
                return;

            DataTime time = m_timeProvider.GetTime();

            string textToBeInserted = String.Empty + ((char)ch).ToString();

            ReplaceSubstring(textNode, time, textNode.SelectionStart, textNode.SelectionLength, textToBeInserted);
        }

        /// <summary>
        /// Returns false when no node is edited or the point hits no character box, and the tool
        /// then ends editing. A hit moves the caret there, or with Shift extends the selection, and
        /// switches editing on if it was off.
        /// </summary>
        public bool ProcessMouseDown(Vector2 position, ModifierKeys modifierKeys)
        {
            ITextNode textNode = m_editedTextNodeProvider.EditedTextNode;
            
            if (textNode == null)
                return false;

            DataTime time = m_timeProvider.GetTime();
            
            String text = textNode.Text.GetValue(time);

            bool shift   = (modifierKeys & ModifierKeys.Shift)   != 0;

            int caretIndex = textNode.SelectionStart + textNode.SelectionLength;
            int destinationIndex = GetCharIndex(textNode.CharBoundingBoxes, position);

            if (destinationIndex < 0)
                return false;

            if (!shift)
            {
                textNode.SelectionStart  = destinationIndex;
                textNode.SelectionLength = 0;
            }
            else
            {
                textNode.SelectionLength += destinationIndex - caretIndex;
            }

            if (!textNode.IsEditing)
                textNode.IsEditing = true;

            return true;
        }

        /// <summary>
        /// A negative length is normalized first: index 5 with len -2 becomes index 3 with len 2.
        /// The method then removes len characters at index, inserts the new text there, writes the
        /// result at the given time and leaves the caret after the insertion with no selection.
        /// </summary>
        void ReplaceSubstring(ITextNode textNode, DataTime time, int index, int len, String textToBeInserted)
        {
            if (len < 0)
            {
                index -= -len;
                len = -len;
            }
   
            String text = textNode.Text.GetValue(time);

            if (len > 0)
                text = text.Remove(index, len);

            int textToBeInsertedLen = 0;

            if (!String.IsNullOrEmpty(textToBeInserted))
            {
                text = text.Insert(index, textToBeInserted);
                textToBeInsertedLen = textToBeInserted.Length;
            }

            DataHelper.SetValue(textNode.Text, time, text);
            textNode.SelectionStart = index + textToBeInsertedLen;
            textNode.SelectionLength = 0;
        }

        /// <summary>
        /// The search runs backwards from the character before charIndex, so a caret just after a
        /// newline is already at its line start. In "ab\ncd", index 4 and index 3 both give 3, and
        /// indices on the first line give 0.
        /// </summary>
        int GetBeginOfLine(String text, int charIndex)
        {
            if (charIndex < 1)
                return 0;

            int newLineIndex = text.LastIndexOf(NewLine, charIndex - 1);

            if (newLineIndex < 0)
                return 0;

            return newLineIndex + 1;
        }

        /// <summary>
        /// Returns the next newline at or after charIndex, or the text length if there is none. In
        /// "ab\ncd", index 1 gives 2 and index 4 gives 5.
        /// </summary>
        int GetEndOfLine(String text, int charIndex)
        {
            if (charIndex < 0)
                charIndex = 0;

            int index = text.IndexOf(NewLine, charIndex);

            if (index < 0)
                index = text.Length;

            return index;
        }

        void GetBeginOfLine(String text, int charIndex, out int lineIndex, out int beginOfLineCharIndex)
        {
            lineIndex = 0;
            beginOfLineCharIndex = 0;
            
            while (true)
            {
                int newLineIndex = text.IndexOf(NewLine, beginOfLineCharIndex);

                if (newLineIndex >= charIndex || newLineIndex < 0)
                    break;

                lineIndex++;
                beginOfLineCharIndex = newLineIndex + 1;
            }
        }

        /// <summary>
        /// Pairs the line number from the overload above with the end index from GetEndOfLine. The
        /// begin index that overload produces is discarded.
        /// </summary>
        void GetEndOfLine(String text, int charIndex, out int lineIndex, out int endOfLineCharIndex)
        {
            lineIndex = 0;
            int beginOfLineCharIndex;

            GetBeginOfLine(text, charIndex, out lineIndex, out beginOfLineCharIndex);

            endOfLineCharIndex = GetEndOfLine(text, charIndex);
        }

        /// <summary>
        /// Ctrl+Left target: skips back over non-word characters to the nearest letter or digit,
        /// then back to the start of that run. In "foo bar", cursor 7 gives 4. It returns 0 when no
        /// letter or digit precedes the cursor or when the run reaches index 0.
        /// </summary>
        int GetPreviousWord(String text, int cursorIndex)
        {
            int firstLetterOrDigit = -1;
            for (int i = cursorIndex - 1; i >= 0; i--)
            {
                if (Char.IsLetterOrDigit(text[i]))
                {
                    firstLetterOrDigit = i;
                    break;
                }
            }

            if (firstLetterOrDigit > 0)
            {
                for (int i = firstLetterOrDigit - 1; i >= 0; i--)
                {
                    if (!Char.IsLetterOrDigit(text[i]))
                        return i + 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Ctrl+Right target: moves past the rest of the current run to the first character that is
        /// not a letter or digit, then on to the next letter or digit. In "foo bar", cursor 0 gives
        /// 4. It returns the text length when nothing follows.
        /// </summary>
        int GetNextWord(String text, int cursorIndex)
        {
            int firstNonLetterOrDigit = -1;
            for (int i = cursorIndex; i < text.Length; i++)
            {
                if (!Char.IsLetterOrDigit(text[i]))
                {
                    firstNonLetterOrDigit = i;
                    break;
                }
            }

            if (firstNonLetterOrDigit >= 0)
            {
                for (int i = firstNonLetterOrDigit + 1; i < text.Length; i++)
                {
                    if (Char.IsLetterOrDigit(text[i]))
                        return i;
                }
            }

            return text.Length;
        }
       
        /// <summary>
        /// Returns -1 on the first line. Otherwise it walks back from the newline ending the
        /// previous line, comparing left edges with the caret box's left edge x, and returns the
        /// first index whose edge is at or left of x while x is still left of the box to its right.
        /// If it reaches the previous line's start, it returns that start.
        /// </summary>
        int GetCharAbove(List<Rect2> charBoundingBoxes, String text, int charIndex)
        {
            int beginOfLine = GetBeginOfLine(text, charIndex);

            if (beginOfLine <= 0)
                return -1;

            Rect2 charBB = charBoundingBoxes[charIndex];

            double x = charBB.P00.X;
            double xMin = double.MaxValue;
            
            for (int i = beginOfLine - 1; i >= 0; i--)
            {
                double newX = charBoundingBoxes[i].P00.X;

                if (x >= newX && x < xMin)
                    return i;

                xMin = newX;

                if (i < beginOfLine - 1 && text[i] == NewLine)
                    return i + 1;
            }

            return -1;
        }

        /// <summary>
        /// Returns -1 on the last line. Otherwise it walks the next line from its first index,
        /// comparing right edges with x, and returns the first index whose right edge passes x. The
        /// newline ending that line, or the text length, caps the result. The loop reads a box at
        /// text.Length, so the list needs text.Length + 1 entries.
        /// </summary>
        int GetCharBelow(List<Rect2> charBoundingBoxes, String text, int charIndex)
        {
            int endOfLine = GetEndOfLine(text, charIndex);

            if (endOfLine >= text.Length)
                return -1;

            Rect2 charBB = charBoundingBoxes[charIndex];

            double x = charBB.P00.X;
            double xMax = double.MinValue;

            for (int i = endOfLine + 1; i <= text.Length; i++)
            {
                double newX = charBoundingBoxes[i].P11.X;

                if (x >= xMax && x < newX)
                    return i;

                xMax = newX;

                if (i < text.Length && text[i] == NewLine)
                    return i;
            }

            return text.Length;
        }

        /// <summary>
        /// The first box containing p wins, in index order; the result is -1 when no box does.
        /// </summary>
        int GetCharIndex(List<Rect2> charBoundingBoxes, Vector2 p)
        {
            for (int i = 0; i < charBoundingBoxes.Count; i++)
            {
                if (charBoundingBoxes[i].Contains(p))
                    return i;
            }

            return -1;
        }
    }
}
