/// <summary>The messages that ErrorMsg words.</summary>
public enum Error
{
    SEND_CHIPS_RECIPIENT_MAX,
    SEND_CHIPS_LESS_BALANCE,
    ItsYourLimit,
    BuyChips,
    SendChipsZero,
    NotMoney
}
