// Stand-in for the game server's rules and store data: loads GameRules.json and StoreItems.json
// from the GameServer folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared.Serialization;

namespace PitchInvaders.GameServer
{
    /// <summary>
    /// The rules and the store list the server answers with, read once on first use.
    /// </summary>
    public static class ServerRules
    {
        private static readonly Lazy<GameRulesData> _data =
            new Lazy<GameRulesData>(() => Load<GameRulesData>("GameRules.json"));

        private static readonly Lazy<List<StoreItemDocument>> _storeItems =
            new Lazy<List<StoreItemDocument>>(() => Load<List<StoreItemDocument>>("StoreItems.json"));

        public static GameRulesData Data => _data.Value;

        public static List<StoreItemDocument> StoreItems => _storeItems.Value;

        private static T Load<T>(string fileName)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "GameServer", fileName);
            return SerializationManager.Deserialize<T>(File.ReadAllText(path));
        }
    }
}
