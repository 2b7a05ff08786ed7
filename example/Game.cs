/*
 * The engine's part, which Unity does for the game: it builds each scene from the game's classes
 * with the values the scene's inspector would hold, starts at MainMenu, then reads one command a
 * line and runs the frames for it. Sprites, textures and sounds are blank placeholders named for
 * what they stand for. Commands: swipe X1 Y1 X2 Y2, enter PIECE TARGET, click OBJECT METHOD [ARG],
 * key escape, wait SECONDS, load SCENE, list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames;

/// <summary>
/// Drives the game from text. New wipes every object, stored setting and printed line, points
/// SceneManager.Build at Build and loads MainMenu. Command then turns each line into pointer, key,
/// trigger or message input, followed by one or more Engine.Frame calls. Build picks the scene's
/// builder, which creates objects through Make so each starts inactive and is collected in the
/// shared made list. Only after the builder has filled every field does Build activate them, so
/// each behaviour's Awake sees its fields already set.
/// </summary>
public static class Game
{
    static readonly Color Yellow = new Color(1, 0.92f, 0.016f);
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// A 2 by 2 outline centred on the local origin, corners listed counter-clockwise.
    /// </summary>
    static readonly Vector2[] Square = { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) };
    /// <summary>
    /// The same square with its upper-right quarter missing, an L of six corners listed
    /// counter-clockwise.
    /// </summary>
    static readonly Vector2[] Corner = { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(-1, 1) };
    /// <summary>
    /// Objects created for the scene now being built; Build empties it first, so only that scene's
    /// objects are activated.
    /// </summary>
    static List<GameObject> made = new List<GameObject>();

    public static void Main()
    {
        New();
        string line;
        // Stops at the end of input, or once Application.Quit has set quitting during a command.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    /// <summary>
    /// Starts the game afresh, as a new install would: no stored settings, signed out.
    /// </summary>
    public static void New()
    {
        // Copied first, because Destroy removes each object from Engine.Objects while the loop
        // walks it.
        Engine.Objects.ToList().ForEach(GameObject.Destroy);
        PlayerPrefs.DeleteAll();
        Engine.Said.Clear();
        Application.quitting = false;
        // A fresh platform is signed out and holds no achievements or scores; AlwaysHere's Awake
        // makes it Social's active platform.
        PlayGamesPlatform.Instance = new PlayGamesPlatform();
        SceneManager.Build = Build;
        SceneManager.LoadScene("MainMenu", LoadSceneMode.Single);
        // Runs Start on the menu's behaviours.
        Engine.Frame();
    }

    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Every word after the first as a number, or NaN where it is none, so "wait abc" is
        // rejected below rather than read as zero.
        float[] n = w.Skip(1).Select(x => float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        if (w.Length == 5 && w[0] == "swipe" && !n.Any(float.IsNaN))
        {
            Input.pressed = true;
            // Four pointer positions at thirds of the way, so "swipe 0 0 3 6" visits (0,0), (1,2),
            // (2,4) and (3,6). The first frame reads as a button press because the frame before
            // was unpressed.
            for (int i = 0; i <= 3; i++)
            {
                Input.mousePosition = new Vector2(n[0] + (n[2] - n[0]) * i / 3, n[1] + (n[3] - n[1]) * i / 3);
                Engine.Frame();
            }
            // This frame reads as the button's release.
            Input.pressed = false;
            Engine.Frame();
        }
        else if (w.Length == 3 && w[0] == "enter" && Found(w[1]) && Found(w[2]))
        {
            Collider2D trigger = GameObject.Find(w[2]).GetComponent<Collider2D>();
            // An object with no collider, or a disabled one, receives no message, but the frame
            // still runs.
            if (trigger && trigger.enabled)
            {
                trigger.gameObject.SendMessage("OnTriggerEnter2D", GameObject.Find(w[1]).GetComponent<Collider2D>());
            }
            Engine.Frame();
        }
        else if ((w.Length == 3 || w.Length == 4) && w[0] == "click" && Found(w[1]))
        {
            // A missing argument is passed as null, which MonoBehaviour.Call turns into the
            // parameter type's default.
            GameObject.Find(w[1]).SendMessage(w[2], w.Length == 4 ? w[3] : null);
            Engine.Frame();
        }
        else if (line.Trim() == "key escape")
        {
            // A second frame starts the scene that the key may have loaded.
            Input.key = KeyCode.Escape;
            Engine.Frame();
            Engine.Frame();
        }
        else if (w.Length == 2 && w[0] == "wait" && !float.IsNaN(n[0]))
        {
            // One frame that advances the clock by the whole wait, so every coroutine whose wait
            // ends within it resumes in that frame.
            Engine.Frame(n[0]);
        }
        else if (w.Length == 2 && w[0] == "load")
        {
            // An unknown name still destroys all objects not kept across loads before Build
            // reports it.
            SceneManager.LoadScene(w[1], LoadSceneMode.Single);
            Engine.Frame();
        }
        else if (line.Trim() == "list")
        {
            foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
            {
                // The cast to Vector2 drops z; the colour is blank for objects with no renderer.
                Engine.Say(o.name + " " + o.tag + " " + (Vector2)o.transform.position + " " + Colour(o));
            }
        }
        else if (w.Length > 0)
        {
            // A blank line has no words and prints nothing.
            Engine.Say("unknown command: " + line);
        }
    }

    static bool Found(string name)
    {
        bool found = GameObject.Find(name) != null;
        if (!found)
        {
            Engine.Say("no object " + name);
        }
        return found;
    }

    static string Colour(GameObject o)
    {
        // A MeshRenderer is checked first, so an object with both kinds of renderer reports its
        // material colour.
        MeshRenderer mesh = o.GetComponent<MeshRenderer>();
        SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
        if (mesh)
        {
            // A textured material keeps its colour under _TintColor, a plain one under _Color, as
            // the Level builder sets them.
            return mesh.material.GetColor(mesh.material.mainTexture ? "_TintColor" : "_Color").ToString();
        }
        return sprite ? sprite.color.ToString() : "";
    }

    /// <summary>
    /// Builds a scene's objects inactive, as a scene file holds them, then wakes them together.
    /// </summary>
    static void Build(string scene)
    {
        made.Clear();
        if (scene == "MainMenu")
        {
            MainMenu();
        }
        else if (scene == "LevelMenu")
        {
            LevelMenu();
        }
        else if (scene == "Level_1" || scene == "Level_2" || scene == "Level_3")
        {
            // The character after "Level_" minus '0' gives the level number, 1 to 3.
            Level(scene[6] - '0');
        }
        else
        {
            Engine.Say("scene " + scene + " is not built here");
        }
        // Activation wakes each behaviour, so its Awake runs only now, with the scene complete.
        made.ForEach(o => o.SetActive(true));
    }

    /// <summary>
    /// Every scene object goes through here: inactive, tagged, and listed for Build to activate.
    /// </summary>
    static GameObject Make(string name, string tag = "Untagged")
    {
        GameObject o = new GameObject(name);
        o.SetActive(false);
        o.tag = tag;
        made.Add(o);
        return o;
    }

    static Sprite[] Sprites(string first, string second)
    {
        return new[] { new Sprite { name = first }, new Sprite { name = second } };
    }

    static void MainMenu()
    {
        // AlwaysHere survives scene loads, so a return to MainMenu reuses it instead of making a
        // second one.
        if (GameObject.Find("AlwaysHere") == null)
        {
            GameObject always = Make("AlwaysHere");
            AlwaysHere here = always.AddComponent<AlwaysHere>();
            here.LerpColors = new[] { new Color(0, 0, 0), new Color(0.1f, 0.2f, 0.4f) };
            here.NumStageColors = new[] { new Color(1, 1, 1), Yellow };
            here.Sounds = "Hit Cut Win Next Bad Reset Spare Move".Split(' ').Select(s => new AudioClip { name = s }).ToArray();
            here.SoundSource = always.AddComponent<AudioSource>();
            here.MusicSource = always.AddComponent<AudioSource>();
            here.MusicSource.clip = new AudioClip { name = "Theme" };
            // Entry 0 is unused; stage 1 holds three levels, Level_1 to Level_3. Achievement ids
            // are indexed the same way.
            here.LevelsInStage = new[] { 0, 3 };
            here.AchivementIds = new[] { "", "stage_1" };
            here.OpenedLeaderboardId = "opened";
            here.CompletedLeaderboardId = "completed";
        }
        // Tagged MainCamera so that Camera.main finds it.
        Make("Main Camera", "MainCamera").AddComponent<Camera>();
        GameObject canvas = Make("Canvas");
        MainMenuController menu = canvas.AddComponent<MainMenuController>();
        menu.CanvasAnimator = canvas.AddComponent<Animator>();
        // Not made through Make, so Build never activates it; only the SettingShow trigger below
        // does.
        menu.DarkPanel = new GameObject("DarkPanel");
        menu.DarkPanel.SetActive(false);
        // The SettingShow and SettingHide clips switch the panel on and off.
        menu.CanvasAnimator.OnTrigger = trigger => menu.DarkPanel.SetActive(trigger == "SettingShow");
        menu.GooglePlayImage = Make("GooglePlay").AddComponent<Image>();
        menu.Sound = Make("Sound").AddComponent<Image>();
        menu.Music = Make("Music").AddComponent<Image>();
        menu.AchivBut = Make("Achievements").AddComponent<Button>();
        menu.LeadBut = Make("Leaderboard").AddComponent<Button>();
        menu.PlaySprites = Sprites("SignedIn", "SignedOut");
        menu.SoundSprites = Sprites("SoundOff", "SoundOn");
        menu.MusicSprites = Sprites("MusicOff", "MusicOn");
    }

    /// <summary>
    /// The level menu of stage 1: a star is yellow, the stage number's colour, once its level
    /// holds progress 2.
    /// </summary>
    static void LevelMenu()
    {
        Make("Main Camera", "MainCamera").AddComponent<Camera>();
        Text stage = Make("StageNum").AddComponent<Text>();
        stage.text = "1";
        stage.color = Yellow;
        GameObject fill = Make("StarFill");
        fill.AddComponent<Image>();
        StarController stars = fill.AddComponent<StarController>();
        stars.StageNum = stage;
        stars.Stars = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            stars.Stars[i] = Make("Star" + (i + 1)).AddComponent<Image>();
            // Set while the star is still inactive, so the starting colour prints nothing;
            // progress is read once, at build time.
            stars.Stars[i].color = PlayerPrefs.GetInt("Level_" + (i + 1), 0) == 2 ? Yellow : Grey;
        }
    }

    /// <summary>
    /// Levels 1 and 2: a textured red square and a plain blue one. Level 3: a green sprite square
    /// and a blue L. Each shape has a target of its colour below it, and two cuts win.
    /// </summary>
    static void Level(int n)
    {
        GameObject camera = Make("Camera", "MainCamera");
        camera.AddComponent<Camera>();
        MainGameController game = camera.AddComponent<MainGameController>();
        // Two cuts win, matching the two shapes each level holds.
        game.CountToWin = 2;
        game.StarInGame = 2;
        game.NextLevelN = (n + 1).ToString();
        game.ThisLevelN = n.ToString();
        game.StageNum = 1;
        game.material = new Material { name = "Line" };
        game.ScoreText = Make("Score").AddComponent<Text>();
        game.TopPanel = Make("TopPanel");
        game.BotPanel = Make("BotPanel");
        game.FingerObj = Make("Finger");
        new[] { game.TopPanel, game.BotPanel, game.FingerObj }.ToList().ForEach(o => o.AddComponent<Animator>());
        Make("Star Image").AddComponent<Image>();

        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1);
        if (n < 3)
        {
            // The textured material keeps its colour under _TintColor, which is where Colour looks
            // when a texture is present.
            Material textured = new Material { name = "Red", mainTexture = new Texture { name = "Blank" } };
            textured.SetColor("_TintColor", red);
            GameObject shape = Shape("Red", 0, red);
            shape.AddComponent<MeshRenderer>().material = textured;
            // The red shape gets a mesh but no collider or SlicedSprite.
            shape.AddComponent<MeshFilter>().mesh = new Mesh { vertices = Square.Select(p => (Vector3)p).ToArray() };
            shape.AddComponent<SetOffsetinObj>().TrueOffset = new Vector2(1, 1);
        }
        else
        {
            GameObject shape = Shape("Green", 0, green);
            shape.AddComponent<SpriteRenderer>().color = green;
            // SlicedSprite's Awake takes its outline from this collider's points, so the collider
            // must be added first.
            shape.AddComponent<PolygonCollider2D>().points = Square;
            shape.AddComponent<SlicedSprite>();
        }
        Material plain = new Material { name = "Blue" };
        plain.SetColor("_Color", blue);
        GameObject blueShape = Shape("Blue", 4, blue);
        blueShape.AddComponent<MeshRenderer>().material = plain;
        // Level 3's blue shape is the L, the others' the square.
        blueShape.AddComponent<PolygonCollider2D>().points = n < 3 ? Square : Corner;
        blueShape.AddComponent<SlicedSprite>();
    }

    /// <summary>
    /// A shape tagged CutObject at (x, 0) and its target of the same colour at (x, -4).
    /// </summary>
    static GameObject Shape(string name, float x, Color colour)
    {
        GameObject target = Make(name + "Target");
        target.transform.position = new Vector2(x, -4);
        target.AddComponent<SpriteRenderer>();
        target.AddComponent<Animator>();
        target.AddComponent<PolygonCollider2D>().points = Square;
        // The target takes the colour of the shape built above it.
        target.AddComponent<QuardScript>().myColor = colour;
        GameObject shape = Make(name, "CutObject");
        shape.transform.position = new Vector2(x, 0);
        return shape;
    }
}
