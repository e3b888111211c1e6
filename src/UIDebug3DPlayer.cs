/*
 * Debug overlay under a GolfPlayer that keeps yOffset in step with the level offset of the
 * player's current hole. It refreshes that value when a hole end is reached and when all stage
 * holes load successfully, and registers as an input receiver whose handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebug3DPlayer : MonoBehaviour, IInputReceiver
{
    // Fields
    private GolfPlayer player;

    private string content = string.Empty;

    private float yOffset;

    private Text text;

    private MonkeyAgent agent;

    // Components
    private void Awake()
    {
        text = GetComponentInChildren<Text>();
        text.enabled = false;

        // A GolfPlayer must exist on a parent object, otherwise this subscription throws a null
        // reference.
        player = GetComponentInParent<GolfPlayer>();
        player.EndHoleReached += OnPlayer_HoleReached;
    }

    private void Start()
    {
        // Without a GameManager the object removes itself before any input or stage registration.
        if (GameManager.Instance == null)
        {
            Destroy(gameObject);
            return;
        }

        InputProvider.Instance.AddReceiver(this);

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded += OnStageManager_AllHolesLoaded;
        }
    }

    // Events
    private void OnPlayer_HoleReached()
    {
        if (player.CurrentHole != null)
        {
            yOffset = player.CurrentHole.CurrentLevelOffset;
        }
    }

    private void OnStageManager_AllHolesLoaded(bool success)
    {
        if (!success)
        {
            return;
        }

        yOffset = player.CurrentHole.CurrentLevelOffset;
    }

    // Methods
    private void Update()
    {
    }

    private void OnDestroy()
    {
        // Undoes each registration made in Awake and Start; StageManager is checked again since it
        // may be gone at teardown.
        InputProvider.Instance.RemoveReceiver(this);

        player.EndHoleReached -= OnPlayer_HoleReached;

        if (StageManager.Instance)
        {
            StageManager.Instance.AllHolesLoaded -= OnStageManager_AllHolesLoaded;
        }
    }

    void IInputReceiver.OnInputDown(Vector3 position)
    {
    }

    void IInputReceiver.OnInputPressed(Vector3 position)
    {
    }

    void IInputReceiver.OnInputUp(Vector3 position)
    {
    }
}
