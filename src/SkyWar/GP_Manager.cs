/*
 * Runs one gameplay stage. Awake resets the round flags, turns on a map effect chosen by stage
 * index, and hands the start-up to the loading manager's callback; that callback picks music, then
 * either runs the tutorial before registering events or registers events first, and spawns the
 * first plane. Planes come from the pool through one coroutine at a time, with drones spawned as
 * children of the first plane. Victory and player-death events end the round, and a paid reborn
 * may be offered up to three times first. The static fields hold stage and mode settings and round
 * state that live across scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Observer;
using SkyWar.Spawner;

namespace SkyWar
{
    public class GP_Manager : MonoBehaviour
    {
        [HideInInspector]
        public GameObject player;
        [HideInInspector]
        public GameObject drone;
        
        public Transform parentItems;

        /// <summary>
        /// Static, so these keep values set before this scene loads; Awake resets only the three
        /// round flags below.
        /// </summary>
        public static int stageIndex;
        public static int stageLevel;

        public static bool gameStarted;
        public static bool gamePaused;
        public static bool gameOver;

        public static bool tryModePlayer;
        public static bool tryModeDrone;

        public static int tryId;

        public static int coins;

        public static int crtPlayer;

        public MapController mapController;
        public Camera cameraPlayer;
        public Camera cameraUI;

        [Header("Manager Scripts")]
        public GameTutorial gameTutorial;

        [SerializeField ]
        private GameObject[] listEffectMaps;

        /// <summary>
        /// Plane ids per slot; these defaults stay until RegisterEvents reads the saved slots.
        /// </summary>
        private int[] playerQueue = new int[2] { 1001, 1002 };
        List<GameObject> listDrones = new List<GameObject>();

        /// <summary>
        /// Pool id of the plane in play; 0 means no plane has been spawned yet.
        /// </summary>
        private int currentPlane;

        private Coroutine activePlayer;

        [HideInInspector]
        public static GP_Manager instance = null;

        [SerializeField]
        private GameObject btnPause;

        [SerializeField]
        private GameObject victory;

        /// <summary>
        /// Reborn offers left; CallReborn decrements it each time the board is shown.
        /// </summary>
        private int countReborn = 3;
        /// <summary>
        /// True while the reborn board is pending; OnVictory is ignored meanwhile.
        /// </summary>
        private bool reborning;
        [SerializeField]
        private GameObject failed;
     

        private void Awake()
        {
            // With vSync off, the 60 fps target set next is the frame cap.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;

            ScenesManager.Current = ScenesManager.Scene.Game;

            instance = this;

            gameStarted = false;
            gamePaused = false;
            gameOver = false;

            // Stage indices map to effects in bands of five: 0–4 uses effect 0 and 5–9 effect 1,
            // so stage 7 uses effect 1. Above 24, no effect is turned on.
            if (stageIndex <= 4)
            {
                listEffectMaps[0].SetActive(true);
            }
            else if(stageIndex <= 9)
            {
                listEffectMaps[1].SetActive(true);
            }
            else if(stageIndex <= 14)
            {
                listEffectMaps[2].SetActive(true);
            }
            else if(stageIndex <= 19)
            {
                listEffectMaps[3].SetActive(true);
            }
            else if(stageIndex <= 24)
            {
                listEffectMaps[4].SetActive(true);
            }

            LoadingManager.Instance.OpenScene(() =>
            {
                string[] musics = new string[] { "Bgm_Game 1", "Bgm_Game 2", "Bgm_Game 3", "Bgm_Game 4", "Bgm_Game 5" };
                AudioManager.PlayMusicStatic(musics[Random.Range(0, musics.Length)], 0.5f);

                // On the tutorial path, the first plane spawns before RegisterEvents has filled
                // playerQueue. So it uses the default ids, and the listeners only exist once the
                // tutorial finishes.
                if (HasTut())
                {
                    InitGame(() =>
                    {
                        gameTutorial.RunTutorial(0, () =>
                        {
                            RegisterEvents();
                            StartGame();

                            GameTutorial.inTut = false;                          
                        });
                    });
                }
                else
                {
                    GameTutorial.inTut = false;

                    RegisterEvents();
                    InitGame(StartGame);
                }
             });
        }

        /// <summary>
        /// True only on stage 0 while tutorial 0 is not yet completed.
        /// </summary>
        public static bool HasTut()
        {
            return stageIndex == 0 && !GameStates.IsTutorialCompleted(0);
        }

        public void StartGame()
        {
            // Victory and failure set timeScale to 0, so it is restored here. The OnStartGame
            // listener that sets gameStarted is registered before this on both start paths.
            Time.timeScale = 1.0f;
            this.PostEvent(EventID.OnStartGame);
        }

        #region Change Plane
        /// <summary>
        /// Stops any swap in progress, so only one ActivePlayer coroutine runs at a time.
        /// </summary>
        void ChangePlanes(int planeIndex, System.Action callback = null)
        {
            if (activePlayer != null)
            {
                StopCoroutine(activePlayer);
            }
            activePlayer = StartCoroutine(ActivePlayer(planeIndex, callback));
        }

        IEnumerator ActivePlayer(int planeIndex, System.Action callback = null)
        {
            // The requested slot is stored even if the swap is refused below.
            crtPlayer = planeIndex;

            // After a plane has been spawned, a null player means OffPlayer or Failed has cleared
            // it at the round's end, so no swap happens.
            if(currentPlane != 0 && player == null)
            {
                yield break; 
            }
            if (player != null)
            {
                player.GetComponent<IPlayerAction>().ActionIgroneTime(1.0f);
            }
                
            // Asking for the plane already flying does nothing; a swap stopped during its delay
            // left the old plane flying, so asking again for its plane goes on.
            if (currentPlane != playerQueue[planeIndex] || (player != null && player.GetComponent<ObjectPool>().id != currentPlane))
            {
                bool deployed = false;

                // This default position is used only for the first plane; later swaps spawn where
                // the old plane's first child was.
                Vector3 pos = new Vector3(0, -5, GameLayer.layerPlayer);
                // The first spawn always takes slot 0, whatever index was asked, and gets the
                // start action; later ones are deployed swaps.
                if (currentPlane == 0)
                {
                    currentPlane = playerQueue[0];
                }
                else
                {
                    currentPlane = playerQueue[planeIndex];
                    deployed = true;
                }
             
                // on/off effect plane
                GameObject fx = null;

                if (player != null)
                {
                    // Detach drones when change plane
                    for (int i = 0; i < listDrones.Count; i++)
                    {
                        listDrones[i].transform.SetParent(null);
                    }

                    // Pool id 9012 plays on the old plane for 0.25 s, then is detached so it isn't
                    // pooled along with the plane.
                    fx = PoolingManager.GetObject(9012);
                    fx.transform.SetParent(player.transform);
                    fx.SetActive(true);

                    yield return new WaitForSeconds(0.25f);

                    pos = player.transform.GetChild(0).position;
                    fx.transform.SetParent(null);
                    PoolingManager.PoolObject(player);
                }

                player = PoolingManager.GetObject(currentPlane, pos);
                player.SetActive(true);
                    
                // A swap runs the callback at once. The first spawn runs it only from
                // ActionStart's completion callback, together with starting the drones and, in
                // try-plane mode, the time lock.
                if (deployed)
                {
                    player.GetComponent<IPlayerAction>().ActionDeployed(0.75f);

                    if(callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    player.GetComponent<IPlayerAction>().ActionStart(() => 
                    {
                        SetDroneStart();

                        if(callback != null)
                        {
                            callback();
                        }

                        if(tryModePlayer)
                        {
                            instance.player.GetComponent<IPlayerAction>().ActionLockTime(float.MaxValue);
                        }
                    });
                }

                CreateDrones(player.transform);
                OnChangePlayer();
            }

            yield return null;
        }

        /// <summary>
        /// Handles exactly one or two drones; CreateDrones never adds more than two.
        /// </summary>
        void SetDroneStart()
        {
            if (listDrones.Count == 2)
            {
                listDrones[0].GetComponent<IDrone>().ActionStart();
                listDrones[1].GetComponent<IDrone>().ActionStart();
            }

            if (listDrones.Count == 1)
            {
                listDrones[0].GetComponent<IDrone>().ActionStart();
            }
        }
        #endregion

        #region Drone Task
        void OnChangePlayer()
        {
            if (listDrones.Count == 2)
            {
                listDrones[0].GetComponent<IDrone>().OnChangePlayer();
                listDrones[1].GetComponent<IDrone>().OnChangePlayer();
            }

            if (listDrones.Count == 1)
            {
                listDrones[0].GetComponent<IDrone>().OnChangePlayer();
            }
        }

        void DroneVictoryActions()
        {
            if (listDrones == null || listDrones.Count == 0)
            {
                return;
            }

            for (int i = 0; i < listDrones.Count; i++)
            {
                listDrones[i].GetComponent<IDrone>().ActionVictory();
            }
        }

        void DroneDefeatActions()
        {
            if (listDrones == null || listDrones.Count == 0)
            {
                return;
            }

            for (int i = 0; i < listDrones.Count; i++)
            {
                listDrones[i].GetComponent<IDrone>().ActionDefeat();
            }
        }
        #endregion

        #region Drone handle
        /// <summary>
        /// Spawns drones only when none exist. In try-drone mode only the left slot is filled, with
        /// tryId. Otherwise saved slots 0 and 1 go left and right, and an id of 0 or less leaves a
        /// slot empty.
        /// </summary>
        void CreateDrones(Transform player)
        {
            if(listDrones.Count == 0)
            {
                if(tryModeDrone)
                {
                    DeployDrone(new Vector3(-3f, -1f, 0), tryId, player);
                }
                else
                {
                    int drone1 = PlayerSavedDatas.GetDroneSlot(0);
                    if (drone1 > 0)
                    {
                        DeployDrone(new Vector3(-3f, -1f, 0), drone1, player);
                    }

                    int drone2 = PlayerSavedDatas.GetDroneSlot(1);
                    if (drone2 > 0)
                    {
                        DeployDrone(new Vector3(3f, -1f, 0), drone2, player);
                    }
                }
            }
        }

        void DeployDrone(Vector3 offset, int droneId, Transform player)
        {
            var d = PoolingManager.GetObject(droneId);
            d.transform.SetParent(player);
            // SetParent keeps world scale by adjusting localScale, so resetting it to one makes
            // the drone take the plane's scale.
            d.transform.localScale = Vector3.one;
            d.transform.localPosition = offset;
            d.SetActive(true);
            listDrones.Add(d);
        }
        #endregion

        void ShowHidePauseButton(bool active)
        {
            btnPause.SetActive(active);
        }

        void CollectCoins(object obj)
        {
            // The payload is unboxed as an int, so any other payload type throws.
            coins += (int)obj;
        }

        #region Victory handle
        void OnVictory(object obj)
        {
            // Fires at most once per round and is ignored while a reborn offer is open.
            if (!gameOver && !reborning)
            {
                gameOver = true;

                ShowHidePauseButton(false);

                // Victory needs both stage quests done; otherwise the round is treated as failed.
                if (GP_StageQuests.instance.IsQuestCompleted())
                {
                    if (player != null)
                    {
                        player.GetComponent<IPlayerAction>().ActionLockTime(float.MaxValue);
                    }

                    if (!tryModePlayer && !tryModeDrone)
                    {
                        Board_Quest.AddCountDailyQuestProcessValue((int)DailyQuest.CompleteStage, (int) GP_Debug.instance.GetTimeGame());
                    }

                    // Invoke is called with the method name string, so renaming OffPlayer would
                    // break it. It runs after 6 scaled seconds, before the Victory coroutine
                    // pauses time at 8 real seconds.
                    Invoke("OffPlayer", 6.0f);
                    StartCoroutine(Victory());
                }
                else
                {
                    CallFailed();
                }
            }
        }

        void OffPlayer()
        {
            victory.SetActive(true);
            player.GetComponent<IPlayerAction>().ActionVictory();
            DroneVictoryActions();
            // Clearing player makes ActivePlayer refuse further swaps.
            player = null;
        }
        #endregion

        #region Failed handle
        void OnFailed(object obj)
        {
            // gameOver is set only by CallFailed or OnVictory, not on the reborn path, so the
            // round stays open while the offer is pending.
            if(!gameOver)
            {
                ShowHidePauseButton(false);

                // A reborn is offered only with offers left, outside both try modes, and with
                // enough gems for the cost.
                if (countReborn > 0 && !tryModePlayer && !tryModeDrone && GameDatas.Gems >= GameBalance.CostReborn)
                {
                    reborning = true;
                    StartCoroutine(CallReborn());
                }
                else
                {
                    CallFailed();
                }
            }
        }
        IEnumerator CallReborn()
        {
            // Real-time waits keep running when timeScale is 0.
            yield return new WaitForSecondsRealtime(2);

            Time.timeScale = 0;
            Board_Reborn.SetBoardStatic(countReborn, 3, (isContinue) =>{
                reborning = false;
                if (isContinue)
                {
                    Reborn();
                }
                else
                {
                    CallFailed();
                }
            });

            // This runs as soon as the board is set up, before the player answers. The first death
            // shows 3 and leaves 2; after three offers, the next death fails.
            countReborn--;
        }

        void CallFailed()
        {
            gameOver = true;

            // Stops the map scrolling; the failed board opens 3 real seconds later from Failed.
            mapController.speed = 0;
            DroneDefeatActions();

            failed.SetActive(true);

            this.PostEvent(EventID.OnFailed);
            AudioManager.StopAllSoundFx();
            AudioManager.StopMusicStatic();
            StartCoroutine(Failed());
        }
        IEnumerator Failed()
        {
            yield return new WaitForSecondsRealtime(3);

            Time.timeScale = 0;
            player = null;

            AudioManager.PlaySoundStatic("Sfx_Lose");
            this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardFailed, LoadBoardMode.Single));
        }

        void Reborn()
        {
            ShowHidePauseButton(true);
            Time.timeScale = 1;

            // Gems are checked again because they may have changed while the board was open.
            if(GameDatas.Gems >= GameBalance.CostReborn)
            {
                GameDatas.Gems -= GameBalance.CostReborn;
            }

            GameObject fx = PoolingManager.GetObject(9012);
            fx.SetActive(true);
            
            // player still holds the plane that died, so the new one spawns at its first child's
            // position with the same pool id.
            Vector3 pos = player.transform.GetChild(0).position;
           
            player = PoolingManager.GetObject(currentPlane, pos);
            player.SetActive(true);
            player.GetComponent<IPlayerAction>().ActionReborn();

            // CreateDrones adds nothing if drones already exist; OnChangePlayer points them at the
            // new plane.
            CreateDrones(player.transform);
            OnChangePlayer();
        }
        #endregion

        IEnumerator Victory()
        {
            // Real-time waits are used because timeScale is set to 0 partway through. Home music
            // starts 8 real seconds after the victory board opens.
            yield return new WaitForSecondsRealtime(8);

            AudioManager.StopAllSoundFx();
            AudioManager.StopMusicStatic();

            Time.timeScale = 0;
            this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardVictory, LoadBoardMode.Single));

            AudioManager.PlaySoundStatic("Sfx_Victory");

            yield return new WaitForSecondsRealtime(8);

            string[] listMusic = new string[] { "Bgm_Home", "Bgm_Home 2" };
            AudioManager.PlayMusicStatic(listMusic[Random.Range(0, listMusic.Length)], 1f);
        }

        #region Init
        public void InitGame(System.Action callback = null)
        {
            // setup Player
            crtPlayer = 0;
            // Always starts from slot 0; ActivePlayer forces slot 0 for the first spawn anyway.
            ChangePlanes(0, callback);
        }

        void RegisterEvents()
        {
            // Copies the two saved plane slots; in try-plane mode, slot 0 is replaced by tryId.
            for (int i = 0; i < 2; i++)
            {
                playerQueue[i] = PlayerSavedDatas.GetPlaneSlot(i);
            }

            if (tryModePlayer)
            {
                playerQueue[0] = tryId;
            }

            this.RegisterListener(EventID.OnVictory, OnVictory);
            this.RegisterListener(EventID.OnPlayerDie, OnFailed);
            this.RegisterListener(EventID.OnStartGame, (param) =>
            {
                gameStarted = true;
            });
            this.RegisterListener(EventID.GamePausedEvent, (param) =>
            {
                OnPressedButtonPause();
            });
            this.RegisterListener(EventID.GameResumedEvent, (param) =>
            {
                ResumeGame();
            });
            this.RegisterListener(EventID.CollectCoins, CollectCoins);
            this.RegisterListener(EventID.UseItems, (obj) =>
            {
                if (player != null)
                {
                    // The item payload must be an int; it is ignored when no plane is in play.
                    player.GetComponent<IUseItem>().UseItems((int)obj);
                }
            });
            this.RegisterListener(EventID.GPChangePlanes, (obj) =>
            {
                // The payload is a playerQueue index, 0 or 1.
                ChangePlanes((int)obj);
            });
            coins = 0;
        }

        void OnPressedButtonPause()
        {
            gamePaused = true;
        }

        void ResumeGame()
        {
            gamePaused = false;
        }
        #endregion
    }
}
