using System;
using System.Globalization;

/// <summary>
/// Reads a value handed on as an object (a message parameter, a parsed JSON value, a matched string).
/// </summary>
public static class ResultExtensions
{
    public static bool ResultToBool(this object i_Value)
    {
        if (i_Value is bool)
        {
            return (bool)i_Value;
        }
        return Convert.ToBoolean(i_Value, CultureInfo.InvariantCulture);
    }

    public static float ResultToFloat(this object i_Value)
    {
        return Convert.ToSingle(i_Value, CultureInfo.InvariantCulture);
    }

    public static int ResultToInt(this object i_Value)
    {
        return Convert.ToInt32(i_Value, CultureInfo.InvariantCulture);
    }
}
