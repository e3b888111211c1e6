using UnityEngine;

/// <summary>
/// Deactivates its GameObject a given time after Init.
/// </summary>
public class DeactivateAfter : MonoBehaviour
{
    public void Init(float duration)
    {
        CancelInvoke("Deactivate");
        Invoke("Deactivate", duration);
    }

    private void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
