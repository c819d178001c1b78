// Stand-in for the Google Play Games plugin (GooglePlayGames, service not available here): the local player always
// signs in, and saved games are files in a folder on this machine, one per saved game name.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        private static PlayGamesPlatform instance;

        // Folder of the saved games; null means Application.persistentDataPath/SavedGames.
        public static string SavedGamesFolder;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance {
            get {
                if (instance == null) {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        /// <summary>
        /// The configuration is ignored in this stub, whereas the real method uses it to set up the
        /// shared instance.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
        }

        public static PlayGamesPlatform Activate() {
            Social.Active = Instance;
            return Instance;
        }

        private readonly LocalUser user = new LocalUser();
        private readonly SavedGameClient savedGames = new SavedGameClient();

        public ILocalUser localUser { get { return user; } }

        public ISavedGameClient SavedGame { get { return savedGames; } }

        private class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }

            /// <summary>
            /// Sign-in always succeeds here, and the callback runs before Authenticate returns; the
            /// real plugin signs in through Google Play services and can report failure.
            /// </summary>
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                callback(true);
            }
        }

        private class Metadata : ISavedGameMetadata {
            public string path;
        }

        private class SavedGameClient : ISavedGameClient {
            /// <summary>
            /// The data source and conflict strategy are ignored, and no service is contacted, so
            /// the callback always gets Success at once; the real client opens the saved game on
            /// the server and can fail.
            /// </summary>
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
                ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
                string folder = SavedGamesFolder ?? Path.Combine(Application.persistentDataPath, "SavedGames");
                callback(SavedGameRequestStatus.Success, new Metadata { path = Path.Combine(folder, filename) });
            }

            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
                string path = ((Metadata)metadata).path;
                completedCallback(SavedGameRequestStatus.Success, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
            }

            /// <summary>
            /// The metadata update is ignored here; the real client applies it, for example the
            /// description or played time, along with the data.
            /// </summary>
            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
                string path = ((Metadata)metadata).path;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, updatedBinaryData);
                callback(SavedGameRequestStatus.Success, metadata);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi {
    public enum DataSource { ReadCacheOrNetwork }

    public struct PlayGamesClientConfiguration {
        public class Builder {
            public Builder EnableSavedGames() {
                return this;
            }

            public PlayGamesClientConfiguration Build() {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame {
    public enum SavedGameRequestStatus { Success = 1 }
    public enum ConflictResolutionStrategy { UseOriginal }

    public interface ISavedGameMetadata { }

    public struct SavedGameMetadataUpdate {
        public class Builder {
            public SavedGameMetadataUpdate Build() {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }
}
