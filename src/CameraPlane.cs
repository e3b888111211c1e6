/*
 * Hides its mesh at startup, shows it only with a debug material, and takes its ID from the
 * GameObject name. NextPlane and RelativeHole report their IDs, or -1 when unset. When the
 * player's collider enters, the plane reports itself to CameraPlanesManager while that manager is
 * enabled.
 */
using System;
using UnityEngine;

public class CameraPlane : MonoBehaviour
{
    public CameraPlane NextPlane;
    public Hole RelativeHole;
    private int m_iCachedID = -1;

    private void Awake()
    {
        if (this.GetComponent<MeshRenderer>() != null)
        {
            this.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public int ID
    {
        get
        {
            // Caches only a successful non-negative parse: name "12" gives 12 once, then skips
            // parsing. A non-numeric name returns -1 and is parsed again on every access.
            if(m_iCachedID >= 0)
                return m_iCachedID;

            try
            {
                var result = int.Parse(this.name);
                m_iCachedID = result;
                return result;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }

    public int HoleID
    {
        get 
        {
            if (RelativeHole == null)
            {
                return -1;
            }

            return RelativeHole.Id;
        }
    }

    public int NextID
    {
        get
        {
            if (NextPlane == null)
            {
                return -1;
            }

            return NextPlane.ID;
        }
    }

    public void EnableRenderer(Material pDebugMat)
    {
        if(this.GetComponent<MeshRenderer>() != null )
        {
            this.GetComponent<MeshRenderer>().enabled = true;
            this.GetComponent<MeshRenderer>().material = pDebugMat;
        }
    }

    private void OnTriggerEnter(Collider kCollider)
    {
        if (!CameraPlanesManager.ENABLED )
        {
            return;
        }

        // The GolfPlayer is looked up on the collider's parent transform, not on the collider
        // itself.
        var pPlayer = kCollider.transform.parent.GetComponent<GolfPlayer>();
        if(pPlayer != null && pPlayer.IsPlayer() )
        {
            try
            {
                CameraPlanesManager.Instance.OnCameraPlaneTrigger(pPlayer, this);
            }
            catch (Exception) {}
        }
    }
}
