using SkyWar;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The Game scene: the stage flow, its map, pool, waves, boards and services.
    /// </summary>
    public static class GameScene
    {
        public static GP_Debug Debug(float timeGameDefault)
        {
            var debug = Node("Debug");
            var script = Add<GP_Debug>(debug, "textFPS", Mesh("Fps", debug.transform), "textTime", Mesh("Time", debug.transform));
            script.timeGameDefault = timeGameDefault;
            return script;
        }

        public static Board_Reborn Reborn()
        {
            var reborn = Node("BoardReborn");
            var t = reborn.transform;
            return Add<Board_Reborn>(reborn, "textTimer", Mesh("Timer", t), "textCount", Text("Count", t), "textCost", Mesh("Cost", t),
                "timerAnimator", Add<Animator>(Node("TimerArt", t)), "sliderRenderer", Sprite("Slider", t), "handleObj", Node("Handle", t).transform);
        }
    }
}
