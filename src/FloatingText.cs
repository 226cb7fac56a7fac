/*
 * CreateInfoText builds a GameObject with a coloured label and places it at the object's drawn
 * centre plus an offset. It then adds this component, whose Update raises the text each frame and
 * destroys it once its lifetime is over.
 */
using UnityEngine;

/// <summary>
/// A line of text that appears by a board object, rises and goes after a moment.
/// </summary>
public class FloatingText : MonoBehaviour
{
    const float k_lifetime  = 1.5f;
    const float k_riseSpeed = 1f;
    const float k_offset    = 1f;

    // By InfoTextColorID.
    static readonly Color[] k_textColors = { new Color( 0.3f, 1f, 0.3f ) };

    float m_age;

    public static FloatingText CreateInfoText( string text, InfoTextColorID color, DrawnObject over, TextAppearLocationID location = TextAppearLocationID.Above )
    {
        GameObject obj = new GameObject( "FloatingText" );
        UILabel label = obj.AddComponent<UILabel>();
        label.text = text;
        // The id's numeric value indexes k_textColors, so entries must follow that numeric order.
        label.color = k_textColors[(int)color];

        Vector3 offset = Vector3.zero;
        // Above adds one unit up and Right one unit right; any other location adds nothing. Centre
        // (2, 3, 0) with Above gives (2, 4, 0).
        if( location == TextAppearLocationID.Above )      { offset = new Vector3( 0f, k_offset, 0f ); }
        else if( location == TextAppearLocationID.Right ) { offset = new Vector3( k_offset, 0f, 0f ); }
        obj.transform.position = over.DrawnCenter + offset;
        Debug.Log( "FloatingText over " + over.name + ": " + text );

        return obj.AddComponent<FloatingText>();
    }

    void Update()
    {
        m_age += Time.deltaTime;
        transform.position = transform.position + new Vector3( 0f, k_riseSpeed * Time.deltaTime, 0f );
        // At 1 unit a second for 1.5 seconds, the text ends about 1.5 units above where it
        // started.
        if( m_age >= k_lifetime ) { Destroy( gameObject ); }
    }
}
