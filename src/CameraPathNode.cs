/*
 * Marks a scene object as one node of a chain linked through Next.
 */
using UnityEngine;

public class CameraPathNode : MonoBehaviour {

    public CameraPathNode Next;

}
