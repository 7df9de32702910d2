/*
 * Awake publishes the static instance; SetTextEffect puts the string in the TextMeshPro text and
 * fires the animator's Active trigger to play it.
 */
using UnityEngine;
using Observer;
using TMPro;

namespace SkyWar {
    public class GP_Effects : MonoBehaviour {

        public static GP_Effects instance = null;
        [SerializeField] Animator textEfxAnimator;
        [SerializeField] TextMeshPro textEfx;

        void Awake() {
            instance = this;
        }

        public void SetTextEffect(string str) {
            textEfx.text = str;
            textEfxAnimator.SetTrigger("Active");
        }

    }
}
