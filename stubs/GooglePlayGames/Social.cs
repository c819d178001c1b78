// Stand-in for Unity's UnityEngine.Social and UnityEngine.SocialPlatforms (engine not available here): the active
// social platform (Google Play Games, see PlayGamesPlatform) and its local user.
using System;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine {
    using UnityEngine.SocialPlatforms;

    public static class Social {
        public static ISocialPlatform Active { get; set; } = GooglePlayGames.PlayGamesPlatform.Instance;

        public static ILocalUser localUser { get { return Active.localUser; } }
    }
}
