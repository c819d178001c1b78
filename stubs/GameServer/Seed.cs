// Stand-in for the game's server (not rebuilt here): its small seed catalogue, made in code:
// collections, clothing items in every category id the game knows, avatar parts, models,
// challenges, quests, the daily task and three other players with rated and liked designs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        static readonly string[] Titles = { "Intern", "Assistant", "Stylist", "Designer", "Icon" };
        static readonly int[] AvatarCategories =
        {
            (int)Integration.Categories.Faces, (int)Integration.Categories.NewHair, (int)Integration.Categories.Eyes,
            (int)Integration.Categories.Mouths, (int)Integration.Categories.EyeBrows, (int)Integration.Categories.Noses
        };
        /// <summary>
        /// Doll ids that every seeded player owns. Model doll ids are m + 1, so these are the
        /// second and third models in the table.
        /// </summary>
        static readonly int[] StarterDolls = { 2, 3 };

        void Seed()
        {
            string[] names = { "Basics", "Street", "Gala", "Beach", "Couture" };
            string[] colors = { "#F7A8B8", "#8FD3F4", "#C9A0DC", "#FFD479", "#E4572E" };
            int[] levels = { 1, 1, 2, 3, 5 };
            // Collection c gets id c + 1, and levels[c] is the level its items demand. An item
            // dealt to the last collection needs player level 5 before ItemListElement lets it
            // onto the doll.
            for (int c = 0; c < names.Length; c++)
            {
                string n = names[c].ToLower();
                collections.Add(new Collection { collectionId = c + 1, collectionName = names[c], storeId = 1, level = levels[c], color = colors[c], url_banner = Img(n + "_banner"), url_logo = Img(n + "_logo"), url_background = Img(n + "_bg"), url_thumbnail = Img(n + "_thumb") });
            }

            // category id, count, x, y, width, height: where such a garment sits on an 800 px doll.
            int[,] garments =
            {
                { 6, 4, 0, -290, 320, 420 }, { 16, 10, 0, -120, 300, 260 }, { 119337152, 2, 0, -120, 300, 260 }, { 207257998, 2, 0, -120, 300, 260 },
                { 3, 10, 0, 120, 260, 420 }, { 128973242, 2, 0, 60, 260, 200 }, { 207258234, 2, 0, -20, 300, 360 },
                { 21, 2, 0, 0, 320, 560 }, { 174, 2, 0, 0, 320, 560 }, { 28, 2, 0, -100, 360, 360 }, { 115, 2, 0, -60, 360, 460 },
                { 188, 2, 80, 0, 120, 120 }, { 128983448, 2, 0, -200, 140, 80 }, { 164, 2, 0, -160, 120, 100 }, { 168, 2, 60, -260, 60, 60 },
                { 11, 2, 0, -330, 240, 120 }, { 162, 2, 0, -250, 160, 60 }, { 156, 2, -90, 40, 80, 80 },
                { 19, 2, 0, 100, 300, 260 }, { 192, 2, 0, 340, 200, 120 }, { 223, 2, 0, 300, 200, 160 }
            };
            // Item ids count up from 1000, one per garment. The counts in the table add up to 60,
            // so the last id is 1059.
            int id = 1000;
            for (int g = 0; g < garments.GetLength(0); g++)
            {
                for (int k = 0; k < garments[g, 1]; k++, id++)
                {
                    // Items are dealt round-robin over the collections and take that collection's
                    // level. With the five seeded collections, id 1000 goes to index 0 (level 1)
                    // and id 1003 to index 3 (level 3).
                    Collection collection = collections[id % collections.Count];
                    // Every id with id % 4 == 3 costs diamonds only, and the rest cost cash only.
                    // Id 1000: 1000 % 4 = 0, so sc = 40 + 20 × 0 = 40 and hc = 0. Id 1003: sc = 0
                    // and hc = 2 + 1003 % 3 = 3. Cash prices fall in 40–120 and diamond prices in
                    // 2–4.
                    bool diamonds = id % 4 == 3;
                    int sc = diamonds ? 0 : 40 + 20 * (id % 5), hc = diamonds ? 2 + id % 3 : 0;
                    // sortingValue turns a diamond price into cash at CashPerDiamond, so both
                    // kinds of price sort on one scale.
                    items.Add(new Item { item_id = id, bodyId = 1, categoryId = garments[g, 0], image = Img("item" + id), thumbnailurl = Img("item" + id + "_thumb"), x = garments[g, 2], y = garments[g, 3], width = garments[g, 4], height = garments[g, 5], softCurrency = sc, hardCurrency = hc, level = collection.level, sortingValue = sc + hc * CashPerDiamond, collectionId = collection.collectionId });
                }
            }

            // Colours as AvatarGeneratorView asks for them; two parts of each.
            Dictionary<Integration.Categories, string[]> avatarColors = new Dictionary<Integration.Categories, string[]>
            {
                { Integration.Categories.Faces, new[] { "white", "lightbrown", "darkbrown" } },
                { Integration.Categories.NewHair, new[] { "blond", "dark", "other" } },
                { Integration.Categories.Eyes, new[] { "blue", "green", "brown" } },
                { Integration.Categories.Mouths, new[] { "#F76C93", "#F0C1C1", "#E00A55", "#6F3343" } },
                { Integration.Categories.EyeBrows, new[] { "dark" } },
                { Integration.Categories.Noses, new[] { "natural" } }
            };
            // pos_x, pos_y, width, height on an 800 px face.
            Dictionary<Integration.Categories, float[]> placement = new Dictionary<Integration.Categories, float[]>
            {
                { Integration.Categories.Faces, new float[] { 0, 0, 600, 800 } },
                { Integration.Categories.NewHair, new float[] { 0, -120, 640, 700 } },
                { Integration.Categories.Eyes, new float[] { 0, -40, 300, 80 } },
                { Integration.Categories.Mouths, new float[] { 0, 180, 140, 60 } },
                { Integration.Categories.EyeBrows, new float[] { 0, -110, 300, 50 } },
                { Integration.Categories.Noses, new float[] { 0, 80, 80, 100 } }
            };
            // Avatar part ids count up from 1, one per part. With 15 colours and two parts each,
            // there are 30 parts in all.
            int avatarId = 1;
            foreach (KeyValuePair<Integration.Categories, string[]> category in avatarColors)
            {
                // placement needs a key for every category in avatarColors, or this lookup throws
                // KeyNotFoundException.
                float[] p = placement[category.Key];
                foreach (string color in category.Value)
                {
                    for (int k = 0; k < 2; k++, avatarId++)
                        avatarItems.Add(new AvatarItem { id = avatarId, body_id = 1, category_id = (int)category.Key, color = color, img = Img("avatar" + avatarId), thumb = Img("avatar" + avatarId + "_thumb"), width = p[2], height = p[3], coordinates = new Coordinates { pos_x = p[0], pos_y = p[1] } });
                }
            }

            // Models: each wears hair and one outfit from the catalogue.
            string[,] models = { { "R.Hanna", "Pop star", "Barbados" }, { "Kim", "Reality star", "USA" }, { "Taylor", "Singer", "USA" }, { "Gigi", "Model", "USA" }, { "Naomi", "Supermodel", "UK" } };
            // The model outfits and player designs index these lists directly. Shirts and pants
            // need at least six items, since o * 2 + k reaches 5, and hair needs at least one;
            // fewer throws ArgumentOutOfRangeException.
            List<Item> hair = items.Where(i => i.categoryId == 6).ToList(), shirts = items.Where(i => i.categoryId == (int)Integration.Categories.Shirts).ToList(), pants = items.Where(i => i.categoryId == (int)Integration.Categories.Pants).ToList();
            for (int m = 0; m < models.GetLength(0); m++)
            {
                // Doll ids run 1 to 5 in table order. The first model wears fixed pieces from
                // categories 21 and 192 instead of a shirt and pants. With four hair items, m = 4
                // wraps round to hair[0].
                int dollId = m + 1;
                List<Item> outfit = m == 0
                    ? new List<Item> { hair[0], items.First(i => i.categoryId == 21), items.First(i => i.categoryId == 192) }
                    : new List<Item> { hair[m % hair.Count], shirts[m], pants[m] };
                // The model's name, lower-cased and without dots, keys every picture path and link
                // made for that model.
                string n = models[m, 0].Replace(".", "").ToLower();
                dolls.Add(new Doll { doll_id = dollId, doll_name = models[m, 0], title = models[m, 1], country = models[m, 2], body_id = 1, width = 400, height = 800, items = outfit, img_doll = Img(n + "_doll"), img_head = Img(n + "_head"), img_default = Img(n + "_default"), img_head_circular = Img(n + "_head_circular"), url_flag = Img("flag_" + models[m, 2].ToLower()), url_blog = Host + "blog/" + n, url_instagram = Host + "instagram/" + n, url_youtube = Host + "youtube/" + n });
            }

            // Challenges: the first is the rating challenge and the tutorial's; one is the boss's
            // (no model); one opens an hour after the server starts.
            AddChallenge(1, "Red carpet gala", dolls[0], 200, 0, 60);
            AddChallenge(2, "Street style shoot", dolls[1], 150, 0, 40);
            AddChallenge(3, "Fashion House job: pick your model", null, 300, 2, 80);
            // AddChallenge returns the challenge so its state can be set here. challenges[3] is
            // this challenge only if the list was empty before Seed ran; its 3600 seconds are the
            // hour.
            AddChallenge(4, "Beach party", dolls[2], 150, 1, 40).state = "locked";
            challenges[3].state_time_left = 3600;
            AddChallenge(5, "Office chic", dolls[3], 120, 0, 30);
            AddChallenge(6, "Winter ball", dolls[4], 250, 3, 70);

            // The daily task: meeting R.Hanna; then the home quests, each with a model, one locked for half an hour.
            dailyTask = NewQuest(100, "Party at the club with R.Hanna", dolls[0], 150, 2, 50, 3);
            quests.Add(NewQuest(101, "Coffee date with Kim", dolls[1], 100, 0, 30, 3));
            quests.Add(NewQuest(102, "Movie premiere", dolls[2], 120, 1, 40, 4));
            quests.Add(NewQuest(103, "Birthday bash", dolls[3], 180, 2, 50, 5));
            // Under the same condition, quests[2] is quest 103, locked for 1800 seconds. dailyTask
            // is never added to quests.
            quests[2].state = "locked";
            quests[2].state_time_left = 1800;

            // Other players, each with two designs in the rating challenge.
            string[] others = { "Mia", "Zoe", "Lily" };
            int[,] record = { { 8, 1, 5, 4 }, { 3, 6, 1, 8 }, { 0, 0, 4, 4 } };  // wins, losses of design 1 and 2
            for (int o = 0; o < others.Length; o++)
            {
                // The three players get user ids 2, 3 and 4 and exp of 150, 350 and 550.
                int userId = o + 2;
                Player player = new Player { exp = 150 + 200 * o };
                player.auth = new Auth { min_version = 1, cid = "seed-" + others[o].ToLower(), user_id = userId, username = others[o], country = "US", sc = 2000, hc = 40, doll = PlayerDoll(userId, others[o]) };
                player.dolls.AddRange(StarterDolls);
                // Players are keyed by cid, so a repeated cid would replace an earlier player.
                players[player.auth.cid] = player;
                // Each player gets two designs in challenge 1, submitted two days before started.
                // For o = 0 and k = 1, the design takes hair[1], shirts[1] and pants[1], with
                // record[0, 2] = 5 wins and record[0, 3] = 4 losses.
                for (int k = 0; k < 2; k++)
                    designs.Add(new Design { save_id = nextSaveId++, user_id = userId, challenge_id = 1, items = new List<int> { hair[(o + k) % hair.Count].item_id, shirts[o * 2 + k].item_id, pants[o * 2 + k].item_id }, wins = record[o, 2 * k], losses = record[o, 2 * k + 1], submitted = started.AddDays(-2) });
            }
            // If designs was empty before Seed, indexes 0–1 belong to user 2, 2–3 to user 3 and
            // 4–5 to user 4. So no player likes their own design, and designs 3 and 5 get no
            // likes.
            designs[0].likers.AddRange(new[] { 3, 4 });
            designs[1].likers.Add(4);
            designs[2].likers.Add(2);
            designs[4].likers.AddRange(new[] { 2, 3 });
        }

        /// <summary>
        /// Stores the challenge and returns it. A null doll leaves both doll pictures null. Every
        /// challenge asks for level 1 and 5 energy and has the same rating tiers; only the
        /// description, model and rewards vary.
        /// </summary>
        Challenge AddChallenge(int id, string description, Doll doll, int sc, int hc, int exp)
        {
            Challenge challenge = new Challenge
            {
                challenge_id = id,
                description = description,
                img_bg = Img("challenge" + id + "_bg"),
                img_background = Img("challenge" + id + "_details"),
                img_submission_thumb = Img("challenge" + id + "_thumb"),
                img_doll = doll != null ? doll.img_doll : null,
                img_head_circular = doll != null ? doll.img_head_circular : null,
                background = new Background { img_background = Img("challenge" + id + "_details"), img_background_thumb = Img("challenge" + id + "_bg_thumb") },
                prerequisites = new Prerequisite { level = 1 },
                price = new Price { energy = 5 },
                requirements = new Requirement { level = 1, energy = 5 },
                rewards = new Reward { sc = sc, hc = hc, exp = exp },
                rewards_rate = new RateRewards { a = new ATier { hc = 5, sc = 300 }, b = new BTier { hc = 2 }, c = new CTier { sc = 100 } },
                doll = doll,
                state = "open"
            };
            challenges.Add(challenge);
            return challenge;
        }

        /// <summary>
        /// Unlike AddChallenge, this only builds the quest, and the caller stores it. The energy
        /// argument sets both the price and the requirement, and the doll is also carried in the
        /// rewards. No circular head picture is set.
        /// </summary>
        Quest NewQuest(int id, string description, Doll doll, int sc, int hc, int exp, int energy)
        {
            return new Quest
            {
                quest_id = id,
                description = description,
                img_bg = Img("quest" + id + "_bg"),
                img_background = Img("quest" + id + "_details"),
                img_submission_thumb = Img("quest" + id + "_thumb"),
                img_doll = doll != null ? doll.img_doll : null,
                background = new Background { img_background = Img("quest" + id + "_details"), img_background_thumb = Img("quest" + id + "_bg_thumb") },
                prerequisites = new Prerequisite { level = 1 },
                price = new Price { energy = energy },
                requirements = new Requirement { level = 1, energy = energy },
                rewards = new Reward { sc = sc, hc = hc, exp = exp, doll = doll },
                state = "open"
            };
        }

        static Doll PlayerDoll(int userId, string name)
        {
            // Player doll ids are 100000 + user id, which keeps them clear of the model ids 1–5.
            // They start with no items.
            return new Doll { doll_id = 100000 + userId, doll_name = name, body_id = 1, width = 400, height = 800, items = new List<Item>(), img_doll = Img("player" + userId + "_doll"), img_head = Img("player" + userId + "_head"), img_default = Img("player" + userId + "_default"), img_head_circular = Img("player" + userId + "_head_circular") };
        }
    }
}
