using System;
using System.Collections.Generic;
using Observer;
using UnityEngine;

namespace SkyWar.Spawner
{
    /// <summary>
    /// An enemy that the wave takes from the pool at its time and starts on a path (IPath), or in a
    /// straight line at angle (IMove) where idPath is negative; one with neither moves itself.
    /// </summary>
    [Serializable]
    public class WaveEntry
    {
        public float time;
        public int idEnemy;
        public int idPath = -1;
        public Vector2 offset;
        public float speed = 2f;
        public float angle = -90f;
    }

    /// <summary>
    /// Runs the stage's waves from OnStartGame on, keeps what they spawn, and posts OnVictory once
    /// the last wave is spawned and all of it is gone (dead or missed, back in the pool).
    /// </summary>
    public class WaveSpawner : MonoBehaviour
    {
        private static WaveSpawner instance;

        [SerializeField] private List<SpawnEnemies> spawners = new List<SpawnEnemies>();
        [SerializeField] private List<WaveEntry> entries = new List<WaveEntry>();
        [SerializeField] private Transform parentEnemies;
        /// <summary>Ids of the enemies that are parts of a boss (its guns).</summary>
        [SerializeField] private int[] bossPartIds = new int[0];

        private bool started, lastEnded, victory;
        private float startTime;
        private int nextEntry;
        private readonly List<GameObject> spawned = new List<GameObject>();

        private void Awake()
        {
            instance = this;
            this.RegisterListener(EventID.OnStartGame, (param) => StartWaves());
        }

        public static bool IsIgroneEnemyForKillCount(int enemyId)
        {
            return instance != null && Array.IndexOf(instance.bossPartIds, enemyId) >= 0;
        }

        private void StartWaves()
        {
            if (started) return;
            started = true;
            startTime = Time.time;
            int total = entries.Count;
            foreach (var spawner in spawners)
            {
                total += spawner.EnemyCount;
                spawner.onSpawnEnemy += spawned.Add;
                spawner.onSpawnEnded += () => lastEnded = true;
                spawner.gameObject.SetActive(true);
            }
            GP_StageQuests.instance.SetTargetCount(total);
        }

        private void Update()
        {
            if (!started || victory) return;
            while (nextEntry < entries.Count && Time.time - startTime >= entries[nextEntry].time)
            {
                Spawn(entries[nextEntry++]);
            }
            if (lastEnded && nextEntry == entries.Count && spawned.TrueForAll(enemy => !enemy.activeSelf))
            {
                victory = true;
                this.PostEvent(EventID.OnVictory);
            }
        }

        private void Spawn(WaveEntry entry)
        {
            var enemy = PoolingManager.GetObject(entry.idEnemy);
            enemy.transform.SetParent(parentEnemies);
            enemy.SetActive(true);
            spawned.Add(enemy);
            var path = enemy.GetComponent<IPath>();
            var move = enemy.GetComponent<IMove>();
            if (entry.idPath >= 0 && path != null)
            {
                path.SetPath(entry.idPath, entry.offset, 0, 0, entry.speed);
            }
            else if (move != null)
            {
                move.SetMove(entry.offset, entry.angle, entry.speed);
            }
        }
    }
}
