/// <summary>
/// An inclusive range of floats, such as a timer range read from a data cell.
/// </summary>
public class RangeF
{
    public float Min;
    public float Max;

    public RangeF( float min, float max )
    {
        Min = min;
        Max = max;
    }
}
