using System;
using UnityEngine;

namespace SpaceShooter.Player
{
    /// <summary>
    /// Sits on the flame's particle system and hands its particle collisions on.
    /// </summary>
    public class FlameParticles : MonoBehaviour
    {
        public Action<GameObject> collisionCallback;

        private void OnParticleCollision(GameObject other)
        {
            if (collisionCallback != null) collisionCallback(other);
        }
    }
}
