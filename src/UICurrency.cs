using System;
using UnityEngine;

/// <summary>
/// A coin or gem flying from where a prize was won to the header's balance.
/// </summary>
public class UICurrency : MonoBehaviour
{
    public enum CurrencyTypes
    {
        Soft,
        Hard
    }

    [SerializeField] private AnimationCurve movementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

    private Vector3 from;
    private Vector3 to;
    private float delay;
    private float duration;
    private float elapsed;
    private Action<UICurrency> onArrive;

    public void Fly(Vector3 from, Vector3 to, float delay, float duration, Action<UICurrency> onArrive)
    {
        this.from = from;
        this.to = to;
        this.delay = delay;
        this.duration = duration;
        this.onArrive = onArrive;
        elapsed = 0f;
        transform.position = from;
        gameObject.SetActive(true);
    }

    public void Arrive()
    {
        Action<UICurrency> callback = onArrive;
        onArrive = null;
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback(this);
        }
    }

    void Update()
    {
        if (onArrive == null)
        {
            return;
        }
        elapsed += Time.unscaledDeltaTime;
        float t = Mathf.Clamp01((elapsed - delay) / duration);
        transform.position = Vector3.Lerp(from, to, movementCurve.Evaluate(t));
        if (t >= 1f)
        {
            Arrive();
        }
    }
}
