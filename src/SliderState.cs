/// <summary>
/// None is the bet slider, Raise the raise slider.
/// </summary>
public enum SliderState
{
    None,
    Raise
}
