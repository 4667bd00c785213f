using System;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// A brush, copied by Clone.
    /// </summary>
    public interface IBrush : ICloneable
    {
    }

    public class SolidColorBrush : IBrush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public object Clone()
        {
            return new SolidColorBrush(Color != null ? Color.Clone() : null);
        }
    }

    /// <summary>
    /// A colour whose red, green, blue and alpha (each 0 to 1) may change over time. Colours are
    /// compared by reference.
    /// </summary>
    public class Color
    {
        public Color(double r, double g, double b, double a)
            : this(new DoubleConstData(r), new DoubleConstData(g), new DoubleConstData(b), new DoubleConstData(a))
        {
        }

        public Color(IData<double> r, IData<double> g, IData<double> b, IData<double> a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public IData<double> R { get; internal set; }

        public IData<double> G { get; internal set; }

        public IData<double> B { get; internal set; }

        public IData<double> A { get; internal set; }

        /// <summary>
        /// The alpha at time zero; setting it makes the alpha constant.
        /// </summary>
        public double A0
        {
            get { return A.GetValue(DataTime.Zero); }
            set { A = new DoubleConstData(value); }
        }

        internal Color Clone()
        {
            return new Color((IData<double>)R.Clone(), (IData<double>)G.Clone(), (IData<double>)B.Clone(), (IData<double>)A.Clone());
        }
    }

    /// <summary>
    /// The value of a colour at a time.
    /// </summary>
    public struct ColorDouble
    {
        public ColorDouble(double r, double g, double b, double a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public double R { get; }

        public double G { get; }

        public double B { get; }

        public double A { get; }
    }

    public static class ColorHelper
    {
        /// <summary>
        /// The colour of a solid brush at time; transparent black for no brush.
        /// </summary>
        public static ColorDouble GetColorDouble(IBrush brush, DataTime time)
        {
            SolidColorBrush solidColorBrush = brush as SolidColorBrush;
            if (solidColorBrush == null || solidColorBrush.Color == null)
            {
                return new ColorDouble(0, 0, 0, 0);
            }

            Color color = solidColorBrush.Color;
            return new ColorDouble(color.R.GetValue(time), color.G.GetValue(time), color.B.GetValue(time), color.A.GetValue(time));
        }

        public static SolidColorBrush GetSolidColorBrush(ColorDouble color)
        {
            return new SolidColorBrush(new Color(color.R, color.G, color.B, color.A));
        }

        internal static IBrush Copy(IBrush brush)
        {
            return brush == null ? null : (IBrush)brush.Clone();
        }
    }
}
