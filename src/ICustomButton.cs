/// <summary>A button that CustomButtonHelper clicks when a touch ends on it.</summary>
public interface ICustomButton
{
    void Click();
}
