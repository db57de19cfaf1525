// Stand-in for the maker's SDK parts named once under QUADETRA: Logger, Yosh (the data tables), GameServices, IAP.
// Test-only switch: IAP.TestSucceedNext. Nothing in src, host or any setting/file sets it; only a test's own code may.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace QUADETRA.QUADETRALogger
{
    public static class Logger
    {
        public static void d(string message)
        {
            Debug.Log(message);
        }
    }
}

namespace QUADETRA.QUADETRAYosh
{
    /// <summary>Reads tables from Resources/GameData.json beside the program: {"TableName": [ {row}, ... ], ...}.</summary>
    public class Yosh
    {
        public static readonly Yosh Instance = new Yosh();

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        public void SelectTable<T>(Action<List<T>> callback)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "GameData.json");
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                callback(doc.RootElement.GetProperty(typeof(T).Name).Deserialize<List<T>>(options));
            }
        }
    }
}

namespace QUADETRA.QUADETRAPlayServices
{
    public enum AndroidLeaderboards { MajorTomLeaderboard }

    public class GameServices
    {
        public void PostScore(int score, AndroidLeaderboards leaderboard)
        {
            Debug.Log("[GameServices] score " + score + " posted to " + leaderboard);
        }
    }
}

namespace QUADETRA.POAIAP
{
    public enum IAPProductEnum { DoubleGold, DoubleLives }

    /// <summary>The store: every purchase fails (calls back false) unless a test set TestSucceedNext to that product.</summary>
    public static class IAP
    {
        /// <summary>TEST ONLY: the next Purchase of this product succeeds once, then it is cleared.</summary>
        public static IAPProductEnum? TestSucceedNext;

        public static void Purchase(IAPProductEnum product, Action<bool> callback)
        {
            bool paid = TestSucceedNext == product;
            if (paid)
            {
                TestSucceedNext = null;
            }
            Debug.Log("[IAP] purchase " + product + (paid ? " succeeded" : " failed"));
            callback(paid);
        }
    }
}
