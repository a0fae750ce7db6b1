// Stand-in for the game's REST server: an HttpListener on 127.0.0.1 answering every
// ServerCommandsEnum command at the path of its name, with the user known by the sign-in token in
// the Authorization header, and every answer shaped {"data": "<json>"}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using PitchInvaders.Shared;
using PitchInvaders.Shared.Data;
using PitchInvaders.Shared.Networking;
using PitchInvaders.Shared.Serialization;

namespace PitchInvaders.GameServer
{
    public static class RestGameServer
    {
        private static readonly object _startLock = new object();
        private static HttpListener _listener;
        private static string _baseUrl;

        /// <summary>
        /// Starts the server at a free port on the first call; every call returns its base URL,
        /// ending in '/'.
        /// </summary>
        public static string Start()
        {
            lock (_startLock)
            {
                if (_baseUrl != null)
                {
                    return _baseUrl;
                }

                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                _baseUrl = "http://127.0.0.1:" + port + "/";
                _listener = new HttpListener();
                _listener.Prefixes.Add(_baseUrl);
                _listener.Start();
                Task.Run(Listen);

                return _baseUrl;
            }
        }

        private static async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context = await _listener.GetContextAsync();
                _ = Task.Run(() => Handle(context));
            }
        }

        private static void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            string auth = context.Request.Headers["Authorization"];
            string token = auth?.Substring("Bearer ".Length);
            var command = Enum.Parse<ServerCommandsEnum>("_" + context.Request.Url.AbsolutePath.Trim('/'));

            int status;
            object answer;
            lock (UserStore.Sync)
            {
                (status, answer) = Answer(command, token, body);
            }

            var message = new RestMessage() { data = SerializationManager.Serialize(answer) };
            byte[] bytes = Encoding.UTF8.GetBytes(SerializationManager.Serialize(message));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The status and the answer that goes in the envelope's data. Runs with UserStore.Sync
        /// held.
        /// </summary>
        private static (int, object) Answer(ServerCommandsEnum command, string token, string body)
        {
            switch (command)
            {
                case ServerCommandsEnum._loginGuestCommand:
                    UserStore.LogIn(SerializationManager.Deserialize<LoginRequest>(body).token);
                    return (200, new LoginResponse() { ok = true });

                case ServerCommandsEnum._gameRules:
                    // Wrapped twice: the client reads a string that holds the rules JSON.
                    return (200, SerializationManager.Serialize(ServerRules.Data));

                case ServerCommandsEnum._storeItemsCommand:
                    return (200, ServerRules.StoreItems);
            }

            UserDocument user = UserStore.Find(token);
            if (user == null)
            {
                return (401, "unknown user");
            }

            switch (command)
            {
                case ServerCommandsEnum._getUserDocumentCommand:
                    return (200, user);

                case ServerCommandsEnum._validateTeamSetup:
                    int[] slots = { user.PlayerSlot0, user.PlayerSlot1, user.PlayerSlot2 };
                    bool isValid = slots.All(s => OwnsPlayer(user, (TeamPlayerCharacterEnum)s) != null)
                                   && OwnsCoach(user, (CoachCharacterEnum)user.CoachId) != null;
                    return isValid ? (200, true) : (400, "team setup is not complete");

                case ServerCommandsEnum._updateUserDocumentCommand:
                    UserStore.Store(token, SerializationManager.Deserialize<UserDocument>(body));
                    return (200, true);

                case ServerCommandsEnum._upgradePlayerCommand:
                    var playerID = (TeamPlayerCharacterEnum)SerializationManager.Deserialize<int>(body);
                    PlayerDocument player = OwnsPlayer(user, playerID);
                    if (player == null)
                    {
                        return (400, "player not owned");
                    }
                    TeamPlayerRulesData playerRules = ServerRules.Data.teamPlayerRules.Find(r => r.character == playerID);
                    return LevelUp(user, player.Level, player.Experience, playerRules.levelUpgrades.Count,
                        playerRules.GetNextUpgradeSoftCurrencyCost(player.Level), () =>
                        {
                            player.Level++;
                            player.Experience = 0;
                        });

                case ServerCommandsEnum._upgradeCoachCommand:
                    var coachID = (CoachCharacterEnum)SerializationManager.Deserialize<int>(body);
                    CoachDocument coach = OwnsCoach(user, coachID);
                    if (coach == null)
                    {
                        return (400, "coach not owned");
                    }
                    CoachRulesData coachRules = ServerRules.Data.coachRules.Find(r => r.character == coachID);
                    return LevelUp(user, coach.Level, coach.Experience, coachRules.levelUpgrades.Count,
                        coachRules.GetNextUpgradeSoftCurrencyCost(coach.Level), () =>
                        {
                            coach.Level++;
                            coach.Experience = 0;
                        });

                case ServerCommandsEnum._softPurchaseCommand:
                    StoreItemDocument item = FindItem(SerializationManager.Deserialize<string>(body));
                    if (user.Items.Contains(item.ItemId))
                    {
                        return (409, "item already owned");
                    }
                    if (user.SoftCurrency < item.SoftPrice)
                    {
                        return (402, "not enough soft currency");
                    }
                    user.SoftCurrency -= item.SoftPrice;
                    Grant(user, item);
                    return (200, true);

                default:
                    // The hard purchase, the one command left.
                    PurchaseReceipt receipt = SerializationManager.Deserialize<PurchaseReceipt>(body);
                    if (user.Items.Contains(receipt.ItemId))
                    {
                        return (409, "item already owned");
                    }
                    if (!AppStore.IsPaid(receipt))
                    {
                        return (402, "receipt not paid");
                    }
                    Grant(user, FindItem(receipt.ItemId));
                    return (200, true);
            }
        }

        /// <summary>
        /// A level up needs a level below the last, full experience and the cost in coins.
        /// </summary>
        private static (int, object) LevelUp(UserDocument user, int level, float experience, int maxLevel, float cost,
            Action levelUp)
        {
            if (level >= maxLevel)
            {
                return (400, "already at the last level");
            }
            if (experience < 1)
            {
                return (400, "experience not full");
            }
            if (user.SoftCurrency < cost)
            {
                return (402, "not enough soft currency");
            }

            user.SoftCurrency -= cost;
            levelUp();
            return (200, true);
        }

        private static PlayerDocument OwnsPlayer(UserDocument user, TeamPlayerCharacterEnum character)
        {
            return Array.Find(user.Players, p => p.Character == character);
        }

        private static CoachDocument OwnsCoach(UserDocument user, CoachCharacterEnum character)
        {
            return Array.Find(user.Coaches, c => c.Character == character);
        }

        private static StoreItemDocument FindItem(string itemId)
        {
            return ServerRules.StoreItems.Find(i => i.ItemId == itemId);
        }

        /// <summary>
        /// A character item also brings the character at level 1 with full stamina.
        /// </summary>
        private static void Grant(UserDocument user, StoreItemDocument item)
        {
            user.Items = user.Items.Append(item.ItemId).ToArray();

            TeamPlayerRulesData playerRules = ServerRules.Data.teamPlayerRules.Find(r => r.character.ToString() == item.ItemId);
            if (playerRules != null)
            {
                PlayerDocument player = new PlayerDocument() { Character = playerRules.character, Level = 1, Stamina = playerRules.maxStamina };
                user.Players = user.Players.Append(player).ToArray();
            }

            CoachRulesData coachRules = ServerRules.Data.coachRules.Find(r => r.character.ToString() == item.ItemId);
            if (coachRules != null)
            {
                CoachDocument coach = new CoachDocument() { Character = coachRules.character, Level = 1 };
                user.Coaches = user.Coaches.Append(coach).ToArray();
            }
        }
    }
}
