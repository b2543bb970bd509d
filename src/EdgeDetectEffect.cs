/*
 * A full-screen image effect that draws the camera image through the base class material, tuned by
 * a threshold.
 */
using UnityEngine;
 
[AddComponentMenu("Image Effects/Edge Detection (Color)")]
[ExecuteInEditMode()]
public class EdgeDetectEffect : ImageEffectBase
{
    public float threshold = 0.2f;
 
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
		// The shader gets the squared threshold, e.g. 0.2 becomes 0.04.
		material.SetFloat("_Treshold", threshold*threshold);
        Graphics.Blit (source, destination, material);
    }
}
