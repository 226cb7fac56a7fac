/// <summary>
/// Holds one home area's stats and saves them through ES2. Write puts the format number first and
/// then every field in a fixed order, and Read must take them back in exactly that order. The
/// reader constructor reads at once.
/// </summary>
public class SaveData_HomeStats
{
	public const int Format = 1;
	
	public int m_dragonPower;
	public int m_unhealedLand;
	public int m_healedLand;
	public int m_fogTilesLeft;
	public int m_runningScore;
	
	public string m_bestDragon1;
	public string m_bestDragon2;
	public string m_bestDragon3;
	
	public int m_starsEarned;
	
	public SaveData_HomeStats () { }
	public SaveData_HomeStats (ES2Reader r) { Read(r); }
	
	public void Write(ES2Writer w)
	{
		w.Write(Format);
		w.Write(m_dragonPower);
		w.Write(m_unhealedLand);
		w.Write(m_healedLand);
		w.Write(m_fogTilesLeft);
		w.Write(m_runningScore);
		
		w.Write(m_bestDragon1);
		w.Write(m_bestDragon2);
		w.Write(m_bestDragon3);
		
		w.Write(m_starsEarned);
	}
	
	public void Read(ES2Reader r)
	{
		var format = r.Read<int>();
		
		// Data with a format below 1 reads nothing further and leaves every field at its current
		// value.
		if (format >= 1)
		{
			m_dragonPower = r.Read<int>();
			m_unhealedLand = r.Read<int>();
			m_healedLand = r.Read<int>();
			m_fogTilesLeft = r.Read<int>();
			m_runningScore = r.Read<int>();
			
			m_bestDragon1 = r.Read<string>();
			m_bestDragon2 = r.Read<string>();
			m_bestDragon3 = r.Read<string>();
			m_starsEarned = r.Read<int>();
		}
	}
}
