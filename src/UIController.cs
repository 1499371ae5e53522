/*
 * Keeps three text fields in step with GameController's score and high score. Start shows the
 * stored high score, and Play blanks the points and zeroes the score for a new game. RefreshScore
 * raises the high score and sets a flag when the score beats it, and GameOver prefixes NEW to the
 * best score when that flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public Text scoreText;
    public Text pointsText;
    public Text bestText;

    //####### STATIC METHODS & SINGLETON #######
    private static UIController _instance;
    public static UIController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<UIController>();
            }
            return _instance;
        }
    }

    private void Start() {
        bestText.text = GameController.instance.highscore.ToString();
    }

    public void Play() {
        scoreText.text = "0";
        pointsText.text = "";
    }

    /// <summary>
    /// A score above the high score becomes the new high score.
    /// </summary>
    public void RefreshScore(int points) {
        var game = GameController.instance;
        // The comparison is strict, so a score that only equals the high score sets no flag.
        if (game.score > game.highscore) {
            game.highscore = game.score;
            game.newHighScore = true;
        }
        scoreText.text = game.score.ToString();
        pointsText.text = "+" + points;
    }

    public void GameOver() {
        var game = GameController.instance;
        bestText.text = (game.newHighScore ? "NEW " : "") + game.highscore;
    }
}
