using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message that removes itself after lifeTime seconds.
/// </summary>
public class PopUpMsg : MonoBehaviour
{
    public Text msgText;
    public float lifeTime = 2f;

    public void showMsg(string msg) {
        msgText.text = msg;
        gameObject.SetActive(true);
        Destroy(gameObject, lifeTime);
    }
}
