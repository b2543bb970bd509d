using UnityEngine;

/// <summary>
/// Plays a sprite sheet once, left to right and top to bottom, by moving the material's texture
/// offset, then hides its object. The material's texture scale is expected to be one cell
/// (1/columns, 1/rows).
/// </summary>
public class MidatorAnimatedSprite : MonoBehaviour {

	public int columns = 4;
	public int rows = 4;
	public float framesPerSecond = 16;

	bool playing;
	float elapsed;
	Material mat;

	/// <summary>
	/// Starts from the first frame; calling it again restarts the animation.
	/// </summary>
	public void StartAnimation() {
		mat = renderer.material;
		elapsed = 0;
		playing = true;
		SetFrame(0);
	}

	void Update () {
		if (!playing) return;
		elapsed += Time.deltaTime;
		// A slow frame skips ahead, so the animation keeps its length in time; the small margin
		// keeps summed steps (5 x 0.02 s at 10 fps) from falling just short of a frame.
		int f = Mathf.FloorToInt(elapsed * framesPerSecond + 0.001f);
		if (f >= columns * rows) {
			// The last frame has had its time: hide.
			playing = false;
			gameObject.SetActive(false);
		} else {
			SetFrame(f);
		}
	}

	void SetFrame(int f) {
		int col = f % columns;
		int row = f / columns;
		// Row 0 is the top of the sheet, while texture v runs bottom to top; e.g. 4x4, frame 5
		// gives (0.25, 0.5).
		mat.SetTextureOffset("_MainTex", new Vector2((float)col / columns, 1f - (float)(row + 1) / rows));
	}
}
