/*
 * Keeps one hero name per room in a lazily loaded shared settings object, serialized with
 * protobuf. Reads and writes lock the dictionary. Once subscribed to auto-import events, each
 * imported hand whose room has no name yet, or a different one, updates the map and saves it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Common;
using Common.Workflow;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Config
{
    [Serializable]
    [ProtoContract]
    public class ConfigHeronames : SingleFileObject<ConfigHeronames>
    {
        private static ConfigHeronames _i;

        [ProtoMember(1)]
        public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

        public static ConfigHeronames I
        {
            get
            {
                // Load runs only on first access; later reads return the cached instance.
                return _i ?? (_i = new ConfigHeronames().Load());
            }
        }

        public string GetHeroname(Rooms room)
        {
            lock (Heronames)
                return Heronames.GetValue(room);
        }

        public void SetHeroname(Rooms room, string heroname)
        {
            lock (Heronames)
                Heronames.AddOrSet(room, heroname);
        }

        public IEnumerable<NicknameRoom> GetAllHeros()
        {
            foreach (var heroname in Heronames)
                yield return heroname.Value.ToNicknameRoom(heroname.Key);
        }


        public void SubscribeToAutoImport()
        {
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandAutoImportedEventHandler);
        }
        private void HandAutoImportedEventHandler(Hand hand)
        {
            lock (Heronames)
            {
                // Hands with no hero name are ignored, and an unchanged name skips the save, so
                // repeated hands from one room write the file once.
                if (hand.Heroname != null && (!Heronames.ContainsKey(hand.Room) || Heronames[hand.Room] != hand.Heroname))
                {
                    SetHeroname(hand.Room, hand.Heroname);
                    Save();
                }
            }
        }
    }
}
