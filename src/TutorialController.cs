using UnityEngine;

public class TutorialController : MonoBehaviour {
    /// <summary>
    /// One hint a tutorial step.
    /// </summary>
    public GameObject[] hints;
    public Transform hand;
    public float moveTime = 1f;

    [HideInInspector] public bool isActive;
    private Vector3 from;
    private Vector3 to;
    private float startTime;

    public void Show(int step, Vector3 from, Vector3 to) {
        isActive = true;
        hints[step].SetActive(true);
        hand.gameObject.SetActive(true);
        this.from = from;
        this.to = to;
        startTime = Time.time;
    }

    public void Hide() {
        foreach (var hint in hints) {
            hint.SetActive(false);
        }
        hand.gameObject.SetActive(false);
        isActive = false;
    }

    // The hand moves from one point to the other, again and again.
    void Update() {
        if (isActive) {
            hand.position = from + (to - from) * ((Time.time - startTime) % moveTime / moveTime);
        }
    }
}
