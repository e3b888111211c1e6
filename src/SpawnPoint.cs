/*
 * Shows an icon gizmo at this object's position in the editor.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    //Methods
    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "SpawnPointIcon.png", true);
    }
}
