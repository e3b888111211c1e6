using UnityEngine;

/// <summary>
/// Makes a balloon float up and down around where it stands.
/// </summary>
public class UIAnimateFloating : MonoBehaviour
{
    [SerializeField] private float amplitude = 8f;
    [SerializeField] private float period = 1.5f;

    private Vector3 restPosition;
    private float elapsed;
    private bool animating;

    public void StartAnimation()
    {
        if (animating)
        {
            return;
        }
        restPosition = transform.localPosition;
        elapsed = 0f;
        animating = true;
    }

    public void StopAnimation()
    {
        if (!animating)
        {
            return;
        }
        animating = false;
        transform.localPosition = restPosition;
    }

    void Update()
    {
        if (!animating)
        {
            return;
        }
        elapsed += Time.deltaTime;
        transform.localPosition = restPosition + Vector3.up * (amplitude * Mathf.Sin(elapsed * 2f * Mathf.PI / period));
    }
}
