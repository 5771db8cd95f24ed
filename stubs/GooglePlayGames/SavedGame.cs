// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame: saved games are files <data>/SavedGames/<name>.bin; every call answers its callback at once.
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public struct SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }
        public TimeSpan? UpdatedPlayedTime { get; private set; }

        public class Builder
        {
            string description;
            TimeSpan? playedTime;

            public Builder WithUpdatedDescription(string description) { this.description = description; return this; }
            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { this.playedTime = playedTime; return this; }
            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate { UpdatedDescription = description, UpdatedPlayedTime = playedTime };
            }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    internal sealed class FileSavedGame : ISavedGameMetadata
    {
        public bool IsOpen { get; set; }
        public string Filename { get; set; }
    }

    internal sealed class FileSavedGameClient : ISavedGameClient
    {
        static string PathOf(string filename)
        {
            foreach (char c in Path.GetInvalidFileNameChars()) filename = filename.Replace(c, '_');
            return Path.Combine(Application.persistentDataPath, "SavedGames", filename + ".bin");
        }

        /// <summary>
        /// Unlike Play Games, source and resolutionStrategy are ignored and the filename is only
        /// checked for being empty; PathOf replaces characters not allowed in file names with '_',
        /// so "a/b" and "a_b" share one file.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
        {
            SavedGameRequestStatus status = SavedGameRequestStatus.Success;
            FileSavedGame game = null;
            if (!Social.localUser.authenticated) status = SavedGameRequestStatus.AuthenticationError;
            else if (string.IsNullOrEmpty(filename)) status = SavedGameRequestStatus.BadInputError;
            else game = new FileSavedGame { IsOpen = true, Filename = filename };
            Console.WriteLine("PlayGames: open saved game '" + filename + "': " + status);
            completedCallback?.Invoke(status, game);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!(metadata is FileSavedGame game) || !game.IsOpen)
            {
                Console.WriteLine("PlayGames: read saved game: " + SavedGameRequestStatus.BadInputError);
                completedCallback?.Invoke(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string path = PathOf(game.Filename);
            byte[] data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            Console.WriteLine("PlayGames: read saved game '" + game.Filename + "': " + data.Length + " bytes");
            completedCallback?.Invoke(SavedGameRequestStatus.Success, data);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!(metadata is FileSavedGame game) || !game.IsOpen || updatedBinaryData == null)
            {
                Console.WriteLine("PlayGames: commit saved game: " + SavedGameRequestStatus.BadInputError);
                callback?.Invoke(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            string path = PathOf(game.Filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, updatedBinaryData);
            game.IsOpen = false;
            // The description and played time are only logged, not stored as Play Games would
            // store them, and the metadata passed back is closed.
            Console.WriteLine("PlayGames: commit saved game '" + game.Filename + "': " + updatedBinaryData.Length + " bytes ("
                + updateForMetadata.UpdatedDescription + ", played " + updateForMetadata.UpdatedPlayedTime + ")");
            callback?.Invoke(SavedGameRequestStatus.Success, new FileSavedGame { Filename = game.Filename });
        }
    }
}
