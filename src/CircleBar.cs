/*
 * Drives a circle-bar shader on the sprite from two angles in degrees. Setting either property
 * clamps it and sends both values to the material, and Start does this once at startup.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class CircleBar : MonoBehaviour {

    [SerializeField][Range(0f, 360f)]
    private float angleBegin;
    [SerializeField][Range(0f, 360f)]
    private float angleLength;

    private Material circleBarMaterial;

    public float AngleBegin {
        get {
            return angleBegin;
        }
        set {
            // Clamping matches the inspector Range, so 400 becomes 360.
            angleBegin = Mathf.Clamp (value, 0f, 360f);
            updateMaterial ();
        }
    }

    public float AngleLength {
        get {
            return angleLength;
        }
        set {
            angleLength = Mathf.Clamp (value, 0f, 360f);
            updateMaterial ();
        }
    }

    void Start () {
        updateMaterial ();
    }

    private void updateMaterial () {
        // The material is created only on the first call and cached.
        if (circleBarMaterial == null) {
            SpriteRenderer spriteRenderer = this.GetComponent<SpriteRenderer> ();
            circleBarMaterial = spriteRenderer.sharedMaterial;
            Shader shader = Shader.Find ("Custom/CircleBar");
            // Without the shader, the shared material stays cached when present, and later calls
            // write to it.
            if (shader == null) {
                return;
            }
            circleBarMaterial = new Material (shader);
            spriteRenderer.material = circleBarMaterial;
        }

        circleBarMaterial.SetFloat ("_AngleBegin", angleBegin);
        circleBarMaterial.SetFloat ("_AngleLength", angleLength);
    }
}
