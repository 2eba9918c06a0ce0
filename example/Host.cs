// The start: does the engine's part and no more. It builds the game's scenes in code, runs the
// frames, passes typed commands on as input, and prints the screen as text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// With timeScale 1 and the stub's fixed step of 1/30 s a frame, three frames hold each piece
    /// for 0.1 s of game time.
    /// </summary>
    public const int k_holdFrames = 3; // frames the pointer stays at each piece of a drag

    public static void Main()
    {
        // Start leaves Splash built and awoken, so the first screen is printed before any
        // behaviour's Start has run; those calls come with the next frame.
        Start();
        Console.WriteLine(Screen());

        string line;
        // Reads one command per line until input ends or the game calls Application.Quit, and
        // prints the screen after each command.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            Console.WriteLine(Do(line));
    }

    /// <summary>
    /// Clears everything, registers the scenes and loads "Splash".
    /// </summary>
    public static void Start()
    {
        // Reset also destroys the objects kept across loads, so Splash rebuilds its singletons:
        // their Awake tests Instance as a bool, and an earlier instance that was destroyed
        // converts to false.
        Engine.Reset();
        Engine.RegisterScene("Splash", BuildSplash);
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Game", BuildGame);
        Engine.RegisterScene("MainMenu", BuildMainMenu);
        // LoadScene only queues the name, so this Frame runs no behaviour and loads Splash at its
        // end, building its objects and then awakening them.
        Engine.LoadScene("Splash");
        Engine.Frame();
    }

    private static void BuildSplash()
    {
        new GameObject("Constants").AddComponent<ConstantObj>();
        // A component added while a scene is built is not awoken until the build ends, so these
        // clips are in place when SoundManager.Awake makes one AudioSource per clip. Their order
        // follows SoundManager.Sounds.
        new GameObject("Sound").AddComponent<SoundManager>().m_clips = new AudioClip[]
        {
            new AudioClip { name = "music_in_game", length = 120.0f },
            new AudioClip { name = "sfx_egg_generate", length = 1.0f },
            new AudioClip { name = "sfx_egg_use", length = 1.0f }
        };
        new GameObject("Scenes").AddComponent<SceneController>();

        GameObject logo = new GameObject("Logo");
        // Screen reads the logo's alpha from this Renderer's material; a colour never set reads as
        // white, so it prints as 1.00.
        logo.AddComponent<Renderer>();
        logo.AddComponent<SplashScreen>().m_nextScene = "Loading";
    }

    private static void BuildLoading()
    {
        LogoLoader loader = new GameObject("Loader").AddComponent<LogoLoader>();
        loader.loadingDuration = 2.0f;
        // Screen finds this Image and prints its fillAmount as a percentage, so 0.5 shows as 50%.
        loader.loadingBarFill = new GameObject("LoadingBar").AddComponent<Image>();
        loader.Scene = "Game";
        new GameObject("LoadingScene").AddComponent<LoadingScene>();
    }

    private static void BuildGame()
    {
        // Camera.main finds the camera by the MainCamera tag. With orthographicSize 8, the
        // 600-pixel screen height spans 16 world units at 37.5 pixels each, so the world point (1,
        // 2) maps to the screen point (437.5, 375).
        GameObject cameraObj = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObj.transform.position = new Vector3(0.0f, 0.0f, -10.0f);
        Camera camera = cameraObj.AddComponent<Camera>();
        camera.orthographicSize = 8.0f;

        GameObject pfx = new GameObject("PFX");
        ObjPFX pfxUse = pfx.AddComponent<ObjPFX>();
        // As a template, the effect object is never awoken or ticked; every piece below is handed
        // this template's ObjPFX.
        Engine.Template(pfx);

        BoardPiece[] colours = new BoardPiece[4];
        // These are four colour templates with IDs 0 to 3, and Screen prints that ID as the
        // piece's colour.
        for (int i = 0; i < colours.Length; i++)
            colours[i] = Piece<BoardPieceGeneric>("Piece" + i, i, BoardPiece.BoardType.GENERIC, 1.8f, pfxUse);

        BoardPieceCircleBomb bomb = Piece<BoardPieceCircleBomb>("CircleBomb", 0, BoardPiece.BoardType.CIRCLE_BOMB, 2.0f, pfxUse);
        bomb.gameObject.AddComponent<Renderer>();
        // One blank texture is made per colour, four in all.
        bomb.m_textures = colours.Select(a_colour => new Texture { name = "blank" }).ToArray<Texture>();

        GameObject scripts = new GameObject("Scripts") { tag = "Scripts" };
        // BoardController and PlayerInput share this object, because PlayerInput.Awake fetches the
        // BoardController with GetComponent.
        BoardController board = scripts.AddComponent<BoardController>();
        scripts.AddComponent<PlayerInput>();
        board.m_gameType = GameType.MAIN;
        board.m_rows = 6;
        board.m_cols = 6;
        board.m_camera = camera;
        board.m_boardPieces = colours;
        board.m_boardPieceCircleBomb = bomb;
        board.m_boardPieceOneTap = Piece<BoardPieceOneTap>("OneTap", 0, BoardPiece.BoardType.ONE_TAP, 3.0f, pfxUse);
    }

    /// <summary>
    /// The GUI elements: a title punching its scale, a button punching its position after a delay
    /// with its collision removed, and a frame whose collider is grown. Both punches loop through
    /// their completion callback.
    /// </summary>
    private static void BuildMainMenu()
    {
        // None of these three objects is a template, so each is awoken when the scene is built and
        // ticked from the next frame.
        ObjGUI title = new GameObject("Title").AddComponent<ObjGUI>();
        title.m_punchScaleLoopOnStart = true;
        title.m_loopPunchForever = true;
        title.m_loopOption = "none";

        GameObject button = new GameObject("Button");
        button.AddComponent<BoxCollider>();
        ObjPunchPosition punch = button.AddComponent<ObjPunchPosition>();
        punch.m_removeButtonCollision = true;
        punch.m_delayStart = true;
        punch.m_delayStartTimerMax = 1.0f;
        punch.m_punchPositionLoopOnStart = true;
        punch.m_loopPunchForever = true;
        punch.m_loopOption = "none";
        punch.m_hitPunchPosition = new Vector3(0.5f, 0.0f, 0.0f);

        GameObject frame = new GameObject("Frame");
        frame.AddComponent<BoxCollider>().size = new Vector3(2.0f, 1.0f, 1.0f);
        frame.AddComponent<GUICollision>().m_scaleCollisionBy = 1.5f;
    }

    /// <summary>
    /// The scale is set before the object becomes a template, because Instantiate copies the
    /// template's localScale and public fields onto each clone.
    /// </summary>
    private static T Piece<T>(string a_name, int a_id, BoardPiece.BoardType a_type, float a_scale, ObjPFX a_pfxUse) where T : BoardPiece, new()
    {
        GameObject piece = new GameObject(a_name);
        piece.transform.localScale = new Vector3(a_scale, a_scale, a_scale);
        T bp = piece.AddComponent<T>();
        bp.m_unqiueBoardPieceID = a_id;
        bp.m_type = a_type;
        bp.m_pfxUse = a_pfxUse;
        Engine.Template(piece);
        return bp;
    }

    /// <summary>
    /// Runs one command and returns the screen after it.
    /// </summary>
    public static string Do(string a_command)
    {
        // A blank line gives no words, so FirstOrDefault is null and the screen is printed again
        // unchanged.
        string[] words = a_command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // Seconds become whole frames of 1/30 s each: wait 2 runs 60 frames, and wait 0.1 runs
            // 3.
            case "wait": Run((int)Math.Round(float.Parse(words[1]) / Engine.k_frameStep)); break;
            case "drag": Drag(words.Skip(1).Select(int.Parse)); break;
            // A tap is a drag over a single piece: press, hold and release on it.
            case "tap": Drag(new[] { int.Parse(words[1]) }); break;
            // One frame is enough, because the click is answered in that frame's OnGUI and then
            // cleared.
            case "click": Engine.Click(float.Parse(words[1]), float.Parse(words[2])); Run(1); break;
            case "type": Engine.Type(float.Parse(words[1]), float.Parse(words[2]), string.Join(" ", words.Skip(3))); Run(1); break;
            // The key name is parsed as written, such as Escape, and the key is down for that one
            // frame only.
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(words[1])); Run(1); break;
            case null: break;
            // Any other first word returns the help text in place of the screen.
            default: return "commands: wait SECONDS | drag I J K ... | tap I | click X Y | type X Y TEXT | key Escape";
        }
        return Screen();
    }

    private static void Run(int a_frames)
    {
        // Stops as soon as a frame asks to quit, and the remaining frames are not run.
        for (int i = 0; i < a_frames && !Engine.QuitRequested; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Presses on the first piece, moves over the others and releases, holding at each.
    /// </summary>
    private static void Drag(IEnumerable<int> a_indices)
    {
        // When an index has no piece, or there is no board, the pointer stays where it was, and
        // the button is still held there for that step.
        Vector3 pointer = Input.mousePosition;
        foreach (int index in a_indices)
        {
            BoardPiece bp = BoardController.Instance ? BoardController.Instance.GetBoardPiece(index) : null;
            if (bp)
                pointer = Camera.main.WorldToScreenPoint(bp.transform.position);
            Engine.SetPointer(pointer, true);
            // Holding for a few frames on each piece gives PlayerInput.Update frames in which the
            // pointer lies over it.
            Run(k_holdFrames);
        }
        // The release gets frames of its own, in which PlayerInput sees the button up and either
        // hands the chain on or resets it. So drag 0 1 2 runs 3 × 3 + 3 = 12 frames.
        Engine.SetPointer(pointer, false);
        Run(k_holdFrames);
    }

    public static string Screen()
    {
        if (Engine.QuitRequested)
            return "quit";

        StringBuilder screen = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
        foreach (GameObject gameObject in Engine.Objects)
        {
            if (gameObject.GetComponent<SplashScreen>())
                screen.AppendFormat("logo alpha: {0:0.00}\n", gameObject.GetComponent<Renderer>().material.GetColor("_Color").a);
            if (gameObject.GetComponent<Image>())
                screen.AppendFormat("loading bar: {0:0%}\n", gameObject.GetComponent<Image>().fillAmount);
            // MainMenu's GUI objects print their position, scale and collider size, or none when
            // they have no BoxCollider.
            if (gameObject.GetComponent<ObjGUI>() || gameObject.GetComponent<ObjPunchPosition>() || gameObject.GetComponent<GUICollision>())
            {
                BoxCollider collider = gameObject.GetComponent<BoxCollider>();
                screen.AppendFormat("{0}: position {1} scale {2} collider {3}\n", gameObject.name, gameObject.transform.position, gameObject.transform.localScale, collider ? collider.size.ToString() : "none");
            }
            // A clip that does not loop drops out of this list once its length has passed.
            foreach (AudioSource source in gameObject.GetComponents<AudioSource>().Where(a_source => a_source.isPlaying))
                screen.AppendFormat("sound playing: {0}{1}\n", source.clip.name, source.loop ? " (loop)" : "");
        }

        // Drawn holds the controls drawn in the last frame's OnGUI.
        foreach (GUI.Control control in GUI.Drawn)
            screen.AppendFormat("{0} \"{1}\" at {2},{3}\n", control.m_kind, control.m_text, control.m_rect.x, control.m_rect.y);

        BoardController board = BoardController.Instance;
        if (board)
        {
            screen.AppendFormat("board {0} x {1} (index:colour, B circle bomb, T one-tap, * selected)\n", board.m_rows, board.m_cols);
            for (int i = 0; i < board.GetMaxBoardPosIndex(); i++)
            {
                BoardPiece bp = board.GetBoardPiece(i);
                string kind = bp.m_type == BoardPiece.BoardType.CIRCLE_BOMB ? "B" : bp.m_type == BoardPiece.BoardType.ONE_TAP ? "T" : "";
                // Each cell shows the index, the colour ID and a two-character mark. Index 7 of
                // colour 2, selected, prints as '  7:2* ', and an unselected circle bomb at 12
                // prints as ' 12:0B '.
                screen.AppendFormat("{0,3}:{1}{2,-2}", i, bp.m_unqiueBoardPieceID, kind + (bp.IsSelected() ? "*" : ""));
                // A line ends after every m_cols cells, which here is after every sixth.
                if ((i + 1) % board.m_cols == 0)
                    screen.Append('\n');
            }
            screen.AppendFormat("game over: {0}\n", board.IsGameOver() ? "yes" : "no");
        }
        return screen.ToString();
    }
}
