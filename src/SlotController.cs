using System.Collections;
using UnityEngine;

public class SlotController : MonoBehaviour {
    /// <summary>
    /// Three concentric positions, 0 to 2.
    /// </summary>
    public RingData[] rings;
    public Vector2 tile;
    public ParticleSystem blastParticle;
    public float shakeTime = 0.3f;

    [HideInInspector] public bool isActive;

    /// <summary>
    /// Every slot starts empty and hidden; GameController shows the active ones when a game starts.
    /// </summary>
    public void Init(bool active = true) {
        isActive = active;
        foreach (var ring in rings) {
            ring.slotController = this;
            ring.Hide();
        }
        Hide();
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Clear() {
        foreach (var ring in rings) {
            ring.Hide();
        }
    }

    public bool IsRingAvaiable(int ringID) {
        return !rings[ringID].isActive;
    }

    public bool IsSlotAvaiable() {
        foreach (var ring in rings) {
            if (!ring.isActive) {
                return true;
            }
        }
        return false;
    }

    public void SetColorToRing(int ringID, int colorID) {
        rings[ringID].SetColorID(colorID, GameController.instance.colors[colorID], true);
    }

    /// <summary>
    /// The rings of from fit when every position they use is free here. Unless test, they then
    /// take their colours here and leave from.
    /// </summary>
    public bool AddFromSlot(SlotController from, bool test = false) {
        for (int i = 0; i < rings.Length; i++) {
            if (from.rings[i].isActive && rings[i].isActive) {
                return false;
            }
        }
        if (!test) {
            for (int i = 0; i < rings.Length; i++) {
                if (from.rings[i].isActive) {
                    SetColorToRing(i, from.rings[i].currentColorID);
                    from.rings[i].Hide();
                }
            }
        }
        return true;
    }

    /// <summary>
    /// White when the coming rings fit, red when they don't; black again once the glow is off.
    /// </summary>
    public void ShowGlow(bool show, bool error = false) {
        var color = show ? (error ? Color.red : Color.white) : Color.black;
        foreach (var ring in rings) {
            if (ring.isActive) {
                ring.SetEmission(color);
            }
        }
    }

    public void Shake() {
        StartCoroutine(ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine() {
        var start = transform.position;
        for (float time = 0f; time < shakeTime; time += Time.deltaTime) {
            transform.position = start + new Vector3(GameController.instance.shakeCurve.Evaluate(time / shakeTime), 0f, 0f);
            yield return null;
        }
        transform.position = start;
    }

    public void PlayParticle(MeshRenderer renderer) {
        blastParticle.transform.position = renderer.transform.position;
        blastParticle.startColor = renderer.material.GetColor("_Color");
        blastParticle.Play();
    }
}
