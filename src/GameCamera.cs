/*
 * Points the parent CameraRotator and CameraFollow at a ball object: with a GameManager, the given
 * target is used unless no gameplay type is selected; without one, the first GolfPlayer whose
 * IsPlayer() is true supplies its ball.
 */
using System.Linq;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    public CameraRotator CameraRotator;
    public CameraFollow CameraPosition;

    public GameObject TargetPlayer;
    public GameObject TargetOther;

    [Header("Camera settigs")]
    public bool IsInputInverted = false;

    public void InitializeGameplayCamera(GameObject target)
    {
        CameraRotator = GetComponentInParent<CameraRotator>();
        CameraPosition = GetComponentInParent<CameraFollow>();

        if (GameManager.Instance)
        {
            if (GameManager.Instance.SelectedGameplayType != GameManager.GameplayTypes.none)
            {
                TargetPlayer = target;
                CameraPosition.Target = TargetPlayer.transform;
                CameraRotator.Target = TargetPlayer.transform;
            }
        }
        else
        {
            // First throws if no GolfPlayer reports IsPlayer(); the target argument is not used on
            // this path.
            TargetPlayer = FindObjectsOfType<GolfPlayer>().First(x => x.IsPlayer()).BallRigidbody.gameObject;
            
            CameraPosition.Target = TargetPlayer.transform;
            CameraRotator.Target = TargetPlayer.transform;
        }
    }
}
