// Stand-in for NGUI's controls (UIButton, UIButtonScale, UISlider, UIPopupList, UIScrollView): each keeps the
// values the game sets. Only a popup list's item tap reaches them and nothing is drawn; the game's handlers are
// sent by the host.
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public bool isEnabled = true;
}

public class UIButtonScale : MonoBehaviour
{
    /// <summary>What a press scales; the game sets it.</summary>
    [System.NonSerialized]
    public Transform tweenTarget;
}

public class UISlider : MonoBehaviour
{
    float m_value = 1f;

    /// <summary>The part of the bar shown filled; it follows the value when the value changes or on ForceUpdate.</summary>
    public float fillAmount { get; private set; } = 1f;

    /// <summary>Between 0 and 1.</summary>
    public float value
    {
        get { return m_value; }
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == m_value)
                return;
            m_value = v;
            ForceUpdate();
        }
    }

    public void ForceUpdate()
    {
        fillAmount = m_value;
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The popup whose value changed last, as its change callback reads it.</summary>
    public static UIPopupList current;

    string m_value;

    /// <summary>What the scene wired to a change of value; it reads current.</summary>
    public System.Action onChange;

    public string value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            current = this;
            if (onChange != null)
                onChange();
        }
    }

    /// <summary>A tap on one of the list's items picks it.</summary>
    public void OnItemClick(string item)
    {
        value = item;
    }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Where the content is scrolled to, 0 to 1 on each axis (0, 0 is its top left).</summary>
    public Vector2 dragAmount;

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        dragAmount = new Vector2(Mathf.Clamp(x, 0f, 1f), Mathf.Clamp(y, 0f, 1f));
    }
}

/// <summary>
/// NGUI's event camera, which turns the player's touch into a click; the host hands it each tap. A disabled button
/// takes no tap. A button whose own object has no handler of that name clicks the nearest parent that has one, as
/// a button's click delegate calls its panel.
/// </summary>
public static class UICamera
{
    const System.Reflection.BindingFlags k_handlers = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static
        | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

    /// <summary>Sends the tap's handler; false, with one line said, when the button is disabled.</summary>
    public static bool Tap(GameObject target, string handler, object arg)
    {
        UIButton button = target.GetComponent<UIButton>();
        if (button != null && !button.isEnabled)
        {
            Debug.Log(target.name + " is disabled: the tap does nothing.");
            return false;
        }
        GameObject receiver = target;
        while (button != null && !HasHandler(receiver, handler) && receiver.transform.parent != null)
            receiver = receiver.transform.parent.gameObject;
        (HasHandler(receiver, handler) ? receiver : target).SendMessage(handler, arg);
        return true;
    }

    static bool HasHandler(GameObject go, string handler)
    {
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            for (System.Type t = mb.GetType(); t != null; t = t.BaseType)
            {
                if (System.Array.Exists(t.GetMethods(k_handlers | System.Reflection.BindingFlags.DeclaredOnly), m => m.Name == handler))
                    return true;
            }
        }
        return false;
    }
}
