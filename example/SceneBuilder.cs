/*
 * The host's part: the blank scene that the game's Unity scene file would hold. Build() makes a
 * GameObject for each manager and view with its component, in the scene's start order (managers,
 * then the canvas with the views, then the services), and fills every unset serialized
 * field the way the scene would: a GameObject, Transform or component field gets a blank child
 * object (a UI object with an Image, or the Graphic itself), a field of a manager's type the manager,
 * an array a few blank entries, a list or [Serializable] class an empty one, a sprite a placeholder.
 * Specifics names what the code reaches beyond that: extra components, tags, children, parents;
 * Numbers the serialized speeds and ratios that the game's animations and drags need.
 * Prefabs sit under an inactive "Prefabs" object, so their copies come out active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class SceneBuilder
{
    static readonly Type[] Managers = { typeof(Integration), typeof(GlobalManager), typeof(ScreenManager), typeof(SpriteParser), typeof(HelperManager), typeof(Animations), typeof(EventSystemManager), typeof(OverLayPanelView), typeof(ChallengeInfoView) };
    static readonly Type[] Services = { typeof(IAPManager), typeof(OneSignalManager), typeof(GooglePlayServices), typeof(FacebookManager), typeof(HyprMediateManager), typeof(SocialShare), typeof(DailyLogin), typeof(Questionaire) };
    // Lists and other parts on objects of their own under a view ("" = the canvas).
    static readonly (string view, Type type)[] Parts = { ("AvatarGeneratorView", typeof(AvatarItemList)), ("DesignView", typeof(ItemList)), ("PortfolioView", typeof(CompletedTaskList)), ("PortfolioView", typeof(LikersList)), ("ShopView", typeof(ShopListCollections)), ("ShopView", typeof(ShopList)), ("ShopItemsView", typeof(ShopItemsList)), ("TopListView", typeof(TopListElementList)), ("TopListView", typeof(TopStylistList)), ("", typeof(ChallengeListView)) };

    // "Class.field" pattern -> what the scene holds there: component names, #tag, - (inactive), + (active),
    // @name (its Image's sprite; for a sprite field: the sprite's name), ^field (parent: the owner's object
    // in that field; ^field/name: its child of that name, made if missing), [N spec] (N children with that spec); for an array
    // or list: the number of entries, then their spec; = alone: the owner's own component of the field's type.
    static readonly (Regex field, string spec)[] Specifics = new (string, string)[] {
        (@"^Animations\..*Animator$", "Button"),
        (@"^ChallengeViewNew\.challengesParent$", "VerticalLayoutGroup [12 ChallengeInfo Button Animator]"),
        (@"^ChallengeViewNew\.challengePrefab$", "LayoutElement ChallengeInfo Button Animator"),
        (@"^ChallengeInfo\.challengeButton$", "="),  // a card is its own button (the tutorial enables it by the card)
        (@"^ChallengeListView\.challengePrefab$", "LayoutElement ChallengeInfo Button"),
        (@"^ChallengeViewNew\.availableModelsParent$", "GridLayoutGroup"),
        (@"\.availableModelPrefab$", "InvitationObject"),
        (@"^AvatarGeneratorView\.colorPickersParent$", "[4 [1 Button]]"),
        (@"^AvatarGeneratorView\..*Container$", "ItemInfo"),
        (@"^DesignView\.(hair|pantsShortsSwimsuits|shirts|dress|jacketsAndKimonos|accessories|skirts|shoesAndSocks)Container$", "ItemInfo DragHandler CanvasGroup ^designViewDoll"),
        (@"^DesignView\.removeLayerItemsParent$", "[10 ItemListElement -]"),
        (@"^DesignView\.userWardrobe$", "ShopInListInfo ^shopListParent"),
        (@"^DesignView\.shopInDesignViewList_Prefab$", "ShopInListInfo"),
        (@"^DesignView\.purchasableItemPrefab$", "ItemInfo"),
        (@"^DesignView\.shopsParent$", "VerticalLayoutGroup"),
        (@"^DesignView\.trashImage$", "EventTrigger #Delete"),
        (@"^HomeView\.questPrefab$", "QuestInfo LayoutElement"),
        (@"^HomeView\.rewardedModelImage$", "^questDescriptionIfOpen/rewardedModelFrame"),  // the frame ShowSelectedQuestInfo hides
        (@"^NotificationsPopUp\.notificationPrefab$", "NotificationElement"),
        (@"^HelperManager\.designDragGarmentPopUp$", "[1 Text]"),
        (@"^HelperManager\.(helper|helperSpeechBubble|bubblePointer|blackMask)$", "-"),  // shown by the tutorial only
        (@"^GlobalManager\.popUp$", "SubmitPopUpViewModel"),
        (@"^RatingView\.ballsTo(Right|Left)Parent$", "[5]"),
        (@"^RatingView\.leftHeartButton$", "#LeftHeart"),
        (@"^RatingView\.rightHeartButton$", "#RightHeart"),
        (@"^RewardView\.textObjects$", "4 -"),
        (@"^RewardView\.reward(Task|Challenge)PopUp$", "+"),
        (@"^RewardView\.challengeHc$", "^rewardChallengePopUp/hcRow"),
        (@"^PortfolioView\.likedSprite$", "@sydämiä_0"),  // the heart sprites, by their names in the project
        (@"^PortfolioView\.unlikedSprite$", "@sydämiä_1"),
        (@"^CompletedTaskElement\.likeImage$", "@sydämiä_1"),
        (@"^(MapView\.map|ShopItemsView\.shop)BoostTimer$", "-"),
        (@"^PortfolioView\.(likersWindow|designPopUp)$", "CanvasGroup +"),
    }.Select(s => (new Regex(s.Item1), s.Item2)).ToArray();

    // Serialized numbers the scene file holds: the speeds of the game's animations (at speed 2
    // an Animations curve takes half a second, RewardView's particles too).
    static readonly (Type type, string field, float value)[] Numbers = {
        (typeof(RewardView), "particleSpeed", 2), (typeof(DesignView), "purchasePopUpSpeed", 2), (typeof(HomeView), "notePadAnimationSpeed", 2),
        (typeof(RatingView), "ballSpeed", 10), (typeof(RatingView), "vsSpeed", 5),
        (typeof(ChallengeListView), "tabletAnimationSpeed", 2), (typeof(ChallengeListView), "sideBarAnimationSpeed", 2),
    };

    // Pop-ups, windows and tutorial hands start hidden; the code shows them with SetActive(true).
    static readonly Regex Hidden = new Regex(@"pop ?up|window|hand\d?$", RegexOptions.IgnoreCase);
    const int ArrayEntries = 5, MaxDepth = 3;

    static readonly Assembly Game = typeof(Integration).Assembly;
    static readonly Dictionary<Type, Component> scene = new Dictionary<Type, Component>();
    static readonly List<GameObject> roots = new List<GameObject>();
    static GameObject prefabs;

    /// <summary>The scene's root objects (managers, the canvas with the views, services, prefabs).</summary>
    public static IReadOnlyList<GameObject> Roots { get { return roots; } }

    /// <summary>
    /// Clears the engine (Engine.Reset) and the game's static state, then makes the blank scene. Its
    /// Awakes run on the first Engine.Step. Returns the canvas that holds the views.
    /// </summary>
    public static GameObject Build()
    {
        Engine.Reset();
        ResetStatics();
        scene.Clear();
        roots.Clear();
        prefabs = Root("Prefabs");
        prefabs.SetActive(false);

        foreach (Type t in Managers) Add(t, null);
        GameObject canvas = Root("Canvas", typeof(Canvas));
        ScreenManager screens = (ScreenManager)scene[typeof(ScreenManager)];
        var views = new List<RectTransform>();
        foreach (FieldInfo f in typeof(ScreenManager).GetFields().Where(f => f.FieldType == typeof(RectTransform) && f.Name != "currentView"))
        {
            string name = f.Name == "ratingsView" ? "RatingView" : char.ToUpper(f.Name[0]) + f.Name.Substring(1);
            Type type = name == "WorkView" ? typeof(ChallengeViewNew) : Game.GetType(name);
            GameObject view = type != null ? Add(type, canvas.transform).gameObject : Child(name, canvas.transform);
            view.name = name;
            view.AddComponent<Canvas>();
            view.AddComponent<GraphicRaycaster>();
            view.AddComponent<CanvasGroup>();
            f.SetValue(screens, view.transform);
            views.Add((RectTransform)view.transform);
        }
        screens.views = views.ToArray();
        screens.currentState = ScreenManager.State.GameLogoView;  // as set in the inspector: Awake starts on the logo
        foreach (var part in Parts) Add(part.type, part.view == "" ? canvas.transform : canvas.transform.Find(part.view));
        foreach (Type t in Services) Add(t, null);

        // References between managers that the scene file holds.
        GlobalManager global = (GlobalManager)scene[typeof(GlobalManager)];
        GameObject work = screens.workView.gameObject;
        work.SetActive(false);  // ChallengeViewNew wakes when the code first shows it
        screens.challengeView = global.challengeView = work;
        screens.mainView = screens.mapView.gameObject;
        global.gameCanvas = ((HelperManager)scene[typeof(HelperManager)]).gameCanvas = canvas.GetComponent<Canvas>();
        GameObject notifications = Add(typeof(NotificationsPopUp), canvas.transform).gameObject;
        notifications.SetActive(false);
        screens.notificationsPopUp = notifications;
        screens.IAPWindow = ((IAPManager)scene[typeof(IAPManager)]).IAPWindow = Child("IAPWindow", scene[typeof(IAPManager)].transform, typeof(Image));
        screens.IAPWindow.SetActive(false);

        foreach (Component c in scene.Values.ToList()) Fill(c, c.gameObject, 0);
        foreach (var n in Numbers) n.type.GetField(n.field).SetValue(scene[n.type], n.value);
        DesignView design = (DesignView)scene[typeof(DesignView)];
        design.currentRatio = design.designViewDoll.rectTransform.rect.height / 800.0f;  // as SetItemToDoll computes it
        return canvas;
    }

    /// <summary>
    /// Every Text under the scene's roots that shows something: active, enabled, not empty and not in a
    /// view whose Canvas ScreenManager turned off. In scene order.
    /// </summary>
    public static IEnumerable<Text> ActiveTexts()
    {
        return roots.SelectMany(r => Tree(r.transform)).Select(t => t.GetComponent<Text>())
            .Where(t => t != null && t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text) && OnScreen(t.transform));
    }

    static bool OnScreen(Transform t)
    {
        Canvas canvas = t.GetComponent<Canvas>();
        return (canvas == null || canvas.enabled) && (t.parent == null || OnScreen(t.parent));
    }

    /// <summary>The object's path from its root, e.g. "GlobalManager/softCurrencyText".</summary>
    public static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static IEnumerable<Transform> Tree(Transform t)
    {
        yield return t;
        foreach (Transform child in t)
            foreach (Transform d in Tree(child)) yield return d;
    }

    // The game's static scene references and flags (instance, cached objects) from an earlier scene.
    static void ResetStatics()
    {
        foreach (Type t in Game.GetTypes().Where(t => !t.ContainsGenericParameters))
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsLiteral && (typeof(Object).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(bool)))
                    f.SetValue(null, f.FieldType == typeof(bool) ? false : null);
    }

    static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        roots.Add(go);
        return go;
    }

    static GameObject Child(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    // A scene object of its own, named after its component; the component is known by its type.
    static Component Add(Type type, Transform parent)
    {
        GameObject go = parent == null ? Root(type.Name) : Child(type.Name, parent);
        Component c = go.AddComponent(type);
        scene[type] = c;
        return c;
    }

    // Fills the unset serialized fields of a component, or of a [Serializable] object (not its object
    // references, which a scene leaves empty there); blank objects go under host.
    static void Fill(object target, GameObject host, int depth)
    {
        for (Type t = target.GetType(); t != null && t.Assembly == Game; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                    && (target is Component || !typeof(Object).IsAssignableFrom(f.FieldType)))
                    FillField(target, f, host, depth);
    }

    static void FillField(object target, FieldInfo f, GameObject host, int depth)
    {
        object value = f.GetValue(target);
        string key = f.DeclaringType.Name + "." + f.Name;
        string spec = Specifics.Where(s => s.field.IsMatch(key)).Select(s => s.spec).FirstOrDefault() ?? "";
        object blank = Blank(f.FieldType, value, f.Name, spec, target as Component, host, depth);
        if (!ReferenceEquals(blank, value)) f.SetValue(target, blank);
    }

    static object Blank(Type type, object value, string name, string spec, Component owner, GameObject host, int depth)
    {
        if (typeof(Object).IsAssignableFrom(type))
        {
            if (value as Object != null) return value;
            if (spec == "=") return owner.gameObject.GetComponent(type) ?? owner.gameObject.AddComponent(type);
            if (type == typeof(Sprite)) return Resources.Load<Sprite>(spec.StartsWith("@") ? spec.Substring(1) : name);
            if (type == typeof(Texture2D)) return Resources.Load<Texture2D>(name);
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return value;
            Component known;
            if (scene.TryGetValue(type, out known)) return known;
            // Components that the code builds with `new` from server data are runtime values, not scene parts.
            if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.GetConstructors().Any(k => k.GetParameters().Length > 0)) return value;
            return depth > MaxDepth ? value : Make(type, name, Tokens(spec), owner, host, depth);
        }
        bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        if (type.IsArray || list)
        {
            // A null array gets a few entries, a list none; one that the code made stays, unless Specifics gives a count.
            string[] tokens = Tokens(spec);
            bool counted = tokens.Length > 0 && char.IsDigit(tokens[0][0]);
            if (value != null && !(counted && ((IList)value).Count == 0)) return value;
            int count = counted ? int.Parse(tokens[0]) : type.IsArray ? ArrayEntries : 0;
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            string elementSpec = string.Join(" ", tokens.Skip(counted ? 1 : 0));
            IList entries = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < count; i++)
            {
                object entry = Blank(element, null, name + i, elementSpec, owner, host, depth);
                if (entry == null && element.IsValueType) entry = Activator.CreateInstance(element);
                if (type.IsArray) entries[i] = entry; else entries.Add(entry);
            }
            return entries;
        }
        if (value == null && type.IsClass && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null
            && (type == typeof(AnimationCurve) || (type.IsDefined(typeof(SerializableAttribute)) && type.Assembly == Game && depth <= MaxDepth)))
        {
            object data = Activator.CreateInstance(type);
            Fill(data, host, depth + 1);
            return data;
        }
        return value;
    }

    // A blank object for a field of this type: a UI object with an Image (or the Graphic itself), the
    // component, what the spec adds; a pooled list's prefab also gets the list's element component.
    static object Make(Type type, string name, string[] spec, Component owner, GameObject host, int depth)
    {
        bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
        GameObject go = Child(name, prefab ? prefabs.transform : host.transform);
        if (type == typeof(GameObject) && !prefab && Hidden.IsMatch(name)) go.SetActive(false);
        Type main = type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type) ? null : type;
        Type element = owner == null ? null : PooledElement(owner.GetType());
        var added = new List<Type> { main, prefab ? element : null };
        Furnish(go, spec, owner, depth, added);
        return type == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(type) ? (object)go.transform : go.GetComponent(type);
    }

    static Type PooledElement(Type t)
    {
        for (; t != null; t = t.BaseType)
            if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "PooledScrollRect`2") return t.GetGenericArguments()[1];
        return null;
    }

    static string[] Tokens(string spec)
    {
        return Regex.Matches(spec, @"\[|\]|[^\s\[\]]+").Select(m => m.Value).ToArray();
    }

    // Adds the components (types given plus the spec's) to go and applies the spec's tag, activity,
    // parent and children; the game's components get their own fields filled.
    static void Furnish(GameObject go, string[] spec, Component owner, int depth, List<Type> types)
    {
        var children = new List<(int count, string[] spec)>();
        string sprite = null;
        for (int i = 0; i < spec.Length; i++)
        {
            string s = spec[i];
            if (s == "[")
            {
                int level = 1, start = i + 2;
                while (level > 0) { i++; level += spec[i] == "[" ? 1 : spec[i] == "]" ? -1 : 0; }
                children.Add((int.Parse(spec[start - 1]), spec.Skip(start).Take(i - start).ToArray()));
            }
            else if (s == "-" || s == "+") go.SetActive(s == "+");
            else if (s[0] == '#') go.tag = s.Substring(1);
            else if (s[0] == '@') sprite = s.Substring(1);
            else if (s[0] == '^')
            {
                string[] path = s.Substring(1).Split('/');
                FieldInfo f = owner.GetType().GetField(path[0]);
                if (f.GetValue(owner) as Object == null) FillField(owner, f, owner.gameObject, depth);
                object holder = f.GetValue(owner);
                Transform parent = holder is GameObject g ? g.transform : ((Component)holder).transform;
                if (path.Length > 1) parent = parent.Find(path[1]) ?? Child(path[1], parent).transform;
                go.transform.SetParent(parent, false);
            }
            else types.Add(ComponentType(s));
        }
        types.RemoveAll(t => t == null);
        if (!types.Any(t => typeof(Graphic).IsAssignableFrom(t))) types.Insert(0, typeof(Image));
        foreach (Type t in types.Distinct())
        {
            Component c = go.GetComponent(t) ?? go.AddComponent(t);
            if (t.Assembly == Game) Fill(c, go, depth + 1);
            if (c is ScrollRect scroll) scroll.content = (RectTransform)Child("Content", go.transform).transform;
        }
        if (sprite != null) go.GetComponent<Image>().sprite = Resources.Load<Sprite>(sprite);
        foreach (var child in children)
            for (int k = 0; k < child.count; k++)
                Furnish(Child(go.name + k, go.transform), child.spec, owner, depth, new List<Type>());
    }

    static Type ComponentType(string name)
    {
        return Game.GetType(name) ?? typeof(Object).Assembly.GetTypes().First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
    }
}
