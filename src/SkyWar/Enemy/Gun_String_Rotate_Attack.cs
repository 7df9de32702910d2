/*
 * Fires like Gun_Attack while spinning its own transform one degree about z every rendered frame.
 */
using UnityEngine;
namespace SkyWar.Enemy
{
    public class Gun_String_Rotate_Attack : Gun_Attack
    {
        // Update is called once per frame
        private void Update()
        {
            transform.Rotate(new Vector3(0, 0, 1));
        }
        public override void Init()
        {
            base.Init();
        }
    }
}
