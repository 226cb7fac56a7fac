/// <summary>
/// An inclusive range of whole numbers, such as a level range read from a data cell.
/// </summary>
public class RangeI
{
    public int Min;
    public int Max;

    public RangeI( int min, int max )
    {
        Min = min;
        Max = max;
    }

    public bool Contains( int value )
    {
        return value >= Min && value <= Max;
    }
}
