/// <summary>Forms of Helper.ConvertMoney: whole number, with decimals, or short cut (K, M, B, T).</summary>
public enum MoneyDisplayMode
{
    MODE_NUMBER,
    MODE_FLOAT,
    MODE_SHORT_CUT
}
