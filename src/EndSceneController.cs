/*
 * Shows the final score saved in PlayerPrefs and handles the way back to the mode-select scene.
 * The Escape key and the back button share one path: if the quit dialogue is hidden they show it,
 * and if it is open they close it, so the isDialogueOpen flag must follow every show and hide. The
 * dialogue is created from a prefab on first use and reused afterwards; its confirm and cancel
 * buttons call back into this controller through delegates.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndSceneController : MonoBehaviour
{
    public AudioClip clickSound;

    public Canvas canvas;
    public GameObject dialoguePrefabPtr;
    public Text scoreText;

    /// <summary>
    /// Stays null until the first ShowQuitGameDialogue call, which creates it; later calls reuse
    /// the same instance.
    /// </summary>
    private PopupDialogue _dialogue;
    private bool isDialogueOpen = false;

    // GameController writes the score under this key before it loads this scene.
    void Start() {
        scoreText.text = PlayerPrefs.GetInt("Score", 0).ToString();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackBtnOnClick();
        }
    }

    public void BackBtnOnClick() {
        // When the dialogue is open, the cancel path plays the click sound itself, so the sound
        // below plays a second time.
        if (isDialogueOpen) {
            DialogueCancelOnClick();
        } else {
            ShowQuitGameDialogue();
        }

        SoundManager.GetInstance().PlaySFX(clickSound, 0.8f);
    }


    public void DialogueConfirmOnClick() {
        SceneManager.LoadScene("GameModeSelectScene");
        SoundManager.GetInstance().PlaySFX(clickSound, 0.8f);
    }

    public void DialogueCancelOnClick() {
        _dialogue.HideDialogue();
        isDialogueOpen = false;
        SoundManager.GetInstance().PlaySFX(clickSound, 0.8f);
    }

    public void ShowQuitGameDialogue () {
        // The prefab is instantiated under the canvas only once; its title, text and callbacks are
        // set here and kept for later shows.
        if (_dialogue == null) {
            GameObject pref = Instantiate(dialoguePrefabPtr, canvas.transform);
            _dialogue = pref.GetComponent<PopupDialogue>();
            _dialogue.init();
            _dialogue.SetUpDialogue("Back to main menu", "Confirm to go back to main menu?");

            // add function to delegate
            _dialogue.myConfirmDelegate = DialogueConfirmOnClick;
            _dialogue.myCancelDelegate = DialogueCancelOnClick;
        }

        _dialogue.ShowDialogue();
        isDialogueOpen = true;
    }

    public void BackToMainOnClick() {
        SceneManager.LoadScene("GameModeSelectScene");
        SoundManager.GetInstance().PlaySFX(clickSound, 0.8f);
    }
}
