using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ConfigurationTests
{
    static ServerStandIn server;

    static string RepoDir()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Golf.csproj"))) dir = Path.GetDirectoryName(dir);
        return dir;
    }

    /// <summary>The boot scene, on the Development server entry, with the config URL (a build-configuration setting) at a folder nothing is served from.</summary>
    static ConfigurationManager Boot()
    {
        if (server == null)
        {
            server = new ServerStandIn();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Dispose();
            Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-config-" + server.Port);
            PlayerPrefs.Reload();
            PlayerPrefs.SetString("bcd_server_data_key", "Development");
            PlayerPrefs.SetInt("bcd_configuration_data_use_custom", 1);
            PlayerPrefs.SetString("bcd_configuration_data_custom_data", new Uri(Path.Combine(Application.DataRoot, "nothing-served")).AbsoluteUri);
            Program.LoadBootScene(server.Port);
            Assert.True(ServerStandIn.RunFramesUntil(() => ConfigurationManager.Instance.DataReady && !ConfigurationManager.IsUploadingConfig, 30f));
        }
        return ConfigurationManager.Instance;
    }

    /// <summary>The configuration alone (no boot scene), started as the boot scene starts it, with the config URL at a local folder (used by EconomyTests).</summary>
    public static ConfigurationManager StartConfiguration(string configFolder)
    {
        Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-config-tests", Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        Resources.Folder = Path.Combine(RepoDir(), "Resources");
        if (UIManager.Instance == null) new GameObject("UIManager").AddComponent<UIManager>();
        if (GolfABTests.Instance == null) new GameObject("Services").AddComponent<GolfABTests>();
        if (GolfPom.Instance == null) new GameObject("GolfPom").AddComponent<GolfPom>();
        GolfABTests.Instance.TreatABTestData(new List<golf.user_abtest>());

        GameObject netGo = new GameObject("GolfNetworkManager");
        netGo.SetActive(false);
        GolfNetworkManager net = netGo.AddComponent<GolfNetworkManager>();
        net.serverDataList = new List<ServerData>();
        foreach (ServerData.ServerCategory category in Enum.GetValues(typeof(ServerData.ServerCategory)))
        {
            net.serverDataList.Add(new ServerData { Category = category, Url = "127.0.0.1", DefaultForSet1 = category == ServerData.ServerCategory.Development ? BuildConfigurationPredefinedSet.LIVE : BuildConfigurationPredefinedSet.EDITOR });
        }
        netGo.SetActive(true);
        BuildConfigurationHandling.ConfigurationData.SetCustomData(new Uri(configFolder).AbsoluteUri);

        GameObject go = new GameObject("ConfigurationManager");
        go.SetActive(false);
        ConfigurationManager config = go.AddComponent<ConfigurationManager>();
        go.AddComponent<LocalizationManager>();
        config.TestConfigurationFile = Resources.Load<TextAsset>("GameConfiguration");
        config.TestValueMapFile = Resources.Load<TextAsset>("ValueMap");
        config.TestLocalizationFile = Resources.Load<TextAsset>("translations");
        config.TestTreatABTestConfigFile = Resources.Load<TextAsset>("TreatABTestConfiguration");
        go.SetActive(true);
        Assert.True(ServerStandIn.RunFramesUntil(() => config.DataReady && !ConfigurationManager.IsUploadingConfig, 30f));
        return config;
    }

    /// <summary>Points the config URL at a folder serving the given version (the built-in files, one general value edited) and checks for it, as the debug page does.</summary>
    static void CheckServedVersion(int version, bool withFiles, string maxPromoPopups, string latestText = null)
    {
        string folder = Path.Combine(Application.DataRoot, "served-" + version);
        Directory.CreateDirectory(Path.Combine(folder, version.ToString()));
        File.WriteAllText(Path.Combine(folder, "latest.txt"), latestText ?? version.ToString());
        if (withFiles)
        {
            string resources = Path.Combine(RepoDir(), "Resources");
            foreach (string file in new[] { "ValueMap.json", "translations.xml", "TreatABTestConfiguration.xml", "PromoSystem.xml" })
                File.Copy(Path.Combine(resources, file), Path.Combine(folder, version.ToString(), file), true);
            string json = File.ReadAllText(Path.Combine(resources, "GameConfiguration.json"))
                .Replace("\"maxPromoPopupsPerSession\":{\"_value\":\"1\"}", "\"maxPromoPopupsPerSession\":{\"_value\":\"" + maxPromoPopups + "\"}");
            File.WriteAllText(Path.Combine(folder, version.ToString(), "GameConfiguration.json"), json);
        }
        BuildConfigurationHandling.ConfigurationData.SetCustomData(new Uri(folder).AbsoluteUri);
        bool processed = false;
        Action onProcessed = () => processed = true;
        ConfigurationManager.Instance.ConfigurationFileProcessed += onProcessed;
        ConfigurationManager.Instance.CheckConfigurationFile();
        Assert.True(ServerStandIn.RunFramesUntil(() => processed && !ConfigurationManager.IsUploadingConfig));
        ConfigurationManager.Instance.ConfigurationFileProcessed -= onProcessed;
    }

    [Fact]
    public void TheConfigurationFilesAreParsedIntoEveryHandler()
    {
        ConfigurationManager config = Boot();

        Assert.Equal(4, config.TiersConfigs.TiersConfigByID.Count);
        Assert.Equal(2, config.TiersConfigs.GetTierConfig(3).Environment);
        Assert.Equal(new[] { 50, 100, 200, 400 }, config.ClubConfigs.ClubConfigsById[1001].UpgradeCosts);
        Assert.Equal(CustomizationItemRarity.premium, config.ClubConfigs.ClubConfigsById[1002].Rarity);
        Assert.Equal(BoxCategory.timedPremium, config.BoxesConfigs.GetTimedBoxConfig(202).Category);
        Assert.Equal(3, config.ProductsDataConfigs.GetProductData("golden_shot_0").Amount);
        Assert.Equal(300, config.XpProgressionConfigs.progressDictionary[3].XpNeededForNextLevel);
        Assert.Equal(2, config.LeaderboardsConfigs.GetLeagueIdFromLevel(6));
        Assert.Equal(CostData.CurrencyTypes.HardCurrency, config.LeaderboardsConfigs.GetLeaderboardLeaguePrizeType(2, 1));
        Assert.Equal(6, config.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(3).Count);
        Assert.Equal(3, config.StageDownloadHelperConfigs.GetHolesToDownloadForLevel(2).Count);
        Assert.Equal("Español", config.LanguagesConfigs.GetLanguageData("es", "languageName"));
        Assert.Equal(1f, config.AccuracyConfigurationHandler.GetAccuracyFeatureByTier(5).RandomMax);
    }

    [Fact]
    public void ANewerServedVersionIsDownloadedSavedAndParsedAndAFailedOneFallsBackToTheBuiltInFiles()
    {
        ConfigurationManager config = Boot();

        CheckServedVersion(40, true, "3");
        Assert.Equal(40, config.GetUsedConfigurationVersion());
        Assert.Equal(3, config.GetMaxPromoPopupsPerSession());
        Assert.Contains("\"_value\":\"3\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameConfiguration.json")));

        CheckServedVersion(41, false, null);
        Assert.Equal(31, config.GetUsedConfigurationVersion());
        Assert.Equal(1, config.GetMaxPromoPopupsPerSession());
        Assert.Equal(4, config.TiersConfigs.TiersConfigByID.Count);

        CheckServedVersion(42, false, null, "<html>Service unavailable</html>");
        Assert.Equal(31, config.GetUsedConfigurationVersion());
    }

    [Fact]
    public void TierFeeAndPrizesFollowTheUsersAbTestGroup()
    {
        TierConfig rush = Boot().TiersConfigs.GetTierConfig(2);

        GolfABTests.Instance.TreatABTestData(new List<golf.user_abtest> { new golf.user_abtest { abtest_name = "tier_fees", group_name = "control" } });
        Assert.Equal(50, rush.GetFee());
        GolfABTests.Instance.TreatABTestData(new List<golf.user_abtest> { new golf.user_abtest { abtest_name = "tier_fees", group_name = "low_fees" } });
        Assert.Equal(30, rush.GetFee());
        Assert.Equal(120, rush.GetPrize(0));
        Assert.Equal(50, Boot().TiersConfigs.GetTierConfig(1).GetFee());
    }

    [Fact]
    public void ChangingLanguageReloadsTextsAndIsSaved()
    {
        Boot();
        int notified = 0;
        Action onChange = () => notified++;
        LocalizationManager.changeLanguageDelegate += onChange;

        LocalizationManager.Instance.ChangeLanguage("es");
        string spanish = LocalizationManager.Instance.GetLocaleString("menu_confirm");
        string saved = LocalizationManager.Instance.SavedLangId;
        LocalizationManager.Instance.ChangeLanguage("system");
        LocalizationManager.changeLanguageDelegate -= onChange;

        Assert.Equal("Confirmar", spanish);
        Assert.Equal("es", saved);
        Assert.Equal("Confirm", LocalizationManager.Instance.GetLocaleString("menu_confirm"));
        Assert.Equal(2, notified);
        Assert.False(LocalizationManager.Instance.LanguageIsDefined("de", false));
        Assert.Equal("no_such_key", LocalizationManager.Instance.GetLocaleString("no_such_key"));
    }

    [Fact]
    public void ALanguagePickedInThePanelIsKeptAndTheMainPageShowsItsTexts()
    {
        using (ServerStandIn languageServer = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(languageServer);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            foreach (string tap in new[] { "UIHeader.Signal_OnBtOptionRelease", "UIOptionsPage.Signal_OnLanguageRelease",
                "UILanguageItem.Signal_OnClick language_es", "UILanguagePanel.Signal_OnConfirmRelease", "UIOptionsPage.Signal_OnBackRelease" })
                Program.Command(("tap " + tap).Split(' '));

            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>()));
            Assert.Equal("es", LocalizationManager.Instance.SavedLangId);
            Assert.Equal("Clásico", UIManager.Instance.Get<TorroLor.MUGOlf.UIMain>().transform.Find("TfStandardButton").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
