/*
 * A single on-screen message box reached through static methods. The first instance to wake stores
 * its text and GameObject in static fields, and Show, Hide and IsActive act on those. Before any
 * instance has woken, Show only logs and the other two do nothing.
 */
using UnityEngine;

public class MessageText : MonoBehaviour
{
    public UnityEngine.UI.Text text;

    static UnityEngine.UI.Text textObj;
    public static GameObject selfObj;
    static bool initialized;

    static bool isActive;

    void Awake()
    {
        init();
    }

    public void init() {
        // A loaded scene's new instance takes over from one that was destroyed with its scene.
        if (!initialized || selfObj == null) {
            textObj = text;
            selfObj = this.gameObject;
            initialized = true;
            isActive = false;
        }
    }

	public static void Show(string message) {
        if (initialized) {
            textObj.text = message;
            // The object is only activated when it is inactive, but the text is replaced in either
            // case.
            if (!selfObj.activeSelf)
            selfObj.SetActive(true);
            isActive = true;
        } else {
            Debug.Log("MessageText is not initialized");
        }
    }

    public static void Hide() {
        if (initialized) {
            selfObj.SetActive(false);
            isActive = false;
        }
    }

    public static bool IsActive() {
        // Before initialization this returns false instead of the static flag's value.
        if (initialized)
        return isActive;
        return false;
    }
}
