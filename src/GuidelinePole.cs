using UnityEngine;

/// <summary>
/// The pole shown at the landing point of the parabolic guide line; visible while its owner aims.
/// </summary>
public class GuidelinePole : MonoBehaviour
{
    public GolfPlayer Owner;

    private void LateUpdate()
    {
        bool aiming = Owner != null && Owner.IsPlayer() && Manager<InputsManager>.Instance.InputBall.IsDragging;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(aiming);
        }
    }
}
