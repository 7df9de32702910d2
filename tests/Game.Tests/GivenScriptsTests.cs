/*
 * Builds single components on bare GameObjects, sets their serialized fields and checks the
 * visible result after activation or engine frames: rotation, a material sweep, sorting layers, a
 * singleton that outlives a scene load, a health bar, text converted to positions, axis movement,
 * reachability, video reward callbacks, a pay call and a slider-fed text argument. Objects stay
 * inactive while components and fields are added, so Awake and OnEnable see the values once
 * SetActive(true) runs.
 */
using System.Collections.Generic;
using Facebook.Unity.Example;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Example.Build;

namespace Game.Tests
{
    /// <summary>
    /// The given scripts that need nothing but the engine.
    /// </summary>
    public class GivenScriptsTests : EngineTest
    {
        [Fact]
        public void RotateObjectTurnsClockwiseAtItsSpeed()
        {
            // At 90 degrees a second clockwise, one second leaves z at -90, which Unity reads back
            // as 270.
            var rotate = Make<RotateObject>(null, true, "rotateSpeed", 90f);
            EngineHost.Run(1f);
            Assert.Equal(270f, rotate.transform.eulerAngles.z, 0);
        }

        [Fact]
        public void EffectGlowSweepsItsOwnMaterialAndRestsAtZero()
        {
            var go = new GameObject("glow");
            go.SetActive(false);
            var shared = new Material("shine");
            go.AddComponent<SpriteRenderer>().material = shared;
            Add<EffectGlow>(go, "randomShine", false, "timeRepeat", 1f);
            go.SetActive(true);
            // Reading renderer.material after activation gives a per-renderer copy, and the test
            // checks that it is not the shared material assigned before.
            var own = go.GetComponent<SpriteRenderer>().material;
            Assert.NotSame(shared, own);

            var seen = new List<float>();
            // Sampled over 120 frames, the shine location rises past 0.9 at some point and ends
            // back at 0, while the shared material keeps 0.
            for (int i = 0; i < 120; i++)
            {
                EngineHost.Frame();
                seen.Add(own.GetFloat("_ShineLocation"));
            }
            Assert.Contains(seen, v => v > 0.9f);
            Assert.Equal(0f, own.GetFloat("_ShineLocation"));
            Assert.Equal(0f, shared.GetFloat("_ShineLocation"));
        }

        [Fact]
        public void SortingLayerExposerAppliesToTheMeshRenderer()
        {
            var go = new GameObject("label");
            go.SetActive(false);
            var mesh = go.AddComponent<MeshRenderer>();
            // Layer and order are set as serialized fields before activation and are expected on
            // the MeshRenderer once the object is enabled.
            Add<SortingLayerExposer>(go, "SortingOrder", 7, "SortingLayerName", "UI");
            go.SetActive(true);
            Assert.Equal("UI", mesh.sortingLayerName);
            Assert.Equal(7, mesh.sortingOrder);
        }

        [Fact]
        public void GameMasterKeepsTheFirstAcrossScenesAndDestroysASecond()
        {
            var bloom = new Material("bloom");
            // The first GameMaster survives the Game scene load; Unity's == reports a destroyed
            // object as null, which is how the test sees that the second was destroyed a frame
            // later.
            var first = Make<GameMaster>(null, true, "bloomMaterial", bloom, "grayscaleMaterial", new Material("gray"));
            SceneManager.LoadScene("Game");
            EngineHost.Frame();
            Assert.True(first != null);
            var second = Make<GameMaster>();
            EngineHost.Frame();
            Assert.True(second == null);
            // The static templates still return the first instance's materials.
            Assert.Same(bloom, GameMaster.GetBloomMaterialTemplate());
            Assert.Equal("gray", GameMaster.GetGrayScaleMaterialTemplate().name);
        }

        [Fact]
        public void HpBarShowsHealthAndHidesAtFullAndEmpty()
        {
            var parent = new GameObject("enemy");
            // The parent is mirrored in x, yet after Init the bar's world x scale is 1.
            parent.transform.localScale = new Vector3(-1, 1, 1);
            var hp = new GameObject("hp").AddComponent<SpriteRenderer>();
            var bar = Make<HP_Bar>(parent.transform, true, "bgRenderer", new GameObject("bg").AddComponent<SpriteRenderer>(), "hpRenderer", hp);
            hp.transform.SetParent(bar.transform, false);

            // A new bar is hidden at full health; 0.5 shows it with the hp sprite at half width,
            // and 0 hides it again.
            bar.Init();
            Assert.False(bar.gameObject.activeSelf);
            Assert.Equal(1f, bar.transform.lossyScale.x);
            bar.SetHpBar(0.5f);
            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal(0.5f, hp.transform.localScale.x);
            bar.SetHpBar(0);
            Assert.False(bar.gameObject.activeSelf);
        }

