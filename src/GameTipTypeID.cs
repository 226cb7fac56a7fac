/// <summary>
/// The tome tips the game shows at set moments; a level's start tip is "Tip_" and its ID.
/// </summary>
public enum GameTipTypeID
{
    Tip_ScreenDragLock,
    Tip_QuestGiver,
    Tip_Level_Grasslands_1,
}
