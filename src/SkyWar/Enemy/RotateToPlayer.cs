/*
 * Every physics step, turns parentRotate toward the player's first child. It adds offsetAngle,
 * clamps the result to the range in fixedAngle and eases toward it at a rate set by lerpAngle.
 * Nothing changes while there is no player.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class RotateToPlayer : MonoBehaviour
    {
        private Transform target;

        [Header("Rotate")]
        Vector2 direction;
        float angle;
        Vector3 rotation;
        [SerializeField] float offsetAngle;
        [SerializeField] Transform parentRotate;
        [Range(0f, 30f)]
        [SerializeField]
        float lerpAngle;
        [SerializeField] Vector2 fixedAngle;

        private void FixedUpdate()
        {
            if (GP_Manager.instance.player != null)
            {
                target = GP_Manager.instance.player.transform.GetChild(0);
                direction = target.position - parentRotate.position;
                // Vector2.Angle is unsigned (0 to 180), so the sign comes from whether the target
                // is below. For example, a target straight below gives -90.
                angle = Vector2.Angle(direction, Vector2.right);
                if (target.position.y < parentRotate.position.y)
                {
                    angle = -angle;
                }
                angle = angle + offsetAngle;
                // fixedAngle.x is the lower bound and fixedAngle.y the upper bound, in degrees,
                // applied after the offset.
                angle = Mathf.Clamp(angle, fixedAngle.x, fixedAngle.y);
                // rotation keeps its own z from step to step, so any rotation set on parentRotate
                // elsewhere is overwritten.
                rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);
                parentRotate.eulerAngles = rotation;
            }

        }
    }
}
