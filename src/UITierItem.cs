/*
 * Drives one tier card in a scrolling tier list. Setup fills the card from a TierConfig: colours,
 * localized prize, fee and online text, locked, coming-soon and new-holes states. It also picks
 * the logo and snapshot sprites from either a downloaded image package or the internal sprite
 * database. A tap runs a chain of guards and, for environments whose download rule is not Local,
 * starts bundle downloads for the holes the player's level needs. If those bundles are not ready,
 * it shows a progress panel and subscribes to both download managers. Update polls progress while
 * that panel is visible, and OnPackageDownloadEnded hides it, shows a retry panel or reloads the
 * images.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class UITierItem : MonoBehaviour, AssetBundleDownloadsManager.IListener
{
	/// <summary>
	/// When false, Signal_OnBtTierRelease returns at once; nothing in this class sets it, so it
	/// must be set from outside.
	/// </summary>
	public bool BtnsEnabled;

    [SerializeField]
	private Image TierSnap;
	[SerializeField]
	private Image TierLogo;
	[SerializeField]
	private Image ImgBg;
	[SerializeField]
	private Image[] ImgBoxBgs;
	[SerializeField]
	private Image ImgTierImageStroke;
	[SerializeField]
	private Image BgLock;
	[SerializeField]
	private Image BgDownloading;
    [SerializeField]
    private Text tfPrizeLabel;
	[SerializeField]
	private Text TfPrizeValue;
	[SerializeField]
	private Text TfOnlineLabel;
    [SerializeField]
    private Text TfOnlineValue;
    [SerializeField]
    private Text TfFeeLabel;
    [SerializeField]
    private Text TfFeeValue;
	[SerializeField]
	private Text TfNewHoles;
	/// <summary>
	/// Assigned in Setup and read by Update, the tap handlers and the listener callbacks, so all of
	/// those assume Setup has already run.
	/// </summary>
	public TierConfig InternalTierConfig { get; internal set; }
	[SerializeField]
	private Shadow[] ShadowsList;
	[SerializeField]
	private Button Button;

	[SerializeField]
	private Animation anim;
	[SerializeField]
	private AnimationClip flipForInfoClip;
	[SerializeField]
	private AnimationClip flipForPlayClip;
	[SerializeField]
	private Animation lockedGoAnimation;

	[SerializeField]
	private GameObject newHoleObj;
	[SerializeField]
	private GameObject content;

	[SerializeField]
    private GameObject downloadingRoot;
    [SerializeField]
    private Image downloadingProgress;
    [SerializeField]
    private Image downloadingProgressStroke;
    [SerializeField]
    private Text tfDownloadingProgress;
    [SerializeField]
    private Text tfLoading;

	[SerializeField]
    private GameObject downloadingErrorRoot;

	[SerializeField]
    private Text tfDownloadingErrorBtnLabel;


    [SerializeField]
    private GameObject iconLoadingImages;

    [SerializeField]
    private GameObject descriptionRoot;
	[SerializeField]
	private GameObject lockedRoot;
	[SerializeField]
	private Text tfLocked;

	[SerializeField]
	private GameObject comingSoonGo;
	[SerializeField]
	private Text tfComingSoon;
	[SerializeField]
	private CanvasGroup comingSoonAlphaGroup;

	/// <summary>
	/// Used both as the prefix of the PlayerPrefs key for the new-holes timestamp and as the
	/// default returned when no timestamp is stored, which is how Setup detects an unset key.
	/// </summary>
	public static string headerTime		= "time";

	private UIManager uiManager;
	/// <summary>
	/// True after the info flip; OnItemChanged reads it to flip the card back when it scrolls away.
	/// </summary>
	private bool isDisplayingInfo;

    void Update()
    {
        // The spinner is only active while an image package is awaited; it turns 150 degrees per
        // second of master-clock time around the negative z axis.
        if (iconLoadingImages.activeSelf)
        {
            iconLoadingImages.transform.Rotate(-Vector3.forward, TimeManager.Instance.MasterSource.DeltaTime * 150f);
        }


        // Progress is polled every frame rather than taken from the listener callbacks, and the
        // hole list is rebuilt each time from the current player level. Example: a progress of
        // 0.423 gives CeilToInt(42.3) = 43, shown as "43%". Reaching 1 hides the panel here even
        // before OnPackageDownloadEnded arrives.
        if (downloadingRoot.activeInHierarchy)
        {
            List<int> neededHoles = GetHolesRequired();

            float progress = EnvAndHolesDownloadsManager.Get().GetAssetBundlesLoadProgressWithMonkeys(InternalTierConfig.Environment, neededHoles);
            downloadingProgress.fillAmount = progress;

			tfDownloadingProgress.text = Mathf.CeilToInt(progress * 100).ToString() + "%";
            if (progress >= 1)
            {
                downloadingRoot.SetActive(false);
            }
        }
    }

	private void OnDisable()
    {
        // Both managers are null-checked here, whereas Setup calls them directly.
        if (EnvAndHolesDownloadsManager.Get() != null && EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
        {
            EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
        }
        if (MonkeyDatabasesDownloadManager.Get() != null && MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
        {
            MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
        }
    }



    /// <summary>
    /// Asks the stage-download config for every hole needed at the player's current level and keeps
    /// only the IDs whose environment matches this tier; the result can be empty.
    /// </summary>
    List<int> GetHolesRequired()
    {
        List<int> result = new List<int>();

        var neededHolesConfig = ConfigurationManager.Instance.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(PlayerData.Instance.ActivityDetails.Level);
        for (int i = 0; i < neededHolesConfig.Count; i++)
        {
            if (neededHolesConfig[i].EnvironemntId == InternalTierConfig.Environment)
            {
                result.Add(neededHolesConfig[i].ID);
            }
        }

        return result;
    }

	/// <summary>
	/// Tapping a locked card plays its lock animation, and a tap during playback does not restart
	/// it.
	/// </summary>
	public void Signal_OnLockedTierRelease()
	{
		if(lockedGoAnimation == null)
		{
			return;
		}

		if(!lockedGoAnimation.isPlaying)
		{
			lockedGoAnimation.Play();
		}
	}

	/// <summary>
	/// Guards run in this order: buttons enabled, configuration unchanged (the check may itself
	/// start an update, and the tap is then dropped), latest configuration downloaded, player level
	/// at least LevelLock, bundles unchanged. Any failing guard drops the tap silently.
	/// </summary>
	public void Signal_OnBtTierRelease()
	{
		if(!BtnsEnabled)
		{
			return;
		}

        if (ConfigurationManager.Instance.CheckIfConfigHasChangedAndUpdateIfNeeded())
        {
            return;
        }
        if (!ConfigurationManager.Instance.HasLastConfigDownloaded())
        {
            return;
        }

        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);
        // Example: with LevelLock 8 and player level 5, 8 > 5 and the tap is ignored; at level 8
        // it passes.
        if (InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level)
        {
            return;
        }

        if (EnvAndHolesDownloadsManager.AreBundlesChanged())
        {
            return;
        }


        // Both managers start their downloads, and readiness is checked straight away; if either
        // is not ready, the panel is shown and the method returns. The play request is then only
        // sent by a later tap.
        if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
        {
            List<int> neededHoles = GetHolesRequired();

            EnvAndHolesDownloadsManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment, neededHoles);
            MonkeyDatabasesDownloadManager.Get().StartDownloadAssetBundles(InternalTierConfig.Environment, neededHoles);

            bool areAssetBundlesDownloaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, neededHoles, true) && MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, neededHoles);
			if(!areAssetBundlesDownloaded)
            {
                ShowDownloading();
                return;
            }
        }

        // Reached only for Local environments or when every needed bundle is ready; hands the tier
        // ID to the tiers page.
        uiManager.Get<UITiersPage>().OnBtPlayRelease(InternalTierConfig.ID);
	}
	/// <summary>
	/// Switches the clip before playing, so the same Animation component serves both flip
	/// directions.
	/// </summary>
	public void Signal_OnBtInfoRelease()
	{
		anim.clip = flipForInfoClip;
		anim.Play();
		isDisplayingInfo = true;
	}
	public void Signal_OnBtBackToPlayRelease()
	{
		anim.clip = flipForPlayClip;
		anim.Play();
		isDisplayingInfo = false;
	}

	private string imagesBundleName;
	private string bundleName;

	/// <summary>
	/// Existing subscriptions are dropped first so that an earlier setup's callbacks stop reaching
	/// the card. The download panel is re-shown, and the card resubscribed, only if downloads for
	/// this tier's holes are already running.
	/// </summary>
	public void Setup(TierConfig tierConfig, GameObject scrollerGo)
	{
		if (EnvAndHolesDownloadsManager.Get().IsSubscribed(this))
        {
            EnvAndHolesDownloadsManager.Get().Unsubscribe(this);
        }
		if (MonkeyDatabasesDownloadManager.Get().IsSubscribed(this))
        {
            MonkeyDatabasesDownloadManager.Get().Unsubscribe(this);
        }

		uiManager = UIManager.Instance;
        Button.gameObject.SetActive(true);
        if (lockedGoAnimation != null)
        {
            lockedGoAnimation.Stop();
            GameUtils.Reset(lockedGoAnimation);
        }
		InternalTierConfig = tierConfig;

        downloadingRoot.SetActive(false);
		downloadingErrorRoot.SetActive(false);

        // Ends up as the environment's scene name for every download rule; OnPackageDownloadEnded
        // treats any package whose name starts with it as belonging to this tier.
        bundleName = string.Empty;
        EnvironmentConfig envConfig = ConfigurationManager.Instance.HolesConfigs.GetEnvConfig(InternalTierConfig.Environment);
        if (envConfig.DownloadRule != AssetBundles.BundleDownloadRule.Local)
        {
            List<int> neededHoles = GetHolesRequired();

            if (EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment, neededHoles) ||
                MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloading(InternalTierConfig.Environment, neededHoles))
            {
                ShowDownloading();
            }

            tfDownloadingErrorBtnLabel.text = LocalizationManager.Instance.GetLocaleString("network_error_retry");
        }
        bundleName= envConfig.SceneName;

        // Example: LevelLock 10 at player level 9 locks the card and shows the "unlocks_at_level"
        // text with "$1" replaced by "10"; at level 10 the description shows instead.
        bool tierLocked = InternalTierConfig.LevelLock > PlayerData.Instance.ActivityDetails.Level;
        lockedRoot.SetActive(tierLocked);
        descriptionRoot.SetActive(!tierLocked);
        if (tierLocked)
        {
            tfLocked.text = LocalizationManager.Instance.GetLocaleString("unlocks_at_level").Replace("$1", InternalTierConfig.LevelLock.ToString());
        }

		SetupTierImages();

		ImgBg.color = InternalTierConfig.BgColor;
		ImgTierImageStroke.color = InternalTierConfig.ImgStrokeColor;
		BgLock.color = InternalTierConfig.BgBoxColor;
		BgDownloading.color = InternalTierConfig.BgBoxColor;

		int i = 0;
		for (i = 0; i < ImgBoxBgs.Length; ++i)
		{
			ImgBoxBgs[i].color = InternalTierConfig.BgBoxColor;
		}

		int shadowLength = ShadowsList.Length;
		for (i = 0; i < shadowLength; ++i)
		{
			ShadowsList[i].effectColor = InternalTierConfig.FontShadowColor;
		}

		
		// The "$" placeholder is replaced by the group-separated prize from GetPrize(0); in the
		// label, the localized text's "$" becomes a space.
		string prizeText = "$";

		prizeText = prizeText.Replace("$", DALTETEC.Core.StringUtils.FormatGroupSeparator(InternalTierConfig.GetPrize(0)));

		
		if(TfPrizeValue != null)
		{
		    TfPrizeValue.text = prizeText ;
		}
		if(tfPrizeLabel != null)
		{
		    tfPrizeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_prize").Replace("$", " ");
		}

		if(tfLoading != null)
		{
			tfLoading.text = LocalizationManager.Instance.GetLocaleString("menu_downloading_new_levels");
		}

		TfFeeLabel.text = LocalizationManager.Instance.GetLocaleString("tier_fee") + ": ";
		TfFeeValue.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(InternalTierConfig.GetFee());

        // Only the label is null-checked, so TfOnlineValue is expected to be assigned whenever
        // TfOnlineLabel is.
        if (TfOnlineLabel != null)
        {
            TfOnlineLabel.text = LocalizationManager.Instance.GetLocaleString("tier_players_online") + ": ";
            TfOnlineValue.text = DALTETEC.Core.StringUtils.FormatGroupSeparator(InternalTierConfig.GetTierDisplayPopulation());
        }

		// A coming-soon card also fades to half opacity through its CanvasGroup.
		bool comingSoon = IsComingSoon();

		if(comingSoonGo != null)
		{
			comingSoonGo.SetActive(comingSoon);
			if(comingSoonGo.activeSelf)
			{
				tfComingSoon.text = LocalizationManager.Instance.GetLocaleString("tier_comingsoon");
			}
		}
		if(comingSoonAlphaGroup!= null)
		{
			comingSoonAlphaGroup.alpha = comingSoon	? 0.5f : 1;
		}

        if (content != null)
        {
            content.SetActive(true);
        }

		isDisplayingInfo = false;

		//check if was recent added tier
		if (newHoleObj != null)
		{
			// The key is headerTime followed by the player ID and tier ID, and the stored value is
			// parsed as DateTime ticks. Example: with a timestamp ten minutes old and a
			// "newHolesBadgeTime" of 3600, 600 < 3600 shows the badge. The default of 0 for that
			// setting means the badge never shows.
			string time = PlayerPrefs.GetString(headerTime + PlayerData.Instance.Id + tierConfig.ID, headerTime);
			if (!time.Equals(headerTime))
			{
				long timeDiff = DateTime.Now.Ticks - long.Parse(time);
				if ((new TimeSpan(timeDiff)).TotalSeconds < ConfigurationManager.Instance.GeneralConfigs.GetIntValue("newHolesBadgeTime", 0))
				{
					newHoleObj.SetActive(true);
					TfNewHoles.text = LocalizationManager.Instance.GetLocaleString("new_holes");
				}
				else
				{
					newHoleObj.SetActive(false);
				}
			}
			else
			{
				newHoleObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When the card stops being the active item while showing info, it flips back to the play
	/// side.
	/// </summary>
	public void OnItemChanged(bool isCurrentlyActive)
	{
		if (isDisplayingInfo && !isCurrentlyActive)
		{
			Signal_OnBtBackToPlayRelease();
		}
	}
	/// <summary>
	/// If the tier's configuration names a package whose logo sprite is not loaded yet, both images
	/// are hidden, the spinner is shown and imagesBundleName records the package, then the method
	/// returns. OnPackageDownloadEnded calls this method again once that package succeeds.
	/// </summary>
	private void SetupTierImages()
	{
		imagesBundleName = string.Empty;
        iconLoadingImages.SetActive(false);

        bool hasCustomPackagedIcons = false;
		if (ConfigurationManager.Instance.TiersConfigs.TiersConfigByID.ContainsKey(InternalTierConfig.ID))
		{
			TierConfig tierConfig = ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[InternalTierConfig.ID];

			if (tierConfig.PackageName != string.Empty)
			{
				hasCustomPackagedIcons = true;
				if(TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName) == null)
				{
					if (TierSnap != null)
					{
                        TierSnap.gameObject.SetActive(false);
					}

                    TierLogo.gameObject.SetActive(false);

                    iconLoadingImages.gameObject.SetActive(true);

					imagesBundleName = tierConfig.PackageName;
					return;
				}
			}
		}
        // Reached when there is no package or its logo is already available.
        iconLoadingImages.SetActive(false);

        Sprite snapSprite = null, logoSprite = null;
        if (hasCustomPackagedIcons)
		{
			//tier has custom packaged icons
			snapSprite = TierImagesDownloadsManager.Get().GetSnapSprite(InternalTierConfig.PackageName);
			logoSprite = TierImagesDownloadsManager.Get().GetLogoSprite(InternalTierConfig.PackageName);
		}
		else
		{
			//get sprites from internalSprites
			snapSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierSnapSpriteName);
			logoSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(InternalTierConfig.InternalTierLogoSpriteName);
		}

		// The snapshot image is optional and null-checked, while the logo image is always
		// expected.
		if (TierSnap != null)
		{
			TierSnap.gameObject.SetActive(true);
		}
		TierLogo.gameObject.SetActive(true);
		//assign new sprites
		if (TierSnap != null)
		{
			TierSnap.sprite = snapSprite;
		}
		TierLogo.sprite = logoSprite;
	}

	/// <summary>
	/// Tints the bar and its stroke with the tier's background colour, resets fill and text,
	/// replaces any error panel, and subscribes to both managers for end-of-download callbacks.
	/// </summary>
	private void ShowDownloading()
	{
		downloadingProgress.color = InternalTierConfig.BgColor;
        downloadingProgressStroke.color = InternalTierConfig.BgColor;

        downloadingErrorRoot.SetActive(false);
        downloadingRoot.SetActive(true);
        downloadingProgress.fillAmount = 0;
        tfDownloadingProgress.text = string.Empty;

        EnvAndHolesDownloadsManager.Get().Subscribe(this);
        MonkeyDatabasesDownloadManager.Get().Subscribe(this);
    }

	/// <summary>
	/// A tier flagged as coming soon in challenges counts as coming soon only while the player has
	/// a challenge room or the room page is visible.
	/// </summary>
	public bool IsComingSoon()
	{
		return InternalTierConfig.isComingSoonInChallenge
		&& (
				FriendsManager.Instance.Challenges.HasRoom
				|| UIManager.Instance.Get<UIRoomPage>().gameObject.activeSelf
		   );

	}

	private bool CheckNewVersionTier()
    {
  		return false;
    }

	#region AssetBundleDownloadsManager.IListener

	public int GetPriority()
	{
		return 0;
	}

	/// <summary>
	/// Of the listener callbacks, only OnPackageDownloadEnded and GetPriority carry behaviour; the
	/// others are empty.
	/// </summary>
	public void OnRequestReceived()
	{

	}

	public void OnPackageDownloadStarted(string packageName)
	{

	}

	/// <summary>
	/// The image package is matched first: success redraws the images, while an error leaves the
	/// spinner running. For this tier's bundles, success hides the panel only once both managers
	/// report every needed bundle downloaded, so partial completions keep waiting. Any error swaps
	/// the progress panel for the retry panel.
	/// </summary>
	public void OnPackageDownloadEnded(string packageName, string error)
	{
        if (packageName.Equals(imagesBundleName))
        {
            if (string.IsNullOrEmpty(error))
            {
                SetupTierImages();
            }

        }
        else if (packageName.StartsWith(bundleName))
        {
            if (string.IsNullOrEmpty(error))
            {
                List<int> neededHoles = GetHolesRequired();

                bool areAssetBundlesDownloaded = EnvAndHolesDownloadsManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, neededHoles, true) && MonkeyDatabasesDownloadManager.Get().AreAssetBundlesDownloaded(InternalTierConfig.Environment, neededHoles);
				if (areAssetBundlesDownloaded)
                {
                    downloadingRoot.SetActive(false);

                }


            }
            else
            {
                downloadingRoot.SetActive(false);
                downloadingErrorRoot.SetActive(true);
            }

        }
	}

	public void OnPackageLoadFromCacheStarted(string packageName)
	{

	}

	public void OnPackageLoadFromCacheEnded(string packageName)
	{

	}

	public void OnPackageLoadInRAMStarted(string packageName)
	{
	}

	public void OnPackageLoadInRAMEnded(string packageName)
	{
	}

	public void OnCurrentRequestsCompleted(bool newContentDownloaded)
	{

	}

    public void OnUpdateContentAllowed()
    {
    }

    #endregion

}
