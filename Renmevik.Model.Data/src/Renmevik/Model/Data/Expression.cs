using System;
using System.Collections.Generic;
using System.Globalization;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// Compiles the expressions of expression data into functions of time. The language has
    /// numbers, + - * / with the usual precedence, unary minus, parentheses, the variables T (the
    /// media time in reference time) and S2 (the time since the drawing object was shown, in
    /// seconds), the constant pi and the functions sin(x), lt(a,b) and ge(a,b) (1 when a &lt; b,
    /// resp. a &gt;= b, else 0) and if(c,a,b) (a when c is not 0, else b; only the chosen branch
    /// is evaluated). A malformed expression throws a FormatException.
    /// </summary>
    internal class Expression
    {
        private const double ReferenceTimePerSecond = 10000000.0;

        private readonly string m_text;
        private int m_position;

        private Expression(string text)
        {
            m_text = text ?? string.Empty;
        }

        public static Func<DataTime, double> Compile(string text)
        {
            Expression expression = new Expression(text);
            Func<DataTime, double> function = expression.ParseSum();
            expression.SkipSpaces();
            if (expression.m_position < expression.m_text.Length)
            {
                throw expression.Error("unexpected '" + expression.m_text[expression.m_position] + "'");
            }

            return function;
        }

        private Func<DataTime, double> ParseSum()
        {
            Func<DataTime, double> left = ParseProduct();
            while (true)
            {
                if (Accept('+'))
                {
                    Func<DataTime, double> a = left, b = ParseProduct();
                    left = t => a(t) + b(t);
                }
                else if (Accept('-'))
                {
                    Func<DataTime, double> a = left, b = ParseProduct();
                    left = t => a(t) - b(t);
                }
                else
                {
                    return left;
                }
            }
        }

        private Func<DataTime, double> ParseProduct()
        {
            Func<DataTime, double> left = ParseUnary();
            while (true)
            {
                if (Accept('*'))
                {
                    Func<DataTime, double> a = left, b = ParseUnary();
                    left = t => a(t) * b(t);
                }
                else if (Accept('/'))
                {
                    Func<DataTime, double> a = left, b = ParseUnary();
                    left = t => a(t) / b(t);
                }
                else
                {
                    return left;
                }
            }
        }

        private Func<DataTime, double> ParseUnary()
        {
            if (Accept('-'))
            {
                Func<DataTime, double> a = ParseUnary();
                return t => -a(t);
            }

            if (Accept('+'))
            {
                return ParseUnary();
            }

            return ParsePrimary();
        }

        private Func<DataTime, double> ParsePrimary()
        {
            SkipSpaces();
            if (Accept('('))
            {
                Func<DataTime, double> inner = ParseSum();
                Expect(')');
                return inner;
            }

            if (m_position < m_text.Length && (char.IsDigit(m_text[m_position]) || m_text[m_position] == '.'))
            {
                return ParseNumber();
            }

            int start = m_position;
            while (m_position < m_text.Length && char.IsLetterOrDigit(m_text[m_position]))
            {
                m_position++;
            }

            string name = m_text.Substring(start, m_position - start);
            switch (name)
            {
                case "T":
                    return t => t.Time;
                case "S2":
                    return t => t.DrawingObjectTime / ReferenceTimePerSecond;
                case "pi":
                    return t => System.Math.PI;
                case "sin":
                    Func<DataTime, double> x = ParseArguments(name, 1)[0];
                    return t => System.Math.Sin(x(t));
                case "lt":
                    Func<DataTime, double>[] lt = ParseArguments(name, 2);
                    return t => lt[0](t) < lt[1](t) ? 1 : 0;
                case "ge":
                    Func<DataTime, double>[] ge = ParseArguments(name, 2);
                    return t => ge[0](t) >= ge[1](t) ? 1 : 0;
                case "if":
                    Func<DataTime, double>[] branches = ParseArguments(name, 3);
                    return t => branches[0](t) != 0 ? branches[1](t) : branches[2](t);
                case "":
                    throw Error("value expected");
                default:
                    throw Error("unknown name '" + name + "'");
            }
        }

        private Func<DataTime, double> ParseNumber()
        {
            int start = m_position;
            while (m_position < m_text.Length && (char.IsDigit(m_text[m_position]) || m_text[m_position] == '.'))
            {
                m_position++;
            }

            if (m_position < m_text.Length && (m_text[m_position] == 'e' || m_text[m_position] == 'E'))
            {
                m_position++;
                if (m_position < m_text.Length && (m_text[m_position] == '+' || m_text[m_position] == '-'))
                {
                    m_position++;
                }

                while (m_position < m_text.Length && char.IsDigit(m_text[m_position]))
                {
                    m_position++;
                }
            }

            double value;
            if (!double.TryParse(m_text.Substring(start, m_position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                throw Error("bad number");
            }

            return t => value;
        }

        private Func<DataTime, double>[] ParseArguments(string name, int count)
        {
            List<Func<DataTime, double>> arguments = new List<Func<DataTime, double>>();
            Expect('(');
            do
            {
                arguments.Add(ParseSum());
            }
            while (Accept(','));
            Expect(')');
            if (arguments.Count != count)
            {
                throw Error(name + " takes " + count + " argument(s)");
            }

            return arguments.ToArray();
        }

        private bool Accept(char c)
        {
            SkipSpaces();
            if (m_position < m_text.Length && m_text[m_position] == c)
            {
                m_position++;
                return true;
            }

            return false;
        }

        private void Expect(char c)
        {
            if (!Accept(c))
            {
                throw Error("'" + c + "' expected");
            }
        }

        private void SkipSpaces()
        {
            while (m_position < m_text.Length && char.IsWhiteSpace(m_text[m_position]))
            {
                m_position++;
            }
        }

        private FormatException Error(string message)
        {
            return new FormatException("Expression \"" + m_text + "\" at " + m_position + ": " + message);
        }
    }
}
