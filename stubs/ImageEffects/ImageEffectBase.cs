// Stand-in for the standard assets' ImageEffectBase (not available here): only the members the game's effects use.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
	public Shader shader;

	Material m_Material;

	// Made once from shader, on first use.
	protected Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material(shader);
			}
			return m_Material;
		}
	}
}
