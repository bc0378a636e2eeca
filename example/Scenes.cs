// Plays the scenes' part: builds the level or menu scene as a Unity scene would hold it, fills the
// scripts' serialized fields, and turns typed commands into input, collisions and frames.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Kept after building so the commands and status lines can reach these objects; Store belongs
    /// to the menu scene, the rest to the level scene.
    /// </summary>
    public static GameObject Paddle, Floor, Finger, WinPanel, LosePanel, Store;
    public static UiManager Ui;
    public static IAPManager Menu;
    /// <summary>
    /// The three boost buttons in fireball, paddle, moves order; child 0 of each is a Checkmark
    /// that MenuStatus reports as on or off.
    /// </summary>
    static GameObject[] boosts;
    static Text[] prices;
    static readonly string[] PriceNames = { "gold12", "gold39", "gold125", "gold250", "gold720" };

    /// <summary>
    /// Reset comes first so that no object, timer or tween of the previous scene remains. Building
    /// inside Host.Load lets every reflected field be set before any Awake runs, and the closing
    /// Step then runs each Start and one Update.
    /// </summary>
    public static void BuildLevel()
    {
        Host.Reset();
        Host.Load(() =>
        {
            // Templates made by Prefab stay inactive, so tag searches and Awake skip them until
            // Instantiate makes an active copy.
            GameObject ball = Prefab("Ball", "Ball");
            ball.AddComponent<BallScript>();
            ball.AddComponent<Rigidbody2D>().isKinematic = true;
            ball.AddComponent<BoxCollider2D>();
            // The fire effect has to be the ball's child 0, because BallScript reaches it with
            // GetChild(0); it starts hidden.
            new GameObject("Fire").transform.SetParent(ball.transform);
            ball.transform.GetChild(0).gameObject.SetActive(false);

            Paddle = new GameObject("Paddle") { tag = "Paddle" };
            Paddle.transform.position = new Vector3(0, -4);
            Paddle.AddComponent<PaddleScript>();
            Paddle.AddComponent<BoxCollider2D>();
            Floor = new GameObject("Floor");
            Floor.AddComponent<FloorScript>();
            Floor.AddComponent<BoxCollider2D>();

            GameObject scoreText = Prefab("ScoreText", "Untagged");
            scoreText.AddComponent<Text>();
            scoreText.AddComponent<TextScoreScript>();
            ObjectPool pool = new GameObject("ScorePool").AddComponent<ObjectPool>();
            Set(pool, "prefab", scoreText);

            GameObject brick = Prefab("Brick", "Brick");
            // Five sprites, one per TypeBrick value, since Block_Script indexes typeSprites with
            // the brick's type.
            Set(brick.AddComponent<Block_Script>(), "typeSprites", Enumerable.Range(0, 5).Select(i => new Sprite()).ToArray());
            Set(brick.GetComponent<Block_Script>(), "breakEffect", Prefab("BreakEffect", "Untagged"));
            brick.AddComponent<BoxCollider2D>();
            brick.AddComponent<SpriteRenderer>();
            LevelsManager levels = new GameObject("LevelsManager").AddComponent<LevelsManager>();
            Set(levels, "brickPrefab", brick);
            // With origin (0, 0) and cell (1, 1), a brick in brick row r (counted from 0) and
            // column c sits at x = c, y = -r, which is the spot the hit command searches.
            Set(levels, "origin", new Vector2(0, 0));
            Set(levels, "cellSize", new Vector2(1, 1));

            WinPanel = Panel("WinPanel");
            LosePanel = Panel("LosePanel");
            Ui = new GameObject("UiManager").AddComponent<UiManager>();
            foreach (string field in new[] { "scoreText", "movesText", "livesText" })
                Set(Ui, field, new GameObject(field).AddComponent<Text>());
            Set(Ui, "winPanel", WinPanel);
            Set(Ui, "losePanel", LosePanel);
            // Three Star children of the win panel; UiManager shows the first GetStarsLevel of
            // them.
            Set(Ui, "stars", Enumerable.Range(0, 3).Select(i => Child(WinPanel, "Star")).ToArray());
            Finger = new GameObject("TutorialFinger");

            GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
            game.ballInstance = ball;
            game.paddle = Paddle;
            game.BStar = Bonus("Star");
            game.BSuperStar = Bonus("SuperStar");
            game.BFireball = Bonus("FireBall");
            game.BScale = Bonus("LargePaddle");
            game.BLive = Bonus("Live");
            game.maxLevel = 6;
            Set(game, "uiManager", Ui);
            Set(game, "tutorialFinger", Finger);
            Set(game, "_textScorePooling", pool);
            Sound();
        });
        Host.Step();
    }

    public static void BuildMenu()
    {
        Host.Reset();
        Host.Load(() =>
        {
            Store = Panel("IapStore");
            boosts = new[] { "fireballBoost", "paddleBoost", "movesBoost" }.Select(name => new GameObject(name)).ToArray();
            foreach (GameObject boost in boosts)
                Child(boost, "Checkmark").SetActive(false);
            Menu = new GameObject("IAPManager").AddComponent<IAPManager>();
            Set(Menu, "_IapStore", Store);
            Set(Menu, "fireballBoost", boosts[0]);
            Set(Menu, "paddleBoost", boosts[1]);
            Set(Menu, "movesBoost", boosts[2]);
            // After Host.Reset the previous UnityIAP is destroyed and so compares equal to null,
            // which lets this new one keep itself in its Awake.
            new GameObject("UnityIAP").AddComponent<UnityIAP>();
            new GameObject("CP_Manager").AddComponent<CP_Manager>();
            Sound();
            // Each price button carries its product id in IAPPrice_Btn.PriceName and a Text whose
            // contents MenuStatus prints.
            prices = PriceNames.Select(id =>
            {
                var button = new GameObject(id);
                button.AddComponent<IAPPrice_Btn>().PriceName = id;
                return button.AddComponent<Text>();
            }).ToArray();
        });
        Host.Step();
    }

    /// <summary>Runs one level command, then at least one frame; returns the status line.</summary>
    public static string Level(string command)
    {
        // Program passes only non-blank lines here, so w has a first word.
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameManager game = GameManager.Instance;
        switch (w[0])
        {
            case "wait":
                // "wait S" runs round(S × 64) frames, e.g. wait 0.5 gives 32, and returns without
                // the extra Step below. S is parsed with the invariant culture, so its decimal
                // point is a dot.
                Host.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                return LevelStatus();
            case "space":
                // Host.Step clears the key and touches after its frame, so each press is seen by
                // exactly one frame of Updates.
                Input.keyDown = KeyCode.Space;
                break;
            case "touch":
                Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
                break;
            case "hit":
                // "hit R C" meets the ball (game.ball, or else the first live object tagged Ball)
                // with the live brick at x = C and y = -R. "hit 0 2" finds the third cell of the
                // first brick row; with no such brick, Meet does nothing.
                Meet(game.ball == null ? GameObject.FindGameObjectWithTag("Ball") : game.ball, GameObject.FindGameObjectsWithTag("Brick")
                    .FirstOrDefault(b => b.transform.position.x == int.Parse(w[2]) && b.transform.position.y == -int.Parse(w[1])));
                break;
            case "paddle":
                // "paddle T" and "floor T" take the first live object tagged T, such as Ball or a
                // bonus tag like Live.
                Meet(GameObject.FindGameObjectWithTag(w[1]), Paddle);
                break;
            case "floor":
                Meet(GameObject.FindGameObjectWithTag(w[1]), Floor);
                break;
            default:
                return "unknown command: " + command;
        }
        Host.Step();
        return LevelStatus();
    }

    public static string LevelStatus()
    {
        GameManager game = GameManager.Instance;
        bool fire = game.ball != null && game.ball.GetComponent<BallScript>().isFireBall;
        // moves shows LimitLevel, the moves left; paddle shows the paddle's current x scale.
        return $"state={game.CurrentGameState} score={game.Score} bricks={game.bricksNumber} moves={LevelsManager.Instance.LimitLevel} " +
            $"lives={Ui.Lives} balls={GameObject.FindGameObjectsWithTag("Ball").Length} paddle={Paddle.transform.localScale.x} fireball={fire}";
    }

    /// <summary>Runs one menu command, then one frame; returns the status line.</summary>
    public static string MenuCommand(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "fireball": Menu.BuyFireball(boosts[0]); break;
            case "paddle": Menu.BuyPaddle(boosts[1]); break;
            case "moves": Menu.BuyLimits(boosts[2]); break;
            case "store": Menu.OpenCloseIAP(); break;
            case "buy": Menu.Buy(w[1]); break;
            default: return "unknown command: " + command;
        }
        Host.Step();
        return MenuStatus();
    }

    public static string MenuStatus()
    {
        string[] flags = { "Fireball", "Paddle", "Limit" };
        // Each flag shows its saved PlayerPrefs int and whether that boost's Checkmark child is
        // active, e.g. Fireball=1/on.
        return $"gold={PlayerPrefs.GetInt("Gold")} " +
            string.Concat(flags.Select((f, i) => $"{f}={PlayerPrefs.GetInt(f)}/{(boosts[i].transform.GetChild(0).gameObject.activeSelf ? "on" : "off")} ")) +
            $"store={(Store.activeSelf ? "open" : "closed")} prices={string.Join(" ", prices.Select(p => p.text))}";
    }

    // The engine's part in a contact: both objects get the message, a trigger one if either is a trigger.
    static void Meet(GameObject a, GameObject b)
    {
        // Unity's == makes a destroyed object equal to null, so a missing or already destroyed
        // object ends the contact silently.
        if (a == null || b == null) return;
        bool trigger = a.GetComponent<Collider2D>().isTrigger || b.GetComponent<Collider2D>().isTrigger;
        // Each side gets the message with the other as its argument. The check is repeated because
        // the first handler may destroy either object.
        foreach (var (self, other) in new[] { (a, b), (b, a) })
            if (self != null && other != null)
                self.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    trigger ? other.GetComponent<Collider2D>() : new Collision2D { gameObject = other });
    }

    static void Sound()
    {
        var go = new GameObject("SoundManager");
        go.AddComponent<AudioSource>();
        SoundManager sound = go.AddComponent<SoundManager>();
        // Every private AudioClip field of SoundManager gets a clip named after the field, so a
        // sound prints as e.g. "sound: brickClip". The AudioSource goes on the same object because
        // SoundManager's Awake fetches it with GetComponent.
        foreach (FieldInfo f in typeof(SoundManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip { name = f.Name });
    }

    static GameObject Prefab(string name, string tag)
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        return go;
    }

    static GameObject Bonus(string tag)
    {
        GameObject go = Prefab(tag, tag);
        // The tag doubles as the bonus kind (UiManager.CollectBonus checks "Live"); the trigger
        // collider makes paddle and floor contacts arrive as trigger messages.
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        return go;
    }

    static GameObject Panel(string name) => Prefab(name, "Untagged");

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Only non-public instance fields can be set this way; a misspelt name makes GetField return
    /// null, and SetValue then throws.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
