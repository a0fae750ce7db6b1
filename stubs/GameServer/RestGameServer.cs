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
            string token = auth != null && auth.StartsWith("Bearer ") ? auth.Substring(7) : null;

            int status;
            string data;
            if (Enum.TryParse("_" + context.Request.Url.AbsolutePath.Trim('/'), out ServerCommandsEnum command))
            {
                try
                {
                    lock (UserStore.Sync)
                    {
                        status = Answer(command, token, body, out data);
                    }
                }
                catch (Exception e)
                {
                    // A body that does not read as the command's request.
                    status = Fail(400, e.Message, out data);
                }
            }
            else
            {
                status = Fail(404, "unknown command", out data);
            }

            byte[] bytes = Encoding.UTF8.GetBytes(SerializationManager.Serialize(new RestMessage() { data = data }));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Returns the status and sets data to the JSON of the answer. Runs with UserStore.Sync
        /// held.
        /// </summary>
        private static int Answer(ServerCommandsEnum command, string token, string body, out string data)
        {
            switch (command)
            {
                case ServerCommandsEnum._loginGuestCommand:
                    LoginRequest login = SerializationManager.Deserialize<LoginRequest>(body);
                    if (login == null || string.IsNullOrEmpty(login.token))
                    {
                        return Reply(400, new LoginResponse() { ok = false }, out data);
                    }
                    UserStore.LogIn(login.token);
                    return Reply(200, new LoginResponse() { ok = true }, out data);

                case ServerCommandsEnum._gameRules:
                    // Wrapped twice: the client reads a string that holds the rules JSON.
                    return Reply(200, SerializationManager.Serialize(ServerRules.Data), out data);

                case ServerCommandsEnum._storeItemsCommand:
                    return Reply(200, ServerRules.StoreItems, out data);
            }

            UserDocument user = UserStore.Find(token);
            if (user == null)
            {
                return Fail(401, "unknown user", out data);
            }

            switch (command)
            {
                case ServerCommandsEnum._getUserDocumentCommand:
                    return Reply(200, user, out data);

                case ServerCommandsEnum._validateTeamSetup:
                    int[] slots = { user.PlayerSlot0, user.PlayerSlot1, user.PlayerSlot2 };
                    bool isValid = slots.All(s => OwnsPlayer(user, (TeamPlayerCharacterEnum)s) != null)
                                   && OwnsCoach(user, (CoachCharacterEnum)user.CoachId) != null;
                    return isValid ? Reply(200, true, out data) : Fail(400, "team setup is not complete", out data);

                case ServerCommandsEnum._updateUserDocumentCommand:
                    UserDocument document = SerializationManager.Deserialize<UserDocument>(body);
                    if (document == null)
                    {
                        return Fail(400, "no user document", out data);
                    }
                    UserStore.Store(token, document);
                    return Reply(200, true, out data);

                case ServerCommandsEnum._upgradePlayerCommand:
                    var playerID = (TeamPlayerCharacterEnum)SerializationManager.Deserialize<int>(body);
                    PlayerDocument player = OwnsPlayer(user, playerID);
                    TeamPlayerRulesData playerRules = ServerRules.Data.teamPlayerRules.Find(r => r.character == playerID);
                    if (player == null || playerRules == null)
                    {
                        return Fail(400, "player not owned", out data);
                    }
                    return LevelUp(user, player.Level, player.Experience, playerRules.levelUpgrades.Count,
                        playerRules.GetNextUpgradeSoftCurrencyCost(player.Level), () =>
                        {
                            player.Level++;
                            player.Experience = 0;
                        }, out data);

                case ServerCommandsEnum._upgradeCoachCommand:
                    var coachID = (CoachCharacterEnum)SerializationManager.Deserialize<int>(body);
                    CoachDocument coach = OwnsCoach(user, coachID);
                    CoachRulesData coachRules = ServerRules.Data.coachRules.Find(r => r.character == coachID);
                    if (coach == null || coachRules == null)
                    {
                        return Fail(400, "coach not owned", out data);
                    }
                    return LevelUp(user, coach.Level, coach.Experience, coachRules.levelUpgrades.Count,
                        coachRules.GetNextUpgradeSoftCurrencyCost(coach.Level), () =>
                        {
                            coach.Level++;
                            coach.Experience = 0;
                        }, out data);

                case ServerCommandsEnum._softPurchaseCommand:
                    StoreItemDocument softItem = FindItem(SerializationManager.Deserialize<string>(body));
                    if (softItem == null)
                    {
                        return Fail(404, "unknown item", out data);
                    }
                    if (user.Items != null && user.Items.Contains(softItem.ItemId))
                    {
                        return Fail(409, "item already owned", out data);
                    }
                    if (user.SoftCurrency < softItem.SoftPrice)
                    {
                        return Fail(402, "not enough soft currency", out data);
                    }
                    user.SoftCurrency -= softItem.SoftPrice;
                    Grant(user, softItem);
                    return Reply(200, true, out data);

                case ServerCommandsEnum._hardPurchaseCommand:
                    PurchaseReceipt receipt = SerializationManager.Deserialize<PurchaseReceipt>(body);
                    StoreItemDocument hardItem = FindItem(receipt?.ItemId);
                    if (hardItem == null)
                    {
                        return Fail(404, "unknown item", out data);
                    }
                    if (!AppStore.IsPaid(receipt))
                    {
                        return Fail(402, "receipt not paid", out data);
                    }
                    Grant(user, hardItem);
                    return Reply(200, true, out data);
            }

            return Fail(404, "unknown command", out data);
        }

        /// <summary>
        /// A level up needs a level below the last, full experience and the cost in coins.
        /// </summary>
        private static int LevelUp(UserDocument user, int level, float experience, int maxLevel, float cost,
            Action levelUp, out string data)
        {
            if (level >= maxLevel)
            {
                return Fail(400, "already at the last level", out data);
            }
            if (experience < 1)
            {
                return Fail(400, "experience not full", out data);
            }
            if (user.SoftCurrency < cost)
            {
                return Fail(402, "not enough soft currency", out data);
            }

            user.SoftCurrency -= cost;
            levelUp();
            return Reply(200, true, out data);
        }

        private static PlayerDocument OwnsPlayer(UserDocument user, TeamPlayerCharacterEnum character)
        {
            return user.Players?.FirstOrDefault(p => p.Character == character && character != TeamPlayerCharacterEnum.none);
        }

        private static CoachDocument OwnsCoach(UserDocument user, CoachCharacterEnum character)
        {
            return user.Coaches?.FirstOrDefault(c => c.Character == character && character != CoachCharacterEnum.None);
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
            user.Items = (user.Items ?? new string[0]).Append(item.ItemId).ToArray();

            TeamPlayerRulesData playerRules = ServerRules.Data.teamPlayerRules.Find(r => r.character.ToString() == item.ItemId);
            if (playerRules != null)
            {
                PlayerDocument player = new PlayerDocument() { Character = playerRules.character, Level = 1, Stamina = playerRules.maxStamina };
                user.Players = (user.Players ?? new PlayerDocument[0]).Append(player).ToArray();
            }

            CoachRulesData coachRules = ServerRules.Data.coachRules.Find(r => r.character.ToString() == item.ItemId);
            if (coachRules != null)
            {
                CoachDocument coach = new CoachDocument() { Character = coachRules.character, Level = 1 };
                user.Coaches = (user.Coaches ?? new CoachDocument[0]).Append(coach).ToArray();
            }
        }

        private static int Reply(int status, object answer, out string data)
        {
            data = SerializationManager.Serialize(answer);
            return status;
        }

        private static int Fail(int status, string reason, out string data)
        {
            return Reply(status, reason, out data);
        }
    }
}
