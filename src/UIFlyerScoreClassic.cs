using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Classic: the shots the player took on the hole, in the colour configured for that shot count.
/// </summary>
public class UIFlyerScoreClassic : UIFlyer
{
    [SerializeField]
    private Text scoreTf;

    protected override void SetMessage()
    {
        int shots = GameManager.Instance.ThePlayer.ShotsCount;
        scoreTf.text = shots + " " + LocalizationManager.Instance.GetLocaleString(shots == 1 ? "shot" : "shots").ToUpper();
        scoreTf.color = ConfigurationManager.Instance.GeneralConfigs.GetColorByShotsCount(shots);
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerHide<UIFlyerScoreClassic>();
    }
}
