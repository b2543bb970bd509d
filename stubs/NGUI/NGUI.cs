// Stand-in for NGUI (not available here): only the members the game uses, holding their values.
// Nothing is drawn; the widgets are behaviours so GetComponent finds them.
using UnityEngine;

/// <summary>
/// Base of the labels, sprites and textures: holds the tint.
/// </summary>
public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName;
	// 1 shows the whole sprite; gauges and bars set a part of it.
	public float fillAmount = 1f;

	// Nothing is drawn, so there is no size to fit.
	public void MakePixelPerfect() {
	}
}

public class UITexture : UIWidget {
	public Texture mainTexture;
	public Shader shader;
}

/// <summary>
/// Tracks the press state; the host delivers OnPress(true/false) by SendMessage.
/// </summary>
public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state = State.Normal;

	protected virtual void OnPress(bool isPressed) {
		state = isPressed ? State.Pressed : State.Normal;
	}
}

public class UIButton : UIButtonColor {
}

public class UIPlaySound : MonoBehaviour {
	public float volume = 1f;
}

public static class NGUITools {
	/// <summary>
	/// The first camera whose culling mask takes in the layer, or null.
	/// </summary>
	public static Camera FindCameraForLayer(int layer) {
		int bit = 1 << layer;
		Camera[] cams = Camera.allCameras;
		if (cams == null) return null;
		for (int i = 0; i < cams.Length; i++) {
			if (cams[i] != null && (cams[i].cullingMask & bit) != 0) return cams[i];
		}
		return null;
	}
}
