/*
 * Records where the player's ball crosses trigger planes, queues those records, and reports them
 * one at a time through OnCameraInfo.Send once the shot that crossed them is confirmed. A plane
 * trigger enqueues a Crossed entry with an adjusted 2D position. OnStopMoving promotes entries to
 * Validated if the ball has moved since OnShotTaken. Update sends the head of the queue after a
 * random wait. Hole or game end sends all remaining entries and clears the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CameraPlanesManager : MonoBehaviour
{
    #region Class

    private class CameraPlaneData
    {
        public readonly int ID;
        public readonly int HoleID;
        public readonly Vector2 Pos;
        /// <summary>
        /// Goes from None to Crossed when a plane is triggered, then to Validated when the ball
        /// stops; Update sends only Validated entries.
        /// </summary>
        public PlaneStatuses Status;

        public enum PlaneStatuses
        {
            None, Crossed, Validated
        }

        public CameraPlaneData(int iPlaneID, Vector2 kPos, int iHoleID )
        {
            ID = iPlaneID;
            Pos = kPos;
            HoleID = iHoleID;
        }
    }

    #endregion

    public static CameraPlanesManager Instance = null;
    public static bool ENABLED = false;

    private float m_fDelayTimer;
    private float m_fNextDelay;

    private Vector3 m_kLastPlayerPos;
    private Vector3 m_kOffset;

    /// <summary>
    /// Entries stay in crossing order, and Update only ever looks at the head, so an unvalidated
    /// head holds back everything behind it.
    /// </summary>
    private Queue<CameraPlaneData> m_kDatas = new Queue<CameraPlaneData>();
    /// <summary>
    /// Keyed by plane ID so each plane is queued at most once between clears.
    /// </summary>
    private Dictionary<int, CameraPlane> m_kMapByID = new Dictionary<int, CameraPlane>();

    [SerializeField]
    private GameObject DebugObjPrefab;

    [SerializeField]
    private Material DebugPlaneMat;

    [SerializeField]
    private Color LogsColor = Color.white;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // ENABLED stays false until the configuration file has been processed and this handler has
        // run.
        ConfigurationManager.Instance.ConfigurationFileProcessed += OnConfigParsed;
    }

    public void OnCameraPlaneTrigger( GolfPlayer pPlayer, CameraPlane pCameraPlane )
    {
        if (!ENABLED)
        {
            return;
        }

        if (m_kMapByID == null )
        {
            return;
        }

        if (m_kMapByID.ContainsKey(pCameraPlane.ID) )
        {
            return;
        }

        CameraPlane pPlane = null;
        m_kMapByID.TryGetValue(pCameraPlane.ID, out pPlane);
        if (pPlane != null )
        {
            return;
        }

        // Half the plane's Z scale along its forward axis, added to the ball's X/Z position.
        var kDir = pCameraPlane.transform.forward * pCameraPlane.transform.localScale.z / 2.0f;
        Vector2 pos = new Vector2(pPlayer.BallRigidbody.transform.position.x, pPlayer.BallRigidbody.transform.position.z);
        pos += new Vector2(kDir.x, kDir.z);

        // Derived from the last light direction; e.g. m_kOffset (1, 2, z) gives fUpGap 3·1−0.5·2 =
        // 2 and fDownGap 2·1+0.7·2 = 3.4.
        float fUpGap = 3.0f * m_kOffset.x - 0.5f * m_kOffset.y;
        float fDownGap = 2.0f * m_kOffset.x + 0.7f * m_kOffset.y;

        pos.x = pos.x + fUpGap;
        pos.y = pos.y + fDownGap;

        var pData = new CameraPlaneData(pCameraPlane.ID, pos, pCameraPlane.HoleID);
        pData.Status = CameraPlaneData.PlaneStatuses.Crossed;

        m_kDatas.Enqueue(pData);
        m_kMapByID.Add(pCameraPlane.ID, pCameraPlane);
    }

    private void OnConfigParsed()
    {
        ENABLED = ConfigurationManager.Instance.GeneralConfigs.GetBoolValue("cameraPlanesEnabled", false);
    }

    public void OnLightDirection(Vector3 kVec)
    {
        if ( !ENABLED )
        {
            return;
        }

        m_kOffset = kVec;

        // Clearing discards entries whose positions used the previous offset.
        ClearAll();
    }

    public void OnShotTaken()
    {
        if ( !ENABLED )
        {
            return;
        }

        m_kLastPlayerPos = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
    }

    public void OnShotTakenLuckyShot()
    {
        if ( !ENABLED )
        {
            return;
        }

        m_kLastPlayerPos = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
        ClearAll();
    }

    public void OnStopMoving()
    {
        if ( !ENABLED )
        {
            return;
        }

        var kPos = GameManager.Instance.ThePlayer.BallRigidbody.transform.position;
        // If the ball moved less than 0.05 units since the shot, Crossed entries stay unvalidated.
        if( Vector3.Distance(m_kLastPlayerPos, kPos) < 0.05f )
        {
            return;
        }

        foreach( var kPlane in m_kDatas )
        {
            if( kPlane.Status != CameraPlaneData.PlaneStatuses.Crossed )
            {
                continue;
            }

            kPlane.Status = CameraPlaneData.PlaneStatuses.Validated;
        }
    }

    public void OnGameStarted()
    {
        ClearAll();
    }

    public void OnGameEnded()
    {
        Flush();
    }

    public void OnHoleCompleted()
    {
        Flush();
    }

    private void Flush()
    {
        if ( !ENABLED )
        {
            return;
        }

        // Sends every queued entry whatever its status; an exception from a send is swallowed so
        // the remaining entries still go out.
        foreach( var kData in m_kDatas )
        {
            try {
                OnCameraInfo.Send(kData.ID, kData.Pos);
            }
            catch (Exception) {}
        }

        ClearAll();
    }

    private void ClearAll()
    {
        m_kDatas.Clear();
        m_kMapByID.Clear();
    }

    private void Update()
    {
        if ( !ENABLED )
        {
            return;
        }

        if ( m_kDatas.Count <= 0 )
        {
            return;
        }

        m_fDelayTimer += Time.deltaTime;
        // m_fNextDelay starts at 0, so the first Validated entry goes out on the first frame; each
        // later send waits a fresh random 0.5–1 s.
        if( m_fDelayTimer >= m_fNextDelay )
        {
            m_fNextDelay = UnityEngine.Random.Range(0.5f, 1.0f);
            m_fDelayTimer = 0.0f;
            var kData = m_kDatas.Peek();
            // A head that is not Validated stays queued, but the timer still resets, so it is
            // checked again after the next delay.
            if( kData != null && kData.Status == CameraPlaneData.PlaneStatuses.Validated )
            {
                m_kDatas.Dequeue();
                try 
                {
                    OnCameraInfo.Send(kData.ID, kData.Pos);
                } 
                catch(Exception) {}
            }
        }
    }

    private void Log( string strMessage )
    {
        if ( !ENABLED )
        {
            return;
        }
    }
}
