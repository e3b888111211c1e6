using System;
using System.IO;
using UnityEngine;
using Xunit;

public class DebugTests
{
    static UIDebugConfigurationPage OpenPage()
    {
        for (int i = 0; i < 3; i++) Program.Command("tap UIDebugConfigurationPage.OnOpenBtnTap".Split(' '));
        return UnityEngine.Object.FindObjectOfType<UIDebugConfigurationPage>();
    }

    static void Pick(UIDropDown dropDown, string text)
    {
        dropDown.Signal_OnDropDownClick();
        dropDown.Signal_OnItemClick(dropDown.GetItemIdxByText(text));
    }

    static bool Reconnected()
    {
        return ServerStandIn.RunFramesUntil(() => LoginManager.Instance.GetState() != LoginManager.State.SessionStarted, 5f)
            && ServerStandIn.RunFramesUntil(() => LoginManager.Instance.GetState() == LoginManager.State.SessionStarted, 20f);
    }

    [Fact]
    public void TheDebugPageSwitchesConfigUrlAndServerSavesThemClearsPrefsAndGoesBackToLive()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            string served = Path.Combine(Application.persistentDataPath, "served");
            Directory.CreateDirectory(Path.Combine(served, "40"));
            File.WriteAllText(Path.Combine(served, "latest.txt"), "40");
            foreach (string file in new[] { "ValueMap.json", "GameConfiguration.json", "translations.xml", "TreatABTestConfiguration.xml", "PromoSystem.xml" })
                File.Copy(Path.Combine(Resources.Folder, file), Path.Combine(served, "40", file));

            UIDebugConfigurationPage page = OpenPage();
            Pick(page.configurationUrlsDropDown, "<custom>");
            page.customInputField.text = new Uri(served).AbsoluteUri;
            page.Signal_OnCustomInputSaveClick();
            page.Signal_OnBackClick();
            Assert.True(ServerStandIn.RunFramesUntil(() => ConfigurationManager.Instance.GetUsedConfigurationVersion() == 40));
            Assert.Equal(new Uri(served).AbsoluteUri, PlayerPrefs.GetString("bcd_configuration_data_custom_data"));

            Pick(OpenPage().serversDropDown, "Development");
            page.Signal_OnBackClick();
            Assert.True(Reconnected());
            Assert.Equal(ServerData.ServerCategory.Development, GolfNetworkManager.Instance.CurrentServerData.Category);
            Assert.Equal("Development", PlayerPrefs.GetString("bcd_server_data_key"));

            OpenPage().Signal_ClearPlayerPrefs();
            Assert.Equal("", LoginDataPersistence.GetSavedToken(golf.create_session.realm_enum.Guest));
            Assert.Equal("Development", PlayerPrefs.GetString("bcd_server_data_key"));
            page.Signal_OnDefaultConfigLiveClick();
            page.Signal_OnBackClick();
            Assert.True(Reconnected());
            Assert.Equal(ServerData.ServerCategory.Live, GolfNetworkManager.Instance.CurrentServerData.Category);
            Assert.Equal("LIVE", PlayerPrefs.GetString("bcd_configuration_data_key"));
            Assert.Equal(-1, PlayerPrefs.GetInt("bcd_configuration_data_use_custom"));
        }
    }

    [Fact]
    public void TheTypedForceAndAngleOfThePhysicsDiagnosticsHitThePlayersBallInAMatch()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            StartTests.BootAsReturningGuest(server);
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<TorroLor.MUGOlf.UIMain>(), 30f));
            Program.Command("tap TorroLor.MUGOlf.UIMain.OnPlayClickRush".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => UnityEngine.Object.FindObjectOfType<UITierItem>() != null));
            Program.Command("tap UITierItem.Signal_OnBtTierRelease".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingRush
                && !GameManager.Instance.IsInCountDown && InputsManager.Instance.IsInputEnable, 30f));

            Program.Command("type UIPhysicsDiagnosticsTool.inputFieldSetForce 50".Split(' '));
            Program.Command("type UIPhysicsDiagnosticsTool.inputFieldSetAngle 90".Split(' '));
            Program.Command("tap UIPhysicsDiagnosticsTool.OnButtonHit_Click".Split(' '));

            Vector3 velocity = GameManager.Instance.ThePlayer.BallRigidbody.velocity;
            Vector3 expected = GameManager.Instance.ThePlayer.GetInitialVelocity(0.5f, Vector3.right);
            Assert.True(Vector3.Angle(velocity, Vector3.right) < 1f);
            Assert.InRange(velocity.magnitude, expected.magnitude * 0.9f, expected.magnitude);
        }
    }
}
