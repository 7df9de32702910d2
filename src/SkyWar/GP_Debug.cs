/*
 * Debug overlay: with isDebugMode on, it activates its children and shows the map number, the
 * seconds since OnStartGame, and an FPS figure. The start time recorded by the OnStartGame
 * listener is also what GetTimeGame subtracts from Time.time, and Awake publishes the static
 * instance.
 */
using UnityEngine;
using Observer;

namespace SkyWar {
    public class GP_Debug : MonoBehaviour {

        public static GP_Debug instance = null;
        [HideInInspector] public float timeGameDefault;

        //--FPS----
        [SerializeField] TextMesh textFPS;
        [SerializeField] TextMesh textTime;
        [SerializeField] bool isDebugMode;
        float timePlay;
        float timeFPS;
        void Awake() {
            instance = this;
        }

        void Start() {
            if (isDebugMode) {
                for (int i = 0; i < transform.childCount; i++) {
                    transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            this.RegisterListener(EventID.OnStartGame, (param) => {
                timePlay = Time.time;
            });
        }
        void FixedUpdate() {
            if (isDebugMode) {
                textTime.text = string.Format("Map {0}: {1}",(GP_Manager.stageIndex+1), (Time.time - timePlay).ToString("###.###"));
            }
        }

        void Update() {
            if (isDebugMode) {
                ShowFPS();
            }
        }

        public float GetTimeGame() {
            return Time.time - timePlay;
        }

        //=============== Tool debug Fps =======
        void ShowFPS() {
            if (Time.time < timeFPS)
                return;
            // Advances in 0.5 s steps from zero, so after a late start it refreshes every frame
            // until it catches up with Time.time.
            timeFPS += 0.5f;
            // At 0.02 s unscaled frame time and timeScale 1, this shows 50.
            textFPS.text = ((1 / Time.unscaledDeltaTime) * Time.timeScale).ToString("00");
        }
    }
}
