using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardInfoPopup : UIPopup
{
	[Header("---------------")]
	public Text TfTitle;
	public Text TfDescr;

	protected UILeaderboardPage.LeaderboardCategories leaderboardCategory;

	/// <summary>
	/// Picks localization keys by category: Country and World get their own titles but share one
	/// description key, while Friends has its own title and description. Any other category value
	/// leaves both texts unchanged, so they keep whatever was last shown.
	/// </summary>
	public void Setup(UILeaderboardPage.LeaderboardCategories category)
	{
		leaderboardCategory = category;

		if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Country)
		{
			TfTitle.text = LocalizationManager.Instance.GetLocaleString ("ranking_country_info_title");
			TfDescr.text = LocalizationManager.Instance.GetLocaleString ("ranking_info_descr");
		}
		else if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.World)
		{
			TfTitle.text = LocalizationManager.Instance.GetLocaleString ("ranking_world_info_title");
			TfDescr.text = LocalizationManager.Instance.GetLocaleString ("ranking_info_descr");
		}
		else if (leaderboardCategory == UILeaderboardPage.LeaderboardCategories.Friends)
		{
			TfTitle.text = LocalizationManager.Instance.GetLocaleString ("ranking_friends_info_title");
			TfDescr.text = LocalizationManager.Instance.GetLocaleString ("ranking_friends_info_descr");
		}
	}

	/// <summary>
	/// The back button and the close signal both go through ClosePopupInternal, so the popup is
	/// hidden the same way either way.
	/// </summary>
	public override void OnBackButton()
	{
		ClosePopupInternal();
	}

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();
	}

	protected override void InvokeHideStart()
	{
		base.InvokeHideStart();
	}

	protected override void InvokeHideEnd()
	{
		base.InvokeHideEnd();
	}

	#region Interface

	public void Signal_OnCloseRelease()
	{
		ClosePopupInternal();
	}

	#endregion

	#region Main methods

	/// <summary>
	/// Asks the UIManager singleton to hide the popup by its type rather than by passing this
	/// instance.
	/// </summary>
	void ClosePopupInternal()
	{
		UIManager.Instance.Hide<UILeaderboardInfoPopup>();
	}

	#endregion
}
