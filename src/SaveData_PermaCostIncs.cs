/// <summary>
/// The permanent shop cost increments, one total per increment tag.
/// </summary>
public class SaveData_PermaCostIncs
{
    public const int Format = 1;

    public UberDictionary<string, int> PermaIncrements = new UberDictionary<string, int>("PermaIncrements", "PermaCostIncManager.cs");

    public SaveData_PermaCostIncs()
    {
    }

    public SaveData_PermaCostIncs(ES2Reader r)
    {
        Read(r);
    }

    public void Write(ES2Writer w)
    {
        w.Write(Format);
        // The count comes first so Read knows how many tag and total pairs follow.
        w.Write(PermaIncrements.Count);
        foreach (var entry in PermaIncrements)
        {
            w.Write(entry.Key);
            w.Write(entry.Value);
        }
    }

    public void Read(ES2Reader r)
    {
        // A format below 1 reads nothing further.
        int formatUsed = r.Read<int>();
        if (formatUsed >= 1)
        {
            int count = r.Read<int>();
            for (int i = 0; i < count; i++)
            {
                string tag = r.Read<string>();
                // Existing entries are not cleared first, so Read merges the saved totals into
                // what is already held.
                PermaIncrements[tag] = r.Read<int>();
            }
        }
    }
}
