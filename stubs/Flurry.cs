// Stand-in for the Flurry analytics plugin (Analytics.Flurry, FlurryAndroid): written from this project's callers; keeps the key, session, user and events and never sends anything.
using System.Collections.Generic;
using UnityEngine;

namespace Analytics
{
    public sealed class Flurry
    {
        static Flurry instance;
        public static Flurry Instance { get { return instance ?? (instance = new Flurry()); } }

        public string ApiKey { get; private set; }
        public string UserId { get; private set; }
        public List<string> Events { get; } = new List<string>();

        public void StartSession(string iosApiKey, string androidApiKey)
        {
            ApiKey = Application.platform == RuntimePlatform.IPhonePlayer ? iosApiKey : androidApiKey;
            FlurryAndroid.sessionKey = Application.platform == RuntimePlatform.Android && !string.IsNullOrEmpty(ApiKey) ? ApiKey : null;
        }

        public void LogUserID(string userId) { UserId = userId; }
        public void LogEvent(string eventName) { Events.Add(eventName); }

        internal static void ResetStatics() { instance = null; FlurryAndroid.sessionKey = null; }
    }

    public static class FlurryAndroid
    {
        internal static string sessionKey;
        public static bool IsSessionActive() { return sessionKey != null; }
    }
}
