using System;
using System.Collections.Generic;
using System.Threading;
using Renmevik.Math;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.Tests.Media;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// R1: the tagger's drawing tools driven as DrawingViewModel drives them (mouse down, moves and up in
    /// model coordinates, a drawing document with its pending shapes and undo copy, the selection
    /// tool pushed with the new shape). DrawingViewModel itself binds WPF commands: the board below
    /// plays its part in the plainest way (its undo, clear, delete and measure reference stay in
    /// the WPF-bound class).
    /// </summary>
    public class DrawingToolTests
    {
        private static readonly DataTime Now = new DataTime(0, long.MaxValue);
        private readonly DrawingBoard m_board = new DrawingBoard();

        private static T Attributed<T>(T tool) where T : IDrawingTool
        {
            tool.LineAttribute = new LineAttribute { Stroke = new SolidColorBrush(new Color(1, 0, 0, 1)), StrokeThickness = 0.5 };
            tool.FillAttribute = new FillAttribute();
            return tool;
        }

        [Fact]
        public void R1_ShapeToolsDrawTheirShapeAndHandItToTheSelectionTool()
        {
            Line line = m_board.Draw<Line>(Attributed(new LineDrawingTool()), new Vector2(10, 10), new Vector2(20, 15), new Vector2(30, 20));
            Assert.Equal(new[] { new Vector2(10, 10), new Vector2(30, 20) }, new[] { line.P0.GetValue(Now), line.P1.GetValue(Now) });
            Assert.Same(line, m_board.SelectedOnPush);
            Assert.True(line.IsSelected);
            Assert.Equal(0.5, line.LineAttribute.StrokeThickness);

            Ellipse ellipse = m_board.Draw<Ellipse>(Attributed(new EllipseDrawingTool()), new Vector2(50, 50), new Vector2(60, 55));
            Assert.Equal(new[] { new Vector2(50, 50), new Vector2(10, 5) }, new[] { ellipse.Center.GetValue(Now), ellipse.Radius.GetValue(Now) });
            // Dragged up and to the left of the press point.
            ellipse = m_board.Draw<Ellipse>(Attributed(new EllipseBy2PointsDrawingTool()), new Vector2(60, 55), new Vector2(50, 50));
            Assert.Equal(new[] { new Vector2(55, 52.5), new Vector2(5, 2.5) }, new[] { ellipse.Center.GetValue(Now), ellipse.Radius.GetValue(Now) });

            Rectangle rectangle = m_board.Draw<Rectangle>(Attributed(new RectangleDrawingTool()), new Vector2(0, 0), new Vector2(8, 6));
            Assert.Equal(new Vector2(8, 6), rectangle.P1.GetValue(Now));

            Measure measure = m_board.Draw<Measure>(Attributed(new MeasureDrawingTool()), new Vector2(0, 0), new Vector2(3, 4));
            Assert.Equal(5.0, (measure.P1.GetValue(Now) - measure.P0.GetValue(Now)).Length());

            AngleDrawingTool angleTool = Attributed(new AngleDrawingTool());
            angleTool.TextAttribute = new TextAttribute { Stroke = new SolidColorBrush(new Color(1, 1, 1, 1)) };
            Angle angle = m_board.Draw<Angle>(angleTool, new Vector2(20, 50), new Vector2(30, 30));
            Assert.Equal(new Vector2(30, 30), angle.P1.GetValue(Now));

            Assert.Equal(6, m_board.Document.ChildCount);
        }

        [Fact]
        public void ATapOrATooShortLineIsRolledBack()
        {
            LineDrawingTool tool = Attributed(new LineDrawingTool());
            m_board.Use(tool);
            m_board.Down(10, 10);
            m_board.Up(40, 10);
            Assert.Equal(0, m_board.Document.ChildCount);
            Assert.True(m_board.LastActionWasRolledBack);

            m_board.Draw<INode>(tool, new Vector2(10, 10), new Vector2(10.2, 10.2));
            Assert.Equal(0, m_board.Document.ChildCount);
            Assert.Null(m_board.SelectedOnPush);
        }

        [Fact]
        public void AScribbleIsEvenedAndSmoothed()
        {
            ScribbleDrawingTool tool = Attributed(new ScribbleDrawingTool());
            tool.MinSegmentLength = 2;
            tool.MaxSegmentLength = 4;
            List<Vector2> points = new List<Vector2>();
            for (int i = 0; i <= 40; i++)
            {
                points.Add(new Vector2(i * 0.5, i % 2 == 0 ? 0 : 0.5));
            }

            Polyline scribble = m_board.Draw<Polyline>(tool, points.ToArray());

            Assert.InRange(scribble.Points.Count, 3, 20);
            for (int i = 1; i < scribble.Points.Count; i++)
            {
                Vector2 step = scribble.Points[i].GetValue(Now) - scribble.Points[i - 1].GetValue(Now);
                Assert.InRange(step.Length(), 0.1, 4.0);
                Assert.InRange(scribble.Points[i].GetValue(Now).Y, -0.1, 0.6);
            }
            Assert.Null(m_board.SelectedOnPush);
        }

        [Fact]
        public void ASmartArrowRunsFromItsStartToItsEnd()
        {
            SmartArrowDrawingTool tool = Attributed(new SmartArrowDrawingTool());
            Line arrow = m_board.Draw<Line>(tool, new Vector2(0, 0), new Vector2(40, 20));

            Assert.True(SmartArrowDrawingTool.IsSmartArrow(arrow));
            Assert.Equal(new Vector2(0, 0), arrow.P1.GetValue(new DataTime(0, 0)));
            Assert.Equal(new Vector2(40, 20), arrow.P1.GetValue(new DataTime(0, 10000000)));
            Vector2 halfway = arrow.P1.GetValue(new DataTime(0, 3500000));
            Assert.InRange(halfway.X, 1.0, 39.0);
        }

        [Fact]
        public void TextAndTimeCodesAreCommittedLateAndTyped()
        {
            TextDrawingTool textTool = Attributed(new TextDrawingTool(new DrawingSettings().TextInputHandlerFactory));
            textTool.TextAttribute = new TextAttribute { Size = 3, Stroke = new SolidColorBrush(new Color(1, 1, 1, 1)) };
            MediaFiles.OnUiThread(() =>
            {
                m_board.Use(textTool);
                m_board.Down(20, 20);
                m_board.Up(20, 20);
            });
            TaggerSupport.WaitFor(() => textTool.EditedTextNode != null);
            MediaFiles.OnUiThread(() =>
            {
                m_board.Type("Hi");
                Assert.Equal("Hi", textTool.EditedTextNode.Text.GetValue(Now));
                Assert.True(textTool.EditedTextNode.IsEditing);
            });

            TimeCodeDrawingTool timeCodeTool = Attributed(new TimeCodeDrawingTool());
            timeCodeTool.TextAttribute = new TextAttribute { Size = 3, Stroke = new SolidColorBrush(new Color(1, 1, 1, 1)) };
            timeCodeTool.TextBoxSize = new Vector2(0, 0);
            MediaFiles.OnUiThread(() =>
            {
                m_board.Position = 20000000;
                m_board.Use(timeCodeTool);
                m_board.Down(60, 20);
                m_board.Up(60, 20);
            });
            TaggerSupport.WaitFor(() => m_board.SelectedOnPush is ITextNode);
            ITextNode timeCode = (ITextNode)m_board.SelectedOnPush;
            Assert.IsType<TimeCodeData>(timeCode.Text);
            Assert.Equal(2, m_board.Document.ChildCount);
        }

        [Fact]
        public void ATimeCodeToolFinishedWhileItsCommitIsPendingDrawsAgain()
        {
            TimeCodeDrawingTool timeCodeTool = Attributed(new TimeCodeDrawingTool());
            timeCodeTool.TextAttribute = new TextAttribute { Size = 3, Stroke = new SolidColorBrush(new Color(1, 1, 1, 1)) };
            timeCodeTool.TextBoxSize = new Vector2(0, 0);
            MediaFiles.OnUiThread(() =>
            {
                m_board.Use(timeCodeTool);
                m_board.Down(60, 20);
                m_board.Up(60, 20);
                timeCodeTool.Finish();
                m_board.Use(new LineDrawingTool());
            });
            Thread.Sleep(700);
            MediaFiles.OnUiThread(() =>
            {
                m_board.Use(timeCodeTool);
                m_board.Down(60, 20);
                m_board.Up(60, 20);
            });
            TaggerSupport.WaitFor(() => m_board.SelectedOnPush is ITextNode);
            Assert.Equal(1, m_board.Document.ChildCount);
        }

        [Fact]
        public void TheSelectionToolMovesTheShapeOrDragsItsAnchor()
        {
            Line line = m_board.Draw<Line>(Attributed(new LineDrawingTool()), new Vector2(10, 10), new Vector2(30, 10));

            m_board.Down(20, 10);
            m_board.Move(25, 15);
            m_board.Up(25, 15);
            Assert.Equal(new[] { new Vector2(15, 15), new Vector2(35, 15) }, new[] { line.P0.GetValue(Now), line.P1.GetValue(Now) });
            Assert.NotNull(m_board.UndoCopy);

            m_board.Down(35, 15);
            m_board.Move(35, 30);
            m_board.Up(35, 30);
            Assert.Equal(new[] { new Vector2(15, 15), new Vector2(35, 30) }, new[] { line.P0.GetValue(Now), line.P1.GetValue(Now) });

            m_board.Down(80, 80);
            m_board.Up(80, 80);
            Assert.Empty(m_board.Selection);
            m_board.Down(0, 0);
            m_board.Move(50, 50);
            m_board.Up(50, 50);
            Assert.Equal(new INode[] { line }, m_board.Selection);
        }

        /// <summary>
        /// DrawingViewModel's part towards the tools: the document with its pending shapes, the
        /// undo copy, hit tests, selection, moves and anchors, and the tool in use.
        /// </summary>
        private class DrawingBoard : IDrawingEventSource
        {
            public readonly Document Document = new Document { ViewBox = new Rect2(0, 0, 100, 100) };
            private readonly List<INode> m_pending = new List<INode>();
            private readonly SelectionDrawingTool m_selectionTool = new SelectionDrawingTool(new DrawingSettings().TextInputHandlerFactory);
            private IDrawingTool m_tool;

            public IGroup UndoCopy { get; private set; }
            public INode SelectedOnPush { get; private set; }
            public long Position { get; set; }
            public bool LastActionWasRolledBack { get; set; }

            public event MouseDrawingEventHandler MouseMove;
            public event MouseDrawingEventHandler MouseUp;
            public event MouseDrawingEventHandler MouseDown;
            public event KeyEventHandler KeyDown;
            public event KeyEventHandler KeyUp;
            public event CharEventHandler CharPressed;
            public event KeyboardVisibilityChangedHandler KeyboardVisibilityChanged;

            public void Use(IDrawingTool tool)
            {
                if (m_tool != null)
                {
                    m_tool.Activate(null);
                }
                m_tool = tool;
                tool.Activate(this);
            }

            public void Down(double x, double y)
            {
                MouseDrawingEventArgs args = new MouseDrawingEventArgs { Position = new Vector2(x, y) };
                MouseDown?.Invoke(this, args);
                if (args.ResendEventRequested)
                {
                    args.ResendEventRequested = false;
                    MouseDown?.Invoke(this, args);
                }
            }

            public void Move(double x, double y)
            {
                MouseMove?.Invoke(this, new MouseDrawingEventArgs { Position = new Vector2(x, y) });
            }

            public void Up(double x, double y)
            {
                MouseUp?.Invoke(this, new MouseDrawingEventArgs { Position = new Vector2(x, y) });
            }

            public void Type(string text)
            {
                foreach (char c in text)
                {
                    CharPressed?.Invoke(this, new CharEventArgs { Char = c });
                }
            }

            /// <summary>
            /// A stroke held long enough not to be a tap; returns the shape drawn, if any.
            /// </summary>
            public T Draw<T>(IDrawingTool tool, params Vector2[] points) where T : class, INode
            {
                Use(tool);
                SelectedOnPush = null;
                int count = Document.ChildCount;
                Down(points[0].X, points[0].Y);
                for (int i = 1; i < points.Length; i++)
                {
                    Move(points[i].X, points[i].Y);
                }
                Thread.Sleep(250);
                Up(points[points.Length - 1].X, points[points.Length - 1].Y);
                return Document.ChildCount > count ? Document.Children[Document.ChildCount - 1] as T : null;
            }

            public DataTime GetTime()
            {
                return new DataTime(Position, long.MaxValue);
            }

            public long CurrentVideoPosition
            {
                get { return Position; }
            }

            public Rect2 ViewBox
            {
                get { return Document.ViewBox; }
            }

            public double TransformLogicalPixelToModel(double value)
            {
                return value;
            }

            public void PushDocument(bool pendingUndo)
            {
                UndoCopy = (IGroup)Document.Clone();
            }

            public void AddShape(INode node)
            {
                Document.AddChild(node);
                m_pending.Add(node);
            }

            public void Commit()
            {
                m_pending.Clear();
            }

            public void Rollback()
            {
                foreach (INode node in m_pending)
                {
                    Document.RemoveChild(node);
                }
                m_pending.Clear();
                LastActionWasRolledBack = true;
            }

            public bool TryPopDrawingTool()
            {
                return false;
            }

            public void PushSelectionTool(INode node)
            {
                ActivateSelectionTool(node);
            }

            public void PushSelectionToolSoon(INode node)
            {
                ActivateSelectionTool(node);
            }

            public void ActivateSelectionTool(INode node)
            {
                Use(m_selectionTool);
                SelectedOnPush = node;
                SelectShapes(new NodeList { node });
            }

            public void ActivateSelectionToolSoon(INode node)
            {
                ActivateSelectionTool(node);
            }

            public bool RemoveTextNodeIfEmpty(ITextNode textNode)
            {
                if (!string.IsNullOrEmpty(textNode.Text.GetValue(GetTime())))
                {
                    return false;
                }
                Document.RemoveChild(textNode);
                return true;
            }

            public void SetEditedTextNode(IEditedTextNodeProvider etnp, ITextNode textNode)
            {
            }

            public void RequestSpecialAction(INode node, int specialActionIndex)
            {
            }

            public void RequestFullView(bool activate)
            {
            }

            public HitTestResult HitTest(Vector2 hitPoint, bool findClosestAnchor)
            {
                return HitTest(new Rect2(hitPoint - new Vector2(1, 1), hitPoint + new Vector2(1, 1)), findClosestAnchor);
            }

            public HitTestResult HitTest(Rect2 hitRect, bool findClosestAnchor)
            {
                HitTestRectVisitor visitor = new HitTestRectVisitor(Position, hitRect, new InfinityNodeTimeProvider(), findClosestAnchor);
                Document.Accept(visitor);
                return visitor.HitTestResult;
            }

            public void SelectShapes(NodeList shapes)
            {
                foreach (INode node in Document.Children)
                {
                    node.IsSelected = shapes.Contains(node);
                }
            }

            public void ClearSelection()
            {
                SelectShapes(new NodeList());
            }

            public NodeList Selection
            {
                get
                {
                    NodeList selection = new NodeList();
                    selection.AddRange(Document.Children.FindAll(node => node.IsSelected));
                    return selection;
                }
            }

            public int SelectionCount
            {
                get { return Selection.Count; }
            }

            public void ResetDrawingObjectTimeOnSelectedShapes()
            {
            }

            public void SetDirty()
            {
            }

            public void ShowAnchor(INode node, int anchorIndex)
            {
            }

            public void HideAllAnchors()
            {
            }

            public void SetAnchorPos(INode node, int index, DataTime time, Vector2 pos)
            {
                node.SetAnchorPos(index, time, pos);
            }

            public void TranslateSelectedShapes(Vector2 offset)
            {
                Document.Accept(new MoveVisitor(offset, 0, m_selectionTool));
            }

            public HitTestResult HighlightAnchor(Vector2 pos)
            {
                return HitTest(pos, true);
            }

            public bool IsKeyboardVisible
            {
                get { return false; }
            }

            public Rect2 KeyboardRect
            {
                get { return new Rect2(false); }
            }
        }
    }
}
