/// <summary>
/// The bouncing help arrows that point at a part of the HUD; None points at nothing.
/// </summary>
public enum HelpArrowTypeID
{
    None,
    ScrollLock,
    ExitLevel,
}
