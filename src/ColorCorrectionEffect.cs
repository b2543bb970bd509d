/*
 * A full-screen image effect that draws the camera image through the base class material, using
 * the assigned ramp texture.
 */
using UnityEngine;
 
[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Color Adjustments/Color Correction (Ramp)")]
public class ColorCorrectionEffect : ImageEffectBase {
	public Texture textureRamp;
 
	void OnRenderImage (RenderTexture source, RenderTexture destination){
		// The ramp is set again every frame, so a changed textureRamp shows on the next frame.
		material.SetTexture ("_RampTex", textureRamp);
		Graphics.Blit (source, destination, material);
	}
}
