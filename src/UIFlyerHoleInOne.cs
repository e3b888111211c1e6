/*
 * Flyer that writes the localized hole-in-one text in upper case as showing starts, then requests
 * its own hide when showing ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlyerHoleInOne : UIFlyer
{
    [SerializeField]
    Text holeInOneTf;

    protected override void InvokeShowStart()
    {
        holeInOneTf.text = LocalizationManager.Instance.GetLocaleString("hole_in_one").ToUpper();

        base.InvokeShowStart();
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerHide<UIFlyerHoleInOne>();
    }
}
