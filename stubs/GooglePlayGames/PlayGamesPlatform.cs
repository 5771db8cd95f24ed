// Stand-in for Google Play Games' GooglePlayGames.PlayGamesPlatform and GooglePlayGames.BasicApi (configuration, data source); sign-in is UnityEngine.Social's local user.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        readonly ISavedGameClient savedGame = new FileSavedGameClient();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ??= new PlayGamesPlatform(); }
        }

        public ISavedGameClient SavedGame { get { return savedGame; } }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Console.WriteLine("PlayGames: initialize (saved games " + (configuration.EnableSavedGames ? "on" : "off") + ")");
            instance = new PlayGamesPlatform();
        }

        /// <summary>
        /// Unlike the plugin's Activate, which also makes this platform Social.Active, this only
        /// logs and returns Instance; InitializeInstance likewise stores no configuration.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Console.WriteLine("PlayGames: activate");
            return Instance;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public struct PlayGamesClientConfiguration
    {
        public bool EnableSavedGames { get; private set; }
        public bool RequireGooglePlus { get; private set; }

        public class Builder
        {
            bool savedGames, googlePlus;

            public Builder EnableSavedGames() { savedGames = true; return this; }
            public Builder RequireGooglePlus() { googlePlus = true; return this; }
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { EnableSavedGames = savedGames, RequireGooglePlus = googlePlus };
            }
        }
    }
}
