/// <summary>
/// What an object gives out when tapped: the loot table it draws from and how many times it can
/// do so. No charges means it never runs out.
/// </summary>
public class SpawnDefinition
{
    public LootTable Loot;
    public int       Charges;

    public bool HasInfiniteSpawns { get { return Charges <= 0; } }

    public SpawnDefinition( ExcelRow row )
    {
        Loot = LootTable.Tables[(string)row["Spawns"]];
        Charges = row["Spawn Charges"];
    }
}
