/*
 * A UIButton that sets UIManager's ray mode before the normal input handling runs: continuous
 * while a repeating button is active, momentary on the event that invokes it. The Create overloads
 * build one at run time.
 */
using UnityEngine;

// This button allows for mobile and web to share game logic

[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
    public override void OnInput(ref POINTER_INFO ptr)
    {
        if (deleted)
            return;

        // Disabled or hidden buttons skip the ray change and get only the base handling.
        if (!m_controlIsEnabled || IsHidden())
        {
            base.OnInput(ref ptr);
            return;
        }

        // A repeating button keeps the ray continuous while active and turns it off otherwise.
        if (repeat)
            UIManager.instance.RayActive = (controlState == UIButton.CONTROL_STATE.ACTIVE) ?
                UIManager.RAY_ACTIVE_STATE.Continuous : UIManager.RAY_ACTIVE_STATE.False;
        else if (ptr.evt == whenToInvoke)
            UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;

        // Run the base class input processing last
        base.OnInput(ref ptr);
    }

    /// <summary>
    /// Creates a new GameObject at pos and returns the attached button.
    /// </summary>
    static public new UIActionBtn Create(string name, Vector3 pos)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        return (UIActionBtn)go.AddComponent(typeof(UIActionBtn));
    }

    static public new UIActionBtn Create(string name, Vector3 pos, Quaternion rotation)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.transform.rotation = rotation;
        return (UIActionBtn)go.AddComponent(typeof(UIActionBtn));
    }

} // class UIActionBtn
