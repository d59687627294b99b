using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The four operator toggles, in OperatorType order. Only one is on at a time.
/// </summary>
public class OperatorsToggle : MonoBehaviour
{
    public enum OperatorType {
        NONE,
        PLUS,
        MINUS,
        MULTIPLY,
        DIVIDE,
    };

    public GameController gameController;
    public Toggle[] operatorToggles;

    OperatorType toggledOperator = OperatorType.NONE;

    void Awake() {
        for (int i = 0; i < operatorToggles.Length; i++) {
            OperatorType type = OperatorType.PLUS + i;
            operatorToggles[i].onValueChanged.AddListener(isOn => OperatorOnValueChanged(type, isOn));
        }
    }

    void OperatorOnValueChanged(OperatorType type, bool isOn) {
        if (isOn && gameController.GetGameState() == GameController.GameState.FIRST_PICK) {
            toggledOperator = type;
            gameController.SetGameState(GameController.GameState.SECOND_PICK);
        }
        else {
            // out of turn, the toggle goes back
            operatorToggles[type - OperatorType.PLUS].isOn = type == toggledOperator;
        }
    }

    public OperatorType GetToogledOperator() {
        return toggledOperator;
    }

    /// <summary>
    /// None toggled, and blocked again: every caller goes back to START, where a card comes first.
    /// </summary>
    public void ResetOperator() {
        toggledOperator = OperatorType.NONE;
        foreach (Toggle toggle in operatorToggles) {
            toggle.isOn = false;
        }
        SetOperatorBlockerActive(true);
    }

    public void SetOperatorBlockerActive(bool active) {
        foreach (Toggle toggle in operatorToggles) {
            toggle.interactable = !active;
        }
    }
}
