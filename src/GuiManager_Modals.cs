using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// The modals: dialogs with a header, a body, one or two buttons and maybe an icon. Each is a
/// GuiModal object named after its kind (Modal_1Button, Modal_2Button,
/// Modal_PurchaseConfirmation) whose button handlers close it and then run the caller's
/// callback. One shows at a time; the others wait their turn in the order they were asked for.
/// A modal that pauses the game holds the level paused while it shows, and every modal showing
/// on the world map is counted in Game.NumModalsShowingOnWorldMap. Escape closes the modal
/// showing, or else the panel last shown of those in the Escape stack.
/// </summary>
public partial class GuiManager : Singleton<GuiManager>
{
    // The height of the screen in GUI pixels, to which the UI root scales the screen.
    private const float k_guiScreenHeight = 768f;

    // The modal showing comes first.
    private List<GuiModal> m_modals = new List<GuiModal>();

    // The panels that Escape closes, the latest shown last.
    private List<Component_NGUI_UITransition> m_escStack = new List<Component_NGUI_UITransition>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static void ShowModal_1Button(string header, string body, string buttonText = null, bool pauseGame = true, string iconPrefabName = null, bool iconFillScale = false, Action onButton = null)
    {
        GuiModal modal = CreateModal("Modal_1Button", header, body, buttonText ?? ScriptLocalization.Script.Button_Okay, null, false, iconPrefabName, iconFillScale);
        modal.m_onButton1 = onButton;
        Instance.Enqueue(modal, pauseGame);
    }

    public static void ShowModal_1Button(string header, string body, string buttonText, bool pauseGame, Action onButton)
    {
        ShowModal_1Button(header, body, buttonText, pauseGame, null, false, onButton);
    }

    /// <summary>
    /// onClosed runs when the modal is closed without a button: by its close button or by back.
    /// </summary>
    public static void ShowModal_2Button(string header, string body, string button1Text, string button2Text, Action onButton1, Action onButton2, Action onClosed = null, bool pauseGame = true, bool showCloseButton = true, string iconPrefabName = null, bool iconFillScale = false)
    {
        GuiModal modal = CreateModal("Modal_2Button", header, body, button1Text, button2Text, showCloseButton, iconPrefabName, iconFillScale);
        modal.m_onButton1 = onButton1;
        modal.m_onButton2 = onButton2;
        modal.m_onClosed = onClosed;
        Instance.Enqueue(modal, pauseGame);
    }

    /// <summary>
    /// The first button shows the price and buys; the second cancels.
    /// </summary>
    public static void ShowModal_PurchaseConfirmation(string header, string body, CurrencyID currency, int cost, bool pauseGame, Action onConfirm, string iconPrefabName = null, bool iconFillScale = false)
    {
        GuiModal modal = CreateModal("Modal_PurchaseConfirmation", header, body, cost + " " + currency, ScriptLocalization.Script.Button_Cancel, true, iconPrefabName, iconFillScale);
        modal.m_onButton1 = onConfirm;
        Instance.Enqueue(modal, pauseGame);
    }

    /// <summary>
    /// A panel shown joins the Escape stack, so that Escape hides it while it shows.
    /// </summary>
    public static void AddToEscStack(Component_NGUI_UITransition panel)
    {
        Instance.m_escStack.Remove(panel);
        Instance.m_escStack.Add(panel);
    }

    /// <summary>
    /// Closes the modal showing as its close button would, or else hides the panel of the Escape
    /// stack shown last; false when none is showing.
    /// </summary>
    public static bool TryCloseModalShowing()
    {
        if (!Exists) { return false; }
        if (Instance.m_modals.Count > 0)
        {
            Instance.m_modals[0].Event_Close();
            return true;
        }

        List<Component_NGUI_UITransition> panels = Instance.m_escStack;
        panels.RemoveAll(panel => panel == null || !panel.IsShowing);
        if (panels.Count == 0) { return false; }

        panels[panels.Count - 1].Hide();
        panels.RemoveAt(panels.Count - 1);
        return true;
    }

    public static float GuiPixelsToScreenPixels(float guiPixels)
    {
        return guiPixels * Screen.height / k_guiScreenHeight;
    }

    public static Vector3 GetScreenCenterInScreenSpace()
    {
        return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
    }

    /// <summary>
    /// The modals go with the scene that they were shown in; the first of those asked for since
    /// then shows.
    /// </summary>
    public void SceneChangeCleanup()
    {
        ShowNext();
    }

    private static GuiModal CreateModal(string name, string header, string body, string button1Text, string button2Text, bool showCloseButton, string iconPrefabName, bool iconFillScale)
    {
        // Made inactive: it waits so until its turn comes.
        GameObject obj = new GameObject(name);
        obj.SetActive(false);
        GuiModal modal = obj.AddComponent<GuiModal>();

        modal.Label_Header.text = header;
        modal.Label_Body.text = body;
        modal.Label_Button1.text = button1Text;
        modal.Label_Button2.text = button2Text ?? string.Empty;
        modal.Button2.SetActive(button2Text != null);
        modal.CloseButton.SetActive(showCloseButton);
        modal.m_iconPrefabName = iconPrefabName;
        modal.m_iconFillScale = iconFillScale;
        return modal;
    }

    private void Enqueue(GuiModal modal, bool pauseGame)
    {
        modal.m_pausesGame = pauseGame;
        m_modals.Add(modal);
        ShowNext();
    }

    private void ShowNext()
    {
        m_modals.RemoveAll(modal => modal == null);
        if (m_modals.Count == 0 || m_modals[0].gameObject.activeSelf) { return; }

        GuiModal modal = m_modals[0];
        modal.gameObject.SetActive(true);
        modal.Show();

        if (Game.InWorld) { Game.NumModalsShowingOnWorldMap++; }
        if (modal.m_pausesGame && Game.InLevelOrHome) { Game.Instance.CurrentLevel.ActivePausers.Add(modal); }
    }

    /// <summary>
    /// Called by the modal as it closes, before its callback runs.
    /// </summary>
    public void ModalClosed(GuiModal modal)
    {
        m_modals.Remove(modal);

        // Made inactive at once, so that a tap by name reaches the next modal rather than this one.
        modal.gameObject.SetActive(false);
        Destroy(modal.gameObject);

        if (Game.InWorld && Game.NumModalsShowingOnWorldMap > 0) { Game.NumModalsShowingOnWorldMap--; }
        if (Game.InLevelOrHome) { Game.Instance.CurrentLevel.ActivePausers.Remove(modal); }

        ShowNext();
    }
}
