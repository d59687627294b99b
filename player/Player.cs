// The console player does Unity's part for this game: it builds the three scenes in code, runs the
// frame loop, turns typed commands into clicks and keys, and prints the screen as text.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Player
{
    // four frames a second
    const float FrameTime = 0.25f;

    /// <summary>
    /// Reads commands until input ends, when ReadLine gives null, and prints the screen once after
    /// start-up and again after each command, including unknown ones.
    /// </summary>
    public static void Main() {
        Start();
        Console.WriteLine(Screen());
        string line;
        while ((line = Console.ReadLine()) != null) {
            Command(line);
            Console.WriteLine(Screen());
        }
    }

    public static void Start() {
        // The builders must be registered before LoadScene, because the scene switch looks its
        // name up in this dictionary and an unregistered name would throw there.
        SceneManager.scenes["GameModeSelectScene"] = BuildGameModeSelectScene;
        SceneManager.scenes["GameScene"] = BuildGameScene;
        SceneManager.scenes["EndScene"] = BuildEndScene;
        SceneManager.LoadScene("GameModeSelectScene");
        // LoadScene only records the pending name, so this zero-length frame is what removes
        // nothing, builds GameModeSelectScene and runs its Awake and Start; without it the first
        // screen would show no objects and an empty scene name.
        Engine.Frame(0f);
    }

    // click NAME, escape, or wait N (seconds)
    public static void Command(string line) {
        // Empty entries are dropped, so "click   Card0" still splits into exactly two words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A click or an escape advances one frame, so a scene change it asks for, or an Update
        // that reads the key, has happened before the screen is printed.
        int frames = 1;
        if (words.Length == 2 && words[0] == "click") {
            // Find only sees objects that are active in their hierarchy, so a hidden card or
            // dialogue button reports that nothing is named so.
            Selectable target = GameObject.Find(words[1])?.GetComponent<Selectable>();
            if (target == null || !target.interactable) {
                Console.WriteLine(target == null ? "Nothing to click is named " + words[1] : words[1] + " is blocked");
                return;
            }
            if (target is Toggle toggle) {
                // Flipping isOn fires the toggle's listeners, which is how the card and operator
                // controllers learn of the click.
                toggle.isOn = !toggle.isOn;
            } else {
                ((Button)target).onClick.Invoke();
            }
        } else if (words.Length == 1 && words[0] == "escape") {
            // The key is held only for the next frame: Update sees it there, and the frame clears
            // it at its end.
            Input.Press(KeyCode.Escape);
        } else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out int seconds)) {
            // Seconds become whole frames of 0.25 s, so "wait 29" runs 116 frames; zero or a
            // negative number runs none.
            frames = (int)(seconds / FrameTime);
        } else {
            // A command that is not recognised runs no frame at all.
            Console.WriteLine("Unknown command: " + line);
            return;
        }
        for (int i = 0; i < frames; i++) {
            Engine.Frame(FrameTime);
        }
    }

    // The scene's name, then a line for each active text, with the state of its toggle if it has one.
    public static string Screen() {
        string screen = "== " + SceneManager.GetActiveScene().name + " ==";
        // Only components on active objects are listed, in creation order, so inactive prefabs and
        // merged-away cards do not appear.
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
            Toggle toggle = text.GetComponent<Toggle>();
            // A toggle that is on but not interactable prints as " [on, blocked]"; a text with no
            // toggle adds nothing.
            string state = toggle == null ? "" : (toggle.isOn ? " [on" : " [off") + (toggle.interactable ? "]" : ", blocked]");
            screen += "\n" + text.gameObject.name + state + ": " + text.text;
        }
        return screen;
    }

    static GameObject Make(string name, Transform parent) {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    static GameObject Label(string name, string text, Transform parent) {
        GameObject g = Make(name, parent);
        g.AddComponent<Text>().text = text;
        return g;
    }

    static Button MakeButton(string name, string text, Transform parent) {
        // The button and its label share one object, so Screen prints the label under the button's
        // name.
        return Label(name, text, parent).AddComponent<Button>();
    }

    // The scene's SoundManager and its Canvas.
    static Transform MakeCanvas() {
        // Each scene makes its own SoundManager, and its Awake sets the static instance that is
        // used from then on.
        GameObject soundManager = Make("SoundManager", null);
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<SoundManager>();
        GameObject canvas = Make("Canvas", null);
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    // Prefabs are kept inactive; their copies show themselves.
    static GameObject MakeDialoguePrefab() {
        GameObject prefab = Make("QuitDialogue", null);
        prefab.SetActive(false);
        PopupDialogue dialogue = prefab.AddComponent<PopupDialogue>();
        dialogue.titleText = Label("DialogueTitle", "", prefab.transform).GetComponent<Text>();
        dialogue.contentText = Label("DialogueContent", "", prefab.transform).GetComponent<Text>();
        dialogue.confirmButton = MakeButton("ConfirmButton", "Confirm", prefab.transform);
        dialogue.cancelButton = MakeButton("CancelButton", "Cancel", prefab.transform);
        return prefab;
    }

    static void BuildGameModeSelectScene() {
        Transform canvas = MakeCanvas();
        // Fields set after AddComponent are in place before Awake, because the engine runs Awake
        // only after the builder returns.
        GameModeSelectController controller = Make("GameModeSelectController", null).AddComponent<GameModeSelectController>();
        controller.clickSound = Clip("click");
        Make("GoogleMobileAdsManager", null).AddComponent<GoogleMobileAdsManager>();
        MakeButton("NormalModeButton", "Normal", canvas).onClick.AddListener(controller.NormalModeOnClick);
        MakeButton("TrainingModeButton", "Training", canvas).onClick.AddListener(controller.TrainingModeOnClick);
    }

    static void BuildGameScene() {
        Transform canvas = MakeCanvas();
        GameController game = Make("GameController", null).AddComponent<GameController>();
        // With ten values repeated four times there are 40 cards, which fits the 36 left that the
        // tests expect after the first deal of four.
        game.CardMaxValue = 10;
        game.CardRepeatAmount = 4;
        game.AnswerValue = 24;
        game.TimeOfEachRound = 30;
        // Tips starts on the first entry; the tests read these texts after each step of a pick.
        game.tipsArray = new[] { "Pick a card", "Pick an operator", "Pick another card" };
        game.canvas = canvas.GetComponent<Canvas>();

        game.cardGroup = Make("CardGroup", canvas);
        CardToggleController cards = game.cardGroup.AddComponent<CardToggleController>();
        cards.gameController = game;
        // Each card's value text and its toggle sit on one object, so SetCardValue writes the text
        // the screen shows; the array order gives the indexes 0 to 3.
        cards.cardToggles = new[] { "Card0", "Card1", "Card2", "Card3" }
            .Select(name => Label(name, "", game.cardGroup.transform).AddComponent<Toggle>()).ToArray();

        game.operatorGroup = Make("OperatorGroup", canvas);
        OperatorsToggle operators = game.operatorGroup.AddComponent<OperatorsToggle>();
        operators.gameController = game;
        // "Plus +" gives an object named Plus that shows "+"; the order must match OperatorType,
        // because Awake maps index i to PLUS + i.
        operators.operatorToggles = new[] { "Plus +", "Minus -", "Multiply x", "Divide /" }
            .Select(o => Label(o.Split(' ')[0], o.Split(' ')[1], game.operatorGroup.transform).AddComponent<Toggle>()).ToArray();
        // The blocker is up until the first card is picked.
        operators.SetOperatorBlockerActive(true);

        game.tipsText = Label("Tips", game.tipsArray[0], canvas);
        game.remainingValObj = Label("RemainingValue", "", canvas);
        game.TimerNode = Make("TimerNode", canvas);
        game.TimeValueObj = Label("TimeValue", "", game.TimerNode.transform);
        game.bgHighlight = Make("bgHighlight", canvas);
        game.bgHighlight.AddComponent<Animator>();
        MakeButton("PassButton", "Pass", canvas).onClick.AddListener(game.PassButtonOnClick);
        MakeButton("ResetButton", "Reset", canvas).onClick.AddListener(game.ResetButtonOnClick);
        MakeButton("BackButton", "Back", canvas).onClick.AddListener(game.BackBtnOnClick);

        // Root-level and inactive, so only copies are shown; the Text that msgText points to is on
        // the same object, so a copy's msgText points at the copy's own Text.
        game.PopUpMsgPrefab = Label("PopUpMsg", "", null);
        game.PopUpMsgPrefab.SetActive(false);
        game.PopUpMsgPrefab.AddComponent<PopUpMsg>().msgText = game.PopUpMsgPrefab.GetComponent<Text>();
        game.dialoguePrefabPtr = MakeDialoguePrefab();
        game.onClickSfx = Clip("click");
        game.correctSfx = Clip("correct");
        game.wrongSfx = Clip("wrong");
    }

    static void BuildEndScene() {
        Transform canvas = MakeCanvas();
        EndSceneController end = Make("EndSceneController", null).AddComponent<EndSceneController>();
        end.clickSound = Clip("click");
        end.canvas = canvas.GetComponent<Canvas>();
        end.dialoguePrefabPtr = MakeDialoguePrefab();
        end.scoreText = Label("ScoreValue", "", canvas).GetComponent<Text>();
        MakeButton("BackToMainButton", "Back to main", canvas).onClick.AddListener(end.BackToMainOnClick);
        // This reuses the name BackButton, which is safe only because the game scene's objects are
        // removed before this one is built.
        MakeButton("BackButton", "Back", canvas).onClick.AddListener(end.BackBtnOnClick);
    }
}
