using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Renmevik.Math;
using Renmevik.Math.Algo;
using Renmevik.Model.Data;
using Renmevik.Model.Drawing;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Drawing
{
    /// <summary>
    /// R1-R2: the drawing model as the drawing tools and DrawingViewModel drive it (shapes and
    /// their data over time, hit test, move, anchors, measures, text, time codes, undo copies,
    /// visitors and XMLDumper).
    /// </summary>
    public class DrawingModelTests
    {
        private const long Second = 10000000;

        /// <summary>
        /// The end point SmartArrowDrawingTool.SetSmartArrowEndPoints gives a smart arrow.
        /// </summary>
        internal static Vector2ExpressionXYData SmartArrowEnd(Vector2 p0, Vector2 p1)
        {
            Func<double, double, string> axis = (a, b) =>
            {
                string moving = string.Format(CultureInfo.InvariantCulture, "({0:0.######})+({1:0.######})*sin(0.5*pi*(S2-({2:0.######}))/({3:0.######}))", a, b - a, 0.1, 0.5);
                return string.Format(CultureInfo.InvariantCulture, "if(lt(S2,({0:0.######})),({1:0.######}),if(ge(S2,({2:0.######})),({3:0.######}),({4})))", 0.1, a, 0.6, b, moving);
            };
            return new Vector2ExpressionXYData(axis(p0.X, p1.X), axis(p0.Y, p1.Y));
        }

        private static Line SmartArrow(Vector2 p0, Vector2 p1)
        {
            return new Line(p0, p0) { P1 = SmartArrowEnd(p0, p1) };
        }

        private static DataTime AtDrawingObjectTime(double seconds)
        {
            return new DataTime(0, (long)(seconds * Second));
        }

        private static Rect2 Around(double x, double y)
        {
            return new Rect2(new Vector2(x - 0.5, y - 0.5), new Vector2(x + 0.5, y + 0.5));
        }

        private static HitTestResult HitTest(IGroup group, Rect2 rect, bool findClosestAnchor = false, INodeTimeProvider provider = null)
        {
            HitTestRectVisitor visitor = new HitTestRectVisitor(0, rect, provider, findClosestAnchor);
            group.Accept(visitor);
            return visitor.HitTestResult;
        }

        private static FillAttribute Filled()
        {
            return new FillAttribute { FillBrush = new SolidColorBrush(new Color(0, 0, 0, 0.3)) };
        }

        [Fact]
        public void SmartArrowEndMovesFromStartToEndOverDrawingObjectTime()
        {
            Line arrow = SmartArrow(new Vector2(10, -5), new Vector2(30, 15));

            Assert.Equal(new Vector2(10, -5), arrow.P1.GetValue(AtDrawingObjectTime(0)));
            Vector2 middle = arrow.P1.GetValue(AtDrawingObjectTime(0.35));
            double s = System.Math.Sin(System.Math.PI / 4);
            Assert.Equal(10 + 20 * s, middle.X, 6);
            Assert.Equal(-5 + 20 * s, middle.Y, 6);
            Assert.Equal(new Vector2(30, 15), arrow.P1.GetValue(AtDrawingObjectTime(0.6)));
            // Unresolved drawing object time (as DrawingViewModel.GetTime gives): the end.
            Assert.Equal(new Vector2(30, 15), arrow.P1.GetValue(new DataTime(123, long.MaxValue)));
            Assert.Equal(new Vector2(10, -5), arrow.P0.GetValue(AtDrawingObjectTime(0.35)));
        }

        [Fact]
        public void TimeCodeTextAndStrokeFollowTheTimeOnceWrittenAndReadBack()
        {
            // As TimeCodeDrawingTool builds them (text relative to RefTime, stroke dimmed before it),
            // written by XMLDumper and read back.
            long refTime = 5 * Second;
            TextNode made = new TextNode { Text = new TimeCodeData(refTime), TextAttribute = new TextAttribute { Size = 3.5 } };
            TimeCodeDrawingTool.UpdateTimeCodeTextStroke(made, refTime);
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                XMLDumper.Write(writer, made);
            }
            ITextNode timeCode = (ITextNode)XMLReader.Read(XmlReader.Create(new StringReader(xml.ToString())));

            Assert.Equal("-00:02.00", timeCode.Text.GetValue(new DataTime(3 * Second)));
            Assert.Equal("00:01.50", timeCode.Text.GetValue(new DataTime(65 * Second / 10)));
            ColorDouble before = ColorHelper.GetColorDouble(timeCode.TextAttribute.Stroke, new DataTime(3 * Second));
            ColorDouble after = ColorHelper.GetColorDouble(timeCode.TextAttribute.Stroke, new DataTime(refTime));
            Assert.Equal(new[] { 1, 0.5, 1, 0.5 }, new[] { before.R, before.G, before.B, before.A });
            Assert.Equal(new[] { 1.0, 1, 1, 1 }, new[] { after.R, after.G, after.B, after.A });
        }

        [Fact]
        public void HitTestFindsTheShapesAsDrawn()
        {
            Document document = new Document();
            Line line = new Line(new Vector2(0, 0), new Vector2(10, 0));
            Rectangle frame = new Rectangle(new Vector2(20, 0), new Vector2(30, 10));
            Ellipse disc = new Ellipse(new Vector2(50, 5), new Vector2(5, 5)) { FillAttribute = Filled() };
            TextNode text = new TextNode { Text = new StringConstData("abc"), TextAttribute = new TextAttribute { Size = 2 } };
            DataHelper.SetValue(text.Position, DataTime.Zero, new Vector2(70, 0));
            Polyline scribble = new Polyline();
            scribble.Points.Add(new Vector2ConstData(new Vector2(80, 0)));
            scribble.Points.Add(new Vector2ConstData(new Vector2(90, 10)));
            Line hidden = new Line(new Vector2(0, 0), new Vector2(10, 0)) { IsVisible = false };
            Rectangle selector = new Rectangle(new Vector2(0, 0), new Vector2(100, 20)) { TempFlags = TempNodeFlags.NeverSet };
            Group anchors = new Group { TempFlags = TempNodeFlags.IgnoreInAccept };
            anchors.AddChild(new Rectangle(new Vector2(4, -1), new Vector2(6, 1)));
            foreach (INode node in new INode[] { line, frame, disc, text, scribble, hidden, selector, anchors })
            {
                document.AddChild(node);
            }

            Assert.Equal(new INode[] { line }, HitTest(document, Around(5, 0)).HitNodes);
            Assert.Empty(HitTest(document, Around(25, 5)).HitNodes);
            Assert.Equal(new INode[] { frame }, HitTest(document, Around(20, 5)).HitNodes);
            Assert.Equal(new INode[] { disc }, HitTest(document, Around(50, 5)).HitNodes);
            Assert.Equal(new INode[] { text }, HitTest(document, Around(72, 1)).HitNodes);
            Assert.Equal(new INode[] { scribble }, HitTest(document, Around(85, 5)).HitNodes);
            Assert.Equal(new INode[] { line, frame, disc, text, scribble }, HitTest(document, new Rect2(-1, -1, 101, 21)).HitNodes);
        }

        [Fact]
        public void HitTestGivesTheClosestAnchorOfASelectedNodeElseASpecialZone()
        {
            Document document = new Document();
            Line line = new Line(new Vector2(0, 0), new Vector2(10, 0));
            Measure reference = new Measure(new Vector2(0, 20), new Vector2(10, 20)) { IsReference = true, TextAttribute = new TextAttribute { Size = 1 } };
            Measure other = new Measure(new Vector2(0, 40), new Vector2(10, 40));
            document.AddChild(line);
            document.AddChild(reference);
            document.AddChild(other);

            Assert.Null(HitTest(document, Around(9.8, 0), true).ClosestAnchorNode);
            line.IsSelected = true;
            HitTestResult result = HitTest(document, Around(9.8, 0), true);
            Assert.Same(line, result.ClosestAnchorNode);
            Assert.Equal(1, result.ClosestAnchorIndex);
            Assert.Equal(-1, HitTest(document, Around(9.8, 0), false).ClosestAnchorIndex);

            result = HitTest(document, Around(5, 20), false);
            Assert.Same(reference, result.ClosestAnchorNode);
            Assert.Equal(0, result.ClosestSpecialZoneIndex);
            Assert.Equal(-1, result.ClosestAnchorIndex);
            Assert.Null(HitTest(document, Around(5, 40), true).ClosestAnchorNode);
        }

        private class FixedNodeTimeProvider : INodeTimeProvider
        {
            public long NodeTime;

            public long GetNodeTime(INode node)
            {
                return NodeTime;
            }
        }

        [Fact]
        public void HitTestSeesAnimatedShapesAtTheirNodeTime()
        {
            Document document = new Document();
            Line arrow = SmartArrow(new Vector2(0, 0), new Vector2(100, 0));
            document.AddChild(arrow);

            Assert.Single(HitTest(document, Around(100, 0), false, new FixedNodeTimeProvider { NodeTime = long.MaxValue }).HitNodes);
            Assert.Single(HitTest(document, Around(100, 0)).HitNodes);
            Assert.Empty(HitTest(document, Around(100, 0), false, new FixedNodeTimeProvider { NodeTime = 0 }).HitNodes);
        }

        private class SmartArrowMover : ICustomMoveCallback
        {
            public List<INode> Moved = new List<INode>();

            public bool MoveNode(INode node, DataTime time, Vector2 offset)
            {
                if (!((node as ILine)?.P1 is Vector2ExpressionXYData))
                {
                    return false;
                }

                Moved.Add(node);
                return true;
            }
        }

        [Fact]
        public void MoveVisitorMovesTheSelectionAndLetsTheCallbackMoveItsNodes()
        {
            Document document = new Document();
            Line line = new Line(new Vector2(0, 0), new Vector2(10, 0)) { IsSelected = true };
            Rectangle unselected = new Rectangle(new Vector2(0, 0), new Vector2(1, 1));
            Group group = new Group { IsSelected = true };
            Ellipse ellipse = new Ellipse(new Vector2(5, 5), new Vector2(2, 1));
            Line arrow = SmartArrow(new Vector2(0, 0), new Vector2(10, 10));
            group.AddChild(ellipse);
            group.AddChild(arrow);
            foreach (INode node in new INode[] { line, unselected, group })
            {
                document.AddChild(node);
            }

            SmartArrowMover mover = new SmartArrowMover();
            document.Accept(new MoveVisitor(new Vector2(1, 2), 0, mover));

            Assert.Equal(new Vector2(1, 2), line.P0.GetValue(DataTime.Zero));
            Assert.Equal(new Vector2(11, 2), line.P1.GetValue(DataTime.Zero));
            Assert.Equal(new Vector2(0, 0), unselected.P0.GetValue(DataTime.Zero));
            Assert.Equal(new Vector2(6, 7), ellipse.Center.GetValue(DataTime.Zero));
            Assert.Equal(new Vector2(2, 1), ellipse.Radius.GetValue(DataTime.Zero));
            Assert.Equal(new INode[] { arrow }, mover.Moved);
            Assert.IsType<Vector2ExpressionXYData>(arrow.P1);
        }

        [Fact]
        public void AnchorsEditTheGeometryOfEachShape()
        {
            DataTime t = DataTime.Zero;
            Rectangle rectangle = new Rectangle(new Vector2(0, 0), new Vector2(10, 10));
            Assert.Equal(4, rectangle.AnchorCount);
            Assert.Equal(new Vector2(10, 0), rectangle.GetAnchorPos(3, t));
            rectangle.SetAnchorPos(2, t, new Vector2(-2, 12));
            Assert.Equal(new Vector2(-2, 0), rectangle.P0.GetValue(t));
            Assert.Equal(new Vector2(10, 12), rectangle.P1.GetValue(t));

            Ellipse ellipse = new Ellipse(new Vector2(5, 5), new Vector2(2, 1));
            Assert.Equal(new Vector2(5, 6), ellipse.GetAnchorPos(1, t));
            ellipse.SetAnchorPos(3, t, new Vector2(100, 1));
            Assert.Equal(new Vector2(2, 4), ellipse.Radius.GetValue(t));

            Angle angle = new Angle(new Vector2(0, 0), new Vector2(0, 0), new Vector2(20, 0));
            angle.SetAnchorPos(1, t, new Vector2(5, 5));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(5, 5), new Vector2(20, 0) }, Enumerable.Range(0, angle.AnchorCount).Select(i => angle.GetAnchorPos(i, t)));

            Measure measure = new Measure(new Vector2(0, 0), new Vector2(0, 0));
            measure.SetAnchorPos(1, t, new Vector2(3, 4));
            Assert.Equal(new Vector2(3, 4), measure.P1.GetValue(t));
            Assert.Empty(new Polyline().Anchors);
            Assert.Throws<ArgumentOutOfRangeException>(() => measure.GetAnchorPos(2, t));
        }

        [Fact]
        public void MeasuresShowTheirLengthInTheReferenceScaleAndUnit()
        {
            Document document = new Document();
            Measure reference = new Measure(new Vector2(0, 0), new Vector2(10, 0)) { IsReference = true, Unit = LengthUnit.Meters };
            Measure other = new Measure(new Vector2(0, 5), new Vector2(0, 9)) { Unit = (LengthUnit)7 };
            document.AddChild(other);
            document.AddChild(reference);

            FindMeasureVisitor findReference = new FindMeasureVisitor(true);
            document.Accept(findReference);
            Assert.Same(reference, findReference.FoundMeasure);
            FindMeasureVisitor findOther = new FindMeasureVisitor(false);
            document.Accept(findOther);
            Assert.Same(other, findOther.FoundMeasure);

            // A reference without a real length counts its drawn length.
            document.Accept(new UpdateNonReferenceMeasuresVisitor(reference, DataTime.Zero));
            Assert.Equal(4, other.Length, 9);
            Assert.Equal(LengthUnit.Meters, other.Unit);

            reference.Length = 5;
            other.Accept(new UpdateNonReferenceMeasuresVisitor(reference, DataTime.Zero));
            Assert.Equal(2, other.Length, 9);
            Assert.Equal(5, reference.Length);
        }

        [Fact]
        public void UndoCopiesAreIndependentAndLeaveTheEditingHelpersOut()
        {
            Document document = new Document { ViewBox = new Rect2(0, 0, 100, 56) };
            Line line = new Line(new Vector2(0, 0), new Vector2(10, 0)) { LineAttribute = new LineAttribute { Stroke = new SolidColorBrush(new Color(1, 0, 0, 1)) } };
            Group anchors = new Group { TempFlags = TempNodeFlags.IgnoreInAccept };
            document.AddChild(line);
            document.AddChild(anchors);

            Document undo = (Document)document.Clone();
            Assert.Equal(1, undo.ChildCount);
            Assert.Equal(document.ViewBox, undo.ViewBox);
            Line copy = (Line)undo.Children[0];
            Assert.Same(undo, copy.Parent);
            DataHelper.SetValue(copy.P1, DataTime.Zero, new Vector2(99, 99));
            ((SolidColorBrush)copy.LineAttribute.Stroke).Color.A0 = 0.2;
            Assert.Equal(new Vector2(10, 0), line.P1.GetValue(DataTime.Zero));
            Assert.Equal(1, ((SolidColorBrush)line.LineAttribute.Stroke).Color.A0);

            // Undo as DrawingViewModel does it: helpers out, copy back, helpers in.
            document.RemoveChild(anchors);
            document.AddChild(new Ellipse());
            undo.DeepCopyTo(document);
            document.AddChild(anchors);
            Assert.Equal(2, document.ChildCount);
            Line restored = (Line)document.Children[0];
            Assert.Same(document, restored.Parent);
            Assert.Equal(new Vector2(99, 99), restored.P1.GetValue(DataTime.Zero));
            Assert.Throws<ArgumentException>(() => undo.DeepCopyTo(new Group()));
        }

        [Fact]
        public void XMLDumperTextChangesWithTheDrawingOnly()
        {
            Document document = new Document { ViewBox = new Rect2(0, 0, 100, 56) };
            Line arrow = SmartArrow(new Vector2(0, 0), new Vector2(10, 10));
            arrow.EndArrowAttribute = new ArrowAttribute { Size = new Vector2(2, 1) };
            TextNode timeCode = new TextNode { Text = new TimeCodeData(42) };
            Group anchors = new Group { TempFlags = TempNodeFlags.IgnoreInAccept };
            anchors.AddChild(new Rectangle());
            document.AddChild(arrow);
            document.AddChild(timeCode);
            document.AddChild(anchors);

            string dump = XMLDumper.DumpToString(document, false, false);
            Assert.Equal(dump, XMLDumper.DumpToString((IObjectBase)document.Clone(), false, false));
            Assert.Contains("timecode(42)", dump);
            Assert.Contains("=if(lt(S2,(0.1)),(0)", dump);
            Assert.DoesNotContain("Rectangle", dump);

            string withTemporaryState = XMLDumper.DumpToString(document, true, true);
            arrow.IsSelected = true;
            timeCode.IsEditing = true;
            Assert.Equal(dump, XMLDumper.DumpToString(document, false, false));
            Assert.NotEqual(withTemporaryState, XMLDumper.DumpToString(document, true, true));

            arrow.P0 = new Vector2ConstData(new Vector2(1, 0));
            Assert.NotEqual(dump, XMLDumper.DumpToString(document, false, false));
        }

        /// <summary>
        /// Turns every data into a constant at a time, as EvaluateDataVisitor does when it
        /// evaluates expression data too.
        /// </summary>
        private class FreezeVisitor : PropertyUpdateVisitor
        {
            private readonly DataTime m_time;

            public FreezeVisitor(DataTime time)
            {
                m_time = time;
            }

            protected override IData<double> VisitData(IData<double> data)
            {
                return new DoubleConstData(data.GetValue(m_time));
            }

            protected override IData<string> VisitData(IData<string> data)
            {
                return new StringConstData(data.GetValue(m_time));
            }

            protected override IData<Vector2> VisitData(IData<Vector2> data)
            {
                return new Vector2ConstData(data.GetValue(m_time));
            }
        }

        [Fact]
        public void PropertyUpdateVisitorReachesEveryDataOfTheDrawing()
        {
            Document document = new Document();
            Group group = new Group();
            Line arrow = SmartArrow(new Vector2(0, 0), new Vector2(10, 10));
            arrow.LineAttribute = new LineAttribute { Stroke = new SolidColorBrush(new Color(new DoubleConstData(1), new DoubleConstData(1), new DoubleConstData(1), new DoubleExpressionData("if(lt(T,(50000000)),0.5,1)"))) };
            KeywordNode keyword = new KeywordNode("Goal") { Text = new TimeCodeData(0) };
            group.AddChild(arrow);
            document.AddChild(group);
            document.AddChild(keyword);

            document.Accept(new FreezeVisitor(new DataTime(2 * Second, 0)));

            Assert.Equal(new Vector2(0, 0), Assert.IsType<Vector2ConstData>(arrow.P1).Value);
            Assert.Equal(0.5, Assert.IsType<DoubleConstData>(((SolidColorBrush)arrow.LineAttribute.Stroke).Color.A).Value);
            Assert.Equal("00:02.00", Assert.IsType<StringConstData>(keyword.Text).Value);
            Assert.IsType<Vector2ConstData>(keyword.Position);
        }

        private class TextVisitor : GroupVisitor, IVisitor<ITextNode>
        {
            public List<string> Visits = new List<string>();

            public void Visit(ITextNode node)
            {
                Visits.Add("text " + node.Text.GetValue(DataTime.Zero));
            }
        }

        private class KeywordVisitor : TextVisitor, IVisitor<IKeywordNode>, IVisitor<IDocument>
        {
            public void Visit(IKeywordNode node)
            {
                Visits.Add("keyword " + node.KeywordString);
            }

            public void Visit(IDocument document)
            {
                Visits.Add("document");
                base.Visit(document);
            }
        }

        [Fact]
        public void AcceptCallsTheMostSpecificVisit()
        {
            Document document = new Document();
            document.AddChild(new KeywordNode("Goal"));
            document.AddChild(new TextNode { Text = new StringConstData("note"), TempFlags = TempNodeFlags.IgnoreInAccept });
            document.AddChild(new TextNode { Text = new StringConstData("shown") });

            TextVisitor textVisitor = new TextVisitor();
            document.Accept(textVisitor);
            KeywordVisitor keywordVisitor = new KeywordVisitor();
            document.Accept(keywordVisitor);

            Assert.Equal(new[] { "text Goal", "text shown" }, textVisitor.Visits);
            Assert.Equal(new[] { "document", "keyword Goal", "text shown" }, keywordVisitor.Visits);
        }

        [Fact]
        public void TextNodeLaysOutACharacterBoxPerCaretPosition()
        {
            TextNode text = new TextNode { Text = new StringConstData("ab\nc"), TextAttribute = new TextAttribute { Size = 1 } };
            DataHelper.SetValue(text.Position, DataTime.Zero, new Vector2(10, 20));
            DataHelper.SetValue(text.TextBoxSize, DataTime.Zero, new Vector2(0.5, 0));

            List<Rect2> boxes = text.CharBoundingBoxes;
            Assert.Equal(5, boxes.Count);
            Assert.Equal(10.6, boxes[1].P00.X, 9);
            Assert.Equal(10, boxes[3].P00.X, 9);
            Assert.Equal(21.2, boxes[3].P00.Y, 9);
            Assert.True(boxes[4].Contains(new Vector2(10.9, 22)));
            Rect2 box = text.RenderedBoundingBox;
            Assert.Equal(1.2, box.Width, 9);
            Assert.Equal(2.4, box.Height, 9);
        }

        [Fact]
        public void ScribblePointsAreEvenedAndSmoothed()
        {
            PolylineSmoother smoother = new PolylineSmoother();
            List<Vector2> raw = new List<Vector2> { new Vector2(0, 0), new Vector2(0, 0), new Vector2(0.5, 0), new Vector2(2, 0), new Vector2(2.2, 0) };
            List<Vector2> even = new List<Vector2>();
            smoother.ApplyMinSegmentLengthConstraint(raw, even, 1);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2.2, 0) }, even);

            List<Vector2> split = new List<Vector2>();
            smoother.ApplyMaxSegmentLengthConstraint(new List<Vector2> { new Vector2(0, 0), new Vector2(0, 3), new Vector2(1, 3) }, split, 1.5);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(0, 1.5), new Vector2(0, 3), new Vector2(1, 3) }, split);

            List<Vector2> smooth = new List<Vector2>();
            smoother.Smooth(new List<Vector2> { new Vector2(0, 0), new Vector2(2, 4), new Vector2(4, 0) }, smooth, true);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2, 2), new Vector2(4, 0) }, smooth);
            smooth.Clear();
            smoother.Smooth(new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0) }, smooth, false);
            Assert.Equal(new[] { new Vector2(1, 0), new Vector2(3, 0) }, smooth);
        }
    }
}
