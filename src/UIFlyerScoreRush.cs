using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rush: the points the player's shots on the hole earned, in the colour configured for that shot count.
/// </summary>
public class UIFlyerScoreRush : UIFlyer
{
    [SerializeField]
    private Text scoreTf;

    protected override void SetMessage()
    {
        int shots = GameManager.Instance.ThePlayer.ShotsCount;
        GeneralConfigHandler configs = ConfigurationManager.Instance.GeneralConfigs;
        scoreTf.text = "+" + configs.GetPointsByShotsCount(shots) + " " + LocalizationManager.Instance.GetLocaleString("points").ToUpper();
        scoreTf.color = configs.GetColorByShotsCount(shots);
    }

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerHide<UIFlyerScoreRush>();
    }
}
