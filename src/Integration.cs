/*
 * The game's backend client and data store. Start signs in to Google Play Games for the saved cid,
 * logs in (the server finds or creates the player by cid, or by the user id kept in PlayerPrefs
 * "UserID"), loads the catalogues (items, collections, avatar items, models, the daily task),
 * pushes the player's Auth to GlobalManager and opens the tutorial step or the map that the
 * PlayerPrefs stage keys say. The coroutines each send one request and keep or apply the reply;
 * PostDollDesign and PostRatingResult start their own. Replies are JSON in the shapes of the data
 * classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Other components reach the client through instance, set in Awake. Start runs StartGame, and
/// every server call goes through Request&lt;T&gt;, whose replies land in the public fields below
/// or in objects the caller passes in.
/// </summary>
public class Integration : MonoBehaviour
{
    /// <summary>
    /// This is null until Awake runs, and points at the last Integration whose Awake ran.
    /// </summary>
    public static Integration instance;

    /// <summary>
    /// Server category ids: Shirts and Pants in the clothing catalogue, the others in the avatar
    /// catalogue (AvatarItem.category_id).
    /// </summary>
    public enum Categories
    {
        /// <summary>
        /// Values are cast to int and compared with category_id or categoryId, so each member
        /// matches exactly one id. GetListofItems(Categories.Pants) finds only items of category 3,
        /// while GetPantsShortsAndSwimsuits also takes the other ids in pantsIds.
        /// </summary>
        Pants = 3,
        Shirts = 16,
        Faces = 40,
        NewHair = 41,
        Eyes = 42,
        Mouths = 43,
        EyeBrows = 44,
        Noses = 45
    }

    /// <summary>
    /// Each request name, query string included, is appended to this base, e.g. "items.php".
    /// </summary>
    const string apiUrl = "http://app.dressup-api.example/api/v2/";

    // Clothing category ids as DesignView.AssignContainer maps them.
    static readonly int[] hairIds = { 6, 0 };
    /// <summary>
    /// An item belongs to a group when its categoryId equals any id in that group's array. No id
    /// appears in two arrays, so no item falls into two groups.
    /// </summary>
    static readonly int[] pantsIds = { 3, 128973242, 207258234 };
    static readonly int[] shirtIds = { 16, 119337152, 207257998 };
    static readonly int[] dressIds = { 21, 174 };
    static readonly int[] jacketIds = { 28, 115 };
    static readonly int[] accessoryIds = { 188, 128983448, 164, 168, 11, 162, 156 };
    static readonly int[] skirtIds = { 19 };
    static readonly int[] shoeIds = { 192, 223 };

    /// <summary>
    /// usercid first holds the cloud-saved value or a fresh GUID, then the cid the login reply
    /// returns.
    /// </summary>
    [Header("Player")]
    public string usercid;
    public int userid;
    public string username;
    /// <summary>
    /// This is set only at the end of StartGame, after login and all five catalogue requests. A
    /// failed login leaves it false, and the example host waits on it.
    /// </summary>
    public bool gameInitialized;
    public bool finalStageDone;
    /// <summary>
    /// This field is not serialized, so SceneBuilder leaves it null.
    /// </summary>
    [NonSerialized]
    public FacebookData userFacebookData;
    public Doll userDoll;
    /// <summary>
    /// These are item ids; GetShopItems(0) builds the wardrobe view from them. KeepAuth replaces
    /// the list with the one in the reply.
    /// </summary>
    public List<int> wardrobe = new List<int>();
    public AvatarItems avatarItems;

    [Header("Catalogues")]
    public Dictionary<int, Item> itemList = new Dictionary<int, Item>();
    public List<Collection> userCollections = new List<Collection>();
    public List<AvatarItem> avatarCatalogue = new List<AvatarItem>();
    public List<Doll> availableDolls = new List<Doll>();

    [Header("Server lists")]
    public List<Challenge> openChallengeList = new List<Challenge>();
    public List<Quest> questList = new List<Quest>();
    public Duel duel;
    /// <summary>
    /// This starts as an empty array, so code that reads it before GetNotifications sees no
    /// notifications rather than null.
    /// </summary>
    public Notification[] userNotifications = new Notification[0];

    /// <summary>
    /// One generator serves every shuffle, so two shuffles in a row give different orders.
    /// </summary>
    System.Random random = new System.Random();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        GooglePlayServices play = GooglePlayServices.instance;
        play.StartGooglePlayGames();
        // Checks once per frame. The wait ends when cloud data arrives, or when the service flags
        // either that no cloud data is set or that it failed.
        while (string.IsNullOrEmpty(play.cloudData) && play.googlePlayCloudDataNotSet != 1 && play.googlePlayServicesFailed != 1)
        {
            yield return null;
        }
        // A first start with no saved game gets a new GUID here; the login request then finds or
        // creates the player for it.
        usercid = string.IsNullOrEmpty(play.cloudData) ? Guid.NewGuid().ToString() : play.cloudData;

        Auth auth = null;
        // PlayerPrefs.GetInt returns 0 when "UserID" is missing, so a first start sends user_id 0.
        yield return StartCoroutine(Request<Auth>("login.php", new { cid = usercid, user_id = PlayerPrefs.GetInt("UserID") }, a => auth = a));
        // Request never calls done on an error, so auth stays null. Start-up then stops here, with
        // no screen shown and gameInitialized still false.
        if (auth == null)
        {
            yield break;
        }
        // KeepAuth only fills the fields; GlobalManager gets this auth after the XP bar is set
        // below.
        KeepAuth(auth);
        // Saving the id lets the next start send it even if the cid changes.
        PlayerPrefs.SetInt("UserID", userid);
        PlayerPrefs.Save();
        if (play.googlePlayCloudDataNotSet == 1)
        {
            // A new player: the cid goes to the saved game, so the next start finds this player.
            play.SaveGame();
        }

        // These requests run one after another. A failed one only logs, leaving the field with its
        // earlier value (an empty collection on a first start), and start-up goes on.
        yield return StartCoroutine(Request<List<Item>>("items.php", null, items => itemList = items.ToDictionary(i => i.item_id)));
        yield return StartCoroutine(Request<List<Collection>>("collections.php", null, c => userCollections = c));
        yield return StartCoroutine(Request<List<AvatarItem>>("avatarItems.php", null, a => avatarCatalogue = a));
        yield return StartCoroutine(Request<List<Doll>>("dolls.php?cid=" + usercid, null, d => availableDolls = d));
        yield return StartCoroutine(Request<Quest>("dailyTask.php?cid=" + usercid, null, q => GlobalManager.instance.dailyTask = q));

        // The XP bar is set first without animation, so the first UpdateUserAuth shows no level-ups.
        GlobalManager.instance.UpdateXpMeterWithoutAnimation(((float)auth.progress.exp - auth.progress.min) / ((float)auth.progress.max - auth.progress.min), auth.level);
        GlobalManager.instance.UpdateUserAuth(auth);

        finalStageDone = PlayerPrefs.GetString("finalStage") == "final";
        GlobalManager.instance.firstPlayThrough = !finalStageDone;
        gameInitialized = true;
        OneSignalManager.instance.SendTagId(userid);

        // The first missing stage key decides where play resumes. With "avatarStage" and
        // "secondStage" set but no "thirdStage", the fifth tutorial step opens; only "finalStage"
        // equal to "final" leads to the map.
        if (!PlayerPrefs.HasKey("avatarStage"))
        {
            HelperManager.instance.TutorialFirstStep();
        }
        else if (!PlayerPrefs.HasKey("secondStage"))
        {
            HelperManager.instance.TutorialSecondStep();
        }
        else if (!PlayerPrefs.HasKey("thirdStage"))
        {
            HelperManager.instance.TutorialFifthStep();
        }
        else if (!finalStageDone)
        {
            HelperManager.instance.TutorialTenthStep();
        }
        else
        {
            ScreenManager.instance.ShowMapView();
        }
    }

    /// <summary>
    /// Sends one request: a GET when body is null, otherwise a POST of body as JSON. On success the
    /// reply is parsed as T and handed to done; on an error it is only logged.
    /// </summary>
    IEnumerator Request<T>(string name, object body, Action<T> done)
    {
        WWW www;
        if (body == null)
        {
            www = new WWW(apiUrl + name);
        }
        else
        {
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers["Content-Type"] = "application/json";
            // The body is serialized by JsonFx, so the property names of the anonymous objects
            // become the JSON keys, e.g. cid and user_id.
            www = new WWW(apiUrl + name, Encoding.UTF8.GetBytes(JsonWriter.Serialize(body)), headers);
        }
        yield return www;

        if (www.error != null)
        {
            Debug.Log(name + ": " + www.error);
            yield break;
        }
        if (done != null)
        {
            done(JsonReader.Deserialize<T>(www.text));
        }
    }

    /// <summary>
    /// This copies the reply into the fields without touching the UI. ApplyAuth adds the
    /// GlobalManager update for later calls, once the XP bar has its starting value.
    /// </summary>
    void KeepAuth(Auth auth)
    {
        usercid = auth.cid;
        userid = auth.user_id;
        username = auth.username;
        userDoll = auth.doll;
        wardrobe = auth.wardrobe;
    }

    void ApplyAuth(Auth auth)
    {
        KeepAuth(auth);
        GlobalManager.instance.UpdateUserAuth(auth);
    }

    #region Catalogue look-ups

    /// <summary>
    /// The method filters by category and shuffles when asked, then cuts to count. With 7 matches
    /// and count 10 all 7 come back; a count of 0 or less gives an empty list.
    /// </summary>
    public List<AvatarItem> GetListOfAvatarItems(Categories category, int count, bool randomOrder)
    {
        List<AvatarItem> items = avatarCatalogue.FindAll(a => a.category_id == (int)category);
        if (randomOrder)
        {
            // Sorting by a fresh random key for each item gives a shuffled order.
            items = items.OrderBy(a => random.Next()).ToList();
        }
        return items.Take(count).ToList();
    }

    public List<AvatarItem> GetListOfAvatarItemsByColor(Categories category, string color)
    {
        return avatarCatalogue.FindAll(a => a.category_id == (int)category && a.color == color);
    }

    public AvatarItem GetAvatarItem(int id)
    {
        return avatarCatalogue.Find(a => a.id == id);
    }

    /// <summary>
    /// This matches the single id of category only, for instance 16 for Shirts. The grouped getters
    /// below use the id arrays instead.
    /// </summary>
    public List<Item> GetListofItems(Categories category, int count = 10, bool randomOrder = false)
    {
        List<Item> items = ItemsIn(itemList.Values, (int)category);
        if (randomOrder)
        {
            items = items.OrderBy(i => random.Next()).ToList();
        }
        return items.Take(count).ToList();
    }

    /// <summary>
    /// The items of one collection; collection 0 is the player's wardrobe.
    /// </summary>
    public List<Item> GetShopItems(int collectionId)
    {
        // Id 0 is not a collection; it stands for the player's owned items.
        if (collectionId == 0)
        {
            return itemList.Values.Where(i => wardrobe.Contains(i.item_id)).ToList();
        }
        return itemList.Values.Where(i => i.collectionId == collectionId).ToList();
    }

    List<Item> ItemsIn(IEnumerable<Item> source, params int[] categoryIds)
    {
        return source.Where(i => categoryIds.Contains(i.categoryId)).ToList();
    }

    public List<Item> GetShirts() { return ItemsIn(itemList.Values, shirtIds); }
    public List<Item> GetShirts(List<Item> source) { return ItemsIn(source, shirtIds); }
    public List<Item> GetDresses() { return ItemsIn(itemList.Values, dressIds); }
    public List<Item> GetDresses(List<Item> source) { return ItemsIn(source, dressIds); }
    public List<Item> GetJacketsAndKimonos() { return ItemsIn(itemList.Values, jacketIds); }
    public List<Item> GetJacketsAndKimonos(List<Item> source) { return ItemsIn(source, jacketIds); }
    public List<Item> GetAccessories() { return ItemsIn(itemList.Values, accessoryIds); }
    public List<Item> GetAccessories(List<Item> source) { return ItemsIn(source, accessoryIds); }
    public List<Item> GetSkirts() { return ItemsIn(itemList.Values, skirtIds); }
    public List<Item> GetSkirts(List<Item> source) { return ItemsIn(source, skirtIds); }
    public List<Item> GetShoesAndSocks() { return ItemsIn(itemList.Values, shoeIds); }
    public List<Item> GetShoesAndSocks(List<Item> source) { return ItemsIn(source, shoeIds); }
    public List<Item> GetPantsShortsAndSwimsuits() { return ItemsIn(itemList.Values, pantsIds); }
    public List<Item> GetPantsShortsAndSwimsuits(List<Item> source) { return ItemsIn(source, pantsIds); }
    public List<Item> GetHair() { return ItemsIn(itemList.Values, hairIds); }

    #endregion

    #region Server calls

    /// <summary>
    /// Clear and AddRange refill the existing list, so components holding it see the new
    /// challenges. Available dolls are refreshed after it.
    /// </summary>
    public IEnumerator GetChallenges()
    {
        yield return StartCoroutine(Request<List<Challenge>>("challenges.php?cid=" + usercid, null, c =>
        {
            openChallengeList.Clear();
            openChallengeList.AddRange(c);
        }));
        yield return StartCoroutine(Request<List<Doll>>("dolls.php?cid=" + usercid, null, d => availableDolls = d));
    }

    /// <summary>
    /// This and the following getters return the Request enumerator itself. Nothing is sent until
    /// the caller starts it as a coroutine or yields it.
    /// </summary>
    public IEnumerator GetQuests()
    {
        return Request<List<Quest>>("quests.php?cid=" + usercid, null, q =>
        {
            questList.Clear();
            questList.AddRange(q);
        });
    }

    public IEnumerator GetRatings()
    {
        return Request<Duel>("ratings.php?cid=" + usercid, null, d => duel = d);
    }

    public IEnumerator GetNotifications()
    {
        return Request<Notification[]>("notifications.php?cid=" + usercid, null, n => userNotifications = n);
    }

    public IEnumerator GetStats()
    {
        yield return StartCoroutine(GetStatsLevels());
        // The loading screen is hidden whether or not the stats request succeeded.
        SpriteParser.instance.loadingScreen.SetActive(false);
    }

    public IEnumerator GetStatsLevels()
    {
        return Request<Auth>("stats.php?cid=" + usercid, null, ApplyAuth);
    }

    /// <summary>
    /// The reply is copied into the caller's target rather than returned, so whoever holds that
    /// Portfolio sees the data once the coroutine ends.
    /// </summary>
    public IEnumerator GetPortfolio(string cid, int userId, Portfolio target)
    {
        return Request<Portfolio>("portfolio.php?cid=" + cid + "&user_id=" + userId, null, p =>
        {
            target.user = p.user;
            target.doll = p.doll;
            target.statistics = p.statistics;
            target.challenges = p.challenges;
        });
    }

    public IEnumerator GetAvatar()
    {
        return Request<AvatarItems>("avatar.php?cid=" + usercid, null, a => avatarItems = a);
    }

    public IEnumerator GetLikers(int saveId, string cid, Likers target)
    {
        return Request<Likers>("likers.php?cid=" + cid + "&save_id=" + saveId, null, l => target.likers = l.likers);
    }

    /// <summary>
    /// The three overloads post the same like. They differ only in what follows: nothing, marking
    /// the element as liked, or copying the new like count to the item.
    /// </summary>
    public IEnumerator PostLike(string cid, int saveId, string context, Text likesText)
    {
        return Like(cid, saveId, context, likesText, design => { });
    }

    public IEnumerator PostLike(string cid, int saveId, string context, Text likesText, CompletedTaskElement element)
    {
        return Like(cid, saveId, context, likesText, design => element.liked = true);
    }

    public IEnumerator PostLike(string cid, int saveId, string context, Text likesText, PortfolioItem item)
    {
        return Like(cid, saveId, context, likesText, design => item.likes = design.likes);
    }

    IEnumerator Like(string cid, int saveId, string context, Text likesText, Action<PortfolioItem> done)
    {
        return Request<PortfolioItem>("like.php", new { cid = cid, save_id = saveId, context = context }, design =>
        {
            // The label shows the server's count, not a local increment.
            likesText.text = design.likes.ToString();
            done(design);
        });
    }

    public IEnumerator ChangeNamePost(string newName, Text nameText)
    {
        // The new name is written to this client, to GlobalManager's auth and to the given label.
        return Request<Auth>("changeName.php", new { cid = usercid, username = newName }, auth =>
        {
            username = auth.username;
            GlobalManager.instance.userAuth.username = auth.username;
            nameText.text = auth.username;
        });
    }

    /// <summary>
    /// Posts the avatar made in the tutorial; the reply is the player's doll, and the tutorial goes on.
    /// </summary>
    public IEnumerator PostAvatar(PostAvatar avatar)
    {
        return Request<Doll>("postAvatar.php", avatar, doll =>
        {
            SetDoll(doll);
            HelperManager.instance.TutorialSecondStep();
        });
    }

    /// <summary>
    /// Posts an avatar changed from the portfolio, then goes back to the portfolio.
    /// </summary>
    public IEnumerator PostAvatarChange(PostAvatar avatar)
    {
        return Request<Doll>("changeAvatar.php", avatar, doll =>
        {
            SetDoll(doll);
            PortfolioView.instance.InitWrapper();
        });
    }

    /// <summary>
    /// This keeps this client's doll and GlobalManager's auth on the same Doll object.
    /// </summary>
    void SetDoll(Doll doll)
    {
        userDoll = doll;
        GlobalManager.instance.userAuth.doll = doll;
    }

    public IEnumerator PostQuestionaire(string ageGroup, string email)
    {
        return Request<object>("questionnaire.php", new { cid = usercid, age_group = ageGroup, email = email }, null);
    }

    /// <summary>
    /// With hc alone: diamonds bought. With sc: hc diamonds spent for sc cash. With starterPack:
    /// the starter pack (hc and sc given), which is then hidden for good.
    /// </summary>
    public IEnumerator DiamondConversion(int hc, int sc = 0, bool starterPack = false)
    {
        // The hc, sc and starter_pack fields are sent every time; the server tells the cases
        // apart. The "starterPack" key is stored only after a successful reply.
        return Request<Auth>("diamondConversion.php", new { cid = usercid, hc = hc, sc = sc, starter_pack = starterPack }, auth =>
        {
            ApplyAuth(auth);
            if (starterPack)
            {
                PlayerPrefs.SetInt("starterPack", 1);
                PlayerPrefs.Save();
                IAPManager.instance.DisableStarterPack();
            }
        });
    }

    /// <summary>
    /// The request starts here and the method returns at once, so the caller cannot wait for the
    /// reply.
    /// </summary>
    public void PostDollDesign(DollDesignChallenge design)
    {
        StartCoroutine(Request<ReceivedDoll>("postDesign.php", design, doll =>
        {
            // A submitted challenge closes for voting state_time_max seconds after the submission.
            int resultsIn = openChallengeList.Find(c => c.challenge_id == design.challenge_id).state_time_max;
            RewardView.instance.StartCoroutine(RewardView.instance.DownloadAndAssignDollChallenge(doll.img_doll));
            RewardView.instance.SetShareButtonChallenge(doll.share_text, doll.share_url);
            SocialShare.instance.StartCoroutine(SocialShare.instance.addPicture(doll.share_text, doll.img_doll, true));
            RewardView.instance.ShowVotingResultBox(resultsIn);
            OneSignalManager.instance.PostNotification(resultsIn, "results" + design.challenge_id, "The votes are in! See how your design did.");
        }));
    }

    public void PostDollDesign(DollDesignChallenge design, int useHc, int getSc)
    {
        // These overloads write the hc and sc amounts into the caller's design object before
        // posting it.
        design.use_hc = useHc;
        design.get_sc = getSc;
        PostDollDesign(design);
    }

    public void PostDollDesign(DollDesignQuest design)
    {
        StartCoroutine(Request<ReceivedDoll>("postDesign.php", design, doll =>
        {
            RewardView.instance.StartCoroutine(RewardView.instance.DownloadAndAssignDollTask(doll.img_doll));
            RewardView.instance.SetShareButtonTask(doll.share_text, doll.share_url);
            SocialShare.instance.StartCoroutine(SocialShare.instance.addPicture(doll.share_text, doll.img_doll, false));
        }));
    }

    public void PostDollDesign(DollDesignQuest design, int useHc, int getSc)
    {
        design.use_hc = useHc;
        design.get_sc = getSc;
        PostDollDesign(design);
    }

    public void PostRatingResult(PostRating rating)
    {
        // The rating is posted and the reply ignored; a failure is only logged.
        StartCoroutine(Request<object>("rating.php", rating, null));
    }

    #endregion
}

/// <summary>
/// An account linked through Facebook (the link itself is not in this code).
/// </summary>
[Serializable]
public class FacebookData
{
    public Auth auth;
}

/// <summary>
/// The player's avatar: one face part per avatar category.
/// </summary>
[Serializable]
public class AvatarItems
{
    /// <summary>
    /// GetAvatar replaces the whole AvatarItems object, so this list is never added to in place.
    /// </summary>
    public List<PostAvatarItem> defaults = new List<PostAvatarItem>();
}
