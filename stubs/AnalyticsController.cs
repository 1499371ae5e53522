// A stand-in for the analytics service: nothing is sent, each event writes a line to the log.
using UnityEngine;

public class AnalyticsController : MonoBehaviour {

    //####### STATIC METHODS & SINGLETON #######
    private static AnalyticsController _instance;
    public static AnalyticsController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AnalyticsController>();
            }
            return _instance;
        }
    }

    public void LogGameStarted() {
        Debug.Log("Analytics: game started");
    }

    public void LogGameOver(SessionStats stats) {
        Debug.Log("Analytics: game over, score " + stats.score + ", best " + stats.bestScore + ", new high score " + stats.isHighScore);
    }

    public void TutorialStarted() {
        Debug.Log("Analytics: tutorial started");
    }

    public void TutorialCompleted(int step) {
        Debug.Log("Analytics: tutorial step " + step + " completed");
    }

    public void TutorialFinished() {
        Debug.Log("Analytics: tutorial finished");
    }
}
