/*
 * A popup flyer that shows a power's name in a set colour, followed by a localized word, falling
 * back to English when no localization manager exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlyerPowerActivated : UIFlyer
{
    [Header("UIFlyer props")]
    [SerializeField]
    private Text text;

    [SerializeField]
    private Color powerNameColor = Color.yellow;

    #region MONOBEHAVIOUR

    private void Reset()
    {
        BaseOffset = OffsetType.Popup;
        Animation = GetComponentInChildren<Animation>();
        text = GetComponentInChildren<Text>();
    }

    #endregion

    #region PUBLIC

    public void SetMessage(string powerName)
    {
        string localeString;
        if(LocalizationManager.Instance != null)
        {
            localeString = LocalizationManager.Instance.GetLocaleString("ui_flyer_power_activated");
        }
        else
        {
            localeString = "activated";
        }

        // Builds rich text in which the colour tag holds eight hex digits, RRGGBBAA, produced by
        // ColorUtility.ToHtmlStringRGBA.
        text.text = string.Format("<color='#{0}'>{1}</color> {2}",
                ColorUtility.ToHtmlStringRGBA(powerNameColor),
                powerName,
                localeString);

    }

    #endregion

    #region PROTECTED

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();
    }

    #endregion
}
