using System;
using System.Globalization;
using Renmevik.Math;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// A number computed from an expression of time (see Expression for the language). Setting a
    /// value replaces the expression by that number.
    /// </summary>
    public class DoubleExpressionData : IData<double>
    {
        private string m_expression;
        private Func<DataTime, double> m_function;

        public DoubleExpressionData(string expression)
        {
            Expression = expression;
        }

        public string Expression
        {
            get { return m_expression; }
            set
            {
                m_function = Data.Expression.Compile(value);
                m_expression = value;
            }
        }

        public double GetValue(DataTime time)
        {
            return m_function(time);
        }

        public void SetValue(DataTime time, double value)
        {
            Expression = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// A point whose X and Y are computed from two expressions of time, as the end of an
    /// animated (smart) arrow. Setting a value replaces both expressions by its coordinates.
    /// </summary>
    public class Vector2ExpressionXYData : IData<Vector2>
    {
        private DoubleExpressionData m_x;
        private DoubleExpressionData m_y;

        public Vector2ExpressionXYData(string expressionX, string expressionY)
        {
            m_x = new DoubleExpressionData(expressionX);
            m_y = new DoubleExpressionData(expressionY);
        }

        public string ExpressionX
        {
            get { return m_x.Expression; }
        }

        public string ExpressionY
        {
            get { return m_y.Expression; }
        }

        public Vector2 GetValue(DataTime time)
        {
            return new Vector2(m_x.GetValue(time), m_y.GetValue(time));
        }

        public void SetValue(DataTime time, Vector2 value)
        {
            m_x.SetValue(time, value.X);
            m_y.SetValue(time, value.Y);
        }

        public object Clone()
        {
            return new Vector2ExpressionXYData(ExpressionX, ExpressionY);
        }
    }
}
