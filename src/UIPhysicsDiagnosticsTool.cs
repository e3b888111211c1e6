/*
 * A debug panel for testing ball physics. It sets the target frame rate, fires shots using a typed
 * force and angle, and respawns the player. Update polls until a GolfPlayer exists, then attaches
 * a Sensor to its collider and a RigidbodyDiagnostics to the player. Their collision, start and
 * stop events are logged as coloured Text rows appended to a scroll view, which grows its content
 * and scrolls to the bottom after each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPhysicsDiagnosticsTool : UIDebugObject
{
    /// <summary>
    /// If a second copy wakes up, it destroys its own GameObject in Awake.
    /// </summary>
    public static UIPhysicsDiagnosticsTool instance;

    [SerializeField]
    private InputField inputFieldSetFPS;
    [SerializeField]
    private InputField inputFieldSetForce;
    [SerializeField]
    private InputField inputFieldSetAngle;
    [SerializeField]
    private Button buttonHit;
    [SerializeField]
    private Button buttonRespawn;

    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Font font;

    private GolfPlayer golfPlayer;
    private Sensor sensor;
    private RigidbodyDiagnostics rbDiagnostics;

    private VerticalLayoutGroup contentVerticalLayoutGroup;
    private bool isGolfPlayerSet;
    private float angle;
    private List<Text> textComponents = new List<Text>();

    #region EDITOR

    /// <summary>
    /// Editor-only auto-wiring that finds children by name. First throws if a name is missing, and
    /// buttonRespawn must be assigned in the Inspector.
    /// </summary>
    private void Reset()
    {
        InputField[] fields = GetComponentsInChildren<InputField>();

        inputFieldSetFPS = fields.First((InputField field) => field.name == "InputFieldSetFPS");
        inputFieldSetForce = fields.First((InputField field) => field.name == "InputFieldSetForce");
        inputFieldSetAngle = fields.First((InputField field) => field.name == "InputFieldSetAngle");

        buttonHit = GetComponentsInChildren<Button>().First((Button b) => b.name == "ButtonHit");

        scrollRect = GetComponentInChildren<ScrollRect>();
        font = Resources.FindObjectsOfTypeAll<Font>().First((Font f) => f.name == "NorronorFont");
    }

    #endregion

    #region MONOBEHAVIOURS

    protected override void Awake()
    {
        base.Awake();

        if (UIPhysicsDiagnosticsTool.instance != null)
        {
            Destroy(this.gameObject);
        }
        UIPhysicsDiagnosticsTool.instance = this;

        // Log reads this group's spacing when growing the content height, so the scroll content
        // needs a VerticalLayoutGroup.
        contentVerticalLayoutGroup = scrollRect.content.GetComponent<VerticalLayoutGroup>();

        inputFieldSetFPS.onEndEdit.AddListener(OnInputFieldSetFPS_EndEdit);
        buttonHit.onClick.AddListener(OnButtonHit_Click);
        buttonRespawn.onClick.AddListener(OnButtonRespawn_Click);

        // Applies the field's initial text at startup, so the frame rate matches what the field
        // shows.
        OnInputFieldSetFPS_EndEdit(inputFieldSetFPS.text);
    }

    #region Private

    private void OnInputFieldSetFPS_EndEdit(string value)
    {
        int iValue = 0;
        // Text that cannot be parsed leaves 0, and that value is assigned unchanged.
        int.TryParse(value, out iValue);

        Application.targetFrameRate = iValue;
        Log("[FPS = " + Application.targetFrameRate + "]", Color.yellow);
    }
    /// <summary>
    /// Force is typed as a percentage and divided by 100, so 50 becomes 0.5. The angle turns
    /// forward around Y, so 90 gives direction (1, 0, 0).
    /// </summary>
    private void OnButtonHit_Click()
    {
        float force = 0;
        float.TryParse(inputFieldSetForce.text, out force);
        float shotPower = force;

        angle = 0f;
        float.TryParse(inputFieldSetAngle.text, out angle);

        Log("[FORCE = " + shotPower + "]" + "\n[ANGLE = " + angle, Color.white);

        Vector3 dir = Quaternion.Euler(0f, angle, 0f) * Vector3.forward;

        InputsManager.Instance.InputBall.CurrentShootPower = shotPower / 100;
        golfPlayer.OnShoot(shotPower / 100, dir);
    }
    private void OnButtonRespawn_Click()
    {
        GameManager.Instance.ThePlayer.SetStartPosition(1);
        GameManager.Instance.ThePlayer.MoveToSpawnPoint();
    }
    #endregion
    #region PUBLIC
    /// <summary>
    /// FindObjectOfType runs every frame until a player is found. isGolfPlayerSet then ensures the
    /// diagnostic components are attached only once.
    /// </summary>
    private void Update()
    {
        if (golfPlayer == null)
        {
            golfPlayer = FindObjectOfType<GolfPlayer>();
        }

        if (golfPlayer != null && !isGolfPlayerSet)
        {
            isGolfPlayerSet = true;
            InitCollider();
        }
    }
    private void InitCollider()
    {
        // Unity sends collision messages to scripts on the collider's GameObject, so the Sensor
        // goes on the first Collider found in the player's hierarchy.
        sensor = golfPlayer.GetComponentInChildren<Collider>().gameObject.AddComponent<Sensor>();
        rbDiagnostics = golfPlayer.gameObject.AddComponent<RigidbodyDiagnostics>();

        sensor.CollisionEnter += OnSensor_CollisionEnter;
        rbDiagnostics.StartMoving += OnRbDiagnostics_StartMoving;
        rbDiagnostics.StopMoving += OnRbDiagnostics_StopMoving;
    }
    /// <summary>
    /// Event handlers are only detached when a player was found, because that is the only case in
    /// which they were attached.
    /// </summary>
    private void OnDestroy()
    {
        inputFieldSetFPS.onEndEdit.RemoveAllListeners();
        buttonHit.onClick.RemoveAllListeners();

        if (golfPlayer != null)
        {
            sensor.CollisionEnter -= OnSensor_CollisionEnter;
            rbDiagnostics.StartMoving -= OnRbDiagnostics_StartMoving;
            rbDiagnostics.StopMoving -= OnRbDiagnostics_StopMoving;
        }
    }

    #endregion

    #endregion

    #region PUBLIC

    /// <summary>
    /// Each call adds a row under the scroll content and raises the content height by 10 plus the
    /// layout spacing; with a spacing of 5, each row adds 15. Rows are never removed, and
    /// textComponents keeps a reference to each one.
    /// </summary>
    public void Log(string text, Color color)
    {
        GameObject uiTextGo = new GameObject("UIDiagnosticLog");
        Text t = uiTextGo.AddComponent<Text>();

        t.text = text;
        t.color = color;

        t.font = font;
        t.fontSize = 25;
        t.alignment = TextAnchor.UpperLeft;
        t.horizontalOverflow = HorizontalWrapMode.Overflow;
        t.verticalOverflow = VerticalWrapMode.Overflow;
        t.raycastTarget = false;

        // The row height is fixed at 10. Because overflow is enabled, longer text draws past the
        // rect, while this height still drives how much the content grows.
        t.rectTransform.sizeDelta = new Vector2(t.rectTransform.sizeDelta.x, 10);

        Outline outline = uiTextGo.AddComponent<Outline>();
        outline.effectColor = Color.black;

        uiTextGo.transform.SetParent(scrollRect.content, false);
        uiTextGo.transform.localScale = Vector3.one;

        textComponents.Add(t);

        scrollRect.content.sizeDelta += new Vector2(0, t.rectTransform.sizeDelta.y + contentVerticalLayoutGroup.spacing);
        scrollRect.ScrollToBottom();
    }

    #endregion

    private class Sensor : MonoBehaviour
    {
        public event Action<Collision> CollisionEnter;

        private void OnCollisionEnter(Collision collision)
        {
            if (CollisionEnter != null)
            {
                CollisionEnter(collision);
            }
        }
    }

    /// <summary>
    /// Detects motion by comparing the velocity magnitude with exactly zero. Because it starts in
    /// the sleeping state, the first nonzero velocity raises StartMoving once, and StopMoving fires
    /// only when the velocity returns to exactly zero.
    /// </summary>
    private class RigidbodyDiagnostics : MonoBehaviour
    {
        public event Action<Rigidbody> StartMoving;
        public event Action<Rigidbody> StopMoving;

        private new Rigidbody rigidbody;

        private bool wasSleeping = true;

        private void Awake()
        {
            // GetComponentInChildren also checks this GameObject itself, so a Rigidbody on the
            // player root is found first.
            this.rigidbody = GetComponentInChildren<Rigidbody>();
        }
        private void Update()
        {
            if (wasSleeping)
            {
                if (this.rigidbody.velocity.magnitude != 0)
                {
                    wasSleeping = false;

                    if (StartMoving != null)
                    {
                        StartMoving(this.rigidbody);
                    }
                }
            }
            else
            {
                if (this.rigidbody.velocity.magnitude == 0)
                {
                    wasSleeping = true;

                    if (StopMoving != null)
                    {
                        StopMoving(this.rigidbody);
                    }
                }
            }
        }
    }
    private void OnRbDiagnostics_StopMoving(Rigidbody rb)
    {
        float x = rb.transform.position.x;
        float y = rb.transform.position.y;
        float z = rb.transform.position.z;
        Log("STOP: " + "\nX: " + x + "\nY: " + y + "\nZ: " + z, Color.cyan);
    }
    private void OnSensor_CollisionEnter(Collision collision)
    {
        // Only the first contact point of the collision is logged.
        float x = collision.contacts[0].point.x;
        float y = collision.contacts[0].point.y;
        float z = collision.contacts[0].point.z;
        Log("HIT POINT: " + "\nX: " + x + "\nY: " + y + "\nZ: " + z, Color.green);
    }

    private void OnRbDiagnostics_StartMoving(Rigidbody rb)
    {
        float x = rb.transform.position.x;
        float y = rb.transform.position.y;
        float z = rb.transform.position.z;

        Log("START: " + "\nX: " + x + "\nY: " + y + "\nZ: " + z, Color.red);
    }
}

/// <summary>
/// Unity's normalizedPosition runs from (0, 0) at the bottom-left to (0, 1) at the top-left of the
/// scrollable area.
/// </summary>
public static class ScrollRectExtensions
{
    public static void ScrollToTop(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 1);
    }
    public static void ScrollToBottom(this ScrollRect scrollRect)
    {
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
}
