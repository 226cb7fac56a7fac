/// <summary>
/// A definition for something that walks the board: a dragon or an enemy.
/// </summary>
public class BeingDefinition : MatchObjectDefinition
{
    public float WalkSpeed;
    public float FastSpeed;
    public float CarrySpeed;
}
