/// <summary>
/// The tome tips the game shows at set moments.
/// </summary>
public enum GameTipTypeID
{
    Tip_ScreenDragLock,
    Tip_QuestGiver,
}
