/*
 * A tutorial overlay that shows a message and a pointing hand, and switches raycast blockers and
 * grey areas for a main area and a reward area. Every show start hides the message, the hand and
 * both raycast blockers, and sets Offset. The grey areas are not reset there and keep whatever
 * state they last had. Callers then turn individual pieces on through the public methods.
 */
using DALTETEC.Core;
using UnityEngine;
using UnityEngine.UI;

public class UITutorial : UISharedObject
{
    [Header("Elements")]
    [SerializeField] private Text tfMessage;
    [SerializeField] private Animation textAnimation;
    [SerializeField] private Animation handAnimation;
    [SerializeField] private Transform timedBagPlaceholder;
    [SerializeField] private Transform rewardBackPlaceholder;
    [SerializeField] private GameObject raycastBlockForReward;
    [SerializeField] private GameObject raycastBlockForMain;
    [SerializeField] private GameObject greyAreaForReward;
    [SerializeField] private GameObject greyAreaForMain;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        HideMessage();
        HideHandAnim();
        ToggleRaycastForMain(false);
        ToggleRaycastForReward(false);

        Offset = 129;
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
    }

    public void DisplayMessage(string messageText)
    {
        // The message is shown by activating the object that holds the text animation.
        textAnimation.gameObject.SetActive(true);
        tfMessage.text = messageText;
    }

    public void HideMessage()
    {
        textAnimation.gameObject.SetActive(false);
    }

    public void DisplayHandAnimForTimedBox()
    {
        handAnimation.gameObject.SetActive(true);
        // The hand is moved to the placeholder's world position each time and stays there until
        // placed again.
        handAnimation.transform.position = timedBagPlaceholder.position;
    }

    public void DisplayHandAnimForReward()
    {
        handAnimation.gameObject.SetActive(true);
        handAnimation.transform.position = rewardBackPlaceholder.position;
    }

    public void HideHandAnim()
    {
        handAnimation.gameObject.SetActive(false);
    }

    public void ToggleRaycastForReward(bool enabled)
    {
        // Activating the blocker lets it catch raycasts over the reward area.
        raycastBlockForReward.SetActive(enabled);
    }

    public void ToggleRaycastForMain(bool enabled)
    {
        raycastBlockForMain.SetActive(enabled);
    }

    public void ToggleGrayAreaForReward(bool enabled)
    {
        greyAreaForReward.SetActive(enabled);
    }

    public void ToggleGrayAreaForMain(bool enabled)
    {
        greyAreaForMain.SetActive(enabled);
    }

    protected override void Awake()
    {
        base.Awake();
    }
}
