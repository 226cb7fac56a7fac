using UnityEngine;

/// <summary>
/// A rareness with the name and the text colours that labels show it in. There is one shared
/// instance a rareness, got through For.
/// </summary>
public class MatchObjectRarity
{
    public const ItemRarenessID Epic = ItemRarenessID.Epic;

    public ItemRarenessID Rareness;
    public string         Name;
    public Color          TextColor;
    public Color          TextShadowColor;

    static MatchObjectRarity[] s_rarities =
    {
        new MatchObjectRarity( ItemRarenessID.Common,    "Common",     new Color( 1f, 1f, 1f ),          new Color( 0.2f, 0.2f, 0.2f ) ),
        new MatchObjectRarity( ItemRarenessID.Uncommon,  "Uncommon",   new Color( 0.55f, 0.9f, 0.4f ),   new Color( 0.1f, 0.3f, 0.05f ) ),
        new MatchObjectRarity( ItemRarenessID.Rare,      "Rare",       new Color( 0.4f, 0.7f, 1f ),      new Color( 0.05f, 0.15f, 0.4f ) ),
        new MatchObjectRarity( ItemRarenessID.UltraRare, "Ultra Rare", new Color( 0.8f, 0.5f, 1f ),      new Color( 0.3f, 0.05f, 0.4f ) ),
        new MatchObjectRarity( ItemRarenessID.Epic,      "Epic",       new Color( 1f, 0.75f, 0.2f ),     new Color( 0.45f, 0.2f, 0f ) ),
    };

    MatchObjectRarity( ItemRarenessID rareness, string name, Color textColor, Color textShadowColor )
    {
        Rareness = rareness;
        Name = name;
        TextColor = textColor;
        TextShadowColor = textShadowColor;
    }

    public static MatchObjectRarity For( ItemRarenessID rareness )
    {
        return s_rarities[(int)rareness];
    }

    /// <summary>
    /// Writes the text into the label in this rareness's colours.
    /// </summary>
    public void FormatRarityLabel( UILabel label, string text )
    {
        label.text = text;
        label.color = TextColor;
        label.effectColor = TextShadowColor;
    }
}
