using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An area of a hole crossed by moving obstacles. The obstacles' animations follow the match time,
/// so every client sees them in the same phase; a ball inside the area keeps being simulated.
/// </summary>
public class MovingElementTrigger : MonoBehaviour
{
    public int Id;
    public float ObstaclesThreshold = 0.05f;
    public List<Transform> focusWayPoints = new List<Transform>();

    [SerializeField]
    private List<Animation> movingObstacles = new List<Animation>();

    private void OnEnable()
    {
        Manager<MovingOBJManager>.Instance.Triggers.Add(this);
    }

    private void OnDisable()
    {
        if (Manager<MovingOBJManager>.Instance)
        {
            Manager<MovingOBJManager>.Instance.Triggers.Remove(this);
        }
    }

    public void SyncTo(float matchTimeSec)
    {
        for (int i = 0; i < movingObstacles.Count; i++)
        {
            AnimationState state = movingObstacles[i][movingObstacles[i].clip.name];
            if (state.length > 0f)
            {
                state.normalizedTime = matchTimeSec / state.length;
            }
        }
    }

    public MonkeyMovingObstacleData[] GetMovingCubeDataArray()
    {
        MonkeyMovingObstacleData[] data = new MonkeyMovingObstacleData[movingObstacles.Count];
        for (int i = 0; i < movingObstacles.Count; i++)
        {
            float cycles = movingObstacles[i][movingObstacles[i].clip.name].normalizedTime;
            data[i] = new MonkeyMovingObstacleData();
            data[i].Id = i;
            data[i].AnimationCursor = cycles - Mathf.Floor(cycles);
            data[i].Direction = ((int)Mathf.Floor(cycles)) % 2 == 0;
        }
        return data;
    }

    private void OnTriggerEnter(Collider other)
    {
        GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
        if (player != null)
        {
            player.SetIsInMovingObjArea(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        GolfPlayer player = other.GetComponentInParent<GolfPlayer>();
        if (player != null)
        {
            player.SetIsInMovingObjArea(false);
        }
    }
}
