using UnityEngine;

/// <summary>
/// Plays its animation again every few seconds while active (e.g. the free-coins button's shine).
/// </summary>
public class UIPlayAnimWithFrequence : MonoBehaviour
{
    [SerializeField] private Animation anim;
    [SerializeField] private float frequence = 5f;

    private float elapsed;

    void OnEnable()
    {
        elapsed = 0f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= frequence)
        {
            elapsed = 0f;
            anim.Play();
        }
    }
}
