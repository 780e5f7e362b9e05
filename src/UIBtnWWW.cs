/*
 * A UIButton that opens its URL after the button's delay once the invoking input event arrives,
 * and only while the network is reachable. Copy also carries the URL between buttons of this type,
 * and the Create overloads build one at run time.
 */
using UnityEngine;

/// <summary>
/// This script/component will kick off a web containing the URL set in the control panel
/// </summary>

[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton
{
    public string URL;

    public override void OnInput(ref POINTER_INFO ptr)
    {
        if (deleted)
            return;

        // Base input handling always runs first; opening the link is added on top of it.
        base.OnInput(ref ptr);

        if (!m_controlIsEnabled || IsHidden())
            return;

        // Scheduled with the button's delay instead of being opened straight away.
        if (ptr.evt == whenToInvoke)
            Invoke("DoURL", delay);
    }

    protected void DoURL()
    {
        // When the network is not reachable the call does nothing at all.
        if (iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable)
            Application.OpenURL(URL);
    }

    public override void Copy(SpriteRoot s)
    {
        Copy(s, ControlCopyFlags.All);
    }

    public override void Copy(SpriteRoot s, ControlCopyFlags flags)
    {
        base.Copy(s, flags);

        // A source that is not a UIBtnWWW gets only the base copy.
        if (!(s is UIBtnWWW))
            return;

        UIBtnWWW w = (UIBtnWWW)s;

        // The URL is copied only when the Settings flag is requested.
        if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
        {
            URL = w.URL;
        }
    }

    // Call this to create at run time, must pass in name
    static public new UIBtnWWW Create(string name, Vector3 pos)
    {
        // Creates a new GameObject at pos and returns the attached button; the URL is still to be
        // set.
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        return (UIBtnWWW)go.AddComponent(typeof(UIBtnWWW));
    }

    static public new UIBtnWWW Create(string name, Vector3 pos, Quaternion rotation)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.transform.rotation = rotation;
        return (UIBtnWWW)go.AddComponent(typeof(UIBtnWWW));
    }

} // class UIBtnWWW
