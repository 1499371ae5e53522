/*
 * Wraps one ring GameObject: SetColorID stores its color ID and tints a material instance that is
 * cached on first use, and isActive tells match and space checks whether the ring counts.
 */
using System;
using UnityEngine;

[Serializable]
public class RingData {
    public GameObject gameObject;
    [NonSerialized] public int currentColorID;
    [NonSerialized] public bool isActive;

    [NonSerialized] public SlotController slotController;

    private Material material;

    public void SetColorID(int colorID, Color color, bool show = false) {
        if (material == null) {
            material = gameObject.GetComponent<MeshRenderer>().material;
        }
        currentColorID = colorID;
        material.SetColor("_Color", color);
        material.SetColor("_EmissionColor", Color.black);
        if (show) {
            gameObject.SetActive(true);
            isActive = true;
        }
    }

    /// <summary>
    /// Relies on material cached by an earlier SetColorID call.
    /// </summary>
    public void SetEmission(Color color) {
        material.SetColor("_EmissionColor", color);
    }

    public void Hide() {
        gameObject.SetActive(false);
        Disable();
    }

    public void Disable() {
        isActive = false;
    }
}
