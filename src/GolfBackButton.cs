using UnityEngine;

/// <summary>
/// The device back key: passes it to UIManager, and asks before quitting the game.
/// </summary>
public class GolfBackButton : MonoBehaviour
{
    public static GolfBackButton Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && UIManager.Instance != null)
        {
            UIManager.Instance.HandleBackButton();
        }
    }

    public void QuitGame()
    {
        if (UIManager.Instance.IsActiveInScene<UIFeedbackButtonsPopup>())
        {
            return;
        }
        UIFeedbackButtonsPopup.SetupAndShow("quit_game_question", "menu_yes", "menu_no", Application.Quit);
    }
}
