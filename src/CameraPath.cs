/*
 * Holds one hole's hand-placed waypoint chain, goal node and dead zones, and answers which way the
 * camera should face from a given ball position. Start snaps the goal node's horizontal position
 * onto the hole while keeping its height. It also caches the ball transform that the dead-zone
 * test reads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraPath : MonoBehaviour {

    public CameraPathNode          Goal;
    public Transform               PointToLookAtWhenInHole;
    public List<CameraPathNode>    Waypoints;
    public List<CameraDeadZone>    DeadZones;
    private Transform              ballTransform;

    /// <summary>
    /// On editor reset the children are gathered automatically; the goal is the waypoint with no
    /// Next node, and First throws if no child is named PointToLookAtWhenInHole.
    /// </summary>
    private void Reset() {
        Waypoints               = GetComponentsInChildren<CameraPathNode>().ToList();
        Goal                    = Waypoints.Find(x => x.Next == null);
        PointToLookAtWhenInHole = GetComponentsInChildren<Transform>().First(x => x.name == "PointToLookAtWhenInHole");
        DeadZones               = GetComponentsInChildren<CameraDeadZone>().ToList();
    }
    private void Start() {
        // Requires a Hole component on this object or one of its parents.
        Transform holeTrans = GetComponentInParent<Hole>().GetHoleTrans();
        if (GameManager.Instance) {
            ballTransform = GameManager.Instance.ThePlayer.BallRigidbody.transform;
        } else {
            ballTransform = FindObjectOfType<GolfPlayer>().BallRigidbody.transform;
        }

        Vector3 goalPos = Goal.transform.position;
        goalPos.x              = holeTrans.position.x;
        goalPos.z              = holeTrans.position.z;
        Goal.transform.position = goalPos;
    }

    private void OnDrawGizmosSelected() {
        for (int i = 0; i < Waypoints.Count; i++) {
            Gizmos.color = new Color(255, 0, 0, 150);
            Gizmos.DrawSphere(Waypoints[i].transform.position, 0.1f);
        }
        for (int i = 0; i < Waypoints.Count - 1; i++) {
            CameraPathNode cameraPathNode       = Waypoints[i];
            CameraPathNode cameraPathNodeToDraw = cameraPathNode.Next;
            if (cameraPathNodeToDraw == null) {
                return;
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawLine(cameraPathNode.transform.position, cameraPathNodeToDraw.transform.position);
        }

        Gizmos.color = new Color(1f, 0, 0, 0.5f);
        for (int i = 0; i < DeadZones.Count; i++) {
            CameraDeadZone deadZone = DeadZones[i];
            Gizmos.DrawSphere(deadZone.transform.position, deadZone.Radius);
               
        }
    }

    public Vector3 GetCameraForwardFromPathTriangulation(Vector3 position) {
        // Sorts the shared Waypoints list in place by distance to position, so its order changes
        // on every call; the nearest node becomes A.
        Waypoints.Sort((CameraPathNode x1, CameraPathNode x2) => Vector3.Distance(x1.transform.position, position).CompareTo(Vector3.Distance(x2.transform.position, position)));

        CameraPathNode A = Waypoints[0];
        CameraPathNode B = A.Next;

        // When the nearest node or its successor is the goal, the camera simply aims at the goal
        // node.
        if (A == Goal) {
            return A.transform.position - position;
        }

        if (B == Goal) {
            return B.transform.position - position;
        }

        Vector3 C         = position;
        Vector3 Csp       = C.GetSpPoint(A.transform.position, B.transform.position, out float grade);
        Csp.y = A.transform.position.y;
        // Blends the forward vectors of A and its successor B by the grade from GetSpPoint;
        // Vector3.Lerp clamps grade to the range 0 to 1.
        return Vector3.Lerp(A.transform.forward, B.transform.forward, grade);
    }

    public Vector3 GetPointToLookAtWhenInHole() {
        if (PointToLookAtWhenInHole != null) {
            return PointToLookAtWhenInHole.transform.position;
        }

        // Vector3.zero means no look-at point is set.
        return Vector3.zero;
    }

    public bool ThePlayerIsInDeadZone()
    {
        // Returns false until Start has cached the ball, and also when there are no dead zones.
        if (ballTransform != null && DeadZones.Count > 0)
        {
            for (int i = 0; i < DeadZones.Count; i++)
            {
                CameraDeadZone deadZone = DeadZones[i];
                if (deadZone.IsInArea(ballTransform.position))
                {
                    return true;
                }
            }
        }
       
        return false;
    }
}
