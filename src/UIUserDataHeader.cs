/*
 * Shows a user's avatar, flag, name, id, level, rank and XP progress in a header, and animates a
 * zoomed copy of the avatar in and out. ResetData puts the header into a placeholder state, and
 * FillData then fills it from activity and core user details. FillData also requests a small
 * avatar through the sprite cache, whose callbacks take effect only while avatarUrl still holds
 * the URL they answer. Tapping zoom requests a large avatar and starts a coroutine that grows the
 * zoomed image from the header avatar's position and size to a fixed screen position; closing runs
 * the reverse. animatingZoomed blocks overlapping animations, and Update forces the close and
 * background controls on once the open animation's total time has passed.
 */
using DALTETEC;
using DALTETEC.Math;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TorroLor.MUGOlf;

public class UIUserDataHeader : MonoBehaviour
{
	[Header("User Section")]
	public Image ImgUserAvatar;

	public Image UserFlag;

	public Text TfUserName;

	public Text TfLevel;

	public Text TfXpLabel;

	public Text TfXp;

	public Image ExpBar;

	public RectTransform UserImageRoot;

	public Text TfUserId;

	public Text TfUserRank;

	public GameObject loadingIconAvatar;

	public GameObject BtZoomGo;

	public Button zoomButton;

	[Header("User Zoomed Image Section")]
	public GameObject ZoomedImagePanel;

	public RectTransform ZoomedImageContent;

	public Image ZoomedImage;

	public GameObject ZoomedImageGo;

	public UIUserElement uiUser;

	public CanvasGroup closeButtonCanvasGroup;

	public CanvasGroup bgClickableCanvasGroup;

	public Vector2 startAbsolutePosition;

	/// <summary>
	/// URL of the latest avatar request, small or large. Every cache callback compares against it,
	/// so starting a zoom request makes any pending small-avatar reply be ignored.
	/// </summary>
	private string avatarUrl = string.Empty;

	/// <summary>
	/// Font size placed into the rich-text size tag around the id line when not shown as a popup.
	/// </summary>
	private string sizeInfo = "32";

	/// <summary>
	/// True while either zoom coroutine runs; zoom open, zoom close and the back button do nothing
	/// while it is set.
	/// </summary>
	private bool animatingZoomed;

	/// <summary>
	/// World position the zoomed image rests at when fully open, copied from startAbsolutePosition
	/// in Awake.
	/// </summary>
	private Vector3 zoomedImageStartPosition;

	private bool isGuest;

	private float zoomedImageAnimDuration = 0.25f;

	private float closeButtonzoomedImageAnimDuration = 0.2f;

	private CanvasGroup zoomedImageCanvasGroup;

	/// <summary>
	/// Together with openAnimationFlag, set when the open animation starts so Update can force the
	/// controls on after its expected length.
	/// </summary>
	private float openAnimationStartTime;

	private bool openAnimationFlag;

	private string playerId;

	public bool isPopup;

	/// <summary>
	/// Unity calls Reset in the editor; it finds children by exact name, and First throws if any
	/// name is absent. ExpBar, TfXpLabel, TfUserRank, zoomButton and the canvas groups are not
	/// found here and must be assigned in the inspector.
	/// </summary>
	private void Reset()
	{
		Transform[] array = GetComponentsInChildren<Transform>(true);
		ImgUserAvatar = array.First((Transform c) => c.name == "ImgUserAvatar").GetComponent<Image>();
		UserFlag = array.First((Transform c) => c.name == "ImgFlag").GetComponent<Image>();
		TfUserName = array.First((Transform c) => c.name == "TfUserName").GetComponent<Text>();
		TfLevel = array.First((Transform c) => c.name == "TfLevel").GetComponent<Text>();
		TfXp = array.First((Transform c) => c.name == "TfUserXp").GetComponent<Text>();
		UserImageRoot = array.First((Transform c) => c.name == "UserImageRoot").GetComponent<RectTransform>();
		TfUserId = array.First((Transform c) => c.name == "TfUserId").GetComponent<Text>();
		loadingIconAvatar = array.First((Transform c) => c.name == "loading_spin").gameObject;
		BtZoomGo = array.First((Transform c) => c.name == "BtZoom").gameObject;
		// The panel is looked up two levels above this object, and the name must match the scene
		// object exactly, including its trailing space.
		ZoomedImagePanel = transform.parent.parent.Find("ZoomedImagePanel ").gameObject;
		ZoomedImage = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").GetComponent<Image>();
		ZoomedImageContent = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").GetComponent<RectTransform>();
		ZoomedImageGo = ZoomedImagePanel.transform.Find("ZoomedImageUserRoot/ZoomedImageUser").gameObject;
	}

