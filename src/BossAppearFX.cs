/*
 * Animates a shader float named "_SliceAmount" on the mesh's shared materials along Curve over
 * fTimeLife seconds, then removes this component.
 */
using UnityEngine;

public class BossAppearFX : MonoBehaviour {

    Material[] materials;

    public AnimationCurve Curve;

    float fTime = 0;
    public float fTimeLife = 2f;

    // Use this for initialization
    void Start () {
        materials = GetComponent<MeshRenderer>().sharedMaterials;
        foreach (var material in materials)
        {
            material.SetFloat("_SliceAmount", Curve.Evaluate(fTime));
            material.SetColor("_AdditionColor", Color.black);
        }

    }
	
	// Update is called once per frame
	void Update () {
        // fTime is normalized, so it reaches 1 after fTimeLife seconds (2 by default).
        fTime += Time.deltaTime / fTimeLife;
        foreach (var material in materials)
        {
            material.SetFloat("_SliceAmount", Curve.Evaluate(fTime));
        }

        if (fTime >= 1)
        {
            // Only this component is removed; the GameObject and the last slice value stay.
            DestroyImmediate(this);
        }
    }
}
