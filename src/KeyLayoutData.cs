using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// KeyLayoutData Class holding keyboard layout data
/// </summary>
public class KeyLayoutData
{
    public enum Types
    {
        Dvorak,
        AZERTY,
        Standard
    }

    /** Static **/
    public static Dictionary<KeyLayoutData.Types, KeyLayout> layouts = new Dictionary<KeyLayoutData.Types, KeyLayout>()  // Map of all key layouts
    {
        {KeyLayoutData.Types.Standard, new KeyLayout(KeyLayout.defaultKeys)},
        {KeyLayoutData.Types.AZERTY, new KeyLayout(new Dictionary<KeyCode, KeyCode>()
            {
                // Switch key W -> Z
                { KeyCode.W, KeyCode.Z },
                // Switch key A -> Q
                { KeyCode.A, KeyCode.Q }
            })
        },
        {KeyLayoutData.Types.Dvorak, new KeyLayout(new Dictionary<KeyCode, KeyCode>()
            {
                // Switch key W -> ,
                { KeyCode.W, KeyCode.Comma },
                // Switch key S -> O
                { KeyCode.S, KeyCode.O },
                // Switch key D -> E
                { KeyCode.D, KeyCode.E }
            })
        }
    };
}
