using UnityEngine;

public class StandUpAnimation : MonoBehaviour
{

    static bool _isAllowed = false;
    /// <summary>
    /// Reading this consumes the flag: a read returns the current value and resets it to false, so
    /// only one reader sees true after each set.
    /// </summary>
    public static bool isAllowed
    {
        get
        {
            bool whatam1 = _isAllowed;
            _isAllowed = false;
            return whatam1;
        }
        set
        {
            _isAllowed = value;
        }
    }

    void Awake()
    {
        isAllowed = true;
    }

}
