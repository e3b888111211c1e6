using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises OnTap when a press on the screen hits this object's collider through the given camera
/// (within Distance, on the layers of Mask).
/// </summary>
public class OnTapEvent : MonoBehaviour
{
    public LayerMask Mask = -1;
    public float Distance = 100f;
    public UnityEvent OnTap = new UnityEvent();

    private Camera cam;

    public void SetCamera(Camera camera)
    {
        cam = camera;
    }

    void Update()
    {
        if (cam == null || !Input.GetMouseButtonDown(0))
        {
            return;
        }
        RaycastHit hit;
        if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Distance, Mask) && hit.collider.gameObject == gameObject)
        {
            OnTap.Invoke();
        }
    }
}
