// Stand-in for the sign-in and saved-game service (the Play Games plugin). Sign-in always
// succeeds; each saved game is a file of that name in SavedGameFolder.path, so a copy can be put
// there by hand.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance { get { return instance; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser { get; } = new LocalUser();
        public ISavedGameClient SavedGame { get; } = new FolderClient();

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds at once, with no account or prompt; the real plugin can
                // report false and leave authenticated false.
                authenticated = true;
                callback(true);
            }
        }

        sealed class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public bool IsOpen { get { return true; } }
        }

        sealed class FolderClient : ISavedGameClient
        {
            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                // Open always succeeds and ignores the data source and conflict strategy; the real
                // plugin reads cache or network and can return a failure status.
                callback(SavedGameRequestStatus.Success, new Metadata { Filename = filename });
            }

            /// <summary>A saved game that was never written reads as no data.</summary>
            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                string file = Path.Combine(SavedGameFolder.path, metadata.Filename);
                completedCallback(SavedGameRequestStatus.Success, File.Exists(file) ? File.ReadAllBytes(file) : new byte[0]);
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                Directory.CreateDirectory(SavedGameFolder.path);
                // The metadata update is ignored and the bytes replace a local file, where the
                // real plugin commits them to the player's cloud save.
                File.WriteAllBytes(Path.Combine(SavedGameFolder.path, metadata.Filename), updatedBinaryData);
                callback(SavedGameRequestStatus.Success, metadata);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource
    {
        ReadCacheOrNetwork,
    }

    public sealed class PlayGamesClientConfiguration
    {
        public sealed class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime,
    }

    public enum SavedGameRequestStatus
    {
        Success,
    }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        bool IsOpen { get; }
    }

    public sealed class SavedGameMetadataUpdate
    {
        public sealed class Builder
        {
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate();
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    /// <summary>The folder of the saved games; the host sets it.</summary>
    public static class SavedGameFolder
    {
        public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3wave", "saves");
    }
}
