/*
 * Builds the whole scene from plain named objects carrying only the fields the game's scripts
 * read, returns its GameController, and then drives it one text command at a time. Run turns a
 * command into queued input. Pointer maps a world point to the screen through Camera.main and runs
 * exactly one frame, so the queued press or release is current only during that frame; Frames then
 * runs about two seconds more. A drag takes three frames: press on the coming rings, move near a
 * slot, release where the pointer was left. Describe and Rings read the state back through the
 * instance getters, so BuildScene must run before them.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, as Unity would play it: builds the scene that a scene file would hold and plays
/// it through Input. Art is blank: names and positions only. The tests use this scene too.
/// </summary>
public static class Host {

    /// <summary>
    /// Can be called again: LoadScene marks the old objects destroyed, and because a destroyed
    /// object compares equal to null, a caching getter such as UIController.instance looks up the
    /// new one.
    /// </summary>
    public static GameController BuildScene() {
        Engine.LoadScene();
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraEffect>();
        var view = camera.AddComponent<CameraController>();
        view.menuView = new Vector3(0f, 30f, -2f);
        view.gameView = new Vector3(0f, 20f, -2f);
        camera.transform.position = view.menuView;

        new GameObject("Levels").AddComponent<LevelController>().levels = new[] {
            new LevelData { slotCount = 9, ringCount = 3, multiRingPercent = 50, activeColors = new[] { 0, 1, 2, 3 } },
            new LevelData { slotCount = 6, ringCount = 2, multiRingPercent = 100, activeColors = new[] { 4, 5, 6 } }
        };

        var game = new GameObject("Game").AddComponent<GameController>();
        game.colors = new[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f),
                              new Color(1f, 0f, 1f), new Color(0f, 1f, 1f), new Color(1f, 0.5f, 0f) };
        game.animCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // ShakeCoroutine adds this value to a slot's x over its shakeTime of 0.3 seconds. The
        // offset rises to +0.2 at a quarter of the way, falls to -0.2 at three quarters and ends
        // back at 0.
        game.shakeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 0.2f), new Keyframe(0.75f, -0.2f), new Keyframe(1f, 0f));
        // Four units apart, so each slot is the only one within 3 units of its centre.
        game.gameSlots = new SlotController[9];
        for (int i = 0; i < 9; i++) {
            // Columns i % 3 - 1 and rows 1 - i / 3 both run from -1 to 1. So slot 5 sits at x 4, z
            // 0 with tile (2, 1), and slot 0 sits at (-4, 0, 4).
            game.gameSlots[i] = Slot("Slot " + i, new Vector3((i % 3 - 1) * 4f, 0f, (1 - i / 3) * 4f));
            game.gameSlots[i].tile = new Vector2(i % 3, i / 3);
        }
        game.comingSlot = Slot("Coming Slot", new Vector3(0f, 0f, -8f));
        game.comingRings = Clickable("Coming Rings", game.comingSlot.transform.position);
        // Kept inactive so that Physics.Raycast, which skips inactive objects, hits only Play at
        // this shared position until the rings are shown.
        game.comingRings.SetActive(false);
        game.comingPlay = Clickable("Play", game.comingSlot.transform.position);
        game.bladeH = Hidden("Blade H").transform;
        game.bladeV = Hidden("Blade V").transform;
        game.bladeL = Hidden("Blade L").transform;
        game.bladeR = Hidden("Blade R").transform;
        game.menuAnimator = new GameObject("Menu").AddComponent<Animator>();

        game.tutorialController = new GameObject("Tutorial").AddComponent<TutorialController>();
        game.tutorialController.hints = new[] { Hidden("Hint 0"), Hidden("Hint 1") };
        game.tutorialController.hand = Hidden("Hand").transform;

        var ui = new GameObject("UI").AddComponent<UIController>();
        ui.scoreText = new GameObject("Score").AddComponent<Text>();
        ui.pointsText = new GameObject("Points").AddComponent<Text>();
        ui.bestText = new GameObject("Best").AddComponent<Text>();

        var sound = new GameObject("Sound").AddComponent<SoundController>();
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        // SoundController.Play clamps the index to each list, so BRAKE with index 5 plays brake 3
        // and START plays start for any index.
        sound.sounds = new[] { Clips(SoundType.START, "start"), Clips(SoundType.GAMEOVER, "gameover"),
                               Clips(SoundType.BRAKE, "brake 1", "brake 2", "brake 3"), Clips(SoundType.COMBO, "combo 2", "combo 3", "combo 4") };

        new GameObject("Ads").AddComponent<AdManager>();
        new GameObject("Analytics").AddComponent<AnalyticsController>();
        return game;
    }

    static SlotController Slot(string name, Vector3 position) {
        var slot = new GameObject(name).AddComponent<SlotController>();
        slot.transform.position = position;
        slot.rings = new RingData[3];
        for (int i = 0; i < 3; i++) {
            slot.rings[i] = new RingData { gameObject = new GameObject(name + " Ring " + i) };
            slot.rings[i].gameObject.AddComponent<MeshRenderer>();
            slot.rings[i].gameObject.transform.position = position;
        }
        slot.blastParticle = new GameObject(name + " Blast").AddComponent<ParticleSystem>();
        return slot;
    }

    static GameObject Clickable(string name, Vector3 position) {
        var clickable = new GameObject(name);
        clickable.transform.position = position;
        // Rays point straight down, so a click hits when its world point lies within 1.5 units of
        // the centre on x and z.
        clickable.AddComponent<SphereCollider>().radius = 1.5f;
        return clickable;
    }

    static GameObject Hidden(string name) {
        var hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    static SoundClips Clips(SoundType type, params string[] names) {
        var clips = new SoundClips { type = type, clips = new AudioClip[names.Length] };
        for (int i = 0; i < names.Length; i++) {
            clips.clips[i] = new AudioClip { name = names[i] };
        }
        return clips;
    }

    /// <summary>
    /// One command: play, drag N, space or esc; then about two seconds of frames.
    /// </summary>
    public static void Run(string command) {
        // Splits on single spaces, so an empty command, or drag with two spaces before the number,
        // matches no branch and prints the help.
        var words = command.Split(' ');
        if (words[0] == "play") {
            Pointer(GameController.instance.comingPlay.transform.position, true, true);
        }
        else if (words[0] == "drag" && words.Length == 2) {
            Press();
            // int.Parse throws on a non-number. A number outside 0 to 8 throws in Move, after
            // Press has already run its frame.
            Move(int.Parse(words[1]));
            Release();
        }
        else if (words[0] == "space" || words[0] == "esc") {
            Key(words[0] == "space" ? KeyCode.Space : KeyCode.Escape);
        }
        else {
            Console.WriteLine("commands: play, drag N (slot 0 to 8), space, esc");
            return;
        }
        // At 0.02 seconds a frame this is about 100 frames, cut short once Application.Quit has
        // set Engine.quit.
        Frames(2f);
    }

    public static void Frames(float seconds) {
        for (float time = 0f; time < seconds && !Engine.quit; time += Time.deltaTime) {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// Down and up go into the same frame, so GetKeyDown and GetKeyUp are both true during that one
    /// frame and neither is true after it.
    /// </summary>
    public static void Key(KeyCode key) {
        Input.QueueKey(key, true);
        Input.QueueKey(key, false);
        Engine.RunFrame();
    }

    /// <summary>
    /// The pointer over a point of the world, for one frame.
    /// </summary>
    public static void Pointer(Vector3 position, bool down, bool up) {
        // From the menu view at (0, 30, -2), Play at (0, 0, -8) maps to screen (0, -6, 30);
        // ScreenPointToRay uses only x and y.
        Input.QueueMouse(Camera.main.WorldToScreenPoint(position), down, up);
        Engine.RunFrame();
    }

    public static void Press() {
        // Presses without releasing. The position queued here carries into later frames, because
        // each new frame keeps the last mouse position.
        Pointer(GameController.instance.comingRings.transform.position, true, false);
    }

    /// <summary>
    /// The game keeps dragged rings one unit beside the pointer on x and z, so the pointer stops
    /// that far short of the slot.
    /// </summary>
    public static void Move(int slot) {
        // For example, slot 4 at (0, 0, 0) puts the pointer at (-1, 0, -1).
        Pointer(GameController.instance.gameSlots[slot].transform.position - new Vector3(1f, 0f, 1f), false, false);
    }

    public static void Release() {
        Input.QueueMouse(Input.mousePosition, false, true);
        Engine.RunFrame();
    }

    public static string Describe() {
        var game = GameController.instance;
        var ui = UIController.instance;
        var text = new StringBuilder();
        // The animator's state stays null until Play is first called on it, and is then shown as
        // -.
        text.AppendLine("menu: " + (game.menuAnimator.state ?? "-") + "  score: " + ui.scoreText.text + "  points: " + ui.pointsText.text +
                        "  best: " + ui.bestText.text + "  hint: " + (game.tutorialController.isActive ? "shown" : "hidden"));
        for (int i = 0; i < 9; i++) {
            text.Append(game.gameSlots[i].isActive ? Rings(game.gameSlots[i]) : "---").Append(i % 3 == 2 ? "\n" : " ");
        }
        return text.Append("coming: ").AppendLine(game.comingRings.activeSelf ? Rings(game.comingSlot) : "hidden").ToString();
    }

    /// <summary>
    /// Each position as its colour number, or . where it is free.
    /// </summary>
    public static string Rings(SlotController slot) {
        var text = "";
        foreach (var ring in slot.rings) {
            // Active rings at positions 0 and 2 with colours 3 and 1 give 3.1.
            text += ring.isActive ? ring.currentColorID.ToString() : ".";
        }
        return text;
    }
}
