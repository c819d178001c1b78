// Stand-in for the game's server (not rebuilt here): an in-memory HTTP server on 127.0.0.1 that
// answers the game's /api/v2/<name>.php requests from its seed data (Seed.cs) and what earlier
// requests changed, and answers every /img/ URL with one blank 1x1 PNG. Replies use the game's
// own data classes as JSON. Its state is public so tests can read what it holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>One player as the server holds it.</summary>
    public class Player
    {
        /// <summary>cid, user_id, username, sc, hc, wardrobe and doll live here; level, progress,
        /// energy and next_quest are filled in from the fields below on every reply.</summary>
        public Auth auth;
        public int exp;
        public int energy = Server.MaxEnergy;
        public DateTime energyTime = DateTime.UtcNow;  // when the point now refilling started
        public DateTime nextQuest;                     // when the daily task opens again
        public List<PostAvatarItem> avatar = new List<PostAvatarItem>();
        public List<int> dolls = new List<int>();      // unlocked models
        public List<Notification> notifications = new List<Notification>();  // not yet delivered
        public Dictionary<int, DateTime> questsLockedUntil = new Dictionary<int, DateTime>();
        public string ageGroup;
        public string email;
        public bool starterPack;
    }

    /// <summary>One submitted design.</summary>
    public class Design
    {
        public int save_id;
        public int user_id;
        public int challenge_id;
        public int quest_id;
        public List<int> items = new List<int>();
        public List<int> likers = new List<int>();     // user ids
        public int wins;
        public int losses;
        public DateTime submitted;
    }

    public partial class Server
    {
        public const string Host = "http://app.dressup-api.example/";
        public const int MaxEnergy = 20, EnergySeconds = 300, VotingSeconds = 86400;
        public const int StartSc = 1000, StartHc = 20, RatingRewardSc = 50, RatingPairs = 3, CashPerDiamond = 55;
        public const int StarterPackHc = 50, StarterPackSc = 3000;
        static readonly int[] DiamondPacks = { 25, 70, 145, 325 };
        static readonly Dictionary<int, int> Conversions = new Dictionary<int, int> { { 10, 500 }, { 20, 1100 }, { 40, 2300 }, { 100, 6000 } };
        static readonly string[] AgeGroups = { "8", "9-12", "13-17", "18" };
        static readonly TimeSpan DailyTaskPause = TimeSpan.FromHours(4), QuestPause = TimeSpan.FromHours(1);

        public static readonly byte[] BlankPng = MakeBlankPng();

        // What the server holds.
        public Dictionary<string, Player> players = new Dictionary<string, Player>();  // by cid
        public List<Design> designs = new List<Design>();
        public List<PostRating> votes = new List<PostRating>();
        public List<Item> items = new List<Item>();
        public List<Collection> collections = new List<Collection>();
        public List<AvatarItem> avatarItems = new List<AvatarItem>();
        public List<Doll> dolls = new List<Doll>();
        public List<Challenge> challenges = new List<Challenge>();
        public List<Quest> quests = new List<Quest>();
        public Quest dailyTask;
        public DateTime started = DateTime.UtcNow;
        public int nextUserId = 10, nextSaveId = 1, nextNotificationId = 1;

        HttpListener listener;

        public int Port { get; private set; }
        public string BaseAddress { get { return "http://127.0.0.1:" + Port + "/"; } }

        public Server()
        {
            Seed();
        }

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            int status = 200;
            string type = "application/json";
            byte[] reply;
            try
            {
                if (path.StartsWith("/img/"))
                {
                    type = "image/png";
                    reply = BlankPng;
                }
                else if (path.StartsWith("/api/v2/") && path.EndsWith(".php"))
                {
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    object answer = Answer(Path.GetFileNameWithoutExtension(path), context.Request.QueryString["cid"],
                        context.Request.QueryString, body.Length > 0 ? JObject.Parse(body) : null);
                    if (answer is string)
                        type = "text/plain";
                    reply = Encoding.UTF8.GetBytes(answer as string ?? JsonConvert.SerializeObject(answer));
                }
                else
                {
                    throw new KeyNotFoundException("no such path " + path);
                }
            }
            catch (Exception e)
            {
                status = e is KeyNotFoundException ? 404 : 400;
                type = "text/plain";
                reply = Encoding.UTF8.GetBytes(e.Message);
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        object Answer(string name, string cid, System.Collections.Specialized.NameValueCollection query, JObject body)
        {
            if (body != null)
                cid = (string)body["cid"];
            switch (name)
            {
                case "dailyLogin": return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                case "login": return Login(cid, (int?)body["user_id"] ?? 0);
                case "items": return items;
                case "collections": return collections;
                case "avatarItems": return avatarItems;
                case "dolls": return dolls.Where(d => PlayerOf(cid).dolls.Contains(d.doll_id.Value)).ToList();
                case "dailyTask": PlayerOf(cid); return dailyTask;
                case "stats": return AuthOf(PlayerOf(cid));
                case "challenges": return ChallengesFor(PlayerOf(cid));
                case "quests": return QuestsFor(PlayerOf(cid));
                case "ratings": return DuelFor(PlayerOf(cid));
                case "notifications": return Deliver(PlayerOf(cid));
                case "portfolio": PlayerOf(cid); return PortfolioOf(UserOf(int.Parse(query["user_id"])));
                case "avatar": return new AvatarItems { defaults = PlayerOf(cid).avatar };
                case "likers": PlayerOf(cid); return LikersOf(DesignOf(int.Parse(query["save_id"])));
                case "like": return Like(PlayerOf(cid), DesignOf((int)body["save_id"]), (string)body["context"]);
                case "changeName": return ChangeName(PlayerOf(cid), (string)body["username"]);
                case "postAvatar":
                case "changeAvatar": return SetAvatar(PlayerOf(cid), body["items"].ToObject<List<PostAvatarItem>>());
                case "questionnaire": return Questionnaire(PlayerOf(cid), (string)body["age_group"], (string)body["email"]);
                case "diamondConversion": return ConvertDiamonds(PlayerOf(cid), (int)body["hc"], (int?)body["sc"] ?? 0, (bool?)body["starter_pack"] ?? false);
                case "postDesign": return PostDesign(PlayerOf(cid), body);
                case "rating": return Rate(PlayerOf(cid), body.ToObject<PostRating>());
            }
            throw new KeyNotFoundException("no such endpoint " + name);
        }

        #region Players

        public Player PlayerOf(string cid)
        {
            Player player;
            if (cid == null || !players.TryGetValue(cid, out player))
                throw new KeyNotFoundException("no player with cid " + cid);
            return player;
        }

        public Player UserOf(int userId)
        {
            Player player = players.Values.FirstOrDefault(p => p.auth.user_id == userId);
            if (player == null)
                throw new KeyNotFoundException("no user " + userId);
            return player;
        }

        /// <summary>The player kept under the user id the game stored, else the one with this cid, else a new one.</summary>
        Auth Login(string cid, int userId)
        {
            Player player = players.Values.FirstOrDefault(p => userId > 0 && p.auth.user_id == userId);
            if (player == null && !string.IsNullOrEmpty(cid))
                players.TryGetValue(cid, out player);
            return AuthOf(player ?? NewPlayer(string.IsNullOrEmpty(cid) ? Guid.NewGuid().ToString() : cid));
        }

        Player NewPlayer(string cid)
        {
            int id = nextUserId++;
            Player player = new Player();
            player.auth = new Auth { min_version = 1, cid = cid, user_id = id, username = "Stylist" + id, country = "US", sc = StartSc, hc = StartHc, doll = PlayerDoll(id, "Stylist" + id) };
            foreach (int category in AvatarCategories)
                player.avatar.Add(new PostAvatarItem { category_id = category, item_id = avatarItems.First(a => a.category_id == category).id.Value });
            player.dolls.AddRange(StarterDolls);
            player.notifications.Add(new Notification("reward", "Welcome to the Fashion House!", "Here is a little something to start your career.", Img("welcome"), new Reward { sc = 100, hc = 5 }) { notification_id = nextNotificationId++ });
            players[cid] = player;
            return player;
        }

        /// <summary>Refills energy for the time gone by (a point every EnergySeconds up to MaxEnergy).</summary>
        void Regen(Player player)
        {
            DateTime now = DateTime.UtcNow;
            if (player.energy < MaxEnergy)
            {
                int points = (int)((now - player.energyTime).TotalSeconds / EnergySeconds);
                player.energy = Math.Min(MaxEnergy, player.energy + points);
                player.energyTime = player.energyTime.AddSeconds(points * EnergySeconds);
            }
            if (player.energy >= MaxEnergy)
                player.energyTime = now;
        }

        /// <summary>The player's Auth with level, progress, energy and next_quest as of now.</summary>
        public Auth AuthOf(Player player)
        {
            Regen(player);
            DateTime now = DateTime.UtcNow;
            Auth auth = player.auth;
            int level = 1;
            while (player.exp >= 50 * level * (level + 1))
                level++;
            int min = 50 * level * (level - 1), max = 50 * level * (level + 1);
            auth.level = level;
            auth.progress = new Progress { level = level, title = Titles[Math.Min(level, Titles.Length) - 1], exp = player.exp, min = min, max = max };
            auth.level_progress = (float)(player.exp - min) / (max - min);
            auth.energy = new Energy { level = player.energy, max = MaxEnergy, refill = player.energy >= MaxEnergy ? 0 : EnergySeconds - (int)(now - player.energyTime).TotalSeconds };
            auth.next_quest = Math.Max(0, (int)Math.Ceiling((player.nextQuest - now).TotalSeconds));
            return auth;
        }

        Notification[] Deliver(Player player)
        {
            Notification[] delivered = player.notifications.ToArray();
            foreach (Notification notification in delivered)
            {
                player.auth.sc += notification.rewards.sc;
                player.auth.hc += notification.rewards.hc;
                player.exp += notification.rewards.exp;
            }
            player.notifications.Clear();
            return delivered;
        }

        Auth ChangeName(Player player, string name)
        {
            name = (name ?? "").Trim();
            if (name.Length == 0 || name.Length > 20)
                throw new ArgumentException("a name has 1 to 20 characters");
            player.auth.username = name;
            player.auth.doll.doll_name = name;
            return AuthOf(player);
        }

        /// <summary>Each posted part replaces the avatar's part of its category.</summary>
        Doll SetAvatar(Player player, List<PostAvatarItem> parts)
        {
            foreach (PostAvatarItem part in parts)
            {
                if (!avatarItems.Any(a => a.id == part.item_id && a.category_id == part.category_id))
                    throw new ArgumentException("no avatar item " + part.item_id + " in category " + part.category_id);
            }
            foreach (PostAvatarItem part in parts)
            {
                player.avatar.RemoveAll(a => a.category_id == part.category_id);
                player.avatar.Add(part);
            }
            player.avatar.Sort((a, b) => a.category_id.CompareTo(b.category_id));
            return player.auth.doll;
        }

        object Questionnaire(Player player, string ageGroup, string email)
        {
            if (!AgeGroups.Contains(ageGroup) || email == null || !email.Contains("@"))
                throw new ArgumentException("an age group and an e-mail address are needed");
            player.ageGroup = ageGroup;
            player.email = email;
            return new object();
        }

        /// <summary>hc alone: diamonds bought; hc and sc: diamonds turned into cash; starterPack: the starter pack.</summary>
        Auth ConvertDiamonds(Player player, int hc, int sc, bool starterPack)
        {
            int cash;
            if (starterPack)
            {
                if (player.starterPack)
                    throw new ArgumentException("the starter pack was bought already");
                player.starterPack = true;
                player.auth.hc += StarterPackHc;
                player.auth.sc += StarterPackSc;
            }
            else if (sc == 0)
            {
                if (!DiamondPacks.Contains(hc))
                    throw new ArgumentException("no pack of " + hc + " diamonds");
                player.auth.hc += hc;
            }
            else
            {
                if (!Conversions.TryGetValue(hc, out cash) || cash != sc)
                    throw new ArgumentException("no conversion of " + hc + " diamonds to " + sc + " cash");
                if (player.auth.hc < hc)
                    throw new ArgumentException("not enough diamonds");
                player.auth.hc -= hc;
                player.auth.sc += cash;
            }
            return AuthOf(player);
        }

        #endregion

        #region Challenges, quests, designs

        static JObject WithState(object data, string state, double left, int max)
        {
            JObject json = JObject.FromObject(data);
            json["state"] = state;
            json["state_time_left"] = Math.Max(0, (int)Math.Ceiling(left));
            json["state_time_max"] = max;
            return json;
        }

        /// <summary>A seeded "locked" entry opens state_time_left seconds after the server started.</summary>
        double SecondsLocked(string seedState, int seedSeconds)
        {
            return seedState == "locked" ? (started.AddSeconds(seedSeconds) - DateTime.UtcNow).TotalSeconds : 0;
        }

        /// <summary>Open until the day's end; submitted until the voting ends (the boss takes any number of jobs).</summary>
        public List<JObject> ChallengesFor(Player player)
        {
            DateTime now = DateTime.UtcNow;
            List<JObject> list = new List<JObject>();
            foreach (Challenge challenge in challenges)
            {
                double locked = SecondsLocked(challenge.state, challenge.state_time_left);
                Design last = designs.LastOrDefault(d => d.user_id == player.auth.user_id && d.challenge_id == challenge.challenge_id);
                if (locked > 0)
                    list.Add(WithState(challenge, "locked", locked, challenge.state_time_left));
                else if (challenge.doll != null && last != null && now < last.submitted.AddSeconds(VotingSeconds))
                    list.Add(WithState(challenge, "submitted", (last.submitted.AddSeconds(VotingSeconds) - now).TotalSeconds, VotingSeconds));
                else
                    list.Add(WithState(challenge, "open", (now.Date.AddDays(1) - now).TotalSeconds, VotingSeconds));
            }
            return list;
        }

        public List<JObject> QuestsFor(Player player)
        {
            DateTime now = DateTime.UtcNow;
            List<JObject> list = new List<JObject>();
            foreach (Quest quest in quests)
            {
                DateTime until;
                double locked = SecondsLocked(quest.state, quest.state_time_left);
                if (player.questsLockedUntil.TryGetValue(quest.quest_id, out until) && until > now)
                    locked = Math.Max(locked, (until - now).TotalSeconds);
                list.Add(locked > 0 ? WithState(quest, "locked", locked, (int)QuestPause.TotalSeconds) : WithState(quest, "open", 0, (int)QuestPause.TotalSeconds));
            }
            return list;
        }

        public Design DesignOf(int saveId)
        {
            Design design = designs.FirstOrDefault(d => d.save_id == saveId);
            if (design == null)
                throw new KeyNotFoundException("no design " + saveId);
            return design;
        }

        /// <summary>Charges the items not yet owned, use_hc and the energy price, pays get_sc and the
        /// rewards, adds the items to the wardrobe and enters the design in the portfolio.</summary>
        ReceivedDoll PostDesign(Player player, JObject body)
        {
            int? challengeId = (int?)body["challenge_id"], questId = (int?)body["quest_id"];
            Price price;
            Reward rewards;
            Quest quest = null;
            if (challengeId != null)
            {
                JObject state = ChallengesFor(player).FirstOrDefault(c => (int)c["challenge_id"] == challengeId);
                if (state == null || (string)state["state"] != "open")
                    throw new ArgumentException("challenge " + challengeId + " is not open");
                Challenge challenge = challenges.First(c => c.challenge_id == challengeId);
                price = challenge.price;
                rewards = challenge.rewards;
            }
            else
            {
                if (questId == dailyTask.quest_id)
                {
                    if (AuthOf(player).next_quest > 0)
                        throw new ArgumentException("the daily task is not open");
                    quest = dailyTask;
                }
                else
                {
                    JObject state = QuestsFor(player).FirstOrDefault(q => (int)q["quest_id"] == questId);
                    if (state == null || (string)state["state"] != "open")
                        throw new ArgumentException("quest " + questId + " is not open");
                    quest = quests.First(q => q.quest_id == questId);
                }
                price = quest.price;
                rewards = quest.rewards;
            }

            List<int> ids = body["items"].Select(t => (int)t["item_id"]).Distinct().ToList();
            // The model's own outfit comes with the model; only the player's picks are bought.
            Doll model = dolls.FirstOrDefault(d => challengeId != null && d.doll_id == (int?)body["doll_id"]);
            List<Item> bought = ids.Where(id => !player.auth.wardrobe.Contains(id) && (model == null || !model.items.Any(i => i.item_id == id))).Select(id => items.First(i => i.item_id == id)).ToList();
            int useHc = (int?)body["use_hc"] ?? 0, getSc = (int?)body["get_sc"] ?? 0;
            if (getSc > useHc * CashPerDiamond)
                throw new ArgumentException(useHc + " diamonds do not buy " + getSc + " cash");
            int sc = player.auth.sc - bought.Sum(i => i.softCurrency) + getSc;
            int hc = player.auth.hc - bought.Sum(i => i.hardCurrency) - useHc;
            Regen(player);
            if (sc < 0 || hc < 0)
                throw new ArgumentException("not enough cash or diamonds");
            if (player.energy < price.energy)
                throw new ArgumentException("not enough energy");

            player.auth.sc = sc + rewards.sc;
            player.auth.hc = hc + rewards.hc;
            player.exp += rewards.exp;
            player.energy -= price.energy;
            player.auth.wardrobe.AddRange(bought.Select(i => i.item_id));
            Design design = new Design { save_id = nextSaveId++, user_id = player.auth.user_id, challenge_id = challengeId ?? 0, quest_id = questId ?? 0, items = ids, submitted = DateTime.UtcNow };
            designs.Add(design);
            if (quest != null)
            {
                if (quest.rewards.doll != null && !player.dolls.Contains(quest.rewards.doll.doll_id.Value))
                    player.dolls.Add(quest.rewards.doll.doll_id.Value);
                if (quest == dailyTask)
                    player.nextQuest = DateTime.UtcNow + DailyTaskPause;
                else
                    player.questsLockedUntil[quest.quest_id] = DateTime.UtcNow + QuestPause;
            }
            return new ReceivedDoll { id = design.save_id, img_doll = Img("design" + design.save_id), share_url = Host + "share/" + design.save_id, share_text = "Check out my new design!" };
        }

        static string Result(Design design)
        {
            int total = design.wins + design.losses;
            if (total == 0)
                return "unknown";
            float rate = (float)design.wins / total;
            return rate >= 0.75f ? "gold" : rate >= 0.5f ? "silver" : rate >= 0.25f ? "bronze" : "";
        }

        PortfolioItem PortfolioItemOf(Design design)
        {
            Challenge challenge = challenges.FirstOrDefault(c => c.challenge_id == design.challenge_id);
            return new PortfolioItem
            {
                save_id = design.save_id,
                img_submission = Img("design" + design.save_id),
                img_submission_thumb = Img("design" + design.save_id + "_thumb"),
                img_background = challenge != null ? challenge.img_background : Img("bg_quest" + design.quest_id),
                img_doll = Img("design" + design.save_id),
                likes = design.likers.Count,
                result = Result(design)
            };
        }

        public Portfolio PortfolioOf(Player player)
        {
            Auth auth = AuthOf(player);
            List<Design> own = designs.Where(d => d.user_id == auth.user_id).ToList();
            Portfolio portfolio = new Portfolio();
            portfolio.user = new User { user_id = auth.user_id, username = auth.username, level = auth.level, user_level = auth.level, likes = own.Sum(d => d.likers.Count), img_head_circular = auth.doll.img_head_circular };
            portfolio.doll = auth.doll;
            portfolio.statistics = new Statistics { gold = own.Count(d => Result(d) == "gold"), silver = own.Count(d => Result(d) == "silver"), bronze = own.Count(d => Result(d) == "bronze") };
            portfolio.challenges = own.Select(PortfolioItemOf).ToList();
            return portfolio;
        }

        Likers LikersOf(Design design)
        {
            return new Likers { likers = design.likers.Select(UserOf).Select(p => new Liker { user_id = p.auth.user_id, username = p.auth.username, user_level = AuthOf(p).level, img_head_circular = p.auth.doll.img_head_circular }).ToList() };
        }

        PortfolioItem Like(Player player, Design design, string context)
        {
            if (context != "design")
                throw new ArgumentException("only designs can be liked");
            if (!design.likers.Contains(player.auth.user_id))
                design.likers.Add(player.auth.user_id);
            return PortfolioItemOf(design);
        }

        #endregion

        #region Rating duels

        /// <summary>Pairs of other players' designs for the rating challenge, the ones this player
        /// has not voted on first.</summary>
        public Duel DuelFor(Player player)
        {
            Challenge challenge = challenges[0];
            List<Design> entries = designs
                .Where(d => d.challenge_id == challenge.challenge_id && d.user_id != player.auth.user_id)
                .OrderBy(d => votes.Any(v => v.cid == player.auth.cid && (v.winner_save_id == d.save_id || v.loser_save_id == d.save_id)) ? 1 : 0)
                .Take(2 * RatingPairs).ToList();
            Duel duel = new Duel { challenge = challenge, reward = new Reward { sc = RatingRewardSc } };
            for (int i = 0; i + 1 < entries.Count; i += 2)
                duel.duelPairList.Add(new DuelPair { entryOne = EntryOf(entries[i]), entryTwo = EntryOf(entries[i + 1]) });
            return duel;
        }

        DuelEntry EntryOf(Design design)
        {
            Player owner = UserOf(design.user_id);
            return new DuelEntry { save_id = design.save_id, user_id = design.user_id, img_doll = Img("design" + design.save_id), username = owner.auth.username, head_circular = owner.auth.doll.img_head_circular };
        }

        /// <summary>Counts the vote; the last vote of a round pays the rating reward.</summary>
        object Rate(Player player, PostRating rating)
        {
            Design winner = DesignOf(rating.winner_save_id ?? 0), loser = DesignOf(rating.loser_save_id ?? 0);
            if (winner == loser)
                throw new ArgumentException("a design cannot beat itself");
            rating.cid = player.auth.cid;
            votes.Add(rating);
            winner.wins++;
            loser.losses++;
            if (rating.is_last)
                player.auth.sc += RatingRewardSc;
            return new object();
        }

        #endregion

        public static string Img(string name)
        {
            return Host + "img/" + name + ".png";
        }

        /// <summary>A valid 1x1 PNG holding one transparent pixel.</summary>
        static byte[] MakeBlankPng()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });  // 1x1, 8-bit RGBA
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                zlib.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5);                       // filter 0, one RGBA pixel
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typeAndData)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteBigEndian(stream, (uint)data.Length);
            stream.Write(typeAndData, 0, typeAndData.Length);
            WriteBigEndian(stream, ~crc);
        }

        static void WriteBigEndian(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }
    }
}
