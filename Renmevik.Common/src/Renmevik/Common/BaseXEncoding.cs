using System;
using System.Numerics;
using System.Text;

namespace Renmevik.Common
{
    /// <summary>
    /// Writes a Guid as a number in a base up to 62 (digits, lower then upper case letters), which
    /// gives short names safe for URLs and storage keys.
    /// </summary>
    public static class BaseXEncoding
    {
        private const string DIGITS = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <param name="padded">Pads to the length of the largest Guid, so all names have one length.</param>
        public static string EncodeToBase(Guid value, int numericBase, bool padded)
        {
            if (numericBase < 2 || numericBase > DIGITS.Length)
            {
                throw new ArgumentOutOfRangeException("numericBase");
            }
            byte[] bytes = value.ToByteArray();
            Array.Resize(ref bytes, bytes.Length + 1); // unsigned
            BigInteger number = new BigInteger(bytes);

            StringBuilder text = new StringBuilder();
            do
            {
                text.Insert(0, DIGITS[(int)(number % numericBase)]);
                number /= numericBase;
            }
            while (number > 0);

            if (padded)
            {
                int length = (int)Math.Ceiling(128 / Math.Log(numericBase, 2));
                return text.ToString().PadLeft(length, DIGITS[0]);
            }
            return text.ToString();
        }
    }
}
