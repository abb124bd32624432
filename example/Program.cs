// The start: the host's part that Unity's editor and player would do. It builds the prefabs, the
// ManagerVars asset (blank placeholder art) and the scenes "Main" and "Game", loads "Main", then
// reads commands from standard input and prints the screen after each.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Setup must run once before Run and Show. It registers what the scenes need and steps one frame
/// so that Main exists. Run then feeds one command at a time, and Show reads the scene that
/// results.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds in one host step, so a wait of 1 second runs 1 / 0.02 = 50 steps. Time.timeScale
    /// scales the time the scripts see, not the number of steps.
    /// </summary>
    private const float Frame = 0.02f;
    private const string Usage = "Commands, one a line: wait SECONDS | click X Y (screen pixels, 1080 x 1920, from the bottom left) | press BUTTON | key NAME";

    public static void Main()
    {
        Setup();
        Console.WriteLine(Usage);
        Console.Write(Show());
        string line;
        // The loop ends when standard input closes. A line Run cannot read prints the usage and
        // runs no frame; any other line prints the new screen.
        while ((line = Console.ReadLine()) != null)
        {
            if (Run(line))
                Console.Write(Show());
            else
                Console.WriteLine(Usage);
        }
    }

    /// <summary>
    /// Registers the asset and the scenes, then loads "Main".
    /// </summary>
    public static void Setup()
    {
        // The sprite arrays are indexed as listed: numbersSprite[n] is named after the digit n,
        // and operationSprite runs +, -, x, /.
        ManagerVars vars = ScriptableObject.CreateInstance<ManagerVars>();
        vars.numbersSprite = Sprites("0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
        vars.operationSprite = Sprites("+", "-", "x", "/");
        vars.BallSprite = Sprites("ball0", "ball1");
        vars.BlackRingBallSprite = Sprites("ringball0", "ringball1");
        vars.CandySprite = Sprites("candy0", "candy1");
        vars.BlackRingCandySprite = Sprites("ringcandy0", "ringcandy1");

        // Host.building is false during Setup, so objects made here never join the scene. They
        // stay as prefabs that only Instantiate copies into it.
        GameObject effect = Make("CandyBreak", null, 0, 0);
        effect.AddComponent<SpriteRenderer>().sprite = new Sprite("break");
        effect.AddComponent<CandyExplore>();
        // Once the effect has been active for 0.5 scaled seconds, its Animator sends DestoryObj to
        // the object's behaviours.
        Clip(effect, 0.5f, "DestoryObj");
        vars.CandyBreakenAnim = new[] { effect };

        // A trigger piece: the stub physics lets it fall through every collider, and it still gets
        // trigger messages.
        vars.NuclearBombPrefab = Piece("NuclearBomb", "NuclearBomb", true);
        // It starts at height 5.5, the Creator's height; the camera's view ends at 5.
        vars.NuclearBombPrefab.transform.localPosition = new Vector3(0, 5.5f, 0);
        vars.NuclearBombPrefab.GetComponent<SpriteRenderer>().sprite = new Sprite("bomb");
        // Resources.Load returns this asset only for this exact path, and null for any other.
        Host.AddAsset("AssetsManagerVars/ManagerVarsContainer", vars);

        // Show prints the sprite names of the three active child renderers after the piece's own
        // sprite.
        GameObject ball = Piece("Ball", "Number", false);
        ball.AddComponent<Number>();
        Add<SpriteRenderer>("Number1", ball.transform);
        Add<SpriteRenderer>("Number2", ball.transform);
        Add<SpriteRenderer>("Number3", ball.transform);
        GameObject candy = Piece("Candy", "Operation", false);
        // No Clip is set here, so this Animator's clipEvent stays null and it never sends a
        // message.
        candy.AddComponent<Animator>();
        candy.AddComponent<Operation>();
        Add<SpriteRenderer>("Operation", candy.transform);

        // The builders run only when a scene loads, so the Game lambda keeps the two prefabs for
        // every later load.
        Host.AddScene("Main", BuildMain);
        Host.AddScene("Game", () => BuildGame(ball, candy));
        // LoadScene only records the name. The load happens at the end of the Step below, which
        // builds Main and sends Awake, so Start runs first on the next step.
        SceneManager.LoadScene("Main");
        Host.Step(Frame);
    }

    private static void BuildMain()
    {
        // Each scene makes its own camera, because a load removes every scene object and Show
        // needs Camera.main.
        MakeCamera();
        FirstCanvas canvas = Add<FirstCanvas>("FirstCanvas", null);
        canvas.btn_FallDownGame = Add<Button>("btn_FallDownGame", canvas.transform);
    }

    private static void BuildGame(GameObject ball, GameObject candy)
    {
        // The camera sits at the origin with orthographic size 5, which gives 10 world units over
        // 1920 pixels. The view therefore spans y -5 to 5 and x -2.8125 to 2.8125.
        MakeCamera().AddComponent<CameraMgr>();
        Add<GameMgr>("GameMgr", null);
        Add<FallDownGame>("FallDownGame", null);
        Add<InputMgr>("InputMgr", null);
        AudioMgr audio = Make("AudioMgr", null, 0, 0).AddComponent<AudioMgr>();
        audio.gameObject.AddComponent<AudioSource>();
        audio.launchClip = new AudioClip("launch");
        audio.buttonClip = new AudioClip("button");
        audio.breakClip = new AudioClip("break");

        Creator creator = Make("Creator", null, 0, 5.5f).AddComponent<Creator>();
        creator.FallDownBallPrefab = ball;
        creator.FallDownCandyPrefab = candy;
        // A solid floor 20 wide and 1 high. Its top edge is at -6, one unit below the view, and a
        // falling body stops when its bottom reaches -6.
        Make("Floor", null, 0, -6.5f).AddComponent<Collider2D>().size = new Vector2(20, 1);
        // A trigger with no Rigidbody2D, so it never moves. It and each collider overlapping it
        // get OnTriggerEnter2D, then OnTriggerStay2D while the overlap lasts.
        Collider2D line = Make("WhiteLine", null, 0, 3.5f).AddComponent<Collider2D>();
        line.size = new Vector2(20, 0.2f);
        line.isTrigger = true;
        line.gameObject.AddComponent<WhiteLine>();

        FallDownUI ui = Add<FallDownUI>("FallDownUI", null);
        ui.txt_Score = Add<Text>("txt_Score", ui.transform);
        ui.Img_BombFill = Add<Image>("Img_BombFill", ui.transform);
        // An Image starts with fillAmount 1, so the bar is set empty here.
        ui.Img_BombFill.fillAmount = 0;
        ui.btn_BombUse = Add<Button>("btn_BombUse", ui.transform);
        ui.btn_Setting = Add<Button>("btn_Setting", ui.transform);
        ui.btn_PlayTip = Add<Button>("btn_PlayTip", ui.transform);
        // Hidden objects start inactive, and because they are made during the build they get no
        // Awake until SetActive(true) is called on them.
        ui.img_Light = Hidden(Add<Image>("img_Light", ui.transform));
        ui.Txt_BombTip = Hidden(Add<Text>("Txt_BombTip", ui.transform));
        ui.txt_CanUseBombTip = Hidden(Add<Text>("txt_CanUseBombTip", ui.transform));
        ui.tip = Hidden(Add<Image>("tip", ui.transform));
        ui.tip.AddComponent<CloseEvent>();
        // The tip's Animator times from each activation. SetHide runs 1 scaled second after tip is
        // shown, and hiding tip resets the clock.
        Clip(ui.tip, 1, "SetHide");

        GameOverPanel over = Add<GameOverPanel>("GameOverPanel", null);
        // Children of a hidden panel are inactive in the hierarchy, so Show and the press command
        // skip them until the panel is shown.
        over.panel = Hidden(Make("panel", over.transform, 0, 0).transform);
        over.txt_CurScore = Add<Text>("txt_CurScore", over.panel.transform);
        over.txt_MaxScore = Add<Text>("txt_MaxScore", over.panel.transform);
        over.btn_PlayAgain = Add<Button>("btn_PlayAgain", over.panel.transform);
        over.btn_ReturnMain = Add<Button>("btn_ReturnMain", over.panel.transform);

        SettingsPanel settings = Add<SettingsPanel>("SettingsPanel", null);
        settings.panel = Hidden(Make("panel", settings.transform, 0, 0).transform);
        settings.txt_MaxScore = Add<Text>("txt_MaxScore", settings.panel.transform);
        settings.btn_Continue = Add<Button>("btn_Continue", settings.panel.transform);
        settings.btn_PlayAgain = Add<Button>("btn_PlayAgain", settings.panel.transform);
        settings.btn_ReturnMain = Add<Button>("btn_ReturnMain", settings.panel.transform);

        PlayTipPanel tips = Add<PlayTipPanel>("PlayTipPanel", null);
        tips.panel = Hidden(Make("panel", tips.transform, 0, 0).transform);
        // Four pages named tip1 to tip4, each starting hidden.
        tips.tips = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            tips.tips[i] = Hidden(Add<Image>("tip" + (i + 1), tips.panel.transform));
        }
        tips.btn_Next = Add<Button>("btn_Next", tips.panel.transform);
        tips.buttonText = Add<Text>("buttonText", tips.btn_Next.transform);
    }

    /// <summary>
    /// Runs one command and steps the frames it takes. False for a line it cannot read.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x = 0;
        float y = 0;
        // Steps Math.Round(x / 0.02) frames. Wait 1 gives 50 frames, and wait 0.01 gives
        // Math.Round(0.5) = 0 by rounding to even. A zero or negative wait steps no frame but
        // still counts as a good line.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
        {
            for (int i = 0; i < Math.Round(x / Frame); i++)
            {
                Host.Step(Frame);
            }
            return true;
        }
        // Press finds the first active object with that name, in scene order. btn_PlayAgain exists
        // under two panels; while both panels are hidden neither button is found, and the line
        // fails.
        Button button = words.Length == 2 ? Array.Find(Object.FindObjectsOfType<Button>(), b => b.gameObject.name == words[1]) : null;
        // The screen pixels go to Host unchanged, and the scripts see the click only during the
        // one Step below.
        if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            Host.Click(new Vector3(x, y, 0));
        else if (words.Length == 2 && words[0] == "press" && button != null)
            button.Press();
        else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], true, out KeyCode key))
            Host.Press(key);
        else
            return false;
        // One frame follows any input, so the scripts read it before it is cleared.
        Host.Step(Frame);
        return true;
    }

    /// <summary>
    /// Each active object that shows something: pieces on the screen with their position, sprite and
    /// digit or operator sprites, then texts, images and buttons.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("--- screen\n");
        foreach (SpriteRenderer renderer in Object.FindObjectsOfType<SpriteRenderer>())
        {
            Transform parent = renderer.transform.parent;
            Vector3 point = Camera.main.WorldToScreenPoint(renderer.transform.position);
            // Skips pieces whose screen y is below 0, meaning world y under -5. It also skips
            // renderers whose parent has a renderer, such as the digits, which are printed with
            // their parent.
            if (point.y < 0 || parent != null && parent.GetComponent<SpriteRenderer>() != null)
                continue;
            screen.Append($"{renderer.gameObject.name} at {point.x:0} {point.y:0}: {renderer.sprite?.name}");
            foreach (Transform child in renderer.transform)
            {
                if (child.gameObject.activeSelf)
                    screen.Append(" " + child.GetComponent<SpriteRenderer>().sprite?.name);
            }
            screen.AppendLine();
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine($"{text.gameObject.name}: {text.text}");
        }
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            screen.AppendLine($"{image.gameObject.name} fill {image.fillAmount}");
        }
        foreach (Button button in Object.FindObjectsOfType<Button>())
        {
            // On or off shows Button.enabled, the flag that decides whether press has any effect.
            screen.AppendLine($"{button.gameObject.name} [{(button.enabled ? "on" : "off")}]");
        }
        return screen.ToString();
    }

    private static Sprite[] Sprites(params string[] names)
    {
        return Array.ConvertAll(names, name => new Sprite(name));
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent; the stub's parent
    /// setter leaves the local position unchanged.
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x, float y)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    private static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent, 0, 0).AddComponent<T>();
    }

    /// <summary>
    /// Returns the GameObject because the panel fields take GameObjects. During a build,
    /// SetActive(false) wakes nothing.
    /// </summary>
    private static GameObject Hidden(Component component)
    {
        component.gameObject.SetActive(false);
        return component.gameObject;
    }

    private static GameObject MakeCamera()
    {
        GameObject camera = Make("Main Camera", null, 0, 0);
        // Camera.main looks for this tag, and Show depends on it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera;
    }

    /// <summary>
    /// A falling piece: sprite, box collider and body.
    /// </summary>
    private static GameObject Piece(string name, string tag, bool trigger)
    {
        // Piece is only called from Setup, outside a build, so the piece is a prefab. The trigger
        // flag decides whether it rests on solid colliders or falls through them.
        GameObject piece = Make(name, null, 0, 0);
        piece.tag = tag;
        piece.AddComponent<SpriteRenderer>();
        piece.AddComponent<Collider2D>().isTrigger = trigger;
        piece.AddComponent<Rigidbody2D>();
        return piece;
    }

    private static void Clip(GameObject obj, float length, string eventName)
    {
        Animator animator = obj.AddComponent<Animator>();
        animator.clipLength = length;
        animator.clipEvent = eventName;
    }
}
