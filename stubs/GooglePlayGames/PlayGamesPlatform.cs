// Stand-in for the Google Play Games plug-in: Activate is logged (the Social stand-in answers sign-in and scores).
using UnityEngine;

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate()
        {
            Debug.Log("[PlayGames] activated");
        }
    }
}
