using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dialogue with a title, a content text and Confirm and Cancel buttons, which call the
/// delegates that its owner sets.
/// </summary>
public class PopupDialogue : MonoBehaviour
{
    public delegate void DialogueDelegate();

    public DialogueDelegate myConfirmDelegate;
    public DialogueDelegate myCancelDelegate;

    public Text titleText;
    public Text contentText;
    public Button confirmButton;
    public Button cancelButton;

    public void init() {
        confirmButton.onClick.AddListener(() => myConfirmDelegate());
        cancelButton.onClick.AddListener(() => myCancelDelegate());
    }

    public void SetUpDialogue(string title, string content) {
        titleText.text = title;
        contentText.text = content;
    }

    public void ShowDialogue() {
        gameObject.SetActive(true);
    }

    public void HideDialogue() {
        gameObject.SetActive(false);
    }
}
