/*
 * Runs a card arithmetic game: a deck holding each value from 1 to CardMaxValue, CardRepeatAmount
 * times, is dealt four cards per round. The player picks two cards and an operator, and Calculate
 * merges them into one card until one is left, which is checked against AnswerValue. A correct
 * answer adds to the score and deals the next round, and a wrong one resets the current round.
 * When the deck is empty, the score is written to PlayerPrefs and the end scene is loaded. In
 * training mode a per-round countdown passes the round when it runs out, and myGameState selects
 * the tip text shown to the player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [Header("Game Parameters")]
    public int                              CardMaxValue;
    public int                              CardRepeatAmount;
    /// <summary>
    /// The value the last remaining card must equal for the round to count as correct.
    /// </summary>
    public int                              AnswerValue;
    /// <summary>
    /// Round length in seconds; it only counts down in training mode.
    /// </summary>
    public int                              TimeOfEachRound;
    /// <summary>
    /// Indexed by state: START uses 0, FIRST_PICK 1 and SECOND_PICK 2, so it needs at least three
    /// entries.
    /// </summary>
    public string[]                         tipsArray;

    [Header("Toggles")]
    public GameObject                       cardGroup;
    public GameObject                       operatorGroup;
    CardToggleController                    cardToggleController;
    OperatorsToggle                         operatorsToggleController;

    [Header("Objects")]
    public GameObject                       tipsText;
    public GameObject                       remainingValObj;
    public GameObject                       TimeValueObj;
    public GameObject                       bgHighlight;
    public GameObject                       PopUpMsgPrefab;
    public GameObject                       TimerNode;
    public GameObject                       dialoguePrefabPtr;
    public Canvas                           canvas;

    [Header("Game State")]
    public GameState                        myGameState;


    /// <summary>
    /// Undealt cards; each dealt card is removed from this list.
    /// </summary>
    List<int>                               cardList;
    List<GameObject>                        cardObjList;
    /// <summary>
    /// Cards still on the table this round; each Calculate merges two into one, so it goes 4, 3, 2,
    /// 1 and the answer is checked at 1.
    /// </summary>
    int                                     currentCardRemaining = 4;
    /// <summary>
    /// Count of undealt cards, shown in the remaining-cards text.
    /// </summary>
    int                                     totalCardNo;
    int                                     roundTimer;
    /// <summary>
    /// Number of correctly solved rounds, saved as the score at the end.
    /// </summary>
    int                                     correctAnsCount;

    GameObject                              card0;
    GameObject                              card1;
    GameObject                              card2;
    GameObject                              card3;

    [Header("Audio")]
    public AudioClip                        onClickSfx;
    public AudioClip                        correctSfx;
    public AudioClip                        wrongSfx;

    Text                                    remainingText;
    Text                                    timerText;

    private bool isTrainingMode;
    private PopupDialogue _dialogue;
    private bool isDialogueOpen = false;

    void Start() {
        cardToggleController = cardGroup.GetComponent<CardToggleController>();
        operatorsToggleController = operatorGroup.GetComponent<OperatorsToggle>();

        // initialize card number
        cardList = new List<int>();
        for (int i = 1; i <= CardMaxValue; i++) {
            for (int j = 0; j < CardRepeatAmount; j++) {
                cardList.Add(i);
            }
        }

        totalCardNo = cardList.Count;

        // These must be fetched before RandomCards runs, because it writes remainingText.
        remainingText = remainingValObj.GetComponent<Text>();
        timerText = TimeValueObj.GetComponent<Text>();

        if (PlayerPrefs.GetInt("isTrainingMode", 0) == 1)
        {
            isTrainingMode = true;
        }
        else {
            isTrainingMode = false;
        }

        // do a random of 4 cards
        RandomCards();

        // The timer text is set even when the timer node is hidden outside training mode.
        roundTimer = TimeOfEachRound;
        timerText.text = roundTimer.ToString();
        if (isTrainingMode)
        {
            TimerNode.gameObject.SetActive(true);
            // Called by name, first after one second and then every second.
            InvokeRepeating("TimerCountDown", 1f, 1f);
        }
        else {
            TimerNode.gameObject.SetActive(false);
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackBtnOnClick();
        }
    }

    void TimerCountDown() {
        // Pre-decrement: with TimeOfEachRound 30, the thirtieth tick reaches 0 and passes the
        // round, which resets roundTimer to 30, so the line below shows 30.
        if (--roundTimer == 0)
        {
            PassButtonOnClick();
        }

        timerText.text = roundTimer.ToString();
    }

    // game controller part -------------------------------------

    public enum GameState {
        START,
        FIRST_PICK,
        SECOND_PICK,
        CALCULATING,
        END_GAME,
    };

    public GameState GetGameState() {
        return myGameState;
    }

    /// <summary>
    /// START resets the operator and blocks the operator buttons, FIRST_PICK unblocks them, and any
    /// other state only refreshes the tips.
    /// </summary>
    public void SetGameState(GameState gameState) {
        myGameState = gameState;

        if (gameState == GameState.START) {
            operatorsToggleController.ResetOperator();
            operatorsToggleController.SetOperatorBlockerActive(true);
        }
        else if (gameState == GameState.FIRST_PICK) {
            operatorsToggleController.SetOperatorBlockerActive(false);
        }

        // update tips
        UpdateTips();
    }

    /// <summary>
    /// Reads the two picked cards from the card controller, applies the toggled operator, and hands
    /// the result back as a new card. Every branch uses integer arithmetic, so the float result
    /// always holds a whole number before the cast.
    /// </summary>
    public void Calculate() {
        int firstCardIndex = cardToggleController.GetFirstCardIndex();
        int secondCardIndex = cardToggleController.GetSecondCardIndex();
        int firstCardValue = cardToggleController.GetCardValue(firstCardIndex);
        int secondCardValue = cardToggleController.GetCardValue(secondCardIndex);

        float result = 0;

        // If the toggled operator is none of the four below, result stays 0.
        OperatorsToggle.OperatorType toggledOperator = operatorsToggleController.GetToogledOperator();

        if (toggledOperator == OperatorsToggle.OperatorType.PLUS) {
            result = firstCardValue + secondCardValue;
        }
        else if (toggledOperator == OperatorsToggle.OperatorType.MINUS) {
            result = firstCardValue - secondCardValue;
        }
        else if (toggledOperator == OperatorsToggle.OperatorType.MULTIPLY) {
            result = firstCardValue * secondCardValue;
        }
        else if (toggledOperator == OperatorsToggle.OperatorType.DIVIDE) {
            if (secondCardValue != 0) {
                // Only exact division is accepted: 8 / 2 gives 4, while 7 / 2 is rejected.
                if (firstCardValue % secondCardValue == 0)
                {
                    result = firstCardValue / secondCardValue;
                }
                else {
                    // pop up message and leave
                    ShowPopupMsg("Only no remainder division is allowed");
                    // The pick is undone without decrementing currentCardRemaining, so the round
                    // goes on with the same cards.
                    cardToggleController.ResetLastPick();
                    operatorsToggleController.ResetOperator();
                    myGameState = GameState.START;
                    UpdateTips();
                    return;
                }
            }
            else {
                // pop up message and leave
                ShowPopupMsg("Divided by zero is not allowed.");
                cardToggleController.ResetLastPick();
                operatorsToggleController.ResetOperator();
                myGameState = GameState.START;
                UpdateTips();
                return;
            }
        }

        cardToggleController.CalculationDone((int)result);

        currentCardRemaining--;
        // Reached after three merges; the single card left is the player's answer.
        if (currentCardRemaining == 1)
        {
            // pop up answer checker
            CheckAnswerIsCorrect((int)result);
        }
        else {
            // not finish, go back to first pick and re-allow all card to be clicked.
            cardToggleController.ResetPickCache();
            operatorsToggleController.ResetOperator();
            myGameState = GameState.START;
            // update tips
            UpdateTips();
        }
    }

    /// <summary>
    /// A wrong answer resets the round through ResetButtonOnClick without dealing new cards, and a
    /// correct one counts a point and deals the next round through PassButtonOnClick; both also
    /// play the click sound along with the result sound.
    /// </summary>
    public void CheckAnswerIsCorrect(int answer) {
        if (answer != AnswerValue)
        {
            // go back to RESET state
            bgHighlight.GetComponent<Animator>().Play("bgHighlightWrong");
            ShowPopupMsg("Wrong answer.");
            ResetButtonOnClick();

            SoundManager.GetInstance().PlaySFX(wrongSfx, 1.5f);
        }
        else {
            // prompt correct, and press skip to next round
            bgHighlight.GetComponent<Animator>().Play("bgHighlightCorrect");
            ShowPopupMsg("Correct!");
            correctAnsCount++;
            PassButtonOnClick();

            SoundManager.GetInstance().PlaySFX(correctSfx, 0.8f);
        }
    }

    /// <summary>
    /// CALCULATING and END_GAME leave the current tip text unchanged.
    /// </summary>
    public void UpdateTips() {
        if (myGameState == GameState.START)
        {
            tipsText.GetComponent<Text>().text = tipsArray[0];
        }
        else if (myGameState == GameState.FIRST_PICK)
        {
            tipsText.GetComponent<Text>().text = tipsArray[1];
        }
        else if (myGameState == GameState.SECOND_PICK)
        {
            tipsText.GetComponent<Text>().text = tipsArray[2];
        }
    }

    // end of game controller part ------------------------------

    public void ResetButtonOnClick() {
        // CALCULATING lasts only while the controllers reset; START is set again before the method
        // returns.
        myGameState = GameState.CALCULATING;
        cardToggleController.ResetAll();
        operatorsToggleController.ResetOperator();
        currentCardRemaining = 4;
        myGameState = GameState.START;
        UpdateTips();
        SoundManager.GetInstance().PlaySFX(onClickSfx, 0.8f);
    }

    public void PassButtonOnClick() {
        myGameState = GameState.CALCULATING;
        // Must be 4 again before the new deal, or the next round's answer check would come too
        // early or too late.
        currentCardRemaining = 4; // reset to 4 for compare

        cardToggleController.NextRound();
        operatorsToggleController.ResetOperator();
        RandomCards();
        myGameState = GameState.START;
        UpdateTips();

        // The timer is reset in both modes, so a round passed by hand also starts with a full
        // countdown.
        roundTimer = TimeOfEachRound;
        timerText.text = roundTimer.ToString();

        SoundManager.GetInstance().PlaySFX(onClickSfx, 0.8f);
    }

    // helper functions --------------------------------------
    void RandomCards() {
        // With 52 cards the count goes 52, 48 and so on down to 0, and the fourteenth call loads
        // the end scene. If 1 to 3 cards remain, neither branch runs and nothing is dealt.
        if (totalCardNo >= 4)
        {
            for (int i = 0; i < 4; i++) {
                // randomly select a card and pass to the toggle controller
                int randomIndex = Random.Range(0, cardList.Count);
                int randomCardValue = cardList[randomIndex];
                cardList.RemoveAt(randomIndex);   // remove the card from list
                cardToggleController.SetCardValue(i, randomCardValue, true);
            }

            totalCardNo -= 4;
            remainingText.text = totalCardNo.ToString();
        }
        else if (totalCardNo == 0) {
            // EndSceneController reads this key to display the score.
            PlayerPrefs.SetInt("Score", correctAnsCount);

            // change to End Page
            SceneManager.LoadScene("EndScene");
        }
    }

    void ShowPopupMsg(string msg) {
        GameObject popObj = Instantiate(PopUpMsgPrefab);
        // Looks the parent up by the object name "Canvas" instead of using the canvas field.
        popObj.transform.SetParent(GameObject.Find("Canvas").transform);

        // Setting the parent keeps the world transform, which can change the local scale, so the
        // scale is reset to 1.
        popObj.transform.localScale = new Vector3(1, 1, 1);
        PopUpMsg popScript = popObj.GetComponent<PopUpMsg>();
        popScript.showMsg(msg);
    }


    /// <summary>
    /// Works like the back handling in EndSceneController: Escape or the button opens the quit
    /// dialogue, or closes it if it is already open.
    /// </summary>
    public void BackBtnOnClick() {
        if (isDialogueOpen)
        {
            DialogueCancelOnClick();
        }
        else
        {
            ShowQuitGameDialogue();
        }

        SoundManager.GetInstance().PlaySFX(onClickSfx, 0.8f);
    }


    public void DialogueConfirmOnClick()
    {
        SceneManager.LoadScene("GameModeSelectScene");
        SoundManager.GetInstance().PlaySFX(onClickSfx, 0.8f);
    }

    public void DialogueCancelOnClick()
    {
        _dialogue.HideDialogue();
        isDialogueOpen = false;
        SoundManager.GetInstance().PlaySFX(onClickSfx, 0.8f);
    }

    public void ShowQuitGameDialogue()
    {
        // Created under the canvas on first use and reused afterwards, with its confirm and cancel
        // buttons bound to the handlers above.
        if (_dialogue == null)
        {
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
}
