/*
 * Shows a logo splash, settles the language and quality preferences, then loads NextSceneName.
 * Update fades the logo in over time1, holds it for time2, fades it out over time3 and then loads
 * the next scene once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public class SplashScene : MonoBehaviour {

    bool startLoading = false;

    int splashMode = 0;

    public UISprite logo;

    public string NextSceneName;

    public float time1;
    public float time2;
    public float time3;

    bool SuperGraphic=false;

    void Awake()
    {
        // DEF marks an unset choice; it is replaced by RU on a Russian system and EN otherwise,
        // and the result is always saved back.
        lang = ObscuredPrefs.GetString("Lang", "DEF");
        if (lang == "DEF")
        {
            if (Application.systemLanguage == SystemLanguage.Russian) lang = "RU"; else lang = "EN";
        }
        ObscuredPrefs.SetString("Lang", lang);
    }
    string lang;

    // Use this for initialization
	void Start () {
        SuperGraphic = ObscuredPrefs.GetBool("SuperGraphic", false);
        // The SuperGraphic preference only swaps quality levels 3 and 1; any other level is left
        // alone.
        if ((!SuperGraphic) && (QualitySettings.GetQualityLevel() == 3)) QualitySettings.SetQualityLevel(1);
        if ((SuperGraphic) && (QualitySettings.GetQualityLevel() == 1)) QualitySettings.SetQualityLevel(3);
	}
	
	// Update is called once per frame
	void Update () {

        // Phase tests are strict, so at exactly time1 or time1+time2 the previous phase carries
        // over. With times 1, 2 and 1, brightness is 0.5 at 0.5 s, 1 from 1 to 3 s, and 0.5 again
        // at 3.5 s.
        if (Time.timeSinceLevelLoad < time1) splashMode = 1;

        if ((Time.timeSinceLevelLoad > time1) && (Time.timeSinceLevelLoad < time1 + time2)) splashMode = 2;

        if ((Time.timeSinceLevelLoad > time1 + time2) && (Time.timeSinceLevelLoad < time1+ time2 + time3)) splashMode = 3;

        if (!startLoading)
        {
            if (Time.timeSinceLevelLoad > time1 + time2 + time3)
            {
                // The flag keeps LoadLevel from being called again on later frames before the
                // scene switches.
                startLoading = true;
                Application.LoadLevel(NextSceneName);
            }
        }

        switch (splashMode)
        {

            case 1:
                SetSpriteBrightness(Time.timeSinceLevelLoad / time1);
                break;
            case 2:
                SetSpriteBrightness(1);
                break;
            case 3:
                SetSpriteBrightness((time3 + time2 + time1 - Time.timeSinceLevelLoad) / time3);
                break;
        }
    
	
	}

    void SetSpriteBrightness(float br)
    {
        // Color(r, g, b) sets alpha to 1, so only the tint changes and never the transparency.
        logo.color = new Color(br, br, br);
    }
}
