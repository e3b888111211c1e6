using System.Collections.Generic;
using System.IO;
using golf;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    // A first start on a machine with no saved login: a new guest, taken to the tutorial's practice hole.
    static void BootAsNewGuestAtThePracticeHole(ServerStandIn server)
    {
        Application.DataRoot = Path.Combine(Path.GetTempPath(), "golf-tutorial-" + server.Port);
        PlayerPrefs.Reload();
        Program.LoadBootScene(server.Port);
        Assert.True(ServerStandIn.RunFramesUntil(() => GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingTutorial, 30f));
    }

    [Fact]
    public void ANewGuestPlaysThePracticeHoleThenMatchmakesWithTheTutorialStateSavedOnTheServer()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            BootAsNewGuestAtThePracticeHole(server);
            Assert.True(TutorialManager.Instance.IsInState(typeof(FirstGameplayTutorial)));

            Assert.True(ServerStandIn.RunFramesUntil(() => InputsManager.Instance.IsInputEnable, 30f));
            Program.Command("drag 540 700 540 500".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() =>
            {
                Program.Command("drag 540 960 540 960".Split(' '));
                return TutorialManager.Instance.IsInState(typeof(MatchWithBotFirstGameplay));
            }, 30f));
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIMatchmaking>()));
            Assert.Equal(GameManager.GameplayTypes.rush, GameManager.Instance.SelectedGameplayType);

            tutorial_shown saved = SavedTutorial(server);
            Assert.Equal(1, saved.index);
            Assert.Equal(new List<int> { 0 }, saved.completed_states);
        }
    }

    [Fact]
    public void LeavingTheMatchWithABotStartsTheTimedChestWalkthroughThatUnlocksAndOpensTheTutorialChest()
    {
        using (ServerStandIn server = new ServerStandIn())
        {
            BootAsNewGuestAtThePracticeHole(server);
            FirstGameplayTutorial.SimulateOnScoredCoroutineOnTouch();
            Assert.True(ServerStandIn.RunFramesUntil(() => UIManager.Instance.IsActiveInScene<UIIngame>(), 30f));
            foreach (string command in new[] { "key escape", "tap UIPausePopup.Signal_OnQuitRelease", "tap UIQuitPopupInGame.Signal_OnConfirmRelease", "wait 2" })
            {
                Program.Command(command.Split(' '));
            }
            TutorialManager tutorial = TutorialManager.Instance;
            Assert.True(tutorial.IsInState(typeof(TimedBoxTutorial)) && tutorial.IsInStep(2));

            Program.Command("tap UIBoxItem.OnBoxRelease".Split(' '));
            Assert.True(tutorial.IsInStep(3));
            Program.Command("tap UIUnlockBoxPopup.Signal_OnStartUnlockRelease".Split(' '));
            Assert.True(tutorial.IsInStep(4));
            Assert.True(ServerStandIn.RunFramesUntil(() => tutorial.IsInStep(5), 20f));
            Program.Command("tap UIBoxItem.OnBoxRelease".Split(' '));
            Assert.True(tutorial.IsInStep(6) && UIManager.Instance.IsActiveInScene<UIOpenBoxPage>());
            Program.Command("wait 1".Split(' '));
            Program.Command("tap Box3d.OnTap".Split(' '));
            Assert.True(ServerStandIn.RunFramesUntil(() => !tutorial.IsInTutorial()));

            tutorial_shown saved = SavedTutorial(server);
            Assert.Equal(new List<int> { 0, 1, 2 }, saved.completed_states);
        }
    }

    [Fact]
    public void ASavedIndexResumesThatStateWithTheEarlierOnesDoneAndItsStepsGoInOrder()
    {
        TutorialManager tutorial = NewTutorial(3, 2);
        tutorial.SessionStart(1, new List<int> { 0 });
        Assert.True(tutorial.IsInTutorial() && tutorial.IsInState(1));
        Assert.True(tutorial.GetStateDone(0) && !tutorial.GetStateDone(1));
        Assert.Equal(-1, tutorial.GetTutorialStep());
        tutorial.Step();
        Assert.True(tutorial.IsInStep(0));
        tutorial.GoToStep(1);
        Assert.True(tutorial.IsInStep(1));

        tutorial.SessionStart(3, new List<int> { 0, 1, 2 });
        Assert.False(tutorial.IsInTutorial());
        Assert.Equal(-1, tutorial.GetTutorialStateId());
        tutorial.SessionStart(7, new List<int>());
        Assert.False(tutorial.IsInTutorial());
    }

    // The tutorial a fresh session of the guest saved on this machine gets from the server.
    static tutorial_shown SavedTutorial(ServerStandIn server)
    {
        NetworkManager network = new NetworkManager();
        session_state session = null;
        network.RegisterToEventByType(NetworkManager.EventType.MessageReceived, req.type_enum.SESSION_STATE, (sender, e) => session = e.response.session_state_data);
        network.InitializeConnection(NetworkManager.ConnectionType.Tcp, server.Port, "127.0.0.1", true);
        ServerStandIn.RunFramesUntil(() => { network.Update(); return network.IsConnected(NetworkManager.ConnectionType.Tcp); });
        network.SendRequest(NetworkManager.ConnectionType.Tcp, new req
        {
            type = req.type_enum.REQ_CREATE_SESSION,
            create_session_data = new create_session { realm = create_session.realm_enum.Guest, authentication_token = LoginDataPersistence.GetSavedToken(create_session.realm_enum.Guest) }
        });
        ServerStandIn.RunFramesUntil(() => { network.Update(); return session != null; });
        network.CloseConnections();
        return session.tutorial_data;
    }

    static TutorialManager NewTutorial(int states, int steps)
    {
        GameObject root = new GameObject("TutorialManager");
        root.SetActive(false);
        for (int i = 0; i < states; i++)
        {
            GameObject child = new GameObject("State" + i);
            child.transform.SetParent(root.transform, false);
            MatchWithBotFirstGameplay state = child.AddComponent<MatchWithBotFirstGameplay>();
            state.id = i;
            state.steps = steps;
            state.autoNextStateWhenExited = true;
        }
        TutorialManager tutorial = root.AddComponent<TutorialManager>();
        root.SetActive(true);
        return tutorial;
    }
}
