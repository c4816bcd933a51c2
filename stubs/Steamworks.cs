// Stand-in for Steamworks.NET (SteamManager, Steamworks.SteamFriends): written from this project's callers; no Steam client runs here, so Steam is never initialized.
using System;
using UnityEngine;

public partial class SteamManager : MonoBehaviour
{
    public static bool Initialized { get { return false; } }
}

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            if (!SteamManager.Initialized) throw new InvalidOperationException("Steam is not initialized: no Steam client.");
            return "";
        }
    }
}
