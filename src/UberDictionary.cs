using System.Collections.Generic;

/// <summary>
/// A Dictionary that knows its own name and the file that owns it, so a duplicate key or a
/// missing key is reported with both instead of throwing.
/// </summary>
public class UberDictionary<K, V> : Dictionary<K, V>
{
    private string m_name;
    private string m_ownerFile;

    public UberDictionary( string name, string ownerFile )
    {
        m_name = name;
        m_ownerFile = ownerFile;
    }

    /// <summary>
    /// A key that is already present is reported and keeps its first value.
    /// </summary>
    public new void Add( K key, V value )
    {
        if( ContainsKey( key ) ) {
            GuiManager.ErrorMessage( "Duplicate key [" + key + "] added to " + m_name + " in " + m_ownerFile + "." );
            return;
        }
        base.Add( key, value );
    }

    /// <summary>
    /// Reading a missing key is reported and gives the value type's default.
    /// </summary>
    public new V this[K key]
    {
        get {
            V value;
            if( TryGetValue( key, out value ) ) { return value; }
            GuiManager.ErrorMessage( "Key [" + key + "] not found in " + m_name + " in " + m_ownerFile + "." );
            return default( V );
        }
        set { base[key] = value; }
    }
}