        [Fact]
        public void SpawnEnemiesConvertsItsPositionTextInTheEditor()
        {
            // Built inactive so that the conversion runs only through the OnDrawGizmos message;
            // each typed pair comes back doubled, (1,2) as (2,4,0), an empty pair gives an empty
            // list, and convert is cleared afterwards.
            var spawn = Make<SpawnEnemies>(null, false, "convert", true, "listPositions1", "(1,2)|(3,4)", "listPositions2", "()");
            spawn.SendMessage("OnDrawGizmos");
            Assert.Equal(new[] { new Vector3(2, 4, 0), new Vector3(6, 8, 0) }, Get<List<Vector3>>(spawn, "listPoints1"));
            Assert.Empty(Get<List<Vector3>>(spawn, "listPoints2"));
            Assert.False(Get<bool>(spawn, "convert"));
        }

        [Fact]
        public void LegacyPlayerMovesByTheAxesWithinItsBoundary()
        {
            var go = new GameObject("ship");
            go.SetActive(false);
            var body = go.AddComponent<Rigidbody>();
            var player = Add<Player>(go, "rig", body);
            player.speed = 10;
            player.tilt = 4;
            player.boundary = new Boundary { xMin = -6, xMax = 6, zMin = -4, zMax = 8 };
            go.SetActive(true);
            // Axes of +1 and -1 at speed 10 give a velocity of (10, 0, -10); the z roll of 320 is
            // -40, which is -(10 × 4) from the tilt, wrapped into 0..360.
            EngineHost.SetAxis("Horizontal", 1);
            EngineHost.SetAxis("Vertical", -1);

            EngineHost.Run(0.1f);
            Assert.Equal(new Vector3(10, 0, -10), body.velocity);
            Assert.True(body.position.x > 0.5f && body.position.z < -0.5f);
            Assert.Equal(320f, body.rotation.eulerAngles.z, 1);

            // Two more seconds would carry the body well past the boundary, so it rests at xMax 6
            // and zMin -4.
            EngineHost.Run(2f);
            Assert.Equal(6f, body.position.x, 0);
            Assert.Equal(-4f, body.position.z, 0);
        }

        [Fact]
        public void MyOnlineFollowsTheNetworkReachability()
        {
            // The host reports the network as reachable by default.
            Assert.True(MyOnline.CheckInternetConnection());
            EngineHost.SetInternetReachability(NetworkReachability.NotReachable);
            Assert.False(MyOnline.CheckInternetConnection());
        }

        [Fact]
        public void VideoRewardCallsBackOnlyWhenAVideoIsLoaded()
        {
            var ads = Make<AdsUnity>();
            var answers = new List<bool>();
            // With no video loaded, ShowVideoHasCheck never calls back; once the ads component
            // reports a loaded video, it answers true once.
            VideoRewardManager.ShowVideoHasCheck(answers.Add);
            Assert.False(VideoRewardManager.IsVideoReady());
            Assert.Empty(answers);

            ads.SetVideoLoaded(true);
            Assert.True(VideoRewardManager.IsVideoReady());
            VideoRewardManager.ShowVideoHasCheck(answers.Add);
            Assert.Equal(new[] { true }, answers);
        }

        [Fact]
        public void PayMenuSendsTheTypedProduct()
        {
            var menu = new GameObject("menu").AddComponent<Facebook.Unity.Example.Pay>();
            // The typed product and the Call Pay click are handled in the next frame, after which
            // the raw result carries the product and a purchaseitem action with quantity 1.
            EngineHost.TypeText("Product: ", "gems_100");
            EngineHost.ClickButton("Call Pay");
            EngineHost.Frame();
            var result = ((MenuBase)menu).LastResult;
            Assert.Contains("\"product\":\"gems_100\"", result.RawResult);
            Assert.Contains("\"action\":\"purchaseitem\",\"quantity\":1", result.RawResult);
        }

        [Fact]
        public void LeanSliderToArgPassesTheSliderValueToArgumentZero()
        {
            var go = new GameObject("volume");
            go.SetActive(false);
            var slider = go.AddComponent<Slider>();
            slider.value = 0.25f;
            var args = go.AddComponent<LeanLocalizedTextArgs>();
            args.format = "Volume {0}";
            var forward = go.AddComponent<LeanSliderToArg>();
            forward.Slider = slider;
            forward.LocalizedTextArgs = args;
            // Activation writes the slider's 0.25 into argument 0 of the format, and
            // OnValueChanged then replaces it with the value passed in.
            go.SetActive(true);
            Assert.Equal("Volume 0.25", args.text);
            forward.OnValueChanged(0.5f);
            Assert.Equal("Volume 0.5", args.text);
        }
    }
}
