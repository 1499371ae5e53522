/*
 * Runs a ring-placing puzzle as a singleton: it switches between menu and play, lets the player
 * drag a set of incoming rings onto a grid of slots, scores color lines and decides when the game
 * ends. Update reads the mouse each frame: a press on the incoming rings starts a drag across a
 * horizontal plane, the nearest slot glows while dragging, and release tries to add the rings to
 * that slot. A successful drop runs CheckMatchs, may raise difficulty, then deals new rings or
 * ends the game. ResetGameValues sets the difficulty fields that SetComingRings reads, and
 * PlayerPrefs keeps the high score and tutorial progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GameController : MonoBehaviour {
    public Animator menuAnimator;
    public Transform bladeV;
    public Transform bladeH;
    public Transform bladeL;
    public Transform bladeR;
    public GameObject comingRings;
    public GameObject comingPlay;
    public SlotController comingSlot;
    public TutorialController tutorialController;
    public AnimationCurve animCurve;
    public AnimationCurve shakeCurve;
    public Color[] colors;
    public SlotController[] gameSlots;

    [HideInInspector] public bool playMode;
    [HideInInspector] public GameMode gameMode;
    [HideInInspector] public bool newHighScore;
    [HideInInspector] public int score;
    /// <summary>
    /// Every read and write goes straight to PlayerPrefs under the HighScore key, so the value
    /// outlives the session and reads 0 until first set.
    /// </summary>
    public int highscore {
        get {
            return PlayerPrefs.GetInt("HighScore", 0);
        }
        set {
            PlayerPrefs.SetInt("HighScore", value);
        }
    }

    /// <summary>
    /// Value 0 is the first tutorial board, 1 is the second, and anything higher is normal play;
    /// CheckMatchs raises it by one on each scoring move until it reaches 3.
    /// </summary>
    public int tutorialMode {
        get {
            return PlayerPrefs.GetInt("Tutorial", 0);
        }
        set {
            PlayerPrefs.SetInt("Tutorial", value);
        }
    }
    /// <summary>
    /// True from a press on the incoming rings until the mouse is released; while true, Update
    /// moves the rings and updates the slot highlight.
    /// </summary>
    private bool moving;
    /// <summary>
    /// Horizontal plane one unit above the incoming rings' start position, built in Start; drag
    /// rays are cast onto it.
    /// </summary>
    private Plane moveAxis;
    /// <summary>
    /// The slot currently glowing under the dragged rings, or null when no active slot is within
    /// range.
    /// </summary>
    private GameObject nearSlot;
    private Vector3 screenSpace;
    private Vector3 offset;
    private float intersect;
    private Vector3 movePoint;
    /// <summary>
    /// Number of consecutive successful drops that produced a match; a drop without a match resets
    /// it to 0, and it picks the BRAKE sound variant.
    /// </summary>
    private int totalMatchCount;
    private int totalMoveCount;
    /// <summary>
    /// Percent chance (compared against a roll of 0 to 99) that the incoming set holds two rings
    /// instead of one.
    /// </summary>
    private int levelMultiRingPercent;
    /// <summary>
    /// Number of ring indices the incoming rings are drawn from, so indices run from 0 to
    /// levelMaxRing - 1.
    /// </summary>
    private int levelMaxRing;
    /// <summary>
    /// Number of colors the incoming rings are drawn from.
    /// </summary>
    private int levelMaxColor;

    /// <summary>
    /// Games started since the last interstitial; once it is non-zero and an interstitial is
    /// loaded, the next click on the play object shows the ad instead of starting a game.
    /// </summary>
    private int playCount;

    //####### STATIC METHODS & SINGLETON #######
    private static GameController _instance;
    /// <summary>
    /// Found with FindObjectOfType on first access and cached in _instance.
    /// </summary>
    public static GameController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// GenerateLevel runs here so the slots are set up for the menu view before any game starts.
    /// </summary>
    private void Start() {

        GenerateLevel();
        moveAxis = new Plane(Vector3.up, comingRings.transform.position + Vector3.up);
    }

    // Update is called once per frame
    void Update() {
        // Escape ends a running game, or quits the application from the menu.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            if (playMode) {
                GameOver();
            }
            else  {
                Application.Quit();
            }
        }
        if (Input.GetMouseButtonDown(0)) {
            RaycastHit hit;
            var clicked = GetClickedObject(out hit);
            // Only a hit on the incoming rings object starts a drag; any other hit object is
            // ignored, except the play object below.
            if (comingRings == clicked) {
                moving = true;
                // Get screen space position of this ring
                screenSpace = Camera.main.WorldToScreenPoint(comingRings.transform.position);
                // Get offset between world position and mouse position.
                offset = comingRings.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));

                if (tutorialController.isActive) {
                    tutorialController.Hide();
                }
            }
            else if (comingPlay == clicked) {
                // When an interstitial is shown, Play is not called here; PlayAfterAd starts the
                // game one second after it is invoked.
                if ((playCount != 0) && (AdManager.instance.isInterstitialLoaded())) {
                    AdManager.instance.ShowInterstitial();
                    playCount = 0;
                }
                else {
                    Play();
                    // The game starts first, and ad requests are made only when no interstitial is
                    // ready yet.
                    if (!AdManager.instance.isInterstitialLoaded()) {
                        AdManager.instance.RequestBanner();
                        AdManager.instance.RequestInterstitial();
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0)) {
            if (moving) {
                moving = false;
                if (nearSlot != null) {
                    nearSlot.GetComponent<SlotController>().ShowGlow(false);
                    // A drop is committed only when AddFromSlot accepts the incoming rings; the
                    // rings object then goes back to its home position, ready to show the next
                    // set.
                    if (nearSlot.GetComponent<SlotController>().AddFromSlot(comingSlot)) {
                        nearSlot.GetComponent<SlotController>().Shake();
                        comingRings.transform.position = comingSlot.transform.position;
                        totalMoveCount++;
                        // CheckMatchs runs before CheckAvaiableSlots. StartCoroutine runs
                        // BlastRing up to its first yield at once, so the cleared rings are
                        // already marked inactive when free space is tested.
                        CheckMatchs();
                        if (gameMode == GameMode.Infinite) {
                            IncreaseGameValues();
                        }
                        if (CheckAvaiableSlots()) {
                            SetComingRings();
                        }
                        else {
                            GameOver();
                        }
                    }
                    else {
                        // The target slot refused the rings, so they snap back home unchanged.
                        comingRings.transform.position = comingSlot.transform.position;
                    }
                }
                else {
                    comingRings.transform.position = comingSlot.transform.position;
                }
            }
        }

        // While dragging, the mouse ray is projected onto moveAxis, and the rings are placed one
        // unit further along x and z than the hit point.
        if (moving) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (moveAxis.Raycast(ray, out intersect)) {
                movePoint = ray.GetPoint(intersect);
                comingRings.transform.position = new Vector3(movePoint.x + 1f, movePoint.y, movePoint.z + 1f);
            }

            GameObject closeSlot = GetNearestSlot(comingRings.transform.position);
            // On entering a new slot, the old glow is cleared and the new slot is queried with
            // AddFromSlot(comingSlot, true); the second ShowGlow flag is set when that query
            // returns false.
            if (closeSlot != null && closeSlot != nearSlot) {
                // Remove last slot;
                if (nearSlot != null) {
                    nearSlot.GetComponent<SlotController>().ShowGlow(false);
                }

                nearSlot = closeSlot;
                var avaiable = nearSlot.GetComponent<SlotController>().AddFromSlot(comingSlot, true);
                nearSlot.GetComponent<SlotController>().ShowGlow(true, !avaiable);
            }
            else if (closeSlot != nearSlot) {
                if (nearSlot != null) {
                    nearSlot.GetComponent<SlotController>().ShowGlow(false);
                }
                nearSlot = null;
            }
        }

        // Space toggles between starting and ending a game.
        if (Input.GetKeyDown(KeyCode.Space)) {
            if (playMode) {
                GameOver();
            }
            else {
                Play();
            }
        }
    }

    /// <summary>
    /// Nothing happens unless CameraController accepts the view change. ResetGameValues must run
    /// before SetComingRings, because the ring count, color count and multi-ring chance it sets are
    /// read there.
    /// </summary>
    void Play() {
        var changeView = CameraController.instance.ChangeView(true);
        if (changeView) {
            playMode = true;
            ResetGameValues();
            UIController.instance.Play();
            menuAnimator.Play("GamePlay");
            GenerateLevel();
            SetComingRings();

            for (int i = 0; i < gameSlots.Length; i++) {
                if (gameSlots[i].isActive) {
                    gameSlots[i].Show();
                }
            }
            comingRings.SetActive(true);
            comingPlay.SetActive(false);
            SoundController.instance.Play(SoundType.START);

            AnalyticsController.instance.LogGameStarted();
            playCount++;
        }
    }

    /// <summary>
    /// Builds a fixed board for the current tutorial step and shows the tutorial pointer from the
    /// incoming slot to slot 4. Step 0 puts color 0 on ring 0 of slots 0 and 8, matching the single
    /// color-0 ring dealt in SetComingRings. Step 1 puts color 1 on ring 1 of slots 1 and 7 and
    /// color 2 on ring 2 of slots 3 and 5, matching the two dealt rings.
    /// </summary>
    void PlayNextTutorial() {
        if (tutorialMode == 0) {

            AnalyticsController.instance.TutorialStarted();
            ClearLevel();
            gameSlots[0].SetColorToRing(0, 0);
            gameSlots[8].SetColorToRing(0, 0);
            tutorialController.Show(tutorialMode, comingSlot.transform.position, gameSlots[4].transform.position);
        }
        else if (tutorialMode == 1) {
            ClearLevel();
            gameSlots[1].SetColorToRing(0, 1);
            gameSlots[7].SetColorToRing(0, 1);

            gameSlots[3].SetColorToRing(0, 2);
            gameSlots[5].SetColorToRing(0, 2);
            tutorialController.Show(tutorialMode, comingSlot.transform.position, gameSlots[4].transform.position);
        }
    }

    /// <summary>
    /// Mirrors Play: it runs only if the camera accepts the switch back, then hides the board,
    /// shows the play object again and logs the session's score and best score.
    /// </summary>
    void GameOver() {
        var changeView = CameraController.instance.ChangeView(false);
        if (changeView) {
            playMode = false;
            UIController.instance.GameOver();
            menuAnimator.Play("GameMenu");
            ClearLevel();
            for (int i = 0; i < gameSlots.Length; i++) {
                if (gameSlots[i].isActive) {
                    gameSlots[i].Hide();
                }
            }
            comingRings.SetActive(false);
            comingPlay.SetActive(true);
            SoundController.instance.Play(SoundType.GAMEOVER);
            var stats = new SessionStats();
            stats.score = score;
            stats.bestScore = highscore;
            stats.isHighScore = newHighScore ? 1 : 0;
            AnalyticsController.instance.LogGameOver(stats);
        }
    }

    /// <summary>
    /// Level mode takes its difficulty from the current LevelData, with the color count equal to
    /// that level's activeColors length; other modes start at a 10% multi-ring chance, 2 ring
    /// indices and 3 colors.
    /// </summary>
    void ResetGameValues() {
        score = 0;
        totalMatchCount = 0;
        totalMoveCount = 0;
        newHighScore = false;
        if (gameMode == GameMode.Level) {
            levelMultiRingPercent = LevelController.instance.currentLevel.multiRingPercent;
            levelMaxRing = LevelController.instance.currentLevel.ringCount;
            levelMaxColor = LevelController.instance.currentLevel.activeColors.Length;
        }
        else {
            levelMultiRingPercent = 10;
            levelMaxRing = 2;
            levelMaxColor = 3;
        }
    }

    /// <summary>
    /// Called after each committed drop in Infinite mode. The score picks a band: for example, 250
    /// gives a 50% chance and 5 colors. Scores from 300 to 499 match no band and keep the last
    /// values. The color count is then capped at the size of the colors array.
    /// </summary>
    void IncreaseGameValues() {
        if (score >= 100 && score < 200) {
            levelMultiRingPercent = 30;
            levelMaxColor = 4;
        }
        else if (score >= 200 && score < 300) {
            levelMultiRingPercent = 50;
            levelMaxColor = 5;
        }
        else if (score >= 500 && score < 1000) {
            levelMultiRingPercent = 20;
            levelMaxColor = 6;
            levelMaxRing = 3;
        }
        else if (score >= 1000) {
            levelMultiRingPercent = 10;
            levelMaxColor = 7;
        }

        if (levelMaxColor > colors.Length) {
            levelMaxColor = colors.Length;
        }
    }
    
    /// <summary>
    /// The first slotCount slots of the current level get Init() and the rest get Init(false).
    /// </summary>
    void GenerateLevel() {

        LevelData level = LevelController.instance.currentLevel;
        for (int i = 0; i < gameSlots.Length; i++) {
            if (i < level.slotCount) {
                gameSlots[i].Init();
            }
            else {
                gameSlots[i].Init(false);
            }
        }
    }

    void ClearLevel() {
        for (int i = 0; i < gameSlots.Length; i++) {
            gameSlots[i].Clear();
        }
    }

    /// <summary>
    /// While the tutorial runs, a fixed set of rings is dealt and the matching board is built.
    /// Otherwise the rings are random but limited to positions some active slot can still take, and
    /// the game ends when none fits.
    /// </summary>
    void SetComingRings() {
        comingSlot.Clear();
        if (tutorialMode == 0) {
            comingSlot.rings[0].SetColorID(0, colors[0], true);
            PlayNextTutorial();
            return;
        }
        else if (tutorialMode == 1) {
            comingSlot.rings[0].SetColorID(1, colors[1], true);
            comingSlot.rings[1].SetColorID(2, colors[2], true);
            PlayNextTutorial();
            return;
        }
        
        int ring1 = -1;
        int ring2 = -1;
        int iColor = -1;
        bool avaiable = false;
        bool multiRings = false;
        // Random.Range with ints excludes the upper bound, so the roll is 0 to 99 and a percent of
        // 10 succeeds on rolls 0 to 9, a 10% chance.
        if (levelMultiRingPercent > Random.Range(0, 100)) {
            multiRings = true;
        }
        if (multiRings) {
            // Up to 1000 random picks of two neighbouring ring indices, with the last index
            // wrapping to 0; with levelMaxRing = 2, ring1 = 1 gives ring2 = 0.
            for (int i = 0; i < 1000; i++) {
                ring1 = Random.Range(0, levelMaxRing);
                ring2 = ring1 + 1;
                if (ring2 >= levelMaxRing) {
                    ring2 = 0;
                }
                if (CheckAvaiableRings(ring1, ring2)) {
                    avaiable = true;
                    break;
                }
            }
        }

        // If no pair fits, or the roll chose a single ring, up to 1000 random single indices are
        // tried, and ring2 stays -1 so it matches no position.
        if (!avaiable) {
            for (int i = 0; i < 1000; i++) {
                ring1 = Random.Range(0, levelMaxRing);
                ring2 = -1;
                if (CheckAvaiableRing(ring1)) {
                    avaiable = true;
                    break;
                }
            }
        }

        if (avaiable) {
            for (int i = 0; i < comingSlot.rings.Length; i++) {
                if (i == ring1 || i == ring2) {
                    if (gameMode == GameMode.Level) {
                        // In Level mode the random index selects from the level's activeColors, so
                        // only those color IDs appear; otherwise the color ID is drawn directly
                        // from 0 to levelMaxColor - 1.
                        iColor = LevelController.instance.currentLevel.activeColors[Random.Range(0, levelMaxColor)];
                    }
                    else {
                        iColor = Random.Range(0, levelMaxColor);
                    }
                    comingSlot.rings[i].SetColorID(iColor, colors[iColor], true);
                }
            }
        }
        else {
            // No ring index is free in any active slot after the retries, so the game ends.
            GameOver();
        }
    }

    /// <summary>
    /// For each active ring on the board, looks for a same-colored active ring at both ends of a
    /// line through its tile: horizontal, vertical or either diagonal. A line scores 10 per
    /// matching neighbour ring, plus 10 for the center ring unless it is already in ringList. The
    /// move adds totalPoint * matchCount to the score. For example, one ring on each side of one
    /// horizontal line gives 30 × 1 = 30; a second line through the same center at once adds 20, so
    /// the move gives 50 × 2 = 100.
    /// </summary>
    void CheckMatchs() {
        List<RingData> ringList = new List<RingData>();
        List<Vector2> probeList = new List<Vector2>();

        int matchCount = 0;
        int totalPoint = 0;
        foreach (var slot in gameSlots) {
            if (slot.isActive) {
                probeList.Clear();

                // Probe order matters: indices 0/1 are the horizontal pair, 2/3 the vertical pair,
                // 4/5 and 6/7 the two diagonals, and each pair fills its own match list.
                probeList.Add(new Vector2(slot.tile.x - 1, slot.tile.y));
                probeList.Add(new Vector2(slot.tile.x + 1, slot.tile.y));
                probeList.Add(new Vector2(slot.tile.x, slot.tile.y - 1));
                probeList.Add(new Vector2(slot.tile.x, slot.tile.y + 1));

                probeList.Add(new Vector2(slot.tile.x - 1, slot.tile.y - 1));
                probeList.Add(new Vector2(slot.tile.x + 1, slot.tile.y + 1));
                probeList.Add(new Vector2(slot.tile.x - 1, slot.tile.y + 1));
                probeList.Add(new Vector2(slot.tile.x + 1, slot.tile.y - 1));

                List<int> colorIDs = new List<int>();
                for (int i = 0; i < slot.rings.Length; i++) {
                    if (slot.rings[i].isActive) {
                        colorIDs.Add(slot.rings[i].currentColorID);

                        List<RingData> matchList1 = new List<RingData>();
                        List<RingData> matchList2 = new List<RingData>();
                        List<RingData> matchList3 = new List<RingData>();
                        List<RingData> matchList4 = new List<RingData>();
                        bool[] matchs = new bool[probeList.Count];
                        for (int j = 0; j < probeList.Count; j++) {
                            SlotController neighbourSlot = GetSlotFromTile(probeList[j]);
                            if (neighbourSlot != null) {
                                for (int k = 0; k < neighbourSlot.rings.Length; k++) {
                                    // Any ring index in the neighbour counts; only the color ID
                                    // and the active flag are compared.
                                    if (neighbourSlot.rings[k].isActive && neighbourSlot.rings[k].currentColorID == slot.rings[i].currentColorID) {
                                        matchs[j] = true;
                                        if (j < 2) {
                                            matchList1.Add(neighbourSlot.rings[k]);
                                        }
                                        else if (j > 1 && j < 4) {
                                            matchList2.Add(neighbourSlot.rings[k]);
                                        }
                                        else if (j > 3 && j < 6) {
                                            matchList3.Add(neighbourSlot.rings[k]);
                                        }
                                        else if (j > 5 && j < 8) {
                                            matchList4.Add(neighbourSlot.rings[k]);
                                        }
                                    }
                                }
                            }
                        }

                        if (matchs[0] && matchs[1]) {
                            int matchPoint = matchList1.Count * 10;
                            foreach (var matchRing in matchList1) {
                                ringList.Add(matchRing);
                            }
                            if (!ringList.Contains(slot.rings[i])) {
                                ringList.Add(slot.rings[i]);
                                matchPoint += 10;
                            }
                            matchCount++;
                            totalPoint += matchPoint;

                            bladeH.position = slot.rings[i].gameObject.transform.position;
                            bladeH.gameObject.SetActive(true);
                        }

                        if (matchs[2] && matchs[3]) {
                            int matchPoint = matchList2.Count * 10;
                            foreach (var matchRing in matchList2) {
                                ringList.Add(matchRing);
                            }
                            if (!ringList.Contains(slot.rings[i])) {
                                ringList.Add(slot.rings[i]);
                                matchPoint += 10;
                            }
                            matchCount++;
                            totalPoint += matchPoint;

                            bladeV.position = slot.rings[i].gameObject.transform.position;
                            bladeV.gameObject.SetActive(true);
                        }

                        if (matchs[4] && matchs[5]) {
                            int matchPoint = matchList3.Count * 10;
                            foreach (var matchRing in matchList3) {
                                ringList.Add(matchRing);
                            }
                            if (!ringList.Contains(slot.rings[i])) {
                                ringList.Add(slot.rings[i]);
                                matchPoint += 10;
                            }
                            matchCount++;
                            totalPoint += matchPoint;

                            bladeL.position = slot.rings[i].gameObject.transform.position;
                            bladeL.gameObject.SetActive(true);
                        }

                        if (matchs[6] && matchs[7]) {
                            int matchPoint = matchList4.Count * 10;
                            foreach (var matchRing in matchList4) {
                                ringList.Add(matchRing);
                            }

                            if (!ringList.Contains(slot.rings[i])) {
                                ringList.Add(slot.rings[i]);
                                matchPoint += 10;
                            }
                            matchCount++;
                            totalPoint += matchPoint;

                            bladeR.position = slot.rings[i].gameObject.transform.position;
                            bladeR.gameObject.SetActive(true);
                        }

                        // When no line has matched anywhere so far, a slot whose three active
                        // rings share one color is cleared whole for a flat 15 points, with
                        // matchCount set to 1.
                        if (matchCount == 0 && colorIDs.Count == 3) {
                            if (colorIDs[0] == colorIDs[1] && colorIDs[1] == colorIDs[2]) {
                                foreach (var ring in slot.rings) {
                                    ringList.Add(ring);
                                    matchCount = 1;
                                    totalPoint = 15;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Every collected ring is cleared through BlastRing.
        foreach (var ring in ringList) {
            StartCoroutine(BlastRing(ring));
        }

        if (matchCount > 0) {
            totalMatchCount++;
            score += totalPoint * matchCount;
            UIController.instance.RefreshScore(totalPoint * matchCount);
            // The BRAKE variant grows with the streak: the first match move plays 0, the second
            // plays 1, and any later one plays 2; the COMBO variant is matchCount - 2.
            SoundController.instance.Play(SoundType.BRAKE, Mathf.Clamp(totalMatchCount - 1, 0, 2));
            if (matchCount > 1) {
                SoundController.instance.Play(SoundType.COMBO, matchCount - 2);
            }
            // Any scoring move advances the tutorial, and analytics is told when step 1 and step 2
            // are completed.
            if (tutorialMode <= 2) {
                tutorialMode++;
            }
            if (tutorialMode == 1) {
                AnalyticsController.instance.TutorialCompleted(1);
            }
            if (tutorialMode == 2) {
                AnalyticsController.instance.TutorialCompleted(2);
                AnalyticsController.instance.TutorialFinished();
            }
        }
        else {
            totalMatchCount = 0;
        }
    }

    /// <summary>
    /// True if any active slot reports that ring index free.
    /// </summary>
    bool CheckAvaiableRing(int ringID) {
        for (int i = 0; i < gameSlots.Length; i++) {
            if (gameSlots[i].isActive && gameSlots[i].IsRingAvaiable(ringID)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Both flags are cleared after each slot, so the two indices must be free in the same active
    /// slot.
    /// </summary>
    bool CheckAvaiableRings(int ring1ID, int ring2ID) {
        bool avaiable1 = false;
        bool avaiable2 = false;
        for (int i = 0; i < gameSlots.Length; i++) {
            if (gameSlots[i].isActive) {
                if (gameSlots[i].IsRingAvaiable(ring1ID)) {
                    avaiable1 = true;
                }
                if (gameSlots[i].IsRingAvaiable(ring2ID)) {
                    avaiable2 = true;
                }
            }
            if (avaiable1 && avaiable2) {
                return true;
            }
            else {
                avaiable1 = false;
                avaiable2 = false;
            }
        }
        return false;
    }

    /// <summary>
    /// True if any active slot still reports room; a false result ends the game after a drop.
    /// </summary>
    bool CheckAvaiableSlots() {
        for (int i = 0; i < gameSlots.Length; i++) {
            if (gameSlots[i].isActive && gameSlots[i].IsSlotAvaiable()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The particle effect plays and the ring stops counting at once; the GameObject is hidden 0.1
    /// seconds later.
    /// </summary>
    IEnumerator BlastRing(RingData ring) {
        ring.slotController.PlayParticle(ring.gameObject.GetComponent<MeshRenderer>());
        ring.Disable();
        yield return new WaitForSeconds(0.1f);
        ring.Hide();
    }

    /// <summary>
    /// Returns null for a tile with no active slot, such as a probe past the grid edge, which makes
    /// that probe a non-match.
    /// </summary>
    SlotController GetSlotFromTile(Vector2 tile) {
        SlotController slot = null;
        for (int i = 0; i < gameSlots.Length; i++) {
            if (gameSlots[i].isActive && gameSlots[i].tile == tile) {
                slot = gameSlots[i];
                break;
            }
        }
        return slot;
    }

    /// <summary>
    /// Returns the closest active slot within 3 world units of the position, or null when none is
    /// that close.
    /// </summary>
    GameObject GetNearestSlot(Vector3 position) {
        int retID = -1;
        float distance = float.MaxValue;
        for (int i = 0; i < gameSlots.Length; i++) {

            float dist = Vector3.Distance(gameSlots[i].transform.position, position);
            if (gameSlots[i].isActive && dist < 3f && dist < distance) {
                distance = dist;
                retID = i;
            }
        }

        if (retID > -1) {
            return gameSlots[retID].gameObject;
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Returns the GameObject of the first collider under the mouse, or null when the ray hits
    /// nothing.
    /// </summary>
    GameObject GetClickedObject(out RaycastHit hit) {
        GameObject target = null;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray.origin, ray.direction, out hit)) {
            target = hit.collider.gameObject;
        }

        return target;
    }

    /// <summary>
    /// Public entry point that starts the game through a one-second delay.
    /// </summary>
    public void PlayAfterAd() {
        StartCoroutine(PlayAfterAdCoroutine());
    }

    IEnumerator PlayAfterAdCoroutine() {
        yield return new WaitForSeconds(1f);
        Play();
    }
}
