using System;
using UnityEngine;

/// <summary>
/// A popup with a confirm and a cancel button. Its owner shows it by activating its object; either
/// button hides it and then runs the callback given to Init for that button.
/// </summary>
public class Component_NGUI_GenericPopup : MonoBehaviour
{
    Action m_confirmCallback;
    Action m_cancelCallback;

    public void Init(Action confirmCallback, Action cancelCallback)
    {
        m_confirmCallback = confirmCallback;
        m_cancelCallback = cancelCallback;
    }

    public void Event_Confirm()
    {
        Close(m_confirmCallback);
    }

    public void Event_Cancel()
    {
        Close(m_cancelCallback);
    }

    void Close(Action callback)
    {
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
