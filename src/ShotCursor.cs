using UnityEngine;

/// <summary>
/// The sling arrow under the ball while the player drags: it points where the ball will go and
/// stretches with the shot power.
/// </summary>
public class ShotCursor : MonoBehaviour
{
    [SerializeField]
    private Transform arrow;
    [SerializeField]
    private float minLength = 0.2f;
    [SerializeField]
    private float maxLength = 2f;

    public void OnStartDrag()
    {
        CancelInvoke("Hide");
        arrow.gameObject.SetActive(true);
    }

    public void UpdateSling(Vector3 touchPosition, Vector2 ballScreenPoint, float screenDistance, float maxTouchDistance, float power)
    {
        Vector2 screenDirection = ballScreenPoint - (Vector2)touchPosition;
        float angle = Mathf.Atan2(screenDirection.x, screenDirection.y) * Mathf.Rad2Deg;
        Transform cameraTransform = Manager<CameraManager>.Instance.MainCamera.transform;
        arrow.rotation = Quaternion.Euler(0f, cameraTransform.eulerAngles.y + angle, 0f);
        arrow.localScale = new Vector3(1f, 1f, Mathf.Lerp(minLength, maxLength, power));
    }

    public void OnShoot(float delay)
    {
        Invoke("Hide", delay);
    }

    private void Hide()
    {
        arrow.gameObject.SetActive(false);
    }
}
