using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instantiates attachable meshes under the joints (child objects) they name.
/// </summary>
public class JointParentSetter : MonoBehaviour
{
    public void InstantiateAndAttachChildren(List<AttachableMesh> meshes)
    {
        foreach (AttachableMesh mesh in meshes)
        {
            Transform joint = GameUtils.FindChildRecursive(transform, mesh.JointName);
            if (mesh.Prefab != null)
            {
                Object.Instantiate(mesh.Prefab, joint != null ? joint : transform, false);
            }
        }
    }
}
