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

        public static Board_Victory Victory()
        {
            var victory = Node("BoardVictory", null, false);
            var rewards = Node("Rewards", victory.transform);
            var boxes = Node("Boxes", rewards.transform);
            MenuScene.Box(boxes.transform);
            return Add<Board_Victory>(victory, "btnHome", Node("Home", victory.transform),
                "stageRewards", Add<Stage_Rewards>(rewards, "parentBonus", boxes.transform, "listSprites", Many(8, i => Art("Reward" + i))));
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
