// Number formatting shared by the value types' ToString, as Unity prints them: fixed decimals,
// halves rounded away from zero, no "-0".
using System;
using System.Globalization;

namespace UnityEngine
{
    internal static class MathFormat
    {
        public static string F(float value, int decimals)
        {
            double r = Math.Round((double)value, decimals, MidpointRounding.AwayFromZero);
            if (r == 0.0)
            {
                r = 0.0;
            }
            return r.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }
}
