/*
 * Drives the game's scene end to end through a host that builds it, feeds keys, pointer moves and
 * named commands, and advances frames by seconds, then checks slots, rings, texts and the console
 * log. Each test starts from Begin, which builds a new scene and runs its first frame, and most go
 * on to start play and lay out a board with Arrange before a drop. Sounds, analytics, ads and
 * game-over results are checked only as lines in the redirected console log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene through Input, as a player would, and reads the objects, the
/// texts and the log. The engine's state is static, so the tests run one at a time.
/// </summary>
public class GameTests {
    /// <summary>
    /// Collects everything written to the console, so sound, analytics, ad and game-over messages
    /// can be searched with Contains or split into lines; xUnit makes a new instance per test, so
    /// each test gets a fresh writer.
    /// </summary>
    private readonly StringWriter log = new StringWriter();
    private GameController game;

    public GameTests() {
        // Console.SetOut is process-wide, so with parallel tests off, each test's writer receives
        // only that test's output.
        Console.SetOut(log);
    }

    // A new scene; the tutorial step and the high score are set before its first frame.
    private void Begin(int tutorialStep = 3, int highscore = 0) {
        // Every helper reads the controller kept here; a later BuildScene whose result is not
        // stored leaves game pointing at the old scene.
        game = Host.BuildScene();
        game.tutorialMode = tutorialStep;
        game.highscore = highscore;
        // The first frame builds the menu and writes highscore into the best text, so values set
        // after it would not show there.
        Engine.RunFrame();
    }

    private void BeginPlaying() {
        Begin();
        // Space from the menu starts play, as PlayChangesTheViewAndShowsTheGame shows, so callers
        // get a running game at the default tutorial step 3.
        Host.Run("space");
    }

    // An empty board but for the given rings (slot, position, colour, ...), and one coming ring of
    // the given colour at position 0.
    private void Arrange(int comingColour, params int[] rings) {
        // For example Arrange(3, 4, 0, 1, 3, 1, 2) leaves colour 1 at slot 4 position 0, colour 2
        // at slot 3 position 1 and a coming ring of colour 3; every slot is cleared first so dealt
        // or earlier rings cannot join a match.
        foreach (var slot in game.gameSlots) {
            slot.Clear();
        }
        game.comingSlot.Clear();
        game.comingSlot.SetColorToRing(0, comingColour);
        // The list is read three at a time, so a length that is not a multiple of three would
        // index past its end.
        for (int i = 0; i < rings.Length; i += 3) {
            game.gameSlots[rings[i]].SetColorToRing(rings[i + 1], rings[i + 2]);
        }
    }

    private Color Emission(int slot, int ring) {
        // Reads the emission colour that drag highlighting writes to a ring's material; the drag
        // test expects red, white or black here.
        return game.gameSlots[slot].rings[ring].gameObject.GetComponent<MeshRenderer>().material.GetColor("_EmissionColor");
    }

    [Fact]
    public void FirstFrameBuildsTheMenu() {
        game = Host.BuildScene();
        game.highscore = 42;
        LevelController.instance.SetNextLevel();
        Engine.RunFrame();
        // Six slots start active and three inactive, yet all nine objects stay hidden until play
        // begins.
        Assert.Equal(new[] { true, true, true, true, true, true, false, false, false }, game.gameSlots.Select(slot => slot.isActive));
        Assert.All(game.gameSlots, slot => Assert.False(slot.gameObject.activeSelf));
        Assert.True(game.comingPlay.activeSelf);
        Assert.False(game.comingRings.activeSelf);
        Assert.Equal("42", UIController.instance.bestText.text);
    }

    [Fact]
    public void PlayChangesTheViewAndShowsTheGame() {
        Begin();
        Host.Pointer(game.comingPlay.transform.position, true, true);
        Host.Key(KeyCode.Space);
        Assert.True(game.playMode);
        Host.Frames(2f);
        // After two seconds the camera has finished moving to the game view.
        Assert.Equal(CameraController.instance.gameView, Camera.main.transform.position);
        Assert.All(game.gameSlots, slot => Assert.True(slot.gameObject.activeSelf));
        Assert.True(game.comingRings.activeSelf);
        Assert.False(game.comingPlay.activeSelf);
        Assert.Contains("Sound: start", log.ToString());
        Assert.Contains("Analytics: game started", log.ToString());

        // Two more presses of Space leave the menu showing again with play stopped.
        Host.Key(KeyCode.Space);
        Host.Key(KeyCode.Space);
        Assert.False(game.playMode);
        Assert.True(game.comingPlay.activeSelf);
        Host.Frames(2f);
        // Once the camera has had time to return, Space starts another game from the menu.
        Host.Key(KeyCode.Space);
        Assert.True(game.playMode);
    }

    [Fact]
    public void TutorialTeachesTwoRounds() {
        Begin(tutorialStep: 0);
        Host.Run("play");
        Assert.True(game.tutorialController.isActive);
        Assert.Equal("0..", Host.Rings(game.comingSlot));
        Assert.Equal("0..", Host.Rings(game.gameSlots[0]) + Host.Rings(game.gameSlots[8]).Substring(3));
        // Pressing hides the tutorial hint; dropping on the centre slot then scores 30 in the
        // first round.
        Host.Press();
        Assert.False(game.tutorialController.isActive);
        Host.Move(4);
        Host.Release();
        Assert.Equal(30, game.score);

        // Two seconds later the second round deals rings of colours 1 and 2; that drop adds 120
        // for 150 in all, logs Sound: combo 2, and leaves the tutorial step at 2.
        Host.Frames(2f);
        Assert.True(game.tutorialController.isActive);
        Assert.Equal("12.", Host.Rings(game.comingSlot));
        Host.Run("drag 4");
        Assert.Equal(150, game.score);
        Assert.Contains("Sound: combo 2", log.ToString());
        Assert.Equal(2, game.tutorialMode);
    }

    [Fact]
    public void DragGlowsAndDropsWhereTheRingsFit() {
        BeginPlaying();
        Arrange(3, 4, 0, 1, 3, 1, 2);
        Host.Press();
        Host.Move(4);
        // Slot 4 already holds a ring at position 0, where the coming ring sits, so that ring
        // glows red.
        Assert.Equal(Color.red, Emission(4, 0));
        Host.Move(3);
        // Over slot 3, where position 0 is free, slot 4 goes back to black and the ring at slot 3
        // position 1 lights white.
        Assert.Equal(Color.black, Emission(4, 0));
        Assert.Equal(Color.white, Emission(3, 1));
        Host.Move(4);
        // Releasing over slot 4, where the ring does not fit, snaps the coming rings back to their
        // own slot and leaves both slots unchanged.
        Host.Release();
        Assert.Equal(game.comingSlot.transform.position, game.comingRings.transform.position);
        Assert.Equal("1..", Host.Rings(game.gameSlots[4]));
        Assert.Equal("3..", Host.Rings(game.comingSlot));

        var start = game.gameSlots[3].transform.position;
        Host.Press();
        Host.Move(3);
        Host.Release();
        // The coming colour 3 now fills position 0 of slot 3 beside its colour 2.
        Assert.Equal("32.", Host.Rings(game.gameSlots[3]));
        Host.Frames(0.1f);
        // The slot moves briefly after the drop and is back in place by 0.6 s.
        Assert.NotEqual(start, game.gameSlots[3].transform.position);
        Host.Frames(0.5f);
        Assert.Equal(start, game.gameSlots[3].transform.position);
    }

    [Fact]
    public void MatchedRingsBlastAndScore() {
        Begin(highscore: 20);
        Host.Run("space");
        Arrange(1, 3, 0, 1, 5, 0, 1);
        Host.Press();
        Host.Move(4);
        Host.Release();
        var matched = game.gameSlots[3].rings[0];
        // The matched ring is marked inactive at once, but its object stays visible while the
        // blast plays in the ring's colour, and is hidden within 0.12 s.
        Assert.False(matched.isActive);
        Assert.True(matched.gameObject.activeSelf);
        Assert.Equal(game.colors[1], game.gameSlots[3].blastParticle.startColor);
        Host.Frames(0.12f);
        Assert.False(matched.gameObject.activeSelf);
        Assert.Equal(30, game.score);
        Assert.Equal("30", UIController.instance.scoreText.text);
        Assert.Equal("+30", UIController.instance.pointsText.text);
        // The score of 30 beats the high score of 20 during play, so highscore follows the score.
        Assert.Equal(30, game.highscore);
    }

    [Fact]
    public void EndlessGameDealsWhereRingsFitUntilNoRoomIsLeft() {
        BeginPlaying();
        Host.Run("drag 4");
        // Positions of the newly dealt rings; some slot must have room for all of them.
        var coming = Enumerable.Range(0, 3).Where(ring => game.comingSlot.rings[ring].isActive).ToList();
        Assert.NotEmpty(coming);
        Assert.Contains(game.gameSlots, slot => coming.All(slot.IsRingAvaiable));

        // Corners 0 0 1, edges 2 2 3, the centre 4 4 5 once the coming ring is in: no line, no
        // slot of one colour, no room.
        Arrange(4);
        for (int i = 0; i < 9; i++) {
            for (int ring = (i == 4) ? 1 : 0; ring < 3; ring++) {
                // For example slot 3, ring 2 gets 1 * 2 + 2 / 2 = 3, and the centre starts at
                // position 1 so position 0 is left for the coming ring of colour 4.
                game.gameSlots[i].SetColorToRing(ring, ((i == 4) ? 4 : i % 2 * 2) + ring / 2);
            }
        }
        Host.Run("drag 4");
        // The drop matches nothing and leaves nowhere for another deal, so play ends with score 0.
        Assert.Equal(0, game.score);
        Assert.False(game.playMode);
    }

    [Fact]
    public void EscapeAndSpaceEndTheGame() {
        Begin(highscore: 100);
        Host.Run("space");
        // The extra colour-2 ring at slot 0 plays no part in the 30-point line through slots 3, 4
        // and 5.
        Arrange(1, 3, 0, 1, 5, 0, 1, 0, 0, 2);
        Host.Run("drag 4");
        Host.Run("esc");
        Assert.Equal(CameraController.instance.menuView, Camera.main.transform.position);
        Assert.All(game.gameSlots, slot => Assert.False(slot.gameObject.activeSelf || slot.rings.Any(ring => ring.gameObject.activeSelf)));
        Assert.False(game.comingRings.activeSelf);
        Assert.Contains("Sound: gameover", log.ToString());
        // A score of 30 does not beat 100, so the log reports no new high score.
        Assert.Contains("game over, score 30, best 100, new high score 0", log.ToString());

        // Lowering the high score to 10 lets the next 30 become a new best, shown as NEW 30.
        game.highscore = 10;
        Host.Run("space");
        Arrange(1, 3, 0, 1, 5, 0, 1);
        Host.Run("drag 4");
        Host.Run("space");
        Assert.False(game.playMode);
        Assert.Contains("game over, score 30, best 30, new high score 1", log.ToString());
        Assert.Equal("NEW 30", UIController.instance.bestText.text);
        // A new scene shows the best as 30 though no highscore is set on it, so the best carries
        // over past the scene.
        Host.BuildScene();
        Engine.RunFrame();
        Assert.Equal("30", UIController.instance.bestText.text);
    }

    [Fact]
    public void LevelModeDealsFromTheCurrentLevel() {
        Begin();
        game.gameMode = GameMode.Level;
        var levels = LevelController.instance;
        levels.SetNextLevel();
        levels.SetNextLevel();
        Assert.Same(levels.levels[1], levels.currentLevel);
        Host.Run("space");
        // Level 1 deals pairs on two positions in its own colours.
        Assert.Equal(new[] { true, true, false }, game.comingSlot.rings.Select(ring => ring.isActive));
        Assert.All(game.comingSlot.rings.Take(2), ring => Assert.Contains(ring.currentColorID, levels.currentLevel.activeColors));
    }

    [Fact]
    public void PlayAfterAGameShowsTheInterstitialFirst() {
        Begin();
        Host.Run("play");
        Host.Run("esc");
        Host.Pointer(game.comingPlay.transform.position, true, true);
        // The ad is logged as soon as Play is tapped, and play starts only between 0.9 s and 1.1 s
        // after.
        Assert.Contains("Ads: interstitial shown", log.ToString());
        Host.Frames(0.9f);
        Assert.False(game.playMode);
        Host.Frames(0.2f);
        Assert.True(game.playMode);
        // The shown ad is used up: the next game asks for another, and the one after shows it.
        // The camera first ends its move, as a game over while it moves leaves it in the game view.
        Host.Frames(1f);
        Host.Run("esc");
        Host.Run("play");
        Host.Run("esc");
        Host.Run("play");
        // Split returns one more piece than there are matches, so 3 means two ads shown in all.
        Assert.Equal(3, log.ToString().Split("Ads: interstitial shown").Length);
    }

    [Fact]
    public void EscapeInTheMenuQuits() {
        Begin();
        Host.Run("esc");
        // Escape from the menu, unlike during play, sets the engine's quit flag.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CameraEffectSetsTheOffCentreProjection() {
        Begin();
        var projection = Camera.main.projectionMatrix;
        // In the standard off-centre perspective form [0,0] is 2n/(r − l), so 5n gives r − l =
        // 0.4; a zero [0,2] means r + l = 0, centred left to right, and −1 at [3,2] is the
        // perspective row.
        Assert.Equal(5f * Camera.main.nearClipPlane, projection[0, 0], 5);
        Assert.Equal(0f, projection[0, 2]);
        Assert.Equal(-1f, projection[3, 2]);
    }

    // The coming ring, colour 1, drops on the centre slot.
    [Theory]
    [InlineData(0, new[] { 3, 0, 1 })]                                      // the colour on one side only
    [InlineData(30, new[] { 3, 0, 1, 5, 0, 1 })]                            // both sides: 10 a ring
    [InlineData(100, new[] { 3, 0, 1, 5, 0, 1, 1, 0, 1, 7, 0, 1 })]         // two lines share the centre ring once: (30 + 20) x 2
    [InlineData(15, new[] { 4, 1, 1, 4, 2, 1 })]                            // a full slot of one colour
    [InlineData(30, new[] { 4, 1, 1, 4, 2, 1, 0, 0, 3, 1, 0, 3, 2, 0, 3 })] // not once a line has matched
    public void MatchRules(int points, int[] rings) {
        // Play starts at score 0 and Arrange clears the board, so the score after one drop is that
        // drop's points alone; in the full-slot case the coming ring at position 0 joins slot 4's
        // two colour-1 rings for 15.
        BeginPlaying();
        Arrange(1, rings);
        Host.Run("drag 4");
        Assert.Equal(points, game.score);
    }

    [Fact]
    public void MoveWithoutMatchResetsTheStreak() {
        BeginPlaying();
        var line = new[] { 3, 0, 1, 5, 0, 1 };
        // The third round drops on an empty board, matches nothing and resets the streak, so the
        // brake counter starts over at 1.
        foreach (var rings in new[] { line, line, new int[0], line }) {
            Arrange(1, rings);
            Host.Run("drag 4");
        }
        // Lines are split on newlines and filtered by prefix, so only brake sounds are compared,
        // in order.
        var brakes = log.ToString().Split('\n').Where(text => text.StartsWith("Sound: brake"));
        Assert.Equal(new[] { "Sound: brake 1", "Sound: brake 2", "Sound: brake 1" }, brakes);
    }

    [Fact]
    public void PairsAreAdjacentPositionsThatWrap() {
        Begin();
        // Level 0 has three positions and deals a pair half the time.
        game.gameMode = GameMode.Level;
        // The fixed seed makes the twenty deals repeatable; each pair of spaces starts a game,
        // records which of the three positions got a ring, and ends it.
        UnityEngine.Random.InitState(1);
        var dealt = new HashSet<string>();
        for (int i = 0; i < 20; i++) {
            Host.Run("space");
            dealt.Add(string.Concat(game.comingSlot.rings.Select(ring => ring.isActive ? "o" : ".")));
            Host.Run("space");
        }
        // Seeing o.o shows positions 0 and 2 count as neighbours, and never seeing ooo shows a
        // deal is at most a pair.
        Assert.Contains("o.o", dealt);
        Assert.DoesNotContain("ooo", dealt);
    }

    [Fact]
    public void EndlessTiersByScore() {
        BeginPlaying();
        // Each tuple is the highest colour count and position count seen at that score, with the
        // seed keeping the deals fixed.
        UnityEngine.Random.InitState(2);
        Assert.Equal((3, 2), Deal(0));
        Assert.Equal((4, 2), Deal(100));
        Assert.Equal((5, 2), Deal(200));
        Assert.Equal((5, 2), Deal(300));
        Assert.Equal((6, 3), Deal(500));
        Assert.Equal((7, 3), Deal(1000));
        // With only six colours left, the 1000 tier is capped at six.
        game.colors = game.colors.Take(6).ToArray();
        Assert.Equal((6, 3), Deal(1000));
    }

    // How many colours and positions twenty drops on an empty board deal at this score.
    private (int, int) Deal(int score) {
        int colours = 0;
        int positions = 0;
        for (int i = 0; i < 20; i++) {
            // Each round resets the board and sets the score before the drop, so the deal after it
            // uses exactly this score, and the lone colour-0 ring matches nothing.
            Arrange(0);
            game.score = score;
            Host.Press();
            Host.Move(4);
            Host.Release();
            Host.Frames(0.4f);
            for (int ring = 0; ring < 3; ring++) {
                if (game.comingSlot.rings[ring].isActive) {
                    // Counts use the highest id plus one, so ids 0, 2 and 4 report five colours;
                    // likewise a ring at position 2 alone reports three positions.
                    colours = Math.Max(colours, game.comingSlot.rings[ring].currentColorID + 1);
                    positions = Math.Max(positions, ring + 1);
                }
            }
        }
        return (colours, positions);
    }
}
