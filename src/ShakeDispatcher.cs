/*
 * Requests a soft camera shake from UICamera3DManager while isEnabled is true.
 */
using UnityEngine;

public class ShakeDispatcher : MonoBehaviour
{
    public bool isEnabled = true;

    public void ShakeCamera()
    {
        if (isEnabled) Manager<UICamera3DManager>.Instance.StartCamShake(UICamera3DManager.CamShakeType.soft);
    }
}
