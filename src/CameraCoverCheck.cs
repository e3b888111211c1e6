/*
 * Each frame, this component decides which objects on a single physics layer hide a target from
 * this camera and tells each one whether it is covering or back in view. It does this by clearing
 * the covering flag on every tracked object, then re-marking the first object that overlaps the
 * camera position and every object that a ray from the camera toward the target hits. Marked
 * objects get OnTargetBeeinCovered, and unmarked ones get OnTargetBeeinView and leave the list.
 * ForceTransparent sets the flag directly and calls back only when the value changes. For objects
 * already in the list, the next full Update recomputes the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraCoverCheck : MonoBehaviour
{
    public LayerMask transparentObjLayerMask;
    private Camera mainCamera;
    [SerializeField]
    int LayerMaskIndex = 18;
    public Transform target;
    public bool debugRay = true;
    [Tooltip("check and hide object above the target also if dont cover the camera (tunnel)")]
    public bool ChekAboveTarget;
    /// <summary>
    /// Objects currently treated as covering. An entry stays here until a frame where no check
    /// marks it.
    /// </summary>
    public List<CameraCoverObject> objectToSetTransparent = new List<CameraCoverObject>();
    public void ForceTransparent(CameraCoverObject obj, bool isTransparent)
    {
        if (isTransparent)
        {
            // Returning early keeps the callback from firing twice for the same state.
            if (obj.IsCovering)
                return;

            obj.IsCovering = true;
            obj.OnTargetBeeinCovered();
        }
        else
        {
            if (!obj.IsCovering)
                return;

            obj.IsCovering = false;
            obj.OnTargetBeeinView();
        }
    }
    public void ForceTransparentDelayed(CameraCoverObject obj, bool isTransparent, float delay)
    {
        StartCoroutine(ForceTransparentCoroutine(obj, isTransparent, delay));
    }

    IEnumerator ForceTransparentCoroutine(CameraCoverObject obj, bool isTransparent, float delay)
    {
        yield return new WaitForSeconds(delay);

        ForceTransparent(obj, isTransparent);
    }

    void Start()
    {
        // This replaces any mask set in the inspector with a single-layer mask, so index 18 gives
        // 1 << 18 = 262144.
        transparentObjLayerMask = 1 << LayerMaskIndex;
        mainCamera = GetComponent<Camera>();

        var cam = GetComponent<GameCamera>();
        if(cam && cam.TargetPlayer)
        {
            target = GetComponent<GameCamera>().TargetPlayer.transform;
        }
    }
    void Update()
    {
        if (GameManager.Instance)
        {
            if (GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Login || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Login || GameManager.Instance.CurrentGameState == GameState.GameStateTypes.Reward) //we only check this while player playing, other wise return
            {
                return;
            }
        }

        if (mainCamera == null)
            return;

        // When the target is missing, this frame only tries to pick up the camera's player target
        // and skips the checks until the next frame.
        if (target == null)
        {
            GameCamera gameCamera = GetComponent<GameCamera>();

            if(gameCamera == null)
            {
                return;
            }
            if (gameCamera.TargetPlayer != null)
            {
                target = gameCamera.TargetPlayer.transform;
            }

            return;
        }

        // The ray passes through the target's screen point, so it starts at the camera's near
        // plane rather than at the camera position.
        Vector3 v = mainCamera.WorldToScreenPoint(target.position);

        Ray ray = mainCamera.ScreenPointToRay(v);
        float correctionInEditor = 0.1083703f;
        float cameraDisToCameraCenter = Vector3.Distance(ray.origin, transform.position);
        // The ray length is the camera-to-target distance minus the origin offset and a fixed
        // correction, so it stops just short of the target. For example, 10 − 0.3 − 0.108 ≈ 9.59.
        float dist = Vector3.Distance(target.position, transform.position) - cameraDisToCameraCenter - correctionInEditor;

        // Clearing the flags first means that anything not hit again this frame ends up uncovered
        // and is dropped below.
        for (int i = 0; i < objectToSetTransparent.Count; i++)
        {
            if (objectToSetTransparent[i] != null)
                objectToSetTransparent[i].IsCovering = false;
        }

        // Only the first collider in this small sphere around the camera is used.
        Collider[] overlapping = Physics.OverlapSphere(transform.position, 0.1f, transparentObjLayerMask, QueryTriggerInteraction.Collide);
        if (overlapping.Length > 0)
        {
            if (overlapping[0] == null)
                return;
            CameraCoverObject tempObjectToAddInList = overlapping[0].gameObject.GetComponent<CameraCoverObject>();
            if (tempObjectToAddInList)
            {
                tempObjectToAddInList.IsCovering = true;
                if (!objectToSetTransparent.Contains(tempObjectToAddInList))
                {
                    objectToSetTransparent.Add(tempObjectToAddInList);
                }
            }

        }
        RaycastHit[] hits = Physics.RaycastAll(ray, dist, transparentObjLayerMask, QueryTriggerInteraction.Collide);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider == null)
                continue;
            CameraCoverObject tempObjectToAddInList = hits[i].collider.gameObject.GetComponent<CameraCoverObject>();
            if (tempObjectToAddInList)
            {
                tempObjectToAddInList.IsCovering = true;
                if (!objectToSetTransparent.Contains(tempObjectToAddInList))
                {
                    objectToSetTransparent.Add(tempObjectToAddInList);
                }
            }

        }

        if (objectToSetTransparent.Count <= 0)
            return;
        // The loop runs backward because Remove shrinks the list during the loop. Null entries are
        // skipped and stay in the list.
        for (int i = objectToSetTransparent.Count - 1; i >= 0; i--)
        {
            CameraCoverObject transparentCanditate = objectToSetTransparent[i];
            if (transparentCanditate == null)
                continue;
            if (transparentCanditate.IsCovering)
            {
                transparentCanditate.OnTargetBeeinCovered();
            }
            else
            {
                transparentCanditate.OnTargetBeeinView();
                objectToSetTransparent.Remove(transparentCanditate);
            }
        }
    }
    
}
