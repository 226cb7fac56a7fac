/// <summary>
/// Where an icon's renderers sort against the UI around them: unchanged, in front or behind.
/// </summary>
public enum RenderQueueModifierID
{
    NONE,
    FRONT,
    BACK,
}
