/*
 * Maps each KeyCode to the KeyCode it stands for. Any key the given map leaves out gets an
 * identity entry from a shared table, which is built lazily on first access.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Key layout class
/// </summary>
public class KeyLayout
{
    public Dictionary<KeyCode, KeyCode> keys;

    public KeyLayout(Dictionary<KeyCode, KeyCode> keys)
    {
        // The caller's dictionary is kept and filled in place, not copied.
        this.keys = keys;

        // Add empty keys that might be missing
        foreach (var key in defaultKeys)
        {
            if (!this.keys.ContainsKey(key.Key))
            {
                this.keys.Add(key.Key, key.Value);
            }
        }
    }

    private static Dictionary<KeyCode, KeyCode> _defaultKeys = null;
    public static Dictionary<KeyCode, KeyCode> defaultKeys
    {
        get
        {
            if (_defaultKeys == null)
            {
                _defaultKeys = new Dictionary<KeyCode, KeyCode>();

                var keyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));

                foreach (var keyCode in keyCodes)
                {
                    // Enum members that share a value appear more than once here, and Add would
                    // throw on the repeat.
                    if (!_defaultKeys.ContainsKey(keyCode))
                    {
                        _defaultKeys.Add(keyCode, keyCode);
                    }
                }
            }

            return _defaultKeys;
        }
    }
}
