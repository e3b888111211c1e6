/*
 * Runs the in-game tutorial overlay. When shown, it hides the shared background, clears any
 * message, hand animation and tap prompt left from before, and shows the ball area indicator.
 * Hiding the page removes that indicator again. While the page is up, other code drives it through
 * the public display and hide methods, and the back button quits the game.
 */
using UnityEngine;
using AssetBundles;
using UnityEngine.UI;
using LorreLio;
using DailyDeals;
using DALTETEC.Core;

//--------------------------------------------------------------------------------------

public class UITutorialIngamePage : UIPage {
	[SerializeField] private Text tfMessage;
	[SerializeField] private Text tfTapToContinue;

	[SerializeField] private Animation textAnimation;
	[SerializeField] private Animation handAnimation;

	protected override void InvokeShowStart() {
		base.InvokeShowStart();

		UIManager.Instance.Hide<UISharedBackground>();

		// The prompt is turned off on every show, so only DisplayTapToContinue brings it back.
		if (tfTapToContinue.gameObject.activeSelf == true) {
			tfTapToContinue.gameObject.SetActive(false);
		}

		HideMessage();
		HideHandAnim();

		UIManager.Instance.Show<UIPlayerBallAreaIndicator>();
    }

    public override void OnBackButton()
    {
        GolfBackButton.Instance.QuitGame();
    }

    protected override void InvokeHideEnd() {
		base.InvokeHideEnd();
	}

	protected override void InvokeHideStart() {
		base.InvokeHideStart();

		UIManager.Instance.Hide<UIPlayerBallAreaIndicator>();
	}

	//----------------------------------------------------------------------------

	public void DisplayMessage(string messageText) {
		// Whether the message is visible depends on the object that holds textAnimation, and
		// HideMessage switches off that same object.
		textAnimation.gameObject.SetActive(true);

		tfMessage.text = messageText;
	}

	public void HideMessage() {
		textAnimation.gameObject.SetActive(false);
	}

	public void DisplayTapToContinue() {
		tfTapToContinue.gameObject.SetActive(true);
		// The text is fetched from localization on every call, so it always matches the current
		// locale.
		tfTapToContinue.text = LocalizationManager.Instance.GetLocaleString("tutorial_tap_to_continue");
	}

	public void DisplayHandAnim() {
		handAnimation.gameObject.SetActive(true);
	}

	public void HideHandAnim() {
		handAnimation.gameObject.SetActive(false);
	}

    /// <summary>
    /// This empty override means no sound plays when the page opens.
    /// </summary>
    public override void PlayShowSound() {}
}
