/*
 * Shows a two-tab league info popup. Every open starts on the info tab and animates the league box
 * whose index matches UILeaderboardPage.UserLeagueIdx. The rules tab swaps content and tab sprites
 * and resets the rules text's vertical position; infoState records the active tab.
 */
using UnityEngine;
using UnityEngine.UI;

// ------------------------------------------------
// CLASS FOR LEADERBOARD INFO: LEAGUES REWARDS
// ------------------------------------------------
public class UILeaderboardInfoLeaguePopup : UIPopup
{
    [Header("---------------")]
    public Image InfoButton;
    public GameObject InfoContentGo;
    public Image RulesButton;
    public GameObject RulesContentGo;
    public Sprite Selected;
    public Sprite Unselected;
    public GameObject rulesText;

    private enum InfoState
    {
        INFO,
        RULES
    }

    private InfoState infoState;

    public override void OnBackButton()
    {
        ClosePopupInternal();
    }

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        GameAudioManager.Instance.PlaySound("menu_panel");
        Signal_OnInfoTabRelease();
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
    }

    public void Signal_OnInfoTabRelease()
    {
        infoState = InfoState.INFO;
        RulesContentGo.SetActive(false);
        InfoContentGo.SetActive(true);

        RulesButton.sprite = Unselected;
        InfoButton.sprite = Selected;

        foreach (Transform child in InfoContentGo.transform)
        {
            // Each child of InfoContentGo is expected to carry a UILeaderboardInfoLeagueBox, and
            // only the user's league box animates.
            if (child.GetComponent<UILeaderboardInfoLeagueBox>().index == (int)UILeaderboardPage.UserLeagueIdx)
            {
                child.GetComponent<UILeaderboardInfoLeagueBox>().StartAnimation();
            }
        }
    }

    public void Signal_OnRulesTabRelease()
    {
        // Repeated rules clicks do nothing. The info tab has no such guard, so each info click
        // reruns the animation.
        if (infoState == InfoState.RULES)
            return;

        infoState = InfoState.RULES;
        InfoContentGo.SetActive(false);
        RulesContentGo.SetActive(true);

        RulesButton.sprite = Selected;
        InfoButton.sprite = Unselected;

        // Keeps x and sets the anchored y to 0 each time the rules tab opens.
        rulesText.GetComponent<RectTransform>().anchoredPosition = new Vector2(rulesText.GetComponent<RectTransform>().anchoredPosition.x, 0);
    }

    public void Signal_OnCloseRelease()
    {
        ClosePopupInternal();
    }

    private void ClosePopupInternal()
    {
        UIManager.Instance.Hide<UILeaderboardInfoLeaguePopup>();
    }
}
