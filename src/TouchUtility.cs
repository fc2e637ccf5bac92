/*
 * Counts clicks on its GameObject and reacts to each one that `limit` still allows. A nonzero
 * `scene` switches scene through Global.scene.SceneChange. Otherwise each listed target with a
 * method name gets that message, with this component as the argument. OnClick is private and not
 * called here. GetClick lets a poller read the click flag once.
 */
using UnityEngine;
using System;

public class TouchUtility : MonoBehaviour
{
    [Serializable]
    public class SendGameObject
    {
        public GameObject gameObject;
        public string methodName = "OnClick";

        public SendGameObject(GameObject gameObject, string methodName)
        {
            this.gameObject = gameObject;
            this.methodName = methodName;
        }
    }

    public int index;
    public string name;
    /// <summary>
    /// 0の場合、シーンを変えない
    /// </summary>
    public SceneManager.Scene scene;
    /// <summary>
    /// Click budget: any negative value means unlimited, 0 ignores clicks, and a positive value
    /// counts down. For example, 2 allows two clicks and then stops.
    /// </summary>
    public int limit = -1;
    public SendGameObject[] sendGameObject = new SendGameObject[] { new SendGameObject(null, "OnClick") };

    private bool isClick;

    /// <summary>
    /// Reading clears the flag, so after one click two calls return true and then false.
    /// </summary>
    public bool GetClick()
    {
        bool r = this.isClick;
        this.isClick = false;
        return r;
    }

    void OnClick()
    {
        if (limit == 0) return;
        if (limit > 0) limit--;
        this.isClick = true;
        // 現在のシーンを更新
        if (scene != 0)
        {
            // Returning here means targets get no message on a click that changes scene.
            Global.scene.SceneChange(scene);
            return;
        }
        if (sendGameObject != null)
        {
            if (sendGameObject != null)
            {
                for (int i = 0; i < sendGameObject.Length; i++)
                {
                    if (sendGameObject[i] != null)
                    {
                        if (sendGameObject[i].gameObject && !string.IsNullOrEmpty(sendGameObject[i].methodName))
                        {
                            // With DontRequireReceiver, a target that lacks the method is skipped
                            // without an error.
                            sendGameObject[i].gameObject.SendMessage(sendGameObject[i].methodName, this, SendMessageOptions.DontRequireReceiver);
                        }
                    }
                }
            }
        }
    }
    void Awake()
    {
        this.isClick = false;
        if (string.IsNullOrEmpty(name))
        {
            name = gameObject.name;
        }
    }
}
