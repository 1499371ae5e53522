/*
 * Serializable record of a size, a position and a ProbeType.
 */
using UnityEngine;

[System.Serializable]
public class ProbeData {
    public Vector3 size;
    public Vector3 position;
    public ProbeType type;
}
