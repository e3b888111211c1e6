using UnityEngine;

/// <summary>
/// A mesh prefab to instantiate and attach under a named joint of a customizable object.
/// </summary>
[System.Serializable]
public class AttachableMesh
{
    public GameObject Prefab;
    public string JointName;
}
