using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The four card toggles of a round. Picks follow the game state: a first card, then after the
/// operator a second card, which starts the calculation.
/// </summary>
public class CardToggleController : MonoBehaviour
{
    public GameController gameController;
    public Toggle[] cardToggles;

    int[] dealValues = new int[4];
    int[] cardValues = new int[4];
    int firstCardIndex = -1;
    int secondCardIndex = -1;

    void Awake() {
        for (int i = 0; i < cardToggles.Length; i++) {
            int index = i;
            cardToggles[i].onValueChanged.AddListener(isOn => CardOnValueChanged(index, isOn));
        }
    }

    void CardOnValueChanged(int index, bool isOn) {
        GameController.GameState state = gameController.GetGameState();
        // The controllers' own resets happen while CALCULATING.
        if (state == GameController.GameState.CALCULATING) {
            return;
        }

        if (isOn && state == GameController.GameState.START) {
            firstCardIndex = index;
            gameController.SetGameState(GameController.GameState.FIRST_PICK);
        }
        else if (isOn && state == GameController.GameState.SECOND_PICK) {
            secondCardIndex = index;
            gameController.SetGameState(GameController.GameState.CALCULATING);
            gameController.Calculate();
        }
        else if (!isOn && index == firstCardIndex) {
            // the picked first card clicked again
            firstCardIndex = -1;
            gameController.SetGameState(GameController.GameState.START);
        }
        else {
            // out of turn, the toggle goes back
            cardToggles[index].isOn = index == firstCardIndex;
        }
    }

    public void SetCardValue(int index, int value, bool isNewDeal) {
        cardValues[index] = value;
        if (isNewDeal) {
            dealValues[index] = value;
        }
        cardToggles[index].GetComponent<Text>().text = value.ToString();
    }

    public int GetCardValue(int index) {
        return cardValues[index];
    }

    public int GetFirstCardIndex() {
        return firstCardIndex;
    }

    public int GetSecondCardIndex() {
        return secondCardIndex;
    }

    // The first card is merged away and the second shows the result.
    public void CalculationDone(int result) {
        cardToggles[firstCardIndex].gameObject.SetActive(false);
        SetCardValue(secondCardIndex, result, false);
        ResetLastPick();
    }

    public void ResetPickCache() {
        firstCardIndex = -1;
        secondCardIndex = -1;
    }

    public void ResetLastPick() {
        cardToggles[firstCardIndex].isOn = false;
        cardToggles[secondCardIndex].isOn = false;
        ResetPickCache();
    }

    public void ResetAll() {
        NextRound();
        for (int i = 0; i < cardToggles.Length; i++) {
            SetCardValue(i, dealValues[i], false);
        }
    }

    public void NextRound() {
        foreach (Toggle card in cardToggles) {
            card.gameObject.SetActive(true);
            card.isOn = false;
        }
        ResetPickCache();
    }
}
