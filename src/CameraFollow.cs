/*
 * Moves this object toward a target transform plus a serialized offset, doing nothing without a
 * Target or while CanMove is false. FixedUpdate eases toward that point, or jumps there for one
 * step when SnapInstantly is set. Update also places the object exactly at the offset every frame
 * while camSnapped is set.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CameraFollow : MonoBehaviour {
    public Transform Target;
    public float     CamSpeed     = 6;
    public bool      CanMove;
    public bool      SnapInstantly;
    public bool      camSnapped;
    [SerializeField] private float OffsetX;
    [SerializeField] private float OffsetY;
    [SerializeField] private float OffsetZ;
    private                  Vector3 originalPosition;

    private void Update() {
        if (Target == null) {
            return;
        }

        if (CanMove == false) {
            return;
        }

        // While camSnapped is set, this per-frame placement overrides the eased FixedUpdate
        // position.
        if (camSnapped) {
            var x = OffsetX + Target.position.x;
            var y = OffsetY + Target.position.y;
            var z = OffsetZ + Target.position.z;

            Vector3 targetPosition = new Vector3(x, y, z);


            transform.position = targetPosition;
        }
    }

    private void FixedUpdate() {
        if (Target == null) {
            return;
        }

        if (CanMove == false) {
            return;
        }

        var x2 = OffsetX + Target.position.x;
        var y2 = OffsetY + Target.position.y;
        var z2 = OffsetZ + Target.position.z;

        Vector3 targetPosition2 = new Vector3(x2, y2, z2);


        // Clearing SnapInstantly makes the jump one-shot; later steps ease again. Easing covers
        // 0.01666667 × CamSpeed of the gap per step, so the default 6 covers about a tenth.
        if (SnapInstantly) {
            transform.position = targetPosition2;
            SnapInstantly      = false;
        } else
            transform.position = Vector3.Lerp(transform.position, targetPosition2, 0.01666667f * CamSpeed);
    }
}
