/*
 * Fetches, caches and applies the game's remote configuration. A version number is fetched first.
 * Then either the value map, game configuration, localization, A/B test file and promo files for
 * that version are downloaded in concurrent coroutines, or the copies on disk (or the bundled
 * TextAssets) are used. Each download reports through ProcessDownloadedFile and then
 * ProcessConfigFile, which waits until all completion flags are set and falls back to the bundled
 * files on any error. Once every file is in, the parsed data feeds the version matrix, client
 * version ids, handlers and language list in that order, the used version goes to PlayerPrefs,
 * DataReady is set and ConfigurationFileProcessed fires.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using DALTETEC.JSON;
using UnityEngine;
using TorroLor.MUGOlf;

public class ConfigurationManager : MonoBehaviour
{
	/// <summary>
	/// Per promo system data: the ID and the bundled TextAsset are set in the inspector; the hidden
	/// fields are runtime download state that is reset before each download round.
	/// </summary>
	[Serializable]
	public class PromoSystemData
	{
		public string PromoSystemID;

		/// <summary>
		/// The asset's name is the file name on disk (no extension) and, with ".xml" appended, the
		/// file name on the server.
		/// </summary>
		public TextAsset PromoTextAsset;

		/// <summary>
		/// Set by ProcessDownloadedFile on non-empty text, or for every promo once LoadPromoFile
		/// finishes its loop; ProcessConfigFile waits for all promos to have it.
		/// </summary>
		[HideInInspector] public bool Downloaded;
		[HideInInspector] public WWW Request;
		[HideInInspector] public bool Error;

		[HideInInspector] public string LatestDataString;
	}

	public static ConfigurationManager Instance;
	/// <summary>
	/// True while a version check or download round is running; cleared by
	/// ProceedWithoutDownloading or by ProcessConfigFile after a successful download.
	/// </summary>
	public static bool IsUploadingConfig;

	/// <summary>
	/// PlayerPrefs key for the client version index stored at the end of
	/// InitializeClientVersionIds.
	/// </summary>
	private static readonly string latestClientVersionId = "k_lstclt_cnf";
	/// <summary>
	/// PlayerPrefs key for the remaining cache clear retries; -1 means none are pending.
	/// </summary>
	private static readonly string forceClearBundlesAttempts = "k_frcclrbnds_cnf";
	
	/// <summary>
	/// Version of the configuration bundled as the Test* TextAssets; the floor for the server's
	/// version and the fallback after any error.
	/// </summary>
	private const int DEFAULT_LATEST = 31;
	/// <summary>
	/// Replaces both the default and the stored version when the current server category is Local.
	/// </summary>
	private const int DEFAULT_LATEST_LOCAL = 1000;
	private const string VALUE_MAP_FILE = "ValueMap.json";
	private const string GAME_CONFIG_FILE = "GameConfiguration.json";
	private const string LOCALIZATION_FILE = "translations.xml";
	private const string TREAT_AB_TEST_FILE = "TreatABTestConfiguration.xml";

	[HideInInspector] public bool DataReady;

    public bool enableFadeOut;

    public TextAsset TestConfigurationFile;
	public TextAsset TestValueMapFile;
	public TextAsset TestLocalizationFile;
	public TextAsset TestTreatABTestConfigFile;
    public TiersConfigurationHandler TiersConfigs;
    public CustomizationDataHandler CustomizationConfigs;
    public EquipmentsConfigurationHandler EquipmentsConfigs;
    public HoleConfigHandler HolesConfigs;
    public MonkeyConfigHandler MonkeyConfigs;
    public ClubConfigurationHandler ClubConfigs;
    public BallPowersConfigsHandler BallPowersConfigs;
    public GeneralConfigHandler GeneralConfigs;
    public XPProgressionConfigurationHandler XpProgressionConfigs;
    public ProductsDataHandler ProductsDataConfigs;
    public ShopConfigurationHandler ShopConfigs;
	public BoxesConfigurationHandler BoxesConfigs;
    public LanguagesConfigurationHandler LanguagesConfigs;
    public GdprConfigHandler GdprConfigs;
    public ExtraProductsConfigHandler ExtraProductsConfigs;
    public LuckyShotConfigHandler LuckyShotConfigs;
	public LeaderboardsConfigurationHandler LeaderboardsConfigs;
	public AchievementsConfigurationHandler AchievementsConfigs;
    public SocialConfigurationHandler SocialConfigHandler;
    public PomConfigurationHandler PomConfigHandler;
    public PromoExtraDataHandler PromoExtraDataConfigHandler;
    public CreditsConfigurationHandler CreditsConfigs;
    public StageDownloadHelperConfigurationHandler StageDownloadHelperConfigs;
    public DailyDealsConfigurationHandler DailyDealsConfiguration;
	public ProductsPlaceholdersHandler productsPlaceholders;
	public AccuracyFeaturesConfigurationHandler AccuracyConfigurationHandler;
	/// <summary>
	/// Client version index at which the asset bundle cache is cleared once; a negative value
	/// disables the version-crossing trigger.
	/// </summary>
	public int ClearBundleVersion = -1;

	private string currentLatestFile;
    /// <summary>
    /// PlayerPrefs key for the configuration version last applied.
    /// </summary>
    private string latestVersionId = "k_lstvrs_cnf";
    private string treatABTestString = string.Empty;
	/// <summary>
	/// Version being fetched or applied; OnConfigChanged also overwrites it with a newer server
	/// version.
	/// </summary>
	private int latestConfigVersion = DEFAULT_LATEST;
	private WWW valueMapRequest;
	private WWW configRequest;
    private WWW localizationRequest;
	private WWW treatABTestConfigRequest;
    private Dictionary<string, object> latestConfiguration;
    private bool valueMapDownloaded;
    private bool gameConfigDownloaded;
    private bool localizationDownloaded;
	private bool treatABTestConfigDownloaded;
	private bool valueMapError;
	private bool gameConfigError;
    private bool localizationError;
	private bool treatABTestConfigError;
    private List<int> versionMatrixList = new List<int>();
    private Dictionary<string, Dictionary<string, string>> languageDictionary;
	/// <summary>
	/// Limits the cache clear check to the first configuration processed during this object's
	/// lifetime.
	/// </summary>
	private bool firstBundleCrearAttempt = true;

	private int latestClientVersion = -1;
	private int currentClientVersion = -1;

    [SerializeField]
    private PromoSystemData[] PromoSystems;
	/// <summary>
	/// Promo systems keyed by PromoSystemID, filled in Awake.
	/// </summary>
	private Dictionary<string, PromoSystemData> m_kPromoSystems = new Dictionary<string, PromoSystemData>();

	public event System.Action ConfigurationFileProcessed;

	public Dictionary<string, object> LatestConfiguration
	{
		get { return latestConfiguration; }
	}
	
    /// <summary>
    /// Trims trailing slashes from the base and slashes at both ends of the postfix, so exactly one
    /// separator sits between the parts and one at the end. Example: "cdn/bundles/" and "/ios/"
    /// give "cdn/bundles/ios/".
    /// </summary>
    public string GetAssetBundlePath()
    {
        string path = BuildConfigurationHandling.AssetBundlePathData.GetCurrentValue().TrimEnd(new char[] { '/' }) + "/" + BuildConfigurationHandling.AssetBundlePostfixData.GetCurrentValue().Trim(new char[] { '/' }) + "/";
        return path;
    }

    /// <summary>
    /// Returns the manager's own dictionary, so changes callers make affect the download
    /// bookkeeping.
    /// </summary>
    public Dictionary<string, PromoSystemData> GetMcPromoSystemData()
    {
        return m_kPromoSystems;
    }

	private void Awake()
	{
        Instance = this;

        // Dictionary.Add throws if two entries share a PromoSystemID.
        for (int iPromo = 0; iPromo < PromoSystems.Length; ++iPromo)
        {
            m_kPromoSystems.Add(PromoSystems[iPromo].PromoSystemID, PromoSystems[iPromo]);
        }

        // The serialized array is released here; all later code uses m_kPromoSystems.
        Array.Clear(PromoSystems, 0, PromoSystems.Length);
        PromoSystems = null;
	}	

	// Use this for initialization
	private void Start()
	{		
        // The version file name is read again in CheckConfigurationFile, so later checks pick up a
        // changed build setting.
        currentLatestFile = BuildConfigurationHandling.LatestFileNameData.GetCurrentValue();

		DataReady = false;

		// Load Configuration manually
        InitializeConfigurationFile();
	}

    private Dictionary<string, Dictionary<string, object>> configDataMap
    {
        get;
        set;
    }

    public void InitializeConfigurationFile()
    {
        // Attempt to load latest configuration
        CheckConfigurationFile();
    }

    /// <summary>
    /// latestConfiguration is the "gameConfig" object set by ProcessDownloadedFile, and it must be
    /// set before this runs.
    /// </summary>
    private void ParseConfigurationData()
    {
		ConfigurationParser.Initialize(latestConfiguration);
	}

    /// <summary>
    /// Handlers are recreated for every processed configuration, after ConfigurationParser holds
    /// the new data; other objects that kept references to the old handlers still hold those old
    /// handlers.
    /// </summary>
    private void InitializeHandlers()
    {
        // Initialize all configurations
        GeneralConfigs = new GeneralConfigHandler();
        TiersConfigs = new TiersConfigurationHandler();
        CustomizationConfigs = new CustomizationDataHandler();
        EquipmentsConfigs = new EquipmentsConfigurationHandler();
        HolesConfigs = new HoleConfigHandler();
        MonkeyConfigs = new MonkeyConfigHandler();
        ClubConfigs = new ClubConfigurationHandler();        
        BallPowersConfigs = new BallPowersConfigsHandler();
        XpProgressionConfigs = new XPProgressionConfigurationHandler();
        ProductsDataConfigs = new ProductsDataHandler();
        ShopConfigs = new ShopConfigurationHandler();
		BoxesConfigs = new BoxesConfigurationHandler();
        LanguagesConfigs = new LanguagesConfigurationHandler();
        GdprConfigs = new GdprConfigHandler();
        ExtraProductsConfigs = new ExtraProductsConfigHandler();
		AchievementsConfigs = new AchievementsConfigurationHandler();
		LeaderboardsConfigs = new LeaderboardsConfigurationHandler();
        LuckyShotConfigs = new LuckyShotConfigHandler();
        SocialConfigHandler = new SocialConfigurationHandler();
        PomConfigHandler = new PomConfigurationHandler();
        PromoExtraDataConfigHandler = new PromoExtraDataHandler();
        CreditsConfigs = new CreditsConfigurationHandler();
        StageDownloadHelperConfigs = new StageDownloadHelperConfigurationHandler();
        DailyDealsConfiguration = new DailyDealsConfigurationHandler();
		productsPlaceholders = new ProductsPlaceholdersHandler();
		AccuracyConfigurationHandler = new AccuracyFeaturesConfigurationHandler();
	}

	/// <summary>
	/// Returns true if any of the four fixed files or any promo file (named after its TextAsset) is
	/// absent from persistentDataPath; the scan stops at the first missing file.
	/// </summary>
	public bool CheckMissingFiles()
	{
		bool bNeedsToDownload = false;

		List<string> lstFiles = new List<string> { VALUE_MAP_FILE, GAME_CONFIG_FILE, LOCALIZATION_FILE, TREAT_AB_TEST_FILE };
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			lstFiles.Add(kPromo.Value.PromoTextAsset.name);
		}

		foreach (string strFileName in lstFiles)
		{
			if (!CheckFileDownloaded(strFileName))
			{
				bNeedsToDownload = true;
				break;
			}
		}

		return bNeedsToDownload;
	}

	public bool CheckFileDownloaded(string fileName)
	{
		return File.Exists(Path.Combine(Application.persistentDataPath, fileName));
	}

	/// <summary>
	/// The existence check uses filepath, but SaveFile always writes under persistentDataPath, so
	/// both refer to the same file only when filepath is that directory.
	/// </summary>
	public void CheckExistOnDrive(TextAsset asset, string filename, string filepath)
	{
		// for valuemap and gameconfig 
		FileInfo FInfo = new FileInfo(Path.Combine(filepath, filename));
		if(FInfo != null && !FInfo.Exists)
		{
			SaveFile(asset.bytes, filename);
		}
	}

	public void CheckConfigurationFile()
    {
        // Each call starts a new LoadLatestVersionFile coroutine; a call made while another check
        // is running runs alongside it.
        currentLatestFile = BuildConfigurationHandling.LatestFileNameData.GetCurrentValue();

        StartCoroutine(LoadLatestVersionFile());
    }

    private IEnumerator LoadLatestVersionFile()
    {		
		string strPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue();

		string strRand = string.Empty;
		// A random query value from 111111 to 999998 (the int upper bound is exclusive) keeps
		// caches along the way from returning an old version file.
		strRand = "?p=" + UnityEngine.Random.Range(111111, 999999);		

		WWW latestRequest = new WWW(strPath + "/" + currentLatestFile + strRand);

		IsUploadingConfig = true;
        yield return latestRequest;
		int parsedLatestVersion;
		// The version file must hold only an integer; a network error or any other text takes the
		// fallback branch at the end.
		if (latestRequest.error == null && int.TryParse(latestRequest.text, out parsedLatestVersion))
		{
			latestConfigVersion = parsedLatestVersion;

			int currentDefaultVersion = DEFAULT_LATEST;
			// Without a stored version, the bundled version is assumed to be current.
			int currentStoredVersion = PlayerPrefs.GetInt(latestVersionId, DEFAULT_LATEST);

			if ((GolfNetworkManager.Instance.CurrentServerData.Category == ServerData.ServerCategory.Local)) {
				currentDefaultVersion = DEFAULT_LATEST_LOCAL;
				currentStoredVersion = DEFAULT_LATEST_LOCAL;
			}

			// This compares against the server's number before the clamp below. Example: stored 31
			// and server 35 give true, and version 35 is downloaded; server 20 gives false.
			bool newConfigExists = (currentStoredVersion < latestConfigVersion);

			// Check if any configuration file is missing
			bool someFileIsMissing = CheckMissingFiles();

			// Server versions below the bundled one are raised to it, so on a non-Local server
			// both 20 and 31 reach the branch that writes the bundled files.
			if (DEFAULT_LATEST > latestConfigVersion)
			{
				latestConfigVersion = DEFAULT_LATEST;
			}

			// On a Local server this branch is taken only when the server reports 1000, because
			// the clamp never produces that value.
			if (latestConfigVersion == currentDefaultVersion)
			{
				latestConfigVersion = currentDefaultVersion;
				ProceedWithoutDownloading(true);
			}
			else if (newConfigExists || someFileIsMissing)
			{
				EnvAndHolesDownloadsManager.Get().InvalidateManifest();
				TierImagesDownloadsManager.Get().InvalidateManifest();
				MonkeyDatabasesDownloadManager.Get().InvalidateManifest();

				IsUploadingConfig = true;
				// All completion and error flags are reset before the coroutines start, because
				// ProcessConfigFile tests them after every file.
				valueMapDownloaded = false;
				gameConfigDownloaded = false;
				localizationDownloaded = false;
				treatABTestConfigDownloaded = false;

				foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
				{
					kPromo.Value.Downloaded = false;
					kPromo.Value.Error = false;
				}

				valueMapError = false;
				gameConfigError = false;
				localizationError = false;
				treatABTestConfigError = false;									
				// The coroutines run concurrently on the main thread, and whichever finishes last
				// passes the gate in ProcessConfigFile.
				StartCoroutine(LoadPromoFile(latestConfigVersion));
				StartCoroutine(LoadValueMapFile(latestConfigVersion));
				StartCoroutine(LoadGameConfigurationFile(latestConfigVersion));
				StartCoroutine(LoadLocalizationFile(latestConfigVersion));
				StartCoroutine(LoadTreatABTestConfigFile(latestConfigVersion));
			}
			else
			{
				ProceedWithoutDownloading(false);
			}
		}
		else
		{
			// On failure, a stored version below 31 (or none) causes the bundled files to be
			// written and version 31 applied; otherwise the files on disk are reused without being
			// overwritten.
			bool updateDefault = PlayerPrefs.GetInt(latestVersionId, 0) < DEFAULT_LATEST;
			if (updateDefault)
			{
				latestConfigVersion = DEFAULT_LATEST;
			}
			ProceedWithoutDownloading(updateDefault);
		}
    }

    /// <summary>
    /// With forceSaveFile true, the bundled TextAssets overwrite the files on disk first; either
    /// way, every file is then read back from disk.
    /// </summary>
    private void ProceedWithoutDownloading(bool forceSaveFile)
	{																
		if (forceSaveFile)
        {
            // Save Resource file to persistent path
            SaveFile(TestValueMapFile.bytes, VALUE_MAP_FILE);
            SaveFile(TestConfigurationFile.bytes, GAME_CONFIG_FILE);
            SaveFile(TestLocalizationFile.bytes, LOCALIZATION_FILE);
			SaveFile(TestTreatABTestConfigFile.bytes, TREAT_AB_TEST_FILE);

			foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
			{
				SaveFile(kPromo.Value.PromoTextAsset.bytes, kPromo.Value.PromoTextAsset.name);
			}
		}		

		IsUploadingConfig = false;
		// Passing false makes ProcessDownloadedFile load each file from persistentDataPath; a
		// missing or empty file does not set its completion flag.
		ProcessDownloadedFile("valueMap", string.Empty, false);
		ProcessDownloadedFile("gameConfig", string.Empty, false);
		ProcessDownloadedFile("localization", string.Empty, false);
		ProcessDownloadedFile("abTest", string.Empty, false);

		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			ProcessDownloadedFile(kPromo.Value.PromoSystemID, string.Empty, false);
		}

		// Errors are cleared before ProcessConfigFile runs, so a fallback after a failed download
		// does not loop back into this method.
		valueMapError = false;
		gameConfigError = false;
		localizationError = false;
		treatABTestConfigError = false;

		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			kPromo.Value.Error = false;
		}

		// False here means no request bytes are saved or disposed.
		ProcessConfigFile(false);		
	}

    /// <summary>
    /// Downloads base/version/ValueMap.json, using the argument rather than the field of the same
    /// name. On failure, both the error flag and the completion flag are set, so ProcessConfigFile
    /// can still reach its fallback.
    /// </summary>
    private IEnumerator LoadValueMapFile(int latestConfigVersion)
    {
        string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + VALUE_MAP_FILE;

        valueMapRequest = new WWW(fullPath);

        yield return valueMapRequest;

        if (valueMapRequest.isDone && string.IsNullOrEmpty(valueMapRequest.error))
		{
			ProcessDownloadedFile("valueMap", valueMapRequest.text, true);
			ProcessConfigFile(true);
		}
		else
		{
			valueMapError = true;
			valueMapDownloaded = true;
			ProcessConfigFile(true);
		}

        valueMapDownloaded = true;
	}

    /// <summary>
    /// Same pattern as LoadValueMapFile, for the game configuration JSON.
    /// </summary>
    private IEnumerator LoadGameConfigurationFile(int latestConfigVersion)
    {
        string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + GAME_CONFIG_FILE;

        configRequest = new WWW(fullPath);

        yield return configRequest;

        if (configRequest.isDone && string.IsNullOrEmpty(configRequest.error))
		{
			ProcessDownloadedFile("gameConfig", configRequest.text, true);
			ProcessConfigFile(true);
		}
		else
		{
			gameConfigError = true;
			gameConfigDownloaded = true;
			ProcessConfigFile(true);
		}

        gameConfigDownloaded = true;
	}

	/// <summary>
	/// Fetches each promo's "&lt;asset name&gt;.xml" one at a time. A failed promo only sets Error
	/// and keeps Downloaded false until the loop ends.
	/// </summary>
	private IEnumerator LoadPromoFile(int latestConfigVersion)
	{
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + kPromo.Value.PromoTextAsset.name + ".xml";
			kPromo.Value.Downloaded = false;
		
			kPromo.Value.Request = new WWW(fullPath);

			yield return kPromo.Value.Request;

			if (kPromo.Value.Request.isDone && string.IsNullOrEmpty(kPromo.Value.Request.error))
			{
				ProcessDownloadedFile(kPromo.Value.PromoSystemID, kPromo.Value.Request.text, true);
				// When the last promo succeeds, this is the point where all promos count as
				// downloaded.
				ProcessConfigFile(true);
			}
			else
			{
				kPromo.Value.Error = true;
			}

		}

		// Marks every promo as done after the loop, so failed ones no longer block the gate.
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			kPromo.Value.Downloaded = true;
		}

		// Without errors, the last successful promo already ran the gate; with an error, the gate
		// runs here so the fallback happens.
		if (ThereArePromoErrors())
		{
			ProcessConfigFile(true);
		}
	}

	/// <summary>
	/// Same pattern for the A/B test XML, whose raw text is kept for GetTreatABTestRawTextData.
	/// </summary>
	private IEnumerator LoadTreatABTestConfigFile(int latestConfigVersion)
	{
		string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + TREAT_AB_TEST_FILE;

		treatABTestConfigRequest = new WWW(fullPath);

		yield return treatABTestConfigRequest;

		if (treatABTestConfigRequest.isDone && string.IsNullOrEmpty(treatABTestConfigRequest.error))
		{
			ProcessDownloadedFile("abTest", treatABTestConfigRequest.text, true);
			ProcessConfigFile(true);
		}
		else
		{
			treatABTestConfigError = true;
			treatABTestConfigDownloaded = true;
			ProcessConfigFile(true);
		}

		treatABTestConfigDownloaded = true;
	}

    /// <summary>
    /// Same pattern for the localization XML.
    /// </summary>
    private IEnumerator LoadLocalizationFile(int latestConfigVersion)
    {
        string fullPath = BuildConfigurationHandling.ConfigurationData.GetCurrentValue() + "/" + latestConfigVersion + "/" + LOCALIZATION_FILE;

        localizationRequest = new WWW(fullPath);

        yield return localizationRequest;

        if (localizationRequest.isDone && string.IsNullOrEmpty(localizationRequest.error))
        {
            ProcessDownloadedFile("localization", localizationRequest.text, true);
            ProcessConfigFile(true);
        }
        else
        {
            localizationError = true;
            localizationDownloaded = true;
            ProcessConfigFile(true);
        }

        localizationDownloaded = true;
    }

	/// <summary>
	/// Routes text by id and, when justDownloaded is false, reads it from disk first. The flag is
	/// set only for non-empty text, except for localization, whose flag is always set and whose
	/// text is not read here.
	/// </summary>
	private void ProcessDownloadedFile(string id, string reqText, bool justDownloaded)
    {
        if (id == "valueMap")
        {
            if(!justDownloaded)
            {
                reqText = LoadFile(VALUE_MAP_FILE);
            }

            if (reqText != null && reqText.Length > 0)
            {                
                valueMapDownloaded = true;
            }
        }
        else if (id == "gameConfig")
        {
            if (!justDownloaded)
            {
                reqText = LoadFile(GAME_CONFIG_FILE);
            }

            if (reqText != null && reqText.Length > 0)
            {
                // The JSON root must be an object with a "gameConfig" key; that value becomes
                // latestConfiguration.
                Dictionary<string, object> dataObject = Json.Deserialize(reqText) as Dictionary<string, object>;
                latestConfiguration = dataObject[id] as Dictionary<string, object>;                
                gameConfigDownloaded = true;
            }
        }
		else if (id == "abTest")
		{
			if (!justDownloaded)
			{
				reqText = LoadFile(TREAT_AB_TEST_FILE);
			}

			if (reqText != null && reqText.Length > 0)
			{
				treatABTestConfigDownloaded = true;
				treatABTestString = reqText;
			}
		}
		else if (IsPromo(id))
		{
			if (!justDownloaded)
			{
				// Reads the file named after the TextAsset, the same name that
				// ProceedWithoutDownloading and ProcessConfigFile save to.
				reqText = LoadFile(m_kPromoSystems[id].PromoTextAsset.name);
			}

			if (reqText != null && reqText.Length > 0)
			{
				m_kPromoSystems[id].LatestDataString = reqText;
				m_kPromoSystems[id].Downloaded = true;
			}
		}
		else
		{
			localizationDownloaded = true;
		}
    }

    /// <summary>
    /// Matches either the TextAsset name or the PromoSystemID.
    /// </summary>
    private bool IsPromo(string strPromoSystem)
    {
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			if (kPromo.Value.PromoTextAsset.name == strPromoSystem || kPromo.Value.PromoSystemID == strPromoSystem)
				return true;
		}

        return false;
    }

	/// <summary>
	/// True when there are no promos, so a configuration without promos is not blocked.
	/// </summary>
	private bool DownloadedAllPromoSystems()
	{
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			if (!kPromo.Value.Downloaded)
				return false;
		}

		return true;
	}

	private bool ThereArePromoErrors()
	{
		foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
		{
			if (kPromo.Value.Error)
				return true;
		}

		return false;
	}

	public string GetTreatABTestRawTextData()
	{
		return treatABTestString;
	}

	/// <summary>
	/// Runs after every file and from the fallback, and returns early until all files report done,
	/// so only the last caller does the work. Any error replaces the whole set with the bundled
	/// files through ProceedWithoutDownloading(true), which calls back here with false.
	/// </summary>
	private void ProcessConfigFile(bool justDownloaded)
    {
		if (!gameConfigDownloaded || !valueMapDownloaded || !localizationDownloaded || !DownloadedAllPromoSystems() || !treatABTestConfigDownloaded)
        {
            return;
        }

		bool thereIsError = valueMapError || gameConfigError || localizationError || ThereArePromoErrors() || treatABTestConfigError;
        if (!thereIsError)
        {
            // Save configuration file
            if (justDownloaded) {
                // Server bytes are written only when every file succeeded, so a partly failed
                // round writes nothing from the server; this needs every request object of this
                // round to exist.
                SaveFile(valueMapRequest.bytes, VALUE_MAP_FILE);
                SaveFile(configRequest.bytes, GAME_CONFIG_FILE);
                SaveFile(localizationRequest.bytes, LOCALIZATION_FILE);
                SaveFile(treatABTestConfigRequest.bytes, TREAT_AB_TEST_FILE);

                foreach (KeyValuePair<string, PromoSystemData> kPromo in m_kPromoSystems)
                {
                    SaveFile(kPromo.Value.Request.bytes, kPromo.Value.PromoTextAsset.name);
					kPromo.Value.Request.Dispose();
                }

                valueMapRequest.Dispose();
                configRequest.Dispose();
                localizationRequest.Dispose();
                treatABTestConfigRequest.Dispose();
            }
        }
		else
		{
			latestConfigVersion = DEFAULT_LATEST;
			ProceedWithoutDownloading(true);
            return;
		}
        
        // The order matters: the parser needs the new data before the matrix, ids, handlers and
        // languages are read from it, and InitializeClientVersionIds maps the client version
        // through the matrix.
        LocalizationManager.Instance.ReloadTexts();

		// Process Configuration file
		ParseConfigurationData();

        ParseVersionMatrix();

        InitializeClientVersionIds();

        InitializeHandlers();

        ParseLanguages();

        if (GolfPromotions.Instance != null)   {
           GolfPromotions.Instance.OnConfigDataParsed(justDownloaded);
        }
        
        if (GolfTriggeredPromotions.Instance != null) {
          GolfTriggeredPromotions.Instance.OnConfigDataParsed();
        }
        UIManager.Instance.Hide<UIWaitingPopup>();
        // On a Local server 0 is stored, so GetUsedConfigurationVersion reports 0 and any positive
        // version passed to OnSessionStateReceived starts a new check.
        if (GolfNetworkManager.Instance.CurrentServerData.Category == ServerData.ServerCategory.Local) {
            PlayerPrefs.SetInt(latestVersionId, 0);
        } else {
            PlayerPrefs.SetInt(latestVersionId, latestConfigVersion);
        }
        
        PlayerPrefs.Save();

        // On the fallback path, ProceedWithoutDownloading clears this flag instead.
        if (justDownloaded)
            IsUploadingConfig = false;

        DataReady = true;
        // Subscribers are notified after every processed configuration, including fallbacks and
        // later re-checks.
        if (ConfigurationFileProcessed != null)
        {
            ConfigurationFileProcessed();
        }
        
    }

	/// <summary>
	/// Clears the asset bundle cache when the client version index has just crossed
	/// ClearBundleVersion, retrying on failure. Example: a first failure stores 2; failures on
	/// later starts store 1, 0 and then -1, which ends the retries because the stored client
	/// version no longer shows a crossing.
	/// </summary>
	private void InitializeClientVersionIds()
	{
		latestClientVersion = PlayerPrefs.GetInt(latestClientVersionId, -1);
		currentClientVersion = GetClientVersionId(GolfNetworkManager.CLIENT_VERSION);

		int remainingClearBundleAttempts = PlayerPrefs.GetInt(forceClearBundlesAttempts, -1);
		if (firstBundleCrearAttempt)
		{
			firstBundleCrearAttempt = false;

			// && binds tighter than ||: a pending retry count alone is enough, otherwise all three
			// version conditions must hold.
			if (remainingClearBundleAttempts >= 0 || ClearBundleVersion >= 0 && latestClientVersion < ClearBundleVersion && currentClientVersion >= ClearBundleVersion)
			{
				bool ok = false;
				try
				{
					// An exception counts as a failure, the same as a false return.
					ok = Caching.ClearCache();
				}
				catch (Exception)
				{
					ok = false;
				}

				if (ok)
				{
					PlayerPrefs.SetInt(forceClearBundlesAttempts, -1);
				}
				else
				{
					if (remainingClearBundleAttempts >= 0)
					{
						remainingClearBundleAttempts--;
					}
					else 
					{
						remainingClearBundleAttempts = 2;
					}
					PlayerPrefs.SetInt(forceClearBundlesAttempts, remainingClearBundleAttempts);
				}
			}
		}

		// The current index is stored on every run, so a version crossing is seen on only one
		// start.
		PlayerPrefs.SetInt(latestClientVersionId, currentClientVersion);
		PlayerPrefs.Save();
	}

	public bool GetRateIsEnabled()
	{
       return GeneralConfigs.GetBoolValue("rateIsEnabled", false);
	}

	public int GetRateMinGamesWonSinceStart()
	{
        return GeneralConfigs.GetIntValue("rateMinGamesWonSinceStart", 5);
	}

	public int GetRateMinGamesWonSinceLastPopup()
	{
        return GeneralConfigs.GetIntValue("rateMinGamesWonSinceLastPopup", 7);
	}

	public int GetRateMinConnectionTimeSeconds()
	{
        return GeneralConfigs.GetIntValue("rateMinConnectionTimeSeconds", 20);
	}

	public int GetRateNumMinimumSessionStarts()
	{
        return GeneralConfigs.GetIntValue("rateNumMinimumSessionStarts", 2);
	}

	public int GetRateDaysIntervalBeforeAskingAgain()
	{
        return GeneralConfigs.GetIntValue("rateDaysIntervalBeforeAskingAgain", 7);
	}

	public bool GetRateIntermediatePopupIsEnabledIos()
	{
        return GeneralConfigs.GetBoolValue("rateIntermediatePopupIsEnabledIos", false);
	}

	public bool GetRateIntermediatePopupIsEnabledAndroid()
	{
        return GeneralConfigs.GetBoolValue("rateIntermediatePopupIsEnabledAndroid", false);
	}

    public int GetRateMaxPopupsPerVersion()
    {
        return GeneralConfigs.GetIntValue("rateMaxPopupsPerVersion", 3);
    }

    public int GetFacebookReferralRewardCoins()
    {
        return GeneralConfigs.GetIntValue("facebookReferralRewardCoins", 2000);	
    }

	public int GetMaxPromoPopupsPerSession()
	{
		return GeneralConfigs.GetIntValue("maxPromoPopupsPerSession", 1);	
	}

	public bool IsRealPopulationForced()
	{
		// Equivalent to comparing the integer with 1.
		string ret = GeneralConfigs.GetIntValue("realPopulation", 0) + "";

		return ret == "1";
	}

	/// <summary>
	/// The only getter here that returns a default when GeneralConfigs is null; the others
	/// dereference it directly.
	/// </summary>
	public bool GetPomIsEnabled()
	{
		if (GeneralConfigs == null)
		{
			return false;
		}
		return GeneralConfigs.GetBoolAbTestedValue("pomPromosEnabled", false);
	}

	public bool GetCreditsIsEnabled()
	{
		return GeneralConfigs.GetBoolValue("creditsEnabled", false);
	}

	public bool IsInterstitialAdBreakFrameEnabled()
	{
		return GeneralConfigs.GetBoolValue("adBreakFrameEnabled", true);
	}

	public float GetInterstitialAdBreakFrameDuration()
	{
		return GeneralConfigs.GetFloatValue("adBreakFrameDuration", 0.8f);
	}

	public float GetInterstitialAdBreakFrameFadeInDuration()
	{
		return GeneralConfigs.GetFloatValue("adBreakFrameFadeInDuration", 0.2f);
	}

	public bool GetInterstitialAdBreakFrameFadeInEnabled()
	{
		return GeneralConfigs.GetBoolValue("adBreakFrameFadeInEnabled", true);
	}

	public float GetInterstitialAdBreakFrameFadeOutDuration()
	{
        return 0.3f;
	}

	public bool GetInterstitialAdBreakFrameFadeOutEnabled()
	{ 
        // The inspector flag can only force fading on, never off.
        if (enableFadeOut) {
            return true;
        }
        return GeneralConfigs.GetBoolValue("adBreakFrameFadeOutEnabled", false);
	}

	public float GetAdBreakFrameAlpha()
	{
		return GeneralConfigs.GetFloatValue("adBreakFrameAlpha", 0.8f);
	}

	/// <summary>
	/// Reads Configurations/GameConfiguration.json under Application.dataPath and initializes only
	/// ConfigurationParser, with no handlers, downloads or PlayerPrefs. If the file is missing, it
	/// logs an error and leaves the parser untouched.
	/// </summary>
	public static void ParseJSONStatic()
	{
		string configurationFilePath = Application.dataPath + "/Configurations/GameConfiguration.json";

		if (!File.Exists(configurationFilePath))
		{
			Debug.LogError("Configuration file: " + configurationFilePath + " not found!");
			return;
		}

		// Read file
		StreamReader reader = new StreamReader(configurationFilePath);

		string configJson = string.Empty;
		using (reader)
		{
			configJson = reader.ReadToEnd();
		}
		reader.Close();

		Dictionary<string, object> dataObject = Json.Deserialize(configJson) as Dictionary<string, object>;
		Dictionary<string, object> configList = dataObject["gameConfig"] as Dictionary<string, object>;
		
		// Process Configuration file
		ConfigurationParser.Initialize(configList);
	}

	/// <summary>
	/// Returns an empty string for a missing file, which ProcessDownloadedFile treats as not
	/// loaded.
	/// </summary>
	private static string LoadFile(string fileName)
    {
        string filePath = Path.Combine(Application.persistentDataPath, fileName);

        if (!File.Exists(filePath)) {
            return string.Empty;
        }

        StreamReader reader = new StreamReader(filePath);

        string configJson = string.Empty;
        using (reader)
        {
            configJson = reader.ReadToEnd();
        }
        reader.Close();

        return configJson;
    }

    /// <summary>
    /// FileMode.Create truncates any existing file, so the new bytes replace the old contents
    /// completely.
    /// </summary>
    private void SaveFile(byte[] fileBytes, string fileName)
    {
        string filePath = Path.Combine(Application.persistentDataPath, fileName);

        using (FileStream writer = new FileStream(filePath, FileMode.Create))
        {
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write(fileBytes, 0, fileBytes.Length);
            writer.Flush();
        }
    }

    /// <summary>
    /// The version last applied by ProcessConfigFile, or 0 when none is stored.
    /// </summary>
    public int GetUsedConfigurationVersion()
    {
        return PlayerPrefs.GetInt(latestVersionId, 0);
    }

    /// <summary>
    /// Rebuilt from the parsed "languageList" and keyed by each row's id; a repeated id makes
    /// Dictionary.Add throw.
    /// </summary>
    private void ParseLanguages()
    {
        languageDictionary = new Dictionary<string, Dictionary<string, string>>();
        List<ConfigurationRow> languageList = ConfigurationParser.GetList("languageList", false);

        for (int i = 0; i < languageList.Count; i++)
        {
            Dictionary<string, string> language = new Dictionary<string, string>();
            language.Add("countryCode", languageList[i].GetString("countryCode"));
            language.Add("languageName", languageList[i].GetString("languageName"));
            language.Add("languageIcon", languageList[i].GetString("languageIcon"));
            languageDictionary.Add(languageList[i].GetString("id"), language);
        }
    }

    /// <summary>
    /// Takes the androidVersion column of each "versionMatrixList" row in file order, using 0 when
    /// the column is absent.
    /// </summary>
    private void ParseVersionMatrix()
    {
        List<ConfigurationRow> ConfigVersionMatrix = ConfigurationParser.GetList("versionMatrixList", false);
        versionMatrixList = new List<int>();

        foreach (ConfigurationRow row in ConfigVersionMatrix)
        {
            int androidVersion = 0;
            androidVersion = row.GetInt("androidVersion", 0);
            versionMatrixList.Add(androidVersion);
        }
    }

    /// <summary>
    /// Scans from the end and returns the highest index whose threshold is at most versionId, so
    /// the list is expected in ascending order. Example: [100, 200, 300] with 250 gives 1; 50 or an
    /// empty list gives 0.
    /// </summary>
    public int GetClientVersionId(int versionId)
    {
        int matrixLenght = versionMatrixList.Count;
        for (int i = matrixLenght - 1; i >= 0; i--)
        {
            if (versionId >= versionMatrixList[i])
            {
                return i;
            }
        }

        return 0;
    }

    //Called when the server gives us the latest plist data
    public void OnSessionStateReceived(int latest_configuration)
    {
        int usedConfig = ConfigurationManager.Instance.GetUsedConfigurationVersion();
        // Only a version strictly newer than the one last applied starts a check.
        if (latest_configuration > usedConfig)
        {
            CheckConfigurationFile();
        }
    }

    /// <summary>
    /// Static, so all instances share it; OnConfigChanged sets it and
    /// CheckIfConfigHasChangedAndUpdateIfNeeded consumes it.
    /// </summary>
    private static bool configHasChanged = false;
    /// <summary>
    /// Only records the newer version; nothing is downloaded until
    /// CheckIfConfigHasChangedAndUpdateIfNeeded runs.
    /// </summary>
    public void OnConfigChanged(int latest_configuration)
    {
        if (latest_configuration > GetUsedConfigurationVersion())
        {
            latestConfigVersion = latest_configuration;
            configHasChanged = true;
        }
    }

    /// <summary>
    /// True once the recorded version is no newer than the version last applied.
    /// </summary>
    public bool HasLastConfigDownloaded()
    {
		return latestConfigVersion <= GetUsedConfigurationVersion();
    }

    /// <summary>
    /// Returns true when a check was started; ProcessConfigFile hides the waiting popup shown here.
    /// The pending flag is cleared either way.
    /// </summary>
    public bool CheckIfConfigHasChangedAndUpdateIfNeeded()
    {
        bool updateUI = false;
        //Check if the config has change from the latest version downloaded
        if (configHasChanged)
        {
            int usedConfig = GetUsedConfigurationVersion();
            if (latestConfigVersion > usedConfig)
            {
                UIWaitingPopup uiWaitingPopup = UIManager.Instance.Get<UIWaitingPopup>();
                uiWaitingPopup.Setup(LocalizationManager.Instance.GetLocaleString("menu_updating"));
                UIManager.Instance.Show<UIWaitingPopup>();
                CheckConfigurationFile();
                updateUI = true;
            }

            configHasChanged = false;
        }

        return updateUI;
    }
}
