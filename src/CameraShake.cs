using UnityEngine;

/// <summary>
/// Shakes the camera it sits on with a decaying random offset.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private float decay = 2f;

    private float intensity;
    private Vector3 offset;

    public void Shake(float amount)
    {
        intensity = Mathf.Max(intensity, amount);
    }

    private void LateUpdate()
    {
        transform.localPosition -= offset;
        offset = intensity > 0f ? Random.insideUnitSphere * intensity : Vector3.zero;
        transform.localPosition += offset;
        intensity = Mathf.Max(0f, intensity - decay * Time.deltaTime);
    }
}
