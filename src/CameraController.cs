using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour {
    public Vector3 menuView;
    public Vector3 gameView;
    public float changeTime = 1f;

    private bool changing;

    //####### STATIC METHODS & SINGLETON #######
    private static CameraController _instance;
    public static CameraController instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<CameraController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Moves the main camera to the game view or the menu view. Refused, returning false, while a
    /// change is still under way.
    /// </summary>
    public bool ChangeView(bool play) {
        if (changing) {
            return false;
        }
        changing = true;
        StartCoroutine(MoveCamera(play ? gameView : menuView));
        return true;
    }

    IEnumerator MoveCamera(Vector3 view) {
        var camera = Camera.main.transform;
        var start = camera.position;
        for (float time = 0f; time < changeTime; time += Time.deltaTime) {
            camera.position = start + (view - start) * GameController.instance.animCurve.Evaluate(time / changeTime);
            yield return null;
        }
        camera.position = view;
        changing = false;
    }
}
