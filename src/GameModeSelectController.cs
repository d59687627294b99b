using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene. Both modes start GameScene, which reads isTrainingMode.
/// </summary>
public class GameModeSelectController : MonoBehaviour
{
    public AudioClip clickSound;

    public void NormalModeOnClick() {
        StartGame(0);
    }

    public void TrainingModeOnClick() {
        StartGame(1);
    }

    void StartGame(int isTrainingMode) {
        PlayerPrefs.SetInt("isTrainingMode", isTrainingMode);
        SoundManager.GetInstance().PlaySFX(clickSound, 0.8f);
        SceneManager.LoadScene("GameScene");
    }
}
