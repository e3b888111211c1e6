using UnityEngine;

/// <summary>
/// A curve played over a duration: Animate advances a cursor (0..1) by the frame time and gives the curve's value there.
/// </summary>
[System.Serializable]
public class AnimationData
{
    public AnimationCurve Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float Duration = 0.1f;
    public bool IsInterruptable = true;

    public static float Animate(AnimationData data, ref float cursor)
    {
        cursor = data.Duration > 0f ? Mathf.Clamp01(cursor + Time.unscaledDeltaTime / data.Duration) : 1f;
        return data.Curve.Evaluate(cursor);
    }
}
