/*
 * Shows the player's leaderboard awards and credits them when Collect or Back is pressed.
 * InvokeShowStart reads the award list from LeaderboardsManager, builds one prize item per result
 * and pauses the shop particles. Signal_OnContinueRelease starts CollectPrizes, plays the collect
 * effect and closes the popup after a delay. InvokeHideEnd destroys the created items and resumes
 * the shop particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using golf;

public class UILeaderboardPrizePopup : UIPopup
{
	[SerializeField]
	private Text tfTitle, tfMessage;
	[SerializeField]
	private Image avatarImage;
	[SerializeField]
	private Text tfCollect;
	[SerializeField]
	private GameObject collectBtn;

	[SerializeField]
	private UILeaderboardPrizeItem prizeItemPrefab;
	[SerializeField]
	private Transform prizesContainer;

	public GameObject collectFxPlaceholder;
	public ParticleSystem collectFxPrefab;

	private List<leaderboard_result> leaderboardResultsList;
	private List<UILeaderboardPrizeItem> instantiatedPrizeItem;

	private ParticleSystem collectFxParticleSystem;

	/// <summary>
	/// Set on the first collect and reset on each show, so awards are credited once per show.
	/// </summary>
	private bool collected;

	protected override void InvokeHideEnd()
	{
		ClearInstantiated();

		base.InvokeHideEnd();

		Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
	}

	protected override void InvokeShowStart()
	{
		collected = false;

		// While the open-box page is active, the popup records that an award is waiting and hides
		// right away.
		if (UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeSelf)
		{
			Manager<LeaderboardsManager>.Instance.SomeAwardForMe = true;
			UIManager.Instance.Hide<UILeaderboardPrizePopup>();
			return;
		}

		leaderboardResultsList = Manager<LeaderboardsManager>.Instance.CompetitionAwardResultList;
		// Without an award list the popup hides at once; both early returns skip
		// base.InvokeShowStart.
		if (leaderboardResultsList == null)
		{
			UIManager.Instance.Hide<UILeaderboardPrizePopup>();
			return;
		}

		instantiatedPrizeItem = new List<UILeaderboardPrizeItem>();

		tfTitle.text = LocalizationManager.Instance.GetLocaleString("ranking_results");
		tfMessage.text = LocalizationManager.Instance.GetLocaleString("ranking_award_descr");

		if (PlayerData.Instance.AvatarSprite != null)
		{
			avatarImage.sprite = PlayerData.Instance.AvatarSprite;
		}

		for (int i = 0; i < leaderboardResultsList.Count; i++)
		{
			UILeaderboardPrizeItem prize = Instantiate<UILeaderboardPrizeItem>(prizeItemPrefab, prizesContainer);
			prize.Setup(leaderboardResultsList[i]);

			instantiatedPrizeItem.Add(prize);
		}

		tfCollect.text = LocalizationManager.Instance.GetLocaleString("menu_collect");
		collectBtn.GetComponent<Button>().interactable = true;

		GameAudioManager.Instance.PlaySound("menu_congratulation_panel");

		// Hides all shop prizes particles.
		// Especial case for this popup: machine feedback + chest feedback.
		Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);

		if (!collectBtn.gameObject.activeSelf)
		{
			collectBtn.gameObject.SetActive(true);
		}

		base.InvokeShowStart();
	}

	void OnPlayerAvatarReceived()
	{
		avatarImage.sprite = PlayerData.Instance.AvatarSprite;
	}

	public override void OnBackButton()
	{
		// Back collects the awards as well, so leaving the popup still credits them.
		Signal_OnContinueRelease();
	}

	IEnumerator CollectPrizes()
	{
		// Totals are summed per currency: PREMIUM awards go to hard currency and every other type
		// goes to soft.
		int hardAmount = 0;
		int softAmount = 0;

		for (int i = 0; i < leaderboardResultsList.Count; i++)
		{
			var entry = leaderboardResultsList[i];
			var awardInfo = Manager<LeaderboardsManager>.Instance.GetLeaderboardAward(entry);

			bool hardCurrency = false;
			int amount = (int)awardInfo.amount;

			if (awardInfo.type == leaderboard_award.result_type.PREMIUM)
			{
				hardCurrency = true;
			}

			if (hardCurrency)
			{
				hardAmount += amount;
			}
			else
			{
				softAmount += amount;
			}
		}

		if (hardAmount > 0)
		{
			// The feedback receives the balance before the award is added, so it can count up from
			// the old value.
			UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)PlayerData.Instance.CurrenciesData.HardCurrency, hardAmount, UICurrency.CurrencyTypes.Hard, collectFxPlaceholder.transform.position, false);
			PlayerData.Instance.CurrenciesData.AddHardCurrency(hardAmount);
		}

		if (softAmount > 0)
		{
			UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)PlayerData.Instance.CurrenciesData.SoftCurrency, softAmount, UICurrency.CurrencyTypes.Soft, collectFxPlaceholder.transform.position, false);
			PlayerData.Instance.CurrenciesData.AddSoftCurrency(softAmount);
		}

		// The header and the other interfaces are refreshed 2 seconds later, after the currency
		// feedback has played.
		yield return new WaitForSeconds(2.0f);

		UIManager.Instance.Get<UIHeader>().UpdateCurrency();
		UIManager.Instance.BroadcastMessage("UpdateInterface", SendMessageOptions.DontRequireReceiver);
	}

	#region Interface
	public void Signal_OnContinueRelease()
	{
		if (!collected)
		{
			collected = true;

			StartCoroutine(CollectPrizes());

			GameAudioManager.Instance.PlaySound("collect_coins");

			// The effect is created under the placeholder on first use and then reused while this
			// show lasts.
			if (collectFxParticleSystem == null && collectFxPrefab != null)
			{
				collectFxParticleSystem = Instantiate<ParticleSystem>(collectFxPrefab);
				collectFxParticleSystem.transform.SetParent(collectFxPlaceholder.transform);
				collectFxParticleSystem.transform.localPosition = Vector3.zero;
				collectFxParticleSystem.transform.localRotation = Quaternion.identity;
			}

			if (collectFxParticleSystem != null)
			{
				collectFxParticleSystem.Play();
			}
			// The button is hidden and disabled at once, so it cannot start a second collect
			// during the 0.75 second close delay.
			collectBtn.gameObject.SetActive(false);
			collectBtn.GetComponent<Button>().interactable = false;

			StartCoroutine(ClosePopupInternalDelayed(0.75f));
		}
	}
	#endregion

	#region Main methods
	IEnumerator ClosePopupInternalDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);

		ClosePopupInternal();
	}

	void ClosePopupInternal()
	{
		UIManager.Instance.Hide<UILeaderboardPrizePopup>();
	}

	/// <summary>
	/// Destroys every prize item and the collect effect so the next show starts empty.
	/// </summary>
	void ClearInstantiated()
	{
		if (instantiatedPrizeItem != null)
		{
			for (int i = 0; i < instantiatedPrizeItem.Count; i++)
			{
				Destroy(instantiatedPrizeItem[i].gameObject);
				instantiatedPrizeItem[i] = null;
			}
			instantiatedPrizeItem.Clear();
		}

		if (collectFxParticleSystem != null)
		{
			Destroy(collectFxParticleSystem.gameObject);
		}
		collectFxParticleSystem = null;
	}
	#endregion
}
