using System;
using Renmevik.Math;
using Renmevik.Model.Data;
using Xunit;

namespace Renmevik.Tests.Drawing
{
    /// <summary>
    /// R2: the rules of expression data, time codes and the geometry the drawing rests on.
    /// </summary>
    public class DataRulesTests
    {
        private static double Evaluate(string expression, long time = 0, long drawingObjectTime = long.MaxValue)
        {
            return new DoubleExpressionData(expression).GetValue(new DataTime(time, drawingObjectTime));
        }

        [Fact]
        public void ExpressionsFollowArithmeticRules()
        {
            Assert.Equal(7, Evaluate("1+2*3"));
            Assert.Equal(9, Evaluate(" ( 1 + 2 ) * 3 "));
            Assert.Equal(6, Evaluate("-2*-3"));
            Assert.Equal(-1, Evaluate("2-4+1"));
            Assert.Equal(2.5, Evaluate("10/4"));
            Assert.Equal(15, Evaluate("1.5e1"));
            Assert.Equal(0.25, Evaluate(".25"));
        }

        [Fact]
        public void ExpressionsReadTimeAndFunctions()
        {
            Assert.Equal(12345, Evaluate("T", 12345));
            Assert.Equal(1.5, Evaluate("S2", 0, 15000000));
            Assert.Equal(1, Evaluate("sin(pi/2)"), 12);
            Assert.Equal(new double[] { 1, 0, 0 }, new[] { Evaluate("lt(1,2)"), Evaluate("lt(2,2)"), Evaluate("lt(3,2)") });
            Assert.Equal(new double[] { 0, 1, 1 }, new[] { Evaluate("ge(1,2)"), Evaluate("ge(2,2)"), Evaluate("ge(3,2)") });
            Assert.Equal(2, Evaluate("if(lt(T,(5)),2,3)", 4));
            Assert.Equal(3, Evaluate("if(lt(T,(5)),2,3)", 5));
            // Only the chosen branch is evaluated.
            Assert.Equal(1, Evaluate("if(1,1,sin(1/0)*0)"));
            // Unresolved drawing object time: S2 is past any animation.
            Assert.True(Evaluate("S2") > 1e9);
        }

        [Theory]
        [InlineData("")]
        [InlineData("1+")]
        [InlineData("(1")]
        [InlineData("1 2")]
        [InlineData("x")]
        [InlineData("sin(1,2)")]
        [InlineData("if(1,2)")]
        [InlineData("lt 1")]
        public void MalformedExpressionsAreRefused(string expression)
        {
            Assert.Throws<FormatException>(() => new DoubleExpressionData(expression));
        }

        [Fact]
        public void SettingExpressionDataFixesItsValue()
        {
            DoubleExpressionData number = new DoubleExpressionData("T");
            number.SetValue(new DataTime(5), 0.1);
            Assert.Equal(0.1, number.GetValue(new DataTime(99)));
            Assert.Equal("0.1", number.Expression);

            Vector2ExpressionXYData point = new Vector2ExpressionXYData("T", "S2");
            Vector2ExpressionXYData copy = (Vector2ExpressionXYData)point.Clone();
            point.SetValue(DataTime.Zero, new Vector2(-1.5, 2));
            Assert.Equal(new Vector2(-1.5, 2), point.GetValue(new DataTime(7, 0)));
            Assert.Equal(new Vector2(7, 0), copy.GetValue(new DataTime(7, 0)));
        }

        [Fact]
        public void TimeCodesCountFromTheirReferenceTime()
        {
            TimeCodeData timeCode = new TimeCodeData(10000000);
            Assert.Equal("00:00.00", timeCode.GetValue(new DataTime(10000000)));
            Assert.Equal("-00:00.50", timeCode.GetValue(new DataTime(5000000)));
            Assert.Equal("1:01:01.25", timeCode.GetValue(new DataTime(10000000 + 36612500000)));
            Assert.Throws<NotSupportedException>(() => timeCode.SetValue(DataTime.Zero, "00:01.00"));
            Assert.Equal(7, new Vector2ConstData(new Vector2(7, 1)).GetValue(new DataTime(123, 0)).X);
        }

        [Fact]
        public void VectorsStayInvalidThroughOperations()
        {
            Vector2 none = new Vector2();
            Assert.False(none.IsValid);
            Assert.False((none + new Vector2(1, 1)).IsValid);
            Assert.False((-Vector2.Invalid() * 2).IsValid);
            Vector2 v = (new Vector2(6, 8) - new Vector2(3, 4)) / 0.5;
            Assert.True(v.IsValid);
            Assert.Equal(10, v.Length());
        }

        [Fact]
        public void RectanglesFollowTheirCornerRules()
        {
            Rect2 rect = new Rect2(new Vector2(4, 1), new Vector2(0, 3));
            Assert.Equal(new Vector2(0, 1), rect.P00);
            Assert.Equal(new Vector2(4, 3), rect.P11);
            Assert.Equal(new Vector2(0, 3), rect.P01);
            Assert.Equal(new Vector2(4, 1), rect.P10);
            Assert.Equal(new Vector2(2, 2), rect.Center);
            Assert.True(rect.Contains(new Vector2(4, 3)));
            Assert.False(rect.Contains(new Vector2(4.1, 3)));

            Assert.Equal(new Rect2(2, 2, 2, 1), Rect2.Intersection(rect, new Rect2(2, 2, 5, 5)));
            Assert.False(Rect2.Intersection(rect, new Rect2(5, 5, 1, 1)).IsValid);
            Assert.False(Rect2.Intersection(rect, Rect2.Invalid()).IsValid);
            Assert.Equal(new Rect2(1, 1.5, 2, 1), rect.Scale(rect.Center, 0.5, 0.5));
            Assert.Equal(new Rect2(1, 2, 4, 2), rect.Shift(new Vector2(1, 1)));

            rect[1] = new Vector2(8, 9);
            Assert.Equal(new Rect2(0, 1, 8, 8), rect);
            Assert.True(new Rect2(true).IsValid);
            Assert.False(new Rect2(false).IsValid);
            Assert.True(new Rect2(false) == Rect2.Invalid());
            Assert.True(rect != Rect2.Invalid());
        }
    }
}
