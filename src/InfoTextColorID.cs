/// <summary>
/// The colours of the info text that floats up over an object.
/// </summary>
public enum InfoTextColorID
{
    Green,
}
