/*
 * Forwards path and straight-move requests from IPath and IMove to the Boss_5_Controller on the
 * same object, which OnValidate finds in the editor. SetMultiplePathMovement and MoveNext do
 * nothing, so a multi-path request has no effect and its callback is never called here.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Sub_Boss_5 : Sub_Enemy, IPath, IMove
    {
        [SerializeField]protected Boss_5_Controller m_BossController;
        protected override void OnValidate()
        {
            base.OnValidate();
            m_BossController = GetComponent<Boss_5_Controller>();
        }

        public void SetPath(int idPath, Vector2 offset, float pathOffset, float delay, float spd)
        {
            m_BossController.SetPath(idPath, offset, pathOffset, delay, spd);
        }

        public void SetMultiplePathMovement(int[] listPaths, Vector2 offset, float widthOffset, float delay, float[] speeds, System.Action<GameObject, bool> callback)
        {

        }
        public void MoveNext()
        {

        }

        public void SetMove(Vector2 start, float angle, float spd)
        {
            m_BossController.SetMove(start, angle, spd);
        }
    }
}
