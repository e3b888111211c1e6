/*
 * Drives a lucky-shot prize page with a free page and a premium page. Each time the page shows, it
 * picks a LuckyShotState from LuckyShotManager and the player's owned shot count, then toggles pay
 * or shot content, the end label and the visible page. Leaving the free state plays a spin
 * animation before the pages swap. SetupPrizes fills the prize slots from configuration, and
 * SetPrizeAchieved stores a slot index that the next show marks achieved. The golden-shot button
 * spends a free shot or an owned shot, or starts a purchase; the product-change delegate then uses
 * a bought shot at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UILuckyShotInGamePage : UIPage {

	[SerializeField]
	private Button btFree;

	[SerializeField]
	private GameObject FreePage;

	[SerializeField]
	private UIPrizeLuckyShot[] FreePrizes;

	[SerializeField]
	private Button btPremium;

	[SerializeField]
	private GameObject PremiumPage;

	[SerializeField]
	private UIPrizeLuckyShot[] PremiumPrizes;

	[SerializeField]
	private GameObject PayContent;

	[SerializeField]
	private GameObject ShotContent;

	[SerializeField]
	private GameObject Badge;

	[SerializeField]
	private GameObject EndLabel;

	[SerializeField]
	private Animation SpinAnimation;
	[SerializeField]
	private Animation btBack;

	[SerializeField]
	private GameObject AbTestRibbon;

	[SerializeField]
	private Text AbTestRibbonText;

	[SerializeField]
	private Text AbTestMainText;

	[SerializeField]
	private Text FreeMainText;

	[SerializeField]
	private Text FreeSubText;

	/// <summary>
	/// Kept between shows and starts at Entered, the enum's default. Quitting sets it back to
	/// Entered, so the next show takes the first-start path.
	/// </summary>
	private LuckyShotState State;

	private bool quitting;

	/// <summary>
	/// -1 means no slot is pending. SetPrizeAchieved sets it, and the next InvokeShowStart uses it
	/// and clears it.
	/// </summary>
	private int areaToBeAchieved = -1;

	protected override void InvokeShowStart () {
		UIManager.Instance.Hide<UIHeader>();

		base.InvokeShowStart();

		int amount = 0;

		// If no product data exists for this id, amount stays 0. That 0 then replaces "$" in both
		// shot-count texts.
		if (ConfigurationManager.Instance.ProductsDataConfigs.GetProductData("golden_shot_0") != null) {
			amount = ConfigurationManager.Instance.ProductsDataConfigs.GetProductData("golden_shot_0").Amount;
		}

		// The ribbon shows only when the badge flag is set and the player owns no shots.
		AbTestRibbon.SetActive(LuckyShotManager.Instance.LuckyShotButtonHasBadge && !(PlayerData.Instance.UserProducts.GetLuckyShotsOwned() > 0));

		if (LuckyShotManager.Instance.LuckyShotButtonHasBadge) {
			AbTestMainText.text = LocalizationManager.Instance.GetLocaleString("menu_play");
		} else {
			AbTestMainText.text = LocalizationManager.Instance.GetLocaleString("lucky_shot_x_shots").Replace("$", amount + string.Empty);
		}

		AbTestRibbonText.text = LocalizationManager.Instance.GetLocaleString("lucky_shot_x_shots_2").Replace("$", amount + string.Empty);

		quitting = false;

		bool isFreeShotAvailable = State == LuckyShotState.Free && LuckyShotManager.Instance.IsFreeShotAvailable;

		// Rewinding and resetting both animations makes a repeat show start from the first pose.
		// It also makes visible again the back button's first child.
		btBack.Rewind("BackButton@Enter");
		GameUtils.Reset(btBack);
		btBack.transform.GetChild(0).gameObject.SetActive(true);
		SpinAnimation.Rewind("SpinPanel");
		GameUtils.Reset(SpinAnimation);

		// First entry or a pending free shot rebuilds the page from scratch. If prizes remain, the
		// page continues from the current state. Otherwise every prize is gone, so the page moves
		// to Finished.
		if (State == LuckyShotState.Entered || isFreeShotAvailable || LuckyShotManager.Instance.IsFreeShotAvailable) {
			SetupFirstStart();
		} else {
			if (LuckyShotManager.Instance.AvailablePrizes > 0) {
				SetupPage();
			} else {

				if (areaToBeAchieved != -1) {
					PremiumPrizes[areaToBeAchieved].SetAchieved();
					SetColor(areaToBeAchieved);
					areaToBeAchieved = -1;
				}

				btPremium.gameObject.SetActive(false);
				EndLabel.gameObject.SetActive(true);
				State = LuckyShotState.Finished;
				SetPanel();
			}
		}

		// This reads State as the branch above left it. Only premium and finished states get
		// particles, the badge and slot colours.
		if (State == LuckyShotState.PremiumPay || State == LuckyShotState.PremiumShot || State == LuckyShotState.Finished) {
			Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.LuckyShot);
			UpdateBadge();
			ResetColors();
		} else if (State == LuckyShotState.Free) {
			FreeMainText.text = LocalizationManager.Instance.GetLocaleString("menu_play");
			FreeSubText.text = LocalizationManager.Instance.GetLocaleString("button_free");
		}
		UIManager.Instance.Show<UIPlayerBallAreaIndicator>();
	}

	protected override void InvokeHideStart () {
		base.InvokeHideStart();
	}

	public override void PlayShowSound () {
		if (GameAudioManager.Instance != null) {
			GameAudioManager.Instance.PlaySound("window_in", 0.5f);
		}
	}

	/// <summary>
	/// The checks run in this order: a free shot first, then no prizes left, then owned shots, then
	/// paying. For example, a player with a free shot and owned shots gets the Free state.
	/// </summary>
	private void SetupFirstStart() {
		EndLabel.gameObject.SetActive(false);
		btPremium.gameObject.SetActive(true);
		btFree.gameObject.SetActive(true);

		bool isFreeShotAvailable = LuckyShotManager.Instance.IsFreeShotAvailable;

		if (isFreeShotAvailable) {
			State = LuckyShotState.Free;
		} else if (LuckyShotManager.Instance.AvailablePrizes == 0) {
			State = LuckyShotState.Finished;
			btPremium.gameObject.SetActive(false);
			EndLabel.gameObject.SetActive(true);
		} else if (PlayerData.Instance.UserProducts.GetLuckyShotsOwned() > 0){
			State = LuckyShotState.PremiumShot;
			btPremium.interactable = true;
			PayContent.SetActive(false);
			ShotContent.SetActive(true);
		} else {
			State = LuckyShotState.PremiumPay;
			PayContent.SetActive(true);
			ShotContent.SetActive(false);
		}
		SetPanel();
	}

	/// <summary>
	/// After a free shot, the free slot is marked and the state moves to premium. The spin
	/// coroutine swaps the pages later. A premium state swaps the panel at once.
	/// </summary>
	private void SetupPage() {

		if (State == LuckyShotState.Free) {
			btFree.gameObject.SetActive(false);

			if (areaToBeAchieved != -1) {
				FreePrizes[areaToBeAchieved].SetAchieved();
				areaToBeAchieved = -1;
			}

			CheckAndSetPremiumState();

			StartCoroutine(SpinCoroutine());
		} else {
			CheckAndSetPremiumState();

			if (areaToBeAchieved != -1) {
				PremiumPrizes[areaToBeAchieved].SetAchieved();
				SetColor(areaToBeAchieved);
				areaToBeAchieved = -1;
			}

			SetPanel();
		}
	}

	/// <summary>
	/// The visible page follows IsFreeShotAvailable, not State. Exactly one page is active.
	/// </summary>
	private void SetPanel() {
		FreePage.SetActive(LuckyShotManager.Instance.IsFreeShotAvailable);
		PremiumPage.SetActive(!LuckyShotManager.Instance.IsFreeShotAvailable);
	}

	private void CheckAndSetPremiumState() {
		State = PlayerData.Instance.UserProducts.GetLuckyShotsOwned() > 0 ? LuckyShotState.PremiumShot : LuckyShotState.PremiumPay;

		if (State == LuckyShotState.PremiumShot) {
			PayContent.SetActive(false);
			ShotContent.SetActive(true);
		} else {
			PayContent.SetActive(true);
			ShotContent.SetActive(false);
		}

		btPremium.interactable = true;
	}

	/// <summary>
	/// Slots 1 and 2 share colour indices 2 and 3. With slot 1 achieved, achieving slot 2 sets both
	/// to 3. Achieving slot 1 gives it 3 if slot 2 is achieved, else 2. Other ids change nothing.
	/// </summary>
	private void SetColor(int areaId) {
		if (areaId == 1) {
			if (PremiumPrizes[2].IsAchieved) {
				PremiumPrizes[1].SetColor(3, false);
			} else {
				PremiumPrizes[1].SetColor(2, false);
			}
		} else if (areaId == 2) {
			if (PremiumPrizes[1].IsAchieved) {
				PremiumPrizes[2].SetColor(3, false);
				PremiumPrizes[1].SetColor(3, false);
			} else {
				PremiumPrizes[2].SetColor(3, false);
			}
		}
	}

	/// <summary>
	/// Works out the same colours as SetColor, but only from the IsAchieved flags of slots 1 and 2.
	/// </summary>
	private void ResetColors() {
		if (PremiumPrizes[1].IsAchieved) {
			if (PremiumPrizes[2].IsAchieved) {
				PremiumPrizes[1].SetColor(3, false);
				PremiumPrizes[2].SetColor(3, false);
			} else {
				PremiumPrizes[1].SetColor(2, false);
			}
		} else if (PremiumPrizes[2].IsAchieved) {
			PremiumPrizes[2].SetColor(3, false);
		}
	}

	/// <summary>
	/// First the back button enters. After 0.8 seconds the spin plays with its sound. The pages
	/// swap only once the spin animation stops.
	/// </summary>
	private IEnumerator SpinCoroutine() {
		btBack.Play("BackButton@Enter");

		yield return new WaitForSeconds(0.8f);

		SpinAnimation.Play("SpinPanel");
		GameAudioManager.Instance.PlaySound("free_golden_switch", false);

		yield return new WaitUntil(() => !SpinAnimation.IsPlaying("SpinPanel"));

		SetPanel();
	}

	/// <summary>
	/// Entry i fills slot i of either the free or the premium array, so IconIDs and wonPrizes must
	/// have at least prizeList.Count entries. The free set is picked when the tag equals
	/// "daily_free" in any letter case.
	/// </summary>
	public void SetupPrizes(int prizeId, List<int> wonPrizes) {
		var goldenShotPrizesConfig = ConfigurationManager.Instance.LuckyShotConfigs.GetGoldenShotPrizesConfig(prizeId);

		List<KeyValuePair<string, int>> prizeList = goldenShotPrizesConfig.PrizesList;

		bool isFree = (goldenShotPrizesConfig.PrizeTag.ToLower() == "daily_free");

		for (int i = 0; i < prizeList.Count; i++) {
			string type = prizeList[i].Key;
			int amount = prizeList[i].Value;
			int iconId = goldenShotPrizesConfig.IconIDs[i];

			bool alread_won = (wonPrizes[i] == 1);

			int itemId = 0;
			// A numeric key is a box id. Ids above 3003 use the timed box config, so "3004" gives
			// a timed box and "3003" a regular box. Any other key is a currency, and "coins" in
			// any case means soft currency.
			bool isNumber = int.TryParse(type, out itemId);

			if (isNumber) {
				if (itemId > 3003) {
					var timedBoxConfig = ConfigurationManager.Instance.BoxesConfigs.GetTimedBoxConfig(itemId);
					SetPrizeBox(isFree, i, timedBoxConfig.Category, alread_won);
				} else {
					var boxConfig = ConfigurationManager.Instance.BoxesConfigs.GetBoxConfig(itemId);
					SetPrizeBox(isFree, i, boxConfig.Category, alread_won);
				}
			} else {
				SetPrizeCurrency(isFree, i, type.ToLower() == "coins", amount, iconId, alread_won);
			}
		}
		ResetColors();
	}

	/// <summary>
	/// Free slots always show their contents and ignore won. A premium slot that is already won
	/// shows as achieved instead.
	/// </summary>
	private void SetPrizeCurrency(bool isFree, int areaId, bool isSoftCurrency, int amount, int IconID, bool won) {
		if (isFree) {
			FreePrizes[areaId].SetCurrency(amount, isSoftCurrency, IconID, areaId);
		} else {
			if (won) {
				PremiumPrizes[areaId].SetAchieved();
			} else {
				PremiumPrizes[areaId].SetCurrency(amount, isSoftCurrency, IconID, areaId);
			}
		}
	}

	private void SetPrizeBox(bool isFree, int areaId, BoxCategory category, bool won) {
		if (isFree) {
			FreePrizes[areaId].SetChest(category, areaId);
		} else {
			if (won) {
				PremiumPrizes[areaId].SetAchieved();
			} else {
				PremiumPrizes[areaId].SetChest(category, areaId);
			}
		}
	}

	/// <summary>
	/// Shows the owned shot count on the badge's first child, or hides the badge at zero.
	/// </summary>
	private void UpdateBadge() {

		if (PlayerData.Instance.UserProducts.GetLuckyShotsOwned() == 0) {
			Badge.SetActive(false);
		}
		else {
			Badge.SetActive(true);
			Badge.transform.GetChild(0).GetComponent<Text>().text = PlayerData.Instance.UserProducts.GetLuckyShotsOwned().ToString();
		}
	}

	/// <summary>
	/// The quitting flag stops repeat quits until the next show clears it. State goes back to
	/// Entered before the game quits.
	/// </summary>
	public void Signal_OnBtQuitRelease() {
		if (quitting)
			return;
		quitting = true;

		Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.LuckyShot, true);

		State = LuckyShotState.Entered;
		GameManager.Instance.QuitGame(true, false);
		UIManager.Instance.Hide<UIQuitPopupInGame>();
		LuckyShotManager.Instance.EndGameLuckyShot();
	}

	/// <summary>
	/// A free shot restarts with no cost. Otherwise an owned shot is taken off (one less) and the
	/// shot restarts. Otherwise a purchase starts if the product is available, and the button stays
	/// off until OnPurchaseFail or UpdateContent turns it on again. If none of these hold, nothing
	/// happens.
	/// </summary>
	public void Signal_OnBtGoldenShotRelease() {
		string productId = GolfInApps.Instance.GetGoldenShotProductId();
		int luckyShotOwned = PlayerData.Instance.UserProducts.GetLuckyShotsOwned();
		bool isAdShotTime = LuckyShotManager.Instance.IsFreeShotAvailable;

		Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.LuckyShot, true);

		if (isAdShotTime) {
			LuckyShotManager.Instance.RestartGoldenShot();
		} else if (luckyShotOwned > 0) {
			PlayerData.Instance.UserProducts.UpdateLuckyShotOwned(-1);
			LuckyShotManager.Instance.RestartGoldenShot();
		} else if (GolfInApps.Instance.IsProductAvailable(productId)) {
			GolfInApps.Instance.PurchaseProduct(productId);
			btPremium.interactable = false;
		}
	}

	/// <summary>
	/// Acts only while the page is active and enabled.
	/// </summary>
	public override void OnBackButton() {
		if (isActiveAndEnabled) {
			State = LuckyShotState.Entered;
			Signal_OnBtQuitRelease();
		}
	}

	/// <summary>
	/// The stored index is applied at the next InvokeShowStart, to the free or the premium slots
	/// depending on State.
	/// </summary>
	public void SetPrizeAchieved(int areaIndex) {
		areaToBeAchieved = areaIndex;
	}

	public void OnPurchaseFail() {
		btPremium.interactable = true;
	}

	private enum LuckyShotState {
		Entered,
		Free,
		PremiumPay,
		PremiumShot,
		Finished
	}

	/// <summary>
	/// Runs on enable and whenever the owned shot count changes. In the paying state with no free
	/// shot, once a shot is owned (for example after a purchase), it spends one and restarts at
	/// once.
	/// </summary>
	private void UpdateContent() {
		if ((State == LuckyShotState.PremiumPay && !LuckyShotManager.Instance.IsFreeShotAvailable)) {
			btPremium.interactable = true;
			if (PlayerData.Instance.UserProducts.GetLuckyShotsOwned() > 0) {
				State = LuckyShotState.PremiumShot;
				PlayerData.Instance.UserProducts.UpdateLuckyShotOwned(-1);
				LuckyShotManager.Instance.RestartGoldenShot();
				PayContent.SetActive(false);
				ShotContent.SetActive(true);
				UpdateBadge();
			}
		}
	}

	private void OnEnable() {
		UpdateContent();
		// The check runs once right away, then on each change. OnDisable removes the handler to
		// match.
		UserProducts.changeLuckyShotDelegate += UpdateContent;
	}

	private void OnDisable() {
		UserProducts.changeLuckyShotDelegate -= UpdateContent;
	}

}
