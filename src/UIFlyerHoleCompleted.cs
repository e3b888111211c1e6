/*
 * Flyer that shows a three-part colored message made of a player name, a localized phrase and a
 * hole name, using Unity rich-text color tags.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlyerHoleCompleted : UIFlyer
{
    [Header("UIFlyer props")]
    [SerializeField]
    private Text text;

    [SerializeField]
    private Color baseColor;
    [SerializeField]
    private Color playerNameColor;
    [SerializeField]
    private Color holeNameColor;

    #region MONOBEHAVIOUR

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, filling references
    /// from children and giving default white and yellow colors.
    /// </summary>
    private void Reset()
    {
        Animation = GetComponentInChildren<Animation>();
        text = GetComponentInChildren<Text>();

        baseColor = Color.white;
        playerNameColor = Color.yellow;
        holeNameColor = Color.yellow;
    }

    #endregion

    #region PUBLIC

    public void SetMessage(string playerName, string holeName)
    {
        string localeString = LocalizationManager.Instance.GetLocaleString("ui_flyer_hole_completed");
        // ToHtmlStringRGBA yields hex such as FFFF00FF with no '#', so the format adds it; the
        // phrase and hole name each start with a space inside their color span.
        text.text = string.Format("<color='#{0}'>{1}</color><color='#{2}'> {3}</color><color='#{4}'> {5}</color>",
                ColorUtility.ToHtmlStringRGBA(playerNameColor),
                playerName,
                ColorUtility.ToHtmlStringRGBA(baseColor),
                localeString,
                ColorUtility.ToHtmlStringRGBA(holeNameColor),
                holeName);
    }

    #endregion

    #region PROTECTED

    protected override void InvokeShowEnd()
    {
        base.InvokeShowEnd();
    }

    #endregion
}
