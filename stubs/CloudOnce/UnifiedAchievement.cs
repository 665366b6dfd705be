// Stand-in for CloudOnce: UnifiedAchievement, an achievement of the platform's service. There is no service here, so its state is kept locally (in PlayerPrefs).
using UnityEngine;

namespace Trollpants.CloudOnce
{
    public class UnifiedAchievement
    {
        readonly string key;

        public UnifiedAchievement(string internalID, string platformID) { key = "CloudOnce_Achievement_" + internalID; }

        public bool IsUnlocked { get { return PlayerPrefs.GetInt(key + "_unlocked", 0) == 1; } }
        public double Progress { get { return PlayerPrefs.GetFloat(key + "_progress", 0f); } }

        public void Unlock()
        {
            PlayerPrefs.SetFloat(key + "_progress", 100f);
            PlayerPrefs.SetInt(key + "_unlocked", 1);
        }

        public void Increment(double currentProgress, double targetProgress)
        {
            if (currentProgress >= targetProgress) Unlock();
            else PlayerPrefs.SetFloat(key + "_progress", (float)(currentProgress / targetProgress * 100.0));
        }
    }
}
