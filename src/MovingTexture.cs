/*
 * Scrolls the shared material's main and bump textures together at speed/50 units per second,
 * wrapping at -5; every renderer using that material scrolls with it.
 */
using UnityEngine;

public class MovingTexture : MonoBehaviour {
    public float speed = 1;
    float offset=0;

	void Start () {
        movMat = gameObject.renderer.sharedMaterial;
	}

    Material movMat;
	
	// Update is called once per frame
	void Update () {

        offset -= speed*Time.deltaTime/50;
        if(offset<=-5)offset=0;
        movMat.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
        movMat.SetTextureOffset("_BumpMap", new Vector2(offset, 0f));
	
	}
}
