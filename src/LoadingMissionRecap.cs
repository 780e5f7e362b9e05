/*
 * Fills the loading screen's mission recap texts from MissionRecap.Build. Start runs only if
 * SceneLoader left this component enabled, which it does only when returning to the menu with a
 * pause requested.
 */
using UnityEngine;

public class LoadingMissionRecap : MonoBehaviour
{
    MissionRecap recapBuilder = new MissionRecap();

    private void Start()
    {
        string title, reason, left, right;
        recapBuilder.Build(out left, out right, out title, out reason);
        
        //reason
        transform.FindChild("recap_reason").GetComponent<SpriteText>().Text = reason;
        // Each label has a shadow child that gets the same text, so the two stay in sync.
        transform.FindChild("recap_reason/shadow").GetComponent<SpriteText>().Text = reason;

        //title
        transform.FindChild("base/title").GetComponent<SpriteText>().Text = title;

        //left info
        transform.FindChild("recap_left").GetComponent<SpriteText>().Text = left;
        transform.FindChild("recap_left/shadow").GetComponent<SpriteText>().Text = left;

        //right info
        transform.FindChild("recap_right").GetComponent<SpriteText>().Text = right;
        transform.FindChild("recap_right/shadow").GetComponent<SpriteText>().Text = right;
    }
}