	public void OnHide()
	{
	}

	/// <summary>
	/// Returns the header to its placeholder state before new data arrives; the loading icon stays
	/// on until an avatar callback hides it.
	/// </summary>
	public void ResetData()
	{
		isGuest = false;
		ZoomedImageContent.gameObject.SetActive(false);
		if (ZoomedImageGo)
		{
			ZoomedImageGo.SetActive(false);
		}
		ZoomedImageContent.gameObject.SetActive(false);
		animatingZoomed = false;
		BtZoomGo.SetActive(true);
		ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
		BtZoomGo.SetActive(false);
		zoomButton.interactable = false;
		loadingIconAvatar.SetActive(true);
		UserFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>("DEFAULT");
		if (TfLevel != null)
		{
			TfLevel.text = string.Empty;
		}
		if (TfXp != null)
		{
			TfXp.text = string.Empty;
		}
		if (TfUserRank != null)
		{
			TfUserRank.text = string.Empty;
		}
		if(ExpBar != null)
		{
			// Clamp01(0) is 0, so the bar's x-scale collapses to zero width.
			ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(0f), 1f, 1f);
		}
	}

	/// <summary>
	/// Needs coreDetails and activityDetails non-null; the avatar may arrive later through
	/// OnAvatarReceived or OnAvatarFailedReceived.
	/// </summary>
	public void FillData(GameActivityUserDetails activityDetails, CoreUserDetails coreDetails)
	{
		playerId = coreDetails.Id;
		string category = SpriteCacheManager.TEMPORARY_CATEGORY;
		avatarUrl = UserAvatar.GetAvatarUrl(coreDetails.Id, UserAvatar.SizeTier.Small);
		// Names starting with "Guest_" use the default avatar URL in the permanent cache category,
		// and isGuest keeps zoom disabled.
		if (coreDetails.DisplayName.StartsWith("Guest_"))
		{
			isGuest = true;
			avatarUrl = UserAvatar.GetDefaultAvatarUrl();
			category = SpriteCacheManager.PERMANENT_CATEGORY;
		}
		// A non-null sprite means the cache already held it; otherwise the sprite arrives through
		// one of the callbacks.
		Sprite spriteFromCache = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category, OnAvatarReceived, OnAvatarFailedReceived);
		if (!spriteFromCache)
		{
			// Until a callback arrives, the default avatar shows and zoom stays disabled.
			ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
			BtZoomGo.SetActive(false);
			zoomButton.interactable = false;
		}
		else
		{
			ImgUserAvatar.sprite = spriteFromCache;
		}
		// As a popup, the display name is the title and the raw name sits beneath it; otherwise
		// the raw name is the title and the id line reads, for example, "<size=32>" + localized
		// label + ": " + id + "</size>".
		if (isPopup)
		{
			TfUserName.text = coreDetails.DisplayName;
			TfUserId.text = coreDetails.DisplayNameRaw;
		}
		else
		{
			TfUserName.text = coreDetails.DisplayNameRaw;
			TfUserId.text = "<size=" + sizeInfo + ">" + LocalizationManager.Instance.GetLocaleString("profile_id") + ": " + coreDetails.Id + "</size>";
		}
		UserFlag.sprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(activityDetails.CountryCode);
		TfLevel.text = activityDetails.Level.ToString();
		if (TfXpLabel != null && TfXpLabel.IsActive())
		{
			TfXpLabel.text = LocalizationManager.Instance.GetLocaleString("tier_xp") + ":";
		}
		if (TfUserRank != null && TfUserRank.IsActive())
		{
			TfUserRank.text = PlayerData.Instance.BuildUserRank(activityDetails.Level);
		}
		if(TfXp != null && ExpBar != null)
		{
			// Worked example: Xp 150 with 600 needed gives progress 0.25, text "150 / 600" and a
			// bar x-scale of 0.25. Xp above the requirement is clamped to a full bar.
			int xpNeededForNextLevel = ConfigurationManager.Instance.XpProgressionConfigs.progressDictionary[activityDetails.Level].XpNeededForNextLevel;
			float progress = (float)activityDetails.Xp / (float)xpNeededForNextLevel;
			if(TfXp.IsActive())
			{
				TfXp.text = activityDetails.Xp.ToString() + " / " + xpNeededForNextLevel;
			}
			if(ExpBar.IsActive())
			{
				ExpBar.transform.localScale = new Vector3(Mathf.Clamp01(progress), 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Guests and invalid input are ignored. Otherwise the large avatar is requested, and its
	/// sprite is shown at once if cached or as the default until the callback replaces it.
	/// </summary>
	public void Signal_OnZoomReleased()
	{
		if (isGuest)
		{
			return;
		}
		if (!UIManager.IsInputValid)
		{
			return;
		}
		avatarUrl = UserAvatar.GetAvatarUrl(playerId, UserAvatar.SizeTier.Large);
		string category = SpriteCacheManager.TEMPORARY_CATEGORY;
		category = SpriteCacheManager.PERMANENT_CATEGORY;
		Sprite spriteFromCache = SpriteCacheManager.Instance.GetSpriteFromCache(avatarUrl, category, OnZoomedAvatarReceived, OnZoomedAvatarFailedReceived);
		if (!spriteFromCache)
		{
			ZoomedImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
		}
		else
		{
			ZoomedImage.sprite = spriteFromCache;
		}
		// A repeat tap during an animation only updates the sprite and does not restart the
		// animation.
		if (!animatingZoomed)
		{
			StartCoroutine(AnimateZoomedImageIn());
		}
	}

	/// <summary>
	/// Starts the shrink-back animation unless input is invalid or an animation is already running.
	/// </summary>
	public void Signal_OnZoomObjectClosed()
	{
		if (!UIManager.IsInputValid)
		{
			return;
		}
		if (!animatingZoomed)
		{
			StartCoroutine(AnimateZoomedImageOut());
		}
	}

	/// <summary>
	/// The back button is ignored while a zoom animation is running.
	/// </summary>
	public void Signal_OnBackButtonReleased()
	{
		if (!animatingZoomed)
		{
			UIManager.Instance.Get<UIUserProfilePopup>().OnBackButton();
		}
	}

	/// <summary>
	/// Ignores replies for URLs other than the latest request. Otherwise it shows the sprite, hides
	/// the spinner, and enables zoom only for non-guests.
	/// </summary>
	private void OnAvatarReceived(Sprite avatarSprite, string requestedUrl)
	{
		if (avatarUrl != requestedUrl)
		{
			return;
		}
		BtZoomGo.SetActive(!isGuest);
		zoomButton.interactable = !isGuest;
		ImgUserAvatar.sprite = avatarSprite;
		ImgUserAvatar.gameObject.SetActive(value: true);
		if (loadingIconAvatar != null)
		{
			loadingIconAvatar.SetActive(value: false);
		}
	}

	/// <summary>
	/// Replaces the zoomed sprite only if the reply matches the latest request.
	/// </summary>
	private void OnZoomedAvatarReceived(Sprite avatarSprite, string requestedUrl)
	{
		if (avatarUrl != requestedUrl)
		{
			return;
		}
		ZoomedImage.sprite = avatarSprite;
	}

	/// <summary>
	/// Has no effect, so the zoomed image keeps the default or cached sprite set when the request
	/// was made.
	/// </summary>
	private void OnZoomedAvatarFailedReceived(string requestedUrl)
	{
		if (avatarUrl != requestedUrl)
		{
		}
	}

	/// <summary>
	/// Falls back to the default avatar and hides the spinner; zoom stays disabled because only a
	/// successful reply enables it.
	/// </summary>
	private void OnAvatarFailedReceived(string requestedUrl)
	{
		if (avatarUrl != requestedUrl)
		{
			return;
		}
		ImgUserAvatar.sprite = PlayerData.Instance.DefaultAvatarSprite;
		ImgUserAvatar.gameObject.SetActive(value: true);
		if (loadingIconAvatar != null)
		{
			loadingIconAvatar.SetActive(value: false);
		}
	}

	/// <summary>
	/// Runs in two phases: the image moves and grows over 0.25 s, then the close button fades in
	/// over 0.2 s. Only after both phases are the controls made interactable.
	/// </summary>
	private IEnumerator AnimateZoomedImageIn()
	{
		openAnimationStartTime = Time.time;
		openAnimationFlag = true;
		ZoomedImageGo.SetActive(true);
		ZoomedImageContent.gameObject.SetActive(true);
		closeButtonCanvasGroup.interactable = false;
		closeButtonCanvasGroup.alpha = 0f;
		bgClickableCanvasGroup.interactable = false;
		bgClickableCanvasGroup.alpha = 0f;
		zoomedImageCanvasGroup.alpha = 0f;
		Vector3 startPosition = zoomedImageStartPosition;
		float time = 0f;
		ZoomedImageContent.position = UserImageRoot.position;
		// Scale that makes the zoomed image match the header avatar's on-screen size. For example,
		// a 100-wide avatar at scale 1 over a 400-wide zoomed image gives 0.25.
		float ratioWidth = UserImageRoot.rect.width * UserImageRoot.localScale.x / ZoomedImage.rectTransform.rect.width;
		float ratioHeight = UserImageRoot.rect.height * UserImageRoot.localScale.y / ZoomedImage.rectTransform.rect.height;
		ZoomedImageContent.localScale = new Vector3(ratioWidth, ratioHeight, 1f);
		// The mask grows to 1.7 times its starting size, e.g. 400 to 680.
		float maskFinalWidth = ZoomedImageContent.rect.width * 1.7f;
		float maskFinalHeight = ZoomedImageContent.rect.height * 1.7f;
		float maskInitialWidth = ZoomedImageContent.rect.width;
		float maskInitialHeight = ZoomedImageContent.rect.height;
		animatingZoomed = true;
		while (time < zoomedImageAnimDuration)
		{
			// Alpha follows EaseInQuad only while time is within the first 5% of the duration (up
			// to 0.0125 s of 0.25 s); after that it is pinned at 1.
			if (time / zoomedImageAnimDuration <= 0.05)
			{
				zoomedImageCanvasGroup.alpha = DALTETECEasing.EaseInQuad(time, 0f, 1f, 0.05f);
			}
			else
			{
				if (zoomedImageCanvasGroup.alpha != 1f)
				{
					zoomedImageCanvasGroup.alpha = 1f;
				}
			}
			// X eases in while Y eases out, so the image travels on a curve from the header avatar
			// to its rest position.
			float newX = DALTETECEasing.EaseInQuad(time, UserImageRoot.position.x, startPosition.x - UserImageRoot.position.x, zoomedImageAnimDuration);
			float newY = DALTETECEasing.EaseOutQuad(time, UserImageRoot.position.y, startPosition.y - UserImageRoot.position.y, zoomedImageAnimDuration);
			ZoomedImageContent.position = new Vector3(newX, newY, ZoomedImageContent.position.z);
			float newScaleX = DALTETECEasing.EaseInQuad(time, ratioWidth, 1f - ratioWidth, zoomedImageAnimDuration);
			float newScaleY = DALTETECEasing.EaseInQuad(time, ratioHeight, 1f - ratioHeight, zoomedImageAnimDuration);
			ZoomedImageContent.localScale = new Vector3(newScaleX, newScaleY, 1f);
			float newMaskWidth = DALTETECEasing.EaseInQuad(time, maskInitialWidth, maskFinalWidth - maskInitialWidth, zoomedImageAnimDuration);
			float newMaskHeight = DALTETECEasing.EaseInQuad(time, maskInitialHeight, maskFinalHeight - maskInitialHeight, zoomedImageAnimDuration);
			ZoomedImageContent.sizeDelta = new Vector2(newMaskWidth, newMaskHeight);
			// The background fades in over the second half. At 75% of the duration the easing
			// input is 0.25 of 0.5.
			if (time / zoomedImageAnimDuration >= 0.5f)
			{
				bgClickableCanvasGroup.alpha = DALTETECEasing.EaseOutQuad(time / zoomedImageAnimDuration - 0.5f, 0f, 1f, 0.5f);
			}
			time += Time.deltaTime;
			yield return null;
		}
		// Snaps to the final values, because the summed frame time can stop short of or overshoot
		// the exact end.
		zoomedImageCanvasGroup.alpha = 1f;
		ZoomedImageContent.position = zoomedImageStartPosition;
		ZoomedImageContent.localScale = new Vector3(1f, 1f, 1f);
		ZoomedImageContent.sizeDelta = new Vector2(maskFinalWidth, maskFinalHeight);
		time = 0f;
		while (time < closeButtonzoomedImageAnimDuration)
		{
			closeButtonCanvasGroup.alpha = DALTETECEasing.EaseOutQuad(time, 0f, 1f, closeButtonzoomedImageAnimDuration);
			time += Time.deltaTime;
			yield return null;
		}
		closeButtonCanvasGroup.alpha = 1f;
		closeButtonCanvasGroup.interactable = true;
		bgClickableCanvasGroup.interactable = true;
		bgClickableCanvasGroup.alpha = 1f;
		yield return null;
		animatingZoomed = false;
	}

	/// <summary>
	/// Reverses the open animation: the close button fades out first, then the image shrinks back
	/// onto the header avatar and is deactivated.
	/// </summary>
	private IEnumerator AnimateZoomedImageOut()
	{
		closeButtonCanvasGroup.interactable = false;
		bgClickableCanvasGroup.interactable = false;
		animatingZoomed = true;
		float time = 0f;
		Vector3 startPosition = zoomedImageStartPosition;
		Vector3 startScale = ZoomedImageContent.localScale;
		float ratioWidth = UserImageRoot.rect.width * UserImageRoot.localScale.x / ZoomedImage.rectTransform.rect.width;
		float ratioHeight = UserImageRoot.rect.height * UserImageRoot.localScale.y / ZoomedImage.rectTransform.rect.height;
		float maskStartWidth = ZoomedImageContent.rect.width;
		float maskStartHeight = ZoomedImageContent.rect.height;
		// Dividing by 1.7 undoes the open animation's growth, e.g. 680 back to 400.
		float maskFinalWidth = ZoomedImageContent.rect.width / 1.7f;
		float maskFinalHeight = ZoomedImageContent.rect.height / 1.7f;
		while (time < closeButtonzoomedImageAnimDuration)
		{
			closeButtonCanvasGroup.alpha = DALTETECEasing.EaseOutQuad(time, 1f, -1f, closeButtonzoomedImageAnimDuration);
			time += Time.deltaTime;
			yield return null;
		}
		closeButtonCanvasGroup.alpha = 0f;
		bgClickableCanvasGroup.alpha = 0f;
		time = 0f;
		while (time < zoomedImageAnimDuration)
		{
			float newX = DALTETECEasing.EaseOutQuad(time, startPosition.x, UserImageRoot.position.x - startPosition.x, zoomedImageAnimDuration);
			float newY = DALTETECEasing.EaseInQuad(time, startPosition.y, UserImageRoot.position.y - startPosition.y, zoomedImageAnimDuration);
			ZoomedImageContent.position = new Vector3(newX, newY, ZoomedImageContent.position.z);
			float newScaleX = DALTETECEasing.EaseOutQuad(time, startScale.x, ratioWidth - startScale.x, zoomedImageAnimDuration);
			float newScaleY = DALTETECEasing.EaseOutQuad(time, startScale.y, ratioHeight - startScale.y, zoomedImageAnimDuration);
			ZoomedImageContent.localScale = new Vector3(newScaleX, newScaleY, 1f);
			float newMaskWidth = DALTETECEasing.EaseOutQuad(time, maskStartWidth, maskFinalWidth - maskStartWidth, zoomedImageAnimDuration);
			float newMaskHeight = DALTETECEasing.EaseOutQuad(time, maskStartHeight, maskFinalHeight - maskStartHeight, zoomedImageAnimDuration);
			ZoomedImageContent.sizeDelta = new Vector2(newMaskWidth, newMaskHeight);
			// The image fades out over the last quarter: from 75% to 100% of the duration, the
			// easing input runs from 0 to 0.25.
			if (time / zoomedImageAnimDuration >= 0.75)
			{
				zoomedImageCanvasGroup.alpha = DALTETECEasing.EaseOutQuad(time / zoomedImageAnimDuration - 0.75f, 1f, -1f, 0.25f);
			}
			time += Time.deltaTime;
			yield return null;
		}
		// Snaps to the end state and hides the image; its position is then reset to the rest
		// position while inactive.
		zoomedImageCanvasGroup.alpha = 0f;
		ZoomedImageContent.position = UserImageRoot.position;
		ZoomedImageContent.localScale = new Vector3(ratioWidth, ratioHeight, 1f);
		ZoomedImageContent.sizeDelta = new Vector2(maskFinalWidth, maskFinalHeight);
		animatingZoomed = false;
		ZoomedImageContent.gameObject.SetActive(false);
		ZoomedImageGo.SetActive(false);
		ZoomedImageContent.position = zoomedImageStartPosition;
		yield return null;
	}

	/// <summary>
	/// ZoomedImageContent must carry a CanvasGroup, because both animations set its alpha without a
	/// null check.
	/// </summary>
	private void Awake()
	{
		zoomedImageCanvasGroup = ZoomedImageContent.GetComponent<CanvasGroup>();
		zoomedImageStartPosition = startAbsolutePosition;
	}

	/// <summary>
	/// Fallback for the open animation: once Time.time shows more than 0.45 s since opening, the
	/// close and background controls are forced visible and interactable if they are not already.
	/// It does not clear animatingZoomed.
	/// </summary>
	private void Update()
	{
		if (ZoomedImageGo.activeSelf && openAnimationFlag)
		{
			float elapsed = Time.time - openAnimationStartTime;
			if (elapsed > zoomedImageAnimDuration + closeButtonzoomedImageAnimDuration)
			{
				openAnimationFlag = false;
				if (!closeButtonCanvasGroup.interactable)
				{
					closeButtonCanvasGroup.alpha = 1f;
					closeButtonCanvasGroup.interactable = true;
				}
				if (!bgClickableCanvasGroup.interactable)
				{
					bgClickableCanvasGroup.interactable = true;
					bgClickableCanvasGroup.alpha = 1f;
				}
			}
		}
	}
}
