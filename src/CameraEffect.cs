/*
 * Each frame after updates, in the editor as well as in play, replaces the main camera's
 * projection with an off-center perspective frustum built from the four public extents and the
 * camera's own near and far clip planes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraEffect : MonoBehaviour {
    public float left = -0.2f;
    public float right = 0.2f;
    public float top = 0.2f;
    public float bottom = -0.2f;

    private void LateUpdate() {
        var cam = Camera.main;
        var m = PerspectiveOffCenter(left, right, bottom, top, cam.nearClipPlane, cam.farClipPlane);
        cam.projectionMatrix = m;
    }
    
    /// <summary>
    /// The Matrix4x4 constructor takes columns, so the third column holds the skew terms a and b
    /// and the -1 that drives the perspective divide; with the default extents, a = (0.2 + -0.2) /
    /// 0.4 = 0 and b = 0, so the frustum is centered.
    /// </summary>
    static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) {
        float x = (2f * near) / (right - left);
        float y = (2f * near) / (top - bottom);
        float a  = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2f * far * near) / (far - near);
        float e = -1f;
        return new Matrix4x4(new Vector4(x, 0, 0, 0),
                             new Vector4(0, y, 0, 0),
                             new Vector4(a, b, c, e),
                             new Vector4(0, 0, d, 0));
    }
}
