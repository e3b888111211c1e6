/*
 * Flyer that picks a localized message from a shot result: a bad-shot line on Lose, one of two
 * random praise lines on Win, or a premium notice. Once its show animation ends it asks the flyers
 * request manager to hide it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlyerLuckyShot : UIFlyer
{
    [SerializeField]
    private Text textField;

    #region PUBLIC

    public void Setup(ShotResultType type)
    {
        switch (type)
        {
            case ShotResultType.Lose:

                textField.text = LocalizationManager.Instance.GetLocaleString("ui_flyer_lucky_shot_bad");

                break;
            case ShotResultType.Win:

                // With int arguments Random.Range excludes the maximum, so result is 0 or 1 and
                // each praise line has an even chance.
                int result = Random.Range(0, 2);

                if (result == 0)
                {
                    textField.text = LocalizationManager.Instance.GetLocaleString("ui_flyer_lucky_shot_amazing");
                }
                else
                {
                    textField.text = LocalizationManager.Instance.GetLocaleString("ui_flyer_lucky_shot_nice");
                }

                break;

            case ShotResultType.PremiumGameAvailable:

                textField.text = LocalizationManager.Instance.GetLocaleString("ui_flyer_lucky_shot_premium_available");

                break;
        }
    }

    #endregion

    public override T Show<T>()
    {
        return base.Show<T>();
    }

    public override void Show(UIObject obj)
    {
        base.Show(obj);
    }

    #region PROTECTED

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();

        // The hide request comes after the base end handling has run.
        Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerHide<UIFlyerLuckyShot>();
    }

    #endregion

    public enum ShotResultType
    {
        Lose,
        Win,
        PremiumGameAvailable,
    }
}
