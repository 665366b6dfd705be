/*
 * Holds a one-shot static flag: Awake sets it, and the first read of isAllowed returns it and then
 * clears it.
 */
using UnityEngine;

public class StandUpAnimation : MonoBehaviour
{

    static bool _isAllowed = false;
    public static bool isAllowed
    {
        get
        {
            bool wasAllowed = _isAllowed;
            _isAllowed = false;
            return wasAllowed;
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
