using System;
using System.Collections.Generic;
using UnityEngine;

namespace Observer
{
    /// <summary>
    /// Game events; the payload each one carries is named beside it.
    /// </summary>
    public enum EventID
    {
        OpenBoard,          // BoardEvent
        CloseBoard,         // BoardID
        GRUpdate,
        OnStartGame,
        OnVictory,
        OnFailed,
        OnPlayerDie,
        OnPlayerTakeDamage,
        OnEnemyDie,         // int pool id
        OnEnemyMiss,        // int pool id
        OnTouchDown,        // Vector3 world position
        OnTouchUp,          // Vector3 world position
        OnTouchMove,        // Vector3 world position
        GamePausedEvent,
        GameResumedEvent,
        CollectCoins,       // int value
        UseItems,           // int item index
        GPChangePlanes,     // int plane slot
    }

    /// <summary>
    /// Listeners by event, called in the order they registered; a destroyed listener's object is
    /// skipped and dropped.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<EventID, List<KeyValuePair<MonoBehaviour, Action<object>>>> listeners =
            new Dictionary<EventID, List<KeyValuePair<MonoBehaviour, Action<object>>>>();

        public static void RegisterListener(this MonoBehaviour owner, EventID id, Action<object> callback)
        {
            if (!listeners.TryGetValue(id, out var list))
            {
                listeners[id] = list = new List<KeyValuePair<MonoBehaviour, Action<object>>>();
            }
            list.Add(new KeyValuePair<MonoBehaviour, Action<object>>(owner, callback));
        }

        public static void RemoveListener(this MonoBehaviour owner, EventID id, Action<object> callback)
        {
            if (listeners.TryGetValue(id, out var list))
            {
                list.RemoveAll(l => ReferenceEquals(l.Key, owner) && l.Value == callback);
            }
        }

        public static void PostEvent(this MonoBehaviour sender, EventID id, object param = null)
        {
            if (!listeners.TryGetValue(id, out var list)) return;
            list.RemoveAll(l => l.Key == null);
            foreach (var l in list.ToArray())
            {
                if (l.Key != null && list.Contains(l)) l.Value(param);
            }
        }
    }
}
