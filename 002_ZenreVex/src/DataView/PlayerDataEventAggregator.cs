using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands a change of one piece of a player's data (a filter, a badge, an expression stat, the
    /// dynamic display data) to the views that show it. A view subscribes with the key of the
    /// piece (a filter id, badge id ...), the player and the game type; a null game type on either
    /// side matches every game type.
    /// </summary>
    public class PlayerDataEventAggregator<T>
    {
        private class Subscription
        {
            public int Key;
            public NicknameRoom Player;
            public Poker.GameType GameType;
            public Action<T> Action;
        }

        private readonly List<Subscription> subscriptions = new List<Subscription>();
        private readonly object sync = new object();

        public void Subscribe(int key, NicknameRoom player, Poker.GameType gameType, Action<T> action)
        {
            if (action == null) return;
            lock (sync)
                subscriptions.Add(new Subscription { Key = key, Player = player, GameType = gameType, Action = action });
        }

        public void Unsubscribe(Action<T> action)
        {
            lock (sync)
                subscriptions.RemoveAll(x => x.Action == action);
        }

        public void UnsubscribeAll()
        {
            lock (sync)
                subscriptions.Clear();
        }

        protected void OnDataChanged(NicknameRoom player, int key, Poker.GameType gameType, T data)
        {
            List<Action<T>> actions;
            lock (sync)
                actions = subscriptions.Where(x => x.Key == key && SamePlayer(x.Player, player)
                        && (x.GameType == null || gameType == null || x.GameType.Equals(gameType)))
                    .Select(x => x.Action).ToList();

            foreach (Action<T> action in actions)
                action(data);
        }

        private static bool SamePlayer(NicknameRoom a, NicknameRoom b)
        {
            return a.Room == b.Room && string.Equals(a.Nickname, b.Nickname, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// A change that carries no data: the subscriber re-reads what it shows.
    /// </summary>
    public class PlayerDataEventAggregator : PlayerDataEventAggregator<object>
    {
        public void Subscribe(int key, NicknameRoom player, Poker.GameType gameType, Action action)
        {
            if (action == null) return;
            Subscribe(key, player, gameType, new Action<object>(_ => action()));
        }

        protected void OnDataChanged(NicknameRoom player, int key, Poker.GameType gameType)
        {
            OnDataChanged(player, key, gameType, null);
        }
    }
}
