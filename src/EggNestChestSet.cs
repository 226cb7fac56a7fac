/// <summary>
/// The chest an egg comes in and the vault its nest turns into; an empty cell means the egg has
/// none of that kind.
/// </summary>
public class EggNestChestSet
{
    public string EggPrefabName;
    public string EggChestPrefabName;
    public string NestVaultPrefabName;

    public bool NullChest { get { return EggChestPrefabName == string.Empty; } }
    public bool NullVault { get { return NestVaultPrefabName == string.Empty; } }

    public EggNestChestSet( string eggName, ExcelRow row )
    {
        EggPrefabName = eggName;
        EggChestPrefabName = row["Chest"];
        NestVaultPrefabName = row["Vault"];
    }
}
