// Stand-in for the 2D Toolkit (tk2d) plug-in's API: a touchable UI item, pressed and released by the host.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event System.Action OnDown;
    public event System.Action OnUp;
    public event System.Action OnRelease;

    bool pressed;

    public bool IsPressed { get { return pressed; } }

    /// <summary>Host only: a finger goes down on the item (ignored when it is hidden or already down).</summary>
    public void Press()
    {
        if (pressed || !gameObject.activeInHierarchy)
            return;
        pressed = true;
        if (OnDown != null) OnDown();
    }

    /// <summary>Host only: the finger lifts from the item (ignored when it is not down).</summary>
    public void Release()
    {
        if (!pressed)
            return;
        pressed = false;
        if (OnUp != null) OnUp();
        if (OnRelease != null) OnRelease();
    }
}
