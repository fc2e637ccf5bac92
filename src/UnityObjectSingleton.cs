/*
 * Keeps the last instance to run Awake; null before any Awake.
 */
using UnityEngine;

public class UnityObjectSingleton : MonoBehaviour {
    private static Object instance;
    public static Object GetInstance ()
    {
        return instance;
    }
    void Awake ()
    {
        instance = this;
    }
}
