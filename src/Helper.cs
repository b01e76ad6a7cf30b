using System;
using System.Globalization;

/// <summary>
/// Text forms of money and names. The one rule of money: an amount shows as its size, without sign
/// (callers pass amounts negated by convention, so -500 and 500 both show "500"); digits is the
/// most decimals kept (cut, not rounded, trailing zeros dropped); the short cut writes 1000 and more
/// in thousands, millions, billions or trillions with K, M, B or T ("1.5K"); nothing else is added
/// (no grouping), so an amount without a suffix parses back. MODE_NUMBER is the whole number,
/// MODE_FLOAT keeps digits decimals (2 unless given), MODE_SHORT_CUT is the short cut with digits
/// decimals (2 unless given).
/// </summary>
public class Helper
{
    private static readonly string[] suffixes = { "K", "M", "B", "T" };

    public string ConvertMoney(decimal amount, int digits, bool shortCut = false)
    {
        decimal value = Math.Abs(amount);
        string suffix = string.Empty;
        for (int i = 0; shortCut && i < suffixes.Length && value >= 1000; i++)
        {
            value /= 1000;
            suffix = suffixes[i];
        }
        digits = Math.Max(0, Math.Min(digits, 12));
        decimal scale = 1;
        for (int i = 0; i < digits; i++)
        {
            scale *= 10;
        }
        value = Math.Truncate(value * scale) / scale;
        return value.ToString(digits == 0 ? "0" : "0." + new string('#', digits), CultureInfo.CurrentCulture) + suffix;
    }

    public string ConvertMoney(string amount, int digits, bool shortCut)
    {
        decimal value;
        return TryParse(amount, out value) ? ConvertMoney(value, digits, shortCut) : amount;
    }

    public string ConvertMoney(string amount, MoneyDisplayMode mode, int digits = 2, string prefix = null, string postfix = null)
    {
        decimal value;
        if (!TryParse(amount, out value))
        {
            return amount;
        }
        string text;
        switch (mode)
        {
            case MoneyDisplayMode.MODE_NUMBER:
                text = ConvertMoney(value, 0, false);
                break;
            case MoneyDisplayMode.MODE_FLOAT:
                text = ConvertMoney(value, digits, false);
                break;
            default:
                text = ConvertMoney(value, digits, true);
                break;
        }
        return prefix + text + postfix;
    }

    /// <summary>
    /// The name trimmed; one longer than maxLength characters is cut to maxLength and ends in "...".
    /// </summary>
    public string ConvertPlayerName(string name, int maxLength = 12)
    {
        string text = name == null ? string.Empty : name.Trim();
        return text.Length > maxLength ? text.Substring(0, maxLength) + "..." : text;
    }

    /// <summary>The amount that a text of ConvertMoney shows, its K, M, B or T read back.</summary>
    public decimal ParseMoney(string text)
    {
        decimal value;
        int power = Array.IndexOf(suffixes, text.Substring(Math.Max(0, text.Length - 1))) + 1;
        TryParse(power > 0 ? text.Substring(0, text.Length - 1) : text, out value);
        for (int i = 0; i < power; i++)
        {
            value *= 1000;
        }
        return value;
    }

    private static bool TryParse(string amount, out decimal value)
    {
        return decimal.TryParse(amount, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
    }
}
