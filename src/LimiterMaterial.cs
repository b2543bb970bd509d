/*
 * Scrolls the assigned material's main texture at 0.2 units per second, wrapping the offset back
 * to 0 once it reaches -5.
 */
using UnityEngine;

public class LimiterMaterial : MonoBehaviour {


	// Update is called once per frame
    
	void Update () {

        offset -= Time.deltaTime/5;
        if (offset <= -5) offset = 0;
        limiterMaterial.SetTextureOffset("_MainTex", new Vector2(offset, 0f));
	
	}

    public Material limiterMaterial;

    float offset = 0;

}
