using System.Collections.Generic;

/// <summary>
/// A tip from the tome: one or more pages shown in the tip dialog, each shown once. Which tips
/// have been shown is kept in TipsShownBefore, which the tutorial save holds. Each page shown is
/// logged, as the dialog would show it.
/// </summary>
public class TomeTip
{
    const string k_DataResourceFileName = "_Data_TomeTips";
    const string k_TabName              = "TomeTips";
    const int    k_rowsPerFrame         = 20;

    public static UberDictionary<GameTipTypeID, TomeTip> Tips = new UberDictionary<GameTipTypeID, TomeTip>( "Tips", "TomeTip.cs" );
    public static List<string> TipsShownBefore = new List<string>();

    // Kept between the frames of a load that spreads over several frames.
    static ExcelTextDatabase s_loadingDatabase;
    static int               s_nextRowToLoad;

    public GameTipTypeID TipID;
    public string        m_guid;
    public string        m_locKey_header;

    List<TomeTipStep> m_steps = new List<TomeTipStep>();
    int               m_currentPage;

    public TomeTipStep CurrentStep      { get { return m_steps[m_currentPage]; } }
    public int         NumPages         { get { return m_steps.Count; } }
    public bool        HasMultiplePages { get { return NumPages > 1; } }
    public bool        OnLastPage       { get { return m_currentPage == NumPages - 1; } }
    /// <summary>True once Advance has gone past the last page.</summary>
    public bool        DialogComplete   { get { return m_currentPage >= NumPages; } }

    public void Advance()
    {
        m_currentPage++;
        if( !DialogComplete ) { LogPage(); }
    }

    public void GoBackOnePage()
    {
        if( m_currentPage > 0 ) { m_currentPage--; }
        LogPage();
    }

    void LogPage()
    {
        UnityEngine.Debug.Log( "TomeTip " + TipID + " " + CurrentStep.PageNumber + "/" + NumPages + ": " + CurrentStep.Header + " | " + CurrentStep.Text );
    }

    /// <summary>
    /// Marks the tip shown, so it is not shown again, and sets it back to its first page.
    /// </summary>
    public void TomeTipFinishedShowing()
    {
        if( !TipsShownBefore.Contains( m_guid ) ) { TipsShownBefore.Add( m_guid ); }
        m_currentPage = 0;
        UnityEngine.Debug.Log( "TomeTip " + TipID + " finished" );
    }

    /// <summary>
    /// Shows the tip in the level's tip dialog, unless it was shown before or no level is up. While
    /// the tutorial is off, the tip waits: it is not shown and not marked shown.
    /// </summary>
    public static void ShowGameTip( GameTipTypeID tipID )
    {
        if( !Tips.ContainsKey( tipID ) ) {
            GuiManager.ErrorMessage( "There is no tome tip " + tipID + " in " + k_DataResourceFileName );
            return;
        }
        TomeTip tip = Tips[tipID];
        if( !Game.TutorialOn || TipsShownBefore.Contains( tip.m_guid ) || !Singleton<InLevel_UIEventHandler>.Exists ) { return; }

        tip.m_currentPage = 0;
        NGUI_TomeTipDialog dialog = Singleton<InLevel_UIEventHandler>.Instance.TomeTipWindowComponent;
        dialog.SetData( tip );
        dialog.m_transitioner.Show();
        tip.LogPage();
    }

    public static void ResetAllProgress()
    {
        TipsShownBefore.Clear();
    }

    /// <summary>
    /// Reads up to k_rowsPerFrame rows a call; while rows remain, loadState is StillLoading and
    /// progress the part done. Each row is a page, and rows with the same Tip ID make one tip in
    /// sheet order; a new load reads the tips anew.
    /// </summary>
    public static void LoadTips( ref DataLoadStateID loadState, ref float progress )
    {
        if( s_loadingDatabase == null ) {
            s_loadingDatabase = new ExcelTextDatabase( k_DataResourceFileName, k_TabName );
            s_nextRowToLoad = 0;
            Tips.Clear();
        }

        int numRows = s_loadingDatabase.Rows.Count;
        int lastRow = System.Math.Min( s_nextRowToLoad + k_rowsPerFrame, numRows );
        for( ; s_nextRowToLoad < lastRow; s_nextRowToLoad++ ) {
            ExcelRow row = s_loadingDatabase.Rows[s_nextRowToLoad];
            if( !row["Tip ID"].HasValue ) { continue; }

            GameTipTypeID tipID = row["Tip ID"].Enum<GameTipTypeID>();
            if( !Tips.ContainsKey( tipID ) ) {
                Tips.Add( tipID, new TomeTip { TipID = tipID, m_guid = tipID.ToString(), m_locKey_header = row["Header"] } );
            }
            TomeTip tip = Tips[tipID];
            HelpArrowTypeID arrow = row["Arrow"].HasValue ? row["Arrow"].Enum<HelpArrowTypeID>() : HelpArrowTypeID.None;
            tip.m_steps.Add( new TomeTipStep( row["Speaker"], row["Focal Object"], arrow, row["Header"], row["Body"], tip.NumPages + 1 ) );
        }

        if( s_nextRowToLoad < numRows ) {
            loadState = DataLoadStateID.StillLoading;
            progress = (float)s_nextRowToLoad / numRows;
        } else {
            loadState = DataLoadStateID.AllDataLoaded;
            progress = 1f;
            s_loadingDatabase = null;
        }
    }
}
