/// <summary>
/// What a dragon keeps beyond a board object's data: the level it is in and the camp it lives in
/// (empty for a dragon that belongs to no camp).
/// </summary>
public class SaveData_Monster
{
    public const int Format = 1;

    public const string k_baseCampLevelID = "Level_Home";

    public string m_currentLevelID = string.Empty;
    public string m_homeLevelID = string.Empty;
    public bool   m_exists_carryObject;

    public SaveData_Monster()
    {
    }

    public SaveData_Monster( ES2Reader r )
    {
        Read( r );
    }

    /// <summary>
    /// In its own camp.
    /// </summary>
    public bool IsAtHome { get { return m_currentLevelID == m_homeLevelID; } }

    public void SetHomeAndCurrentIDsToBaseCamp()
    {
        m_homeLevelID = k_baseCampLevelID;
        m_currentLevelID = k_baseCampLevelID;
    }

    public void Write( ES2Writer w )
    {
        w.Write( Format );
        w.Write( m_currentLevelID );
        w.Write( m_homeLevelID );
        w.Write( m_exists_carryObject );
    }

    public void Read( ES2Reader r )
    {
        int format = r.Read<int>();
        if( format >= 1 ) {
            m_currentLevelID = r.Read<string>();
            m_homeLevelID = r.Read<string>();
            m_exists_carryObject = r.Read<bool>();
        }
    }
}
