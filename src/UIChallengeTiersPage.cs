/*
 * Runs the challenge tiers page. On show it looks up and caches the UIManager and social page,
 * fills in the localized title and mode labels, and switches the listed elements back on. The shop
 * popup callbacks hide those elements once the popup has appeared and show them again as soon as
 * its removal starts. GetActualTiers returns the tier item at the scroller's current index. The
 * friend avatar is applied only when the response URL matches the one stored last.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class UIChallengeTiersPage : MonoBehaviour
{
	//To reset from tier details no matter what scroll was showing in Challenge Tiers Page
	public static string backTo = string.Empty;

	public Button BtBack;
	public Animator Anim;

	public Text TfTitle;
	public UITiersScroller TiersScroller;

	public GameObject FriendAdjustRoot;
	public Image FriendAvatarImage;
	public Text TfFriendName;

	public Text TfFriendLevel;

	public Image UserAvatarImage;
	public Text TfUserName;

	public Text TfUserLevel;
	public Text AttackerDefenderLabel;
	public Text ShootingRaceLabel;

	public List<GameObject> DisactivablesElements;

	private UIManager uiManager;
	private UISocialPage uiSocialPage;

	private string friendAvatarUrl;

	public bool ActualTiersInfoIsActive()
	{
		return false;
	}

	public UITierItem GetActualTiers()
	{
		// Uses the controller's current item index to pick from its item list, then returns that
		// object's UITierItem component.
		return TiersScroller.scrollerController.Items()[TiersScroller.scrollerController.GetActualItemIdx()].GetComponent<UITierItem>();
	}








	private void Signal_OnShow(UIPage page)
	{
		// The lookups are cached on the first show, and the social page lookup needs uiManager to
		// be set first.
		if (uiManager == null)
		{
			uiManager = UIManager.Instance;
		}

		if (uiSocialPage == null)
		{
			uiSocialPage = uiManager.Get<UISocialPage>();
		}

		TfTitle.text = LocalizationManager.Instance.GetLocaleString("tiers_challenge_title");

		AttackerDefenderLabel.text = LocalizationManager.Instance.GetLocaleString("tiers_challenge_freekicks");
		ShootingRaceLabel.text = LocalizationManager.Instance.GetLocaleString("tiers_challenge_shootout");

		for (int max = DisactivablesElements.Count, i = 0; i < max; ++i)
		{
			// Only elements that are inactive get SetActive, so elements that are already active
			// are left alone.
			if (!DisactivablesElements[i].activeSelf)
				DisactivablesElements[i].SetActive(true);
		}
	}

	public void Signal_OnPlayStandardRelease()
	{		
		
	}

	public void Signal_OnPlayRushRelease()
	{

	}

	public void OnLoadingPopupClose()
	{

		TiersScroller.gameObject.SetActive(true);
	}

	private void OnShopPopupAppearing()
	{
	}

	private void OnShopPopupAppeared()
	{
		// These elements stay hidden for as long as the shop popup is up.
		for (int max = DisactivablesElements.Count, i = 0; i < max; ++i)
		{
			DisactivablesElements[i].SetActive(false);
		}
	}

	private void OnShopPopupRemoved()
	{

	}

	private void OnStartRemoveShopPopup()
	{
		// The elements come back when removal starts, not after the popup is gone.
		for (int max = DisactivablesElements.Count, i = 0; i < max; ++i)
		{
			DisactivablesElements[i].SetActive(true);
		}
	}

	private void OnRefreshTiersDownloads()
	{

	}

	private void SetupAvatarImage(Sprite sprite)
	{
		UserAvatarImage.sprite = sprite;
	}

	private void UpdateFriendAlignment()
	{

	}

	private void OnFriendAvatarReceived(Sprite avatarSprite, string requestedUrl)
	{
		// A response for an older request is dropped, so a late download can't replace the avatar
		// of the friend now shown.
		if (friendAvatarUrl != requestedUrl)
		{
			return;
		}

		FriendAvatarImage.sprite = avatarSprite;
	}

	private void OnFriendAvatarFailedReceived(string requestedUrl)
	{
	}

}
