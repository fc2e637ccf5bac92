using UnityEngine;

/// <summary>
/// Process-wide static slots; deviceId identifies this device in the takeover and LINE server
/// requests.
/// </summary>
public class Global : MonoBehaviour {
    /// <summary>
    /// コンポーネントを呼び出すクラス
    /// </summary>
    public static MonoBehaviour mono = null;
    /// <summary>
    /// シーンそのものを参照するクラス
    /// </summary>
    public static SceneManager scene = null;

    public static string deviceId;
    public static string country;

}
