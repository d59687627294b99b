/*
 * Plays the game end to end through Player's typed commands and checks the printed screen, named
 * texts and captured console output. The constructor points Console at a fresh writer before
 * Player.Start, so every test sees only its own lines, and the player starts on the mode-select
 * scene each time. Tests that need known cards seed Random before clicking NormalModeButton,
 * because the deal happens while that click's frame builds the game scene. The small helpers chain
 * commands and read a card or text by object name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static, so the tests stay in one class, which runs them one at a time.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests() {
        // This has to come before Start, because AdBannerLoadsWhenTheGameStarts looks for a line
        // printed while the first scene starts.
        Console.SetOut(output);
        Player.Start();
    }

    static void Play(params string[] commands) {
        foreach (string command in commands) {
            Player.Command(command);
        }
    }

    // null while the object is hidden
    static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    /// <summary>
    /// A merged-away card is inactive, so it reads as null here.
    /// </summary>
    static string[] Cards() => new[] { Text("Card0"), Text("Card1"), Text("Card2"), Text("Card3") };

    static string Scene() => SceneManager.GetActiveScene().name;

    // This seed deals 8, 8, 3, 5 first.
    static void NormalGame() {
        UnityEngine.Random.InitState(201);
        Play("click NormalModeButton");
    }

    static void MergeInOrder(string op) {
        // Each middle card is clicked twice: once as the second card of one merge and once as the
        // first card of the next. With 8, 8, 3, 5 and Plus, this gives 16, then 19, then 24; with
        // Minus it gives 0, then -3, then -8.
        Play("click Card0", op, "click Card1", "click Card1", op, "click Card2", "click Card2", op, "click Card3");
    }

    static void Pass(int deals) => Play(Enumerable.Repeat("click PassButton", deals).ToArray());

    [Fact]
    public void AdBannerLoadsWhenTheGameStarts() {
        Assert.Contains("HandleAdLoaded event received", output.ToString());
    }

    [Fact]
    public void NormalModeDealsFourCardsWithoutTimer() {
        Play("click NormalModeButton");
        Assert.Equal("GameScene", Scene());
        Assert.All(Cards(), card => Assert.InRange(int.Parse(card), 1, 10));
        // The first deal takes 4 of the 40 cards.
        Assert.Equal("36", Text("RemainingValue"));
        Assert.Null(Text("TimeValue"));
        Assert.Contains("Sound: click", output.ToString());
    }

    [Fact]
    public void MergeShowsTheResultOnTheSecondCard() {
        NormalGame();
        Play("click Card2");
        Assert.Equal("Pick an operator", Text("Tips"));
        Play("click Multiply");
        Assert.Equal("Pick another card", Text("Tips"));
        Play("click Card3");
        // 3 x 5 = 15 lands on Card3, and Card2 is hidden.
        Assert.Equal(new[] { "8", "8", null, "15" }, Cards());
        Assert.Equal("Pick a card", Text("Tips"));
        Assert.Contains("Plus [off, blocked]", Player.Screen());
    }

    [Fact]
    public void CorrectAnswerIsScoredAndTheTenthDealEndsTheGame() {
        NormalGame();
        MergeInOrder("click Plus");
        Assert.Contains("PopUpMsg: Correct!", Player.Screen());
        Assert.Contains("bgHighlight plays bgHighlightCorrect", output.ToString());
        Assert.Contains("Sound: correct", output.ToString());
        // The correct answer deals the next four cards: 36 - 4 = 32.
        Assert.Equal("32", Text("RemainingValue"));
        // With the first deal, ten moves reach EndScene: here one correct answer and nine passes,
        // as Pass(10) does elsewhere.
        Pass(9);
        Assert.Equal("EndScene", Scene());
        Assert.Equal("1", Text("ScoreValue"));
    }

    [Fact]
    public void WrongAnswerDealsTheSameCardsAgain() {
        NormalGame();
        MergeInOrder("click Minus");
        Assert.Contains("PopUpMsg: Wrong answer.", Player.Screen());
        Assert.Contains("bgHighlight plays bgHighlightWrong", output.ToString());
        Assert.Contains("Sound: wrong", output.ToString());
        // The wrong total of -8 gives back the same deal and uses no new cards.
        Assert.Equal(new[] { "8", "8", "3", "5" }, Cards());
        Assert.Equal("36", Text("RemainingValue"));
    }

    [Fact]
    public void ResetRestoresTheDealAndPassDealsTheNext() {
        NormalGame();
        Play("click Card0", "click Plus", "click Card1", "click ResetButton");
        Assert.Equal(new[] { "8", "8", "3", "5" }, Cards());
        // the round needs three merges again
        MergeInOrder("click Plus");
        Assert.Contains("PopUpMsg: Correct!", Player.Screen());
        Play("click PassButton");
        // 36 drops to 32 after the correct answer and to 28 after the pass.
        Assert.Equal("28", Text("RemainingValue"));
    }

    [Fact]
    public void TrainingTimerCountsDownAndPassesAtZero() {
        Play("click TrainingModeButton");
        Assert.Equal("30", Text("TimeValue"));
        // One second is four frames of 0.25 s.
        Play("wait 1");
        Assert.Equal("29", Text("TimeValue"));
        // This reaches 30 seconds in all, so the timer hits zero, passes to a new deal (32 left)
        // and starts again at 30.
        Play("wait 29");
        Assert.Equal("30", Text("TimeValue"));
        Assert.Equal("32", Text("RemainingValue"));
    }

    [Fact]
    public void QuitDialogueAndBackToMainLeadToModeSelect() {
        // With 0 passes the Back button is pressed in the game scene; with 10 it is pressed on
        // EndScene, which has its own Back button and dialogue.
        foreach (int passes in new[] { 0, 10 }) {
            Play("click NormalModeButton");
            Pass(passes);
            Play("click BackButton");
            Assert.Equal("Confirm to go back to main menu?", Text("DialogueContent"));
            Play("escape");
            Assert.Null(Text("DialogueContent"));
            // Escape brings the dialogue back, and Cancel hides it again.
            Play("escape", "click CancelButton");
            Assert.Null(Text("DialogueContent"));
            Play("click BackButton", "click ConfirmButton");
            Assert.Equal("GameModeSelectScene", Scene());
        }
        Play("click NormalModeButton");
        Pass(10);
        Assert.Equal("EndScene", Scene());
        Play("click BackToMainButton");
        Assert.Equal("GameModeSelectScene", Scene());
    }

    [Fact]
    public void DivisionWithARemainderOrByZeroIsRejectedAndUsesNoCard() {
        NormalGame();
        // 3 / 5 leaves a remainder, so the cards stay as dealt.
        Play("click Card2", "click Divide", "click Card3");
        Assert.Contains("PopUpMsg: Only no remainder division is allowed", Player.Screen());
        Assert.Equal(new[] { "8", "8", "3", "5" }, Cards());
        // 8 - 8 = 0 lands on Card1, then 3 / 0 is rejected, leaving Card2 at 3.
        Play("click Card0", "click Minus", "click Card1", "click Card2", "click Divide", "click Card1");
        Assert.Contains("PopUpMsg: Divided by zero is not allowed.", Player.Screen());
        Assert.Equal(new[] { null, "0", "3", "5" }, Cards());
        Assert.Equal("Pick a card", Text("Tips"));
        // one merge is done, so the round is not over after the second
        Play("click Card1", "click Plus", "click Card2");
        Assert.Equal(new[] { null, null, "3", "5" }, Cards());
    }

    [Fact]
    public void OperatorsAreBlockedUntilAFirstCardIsPickedAndItCanBeUnpicked() {
        NormalGame();
        // Command prints the blocked message itself and runs no frame.
        Play("click Plus");
        Assert.Contains("Plus is blocked", output.ToString());
        // Card1 is clicked out of turn, so it switches straight back off.
        Play("click Card0", "click Card1");
        Assert.Contains("Card1 [off]", Player.Screen());
        Assert.Equal("Pick an operator", Text("Tips"));
        // Clicking the picked card again unpicks it, which takes the game back to START with the
        // operators blocked.
        Play("click Card0");
        Assert.Equal("Pick a card", Text("Tips"));
        Assert.Contains("Plus [off, blocked]", Player.Screen());
    }
}
