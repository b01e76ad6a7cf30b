/// <summary>The player's wording of each Error.</summary>
public static class ErrorMsg
{
    /// <summary>
    /// Each named Error value has its own fixed sentence, and every one of them ends in an
    /// exclamation mark except BuyChips, which ends in a full stop.
    /// </summary>
    public static string GetError(Error error)
    {
        switch (error)
        {
            case Error.SEND_CHIPS_RECIPIENT_MAX:
                return "This player cannot receive more chips today!";
            case Error.SEND_CHIPS_LESS_BALANCE:
                return "You do not have enough chips to send!";
            case Error.ItsYourLimit:
                return "You have reached your limit of chips sent today!";
            case Error.BuyChips:
                return "Not enough chips! Buy chips in the shop.";
            case Error.SendChipsZero:
                return "No chips can be sent to this player now!";
            case Error.NotMoney:
                return "You do not have enough chips!";
            default:
                // Any value without a case here, such as an integer cast to Error, falls back to
                // ToString: it shows the enum's name, or the bare number if no member has that
                // value.
                return error.ToString();
        }
    }
}
