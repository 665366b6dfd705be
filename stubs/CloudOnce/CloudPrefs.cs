// Stand-in for CloudOnce: CloudPrefs' cloud-synced values. There is no cloud here, so each value is kept locally (in PlayerPrefs under its key).
using UnityEngine;

namespace Trollpants.CloudOnce.CloudPrefs
{
    public enum PersistenceType { Latest, Highest }

    public class CloudInt
    {
        readonly string key;
        readonly int defaultValue;

        public CloudInt(string key, int value, PersistenceType persistenceType) { this.key = key; defaultValue = value; }

        public int Value { get { return PlayerPrefs.GetInt(key, defaultValue); } set { PlayerPrefs.SetInt(key, value); } }
    }

    public class CloudString
    {
        readonly string key;
        readonly string defaultValue;

        public CloudString(string key, string value, PersistenceType persistenceType) { this.key = key; defaultValue = value; }

        public string Value { get { return PlayerPrefs.GetString(key, defaultValue); } set { PlayerPrefs.SetString(key, value); } }
    }
}
