/*
 * Runs one race scene from load to payout. Awake reads saved settings from ObscuredPrefs, spawns
 * the chosen player car and the opponents at numbered start points, hands the player's controller
 * to the on-screen buttons and applies upgrade levels. Each Update samples one wheel and one
 * suspension part to keep running minimum conditions for the HUD icon colors, animates message
 * labels, adds traffic and every 2 seconds counts wrecked opponents. Once every opponent is
 * wrecked, UpdateStats ends the race, and Update then moves the balance into stars until
 * FinishCount saves the result. FixedUpdate drives the gear and tacho gauges and swaps fog when
 * the camera enters a water volume.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Highway : MonoBehaviour {

	[HideInInspector]
	public GameObject car;
	public Transform PlayerTransform;
	/// <summary>
	/// Opponent prefabs. Awake spawns Length-1 of them: one whose name equals the player car name
	/// is skipped, and if none matches, the last prefab is the one left out.
	/// </summary>
	public GameObject[] OpponentsExample;
	/// <summary>
	/// Replaced in Awake by the spawned opponents; its length is the opponent total shown as
	/// "wasted/total" and compared against wasted to end the race.
	/// </summary>
	public GameObject[] RacerCar;
	/// <summary>
	/// The inspector value is overwritten in Awake: 40 with IncreaseTraffic on, 20 with it off.
	/// </summary>
	public int max_vehicles = 30;
	public GameObject[] VehicleExample;
	/// <summary>
	/// Lowest wheel condition found by the last complete round-robin pass in Update; read by
	/// UpdateCarIconsColors.
	/// </summary>
	private float wheel_min_condition = 1.0f;
	/// <summary>
	/// Lowest suspension condition from the last complete pass, built the same way as the wheel
	/// value.
	/// </summary>
	private float susp_min_condition = 1.0f;
	private float gearbox_condition = 1.0f;
	public float SceneZSize = 1000.0f;
	public float SceneXSize = 1000.0f;
	private int cc = 0;
    public string text;
	private string DebugInfoFPS;
	public bool showFps = false;
	private float FPSdeltaCheck;
	private float LastFPSTimeCheck;
	private float lastFPS;
	private float fps;
	private float vc;
	/// <summary>
	/// Number of spawn lanes; SetNewVehiclePos looks up objects ovp1..ovpN or vp1..vpN with N =
	/// rowNum, so each of those must exist.
	/// </summary>
	public int rowNum = 3;
	private int p;
	private int SO_generated = 0;
	public GameObject[] upgButtons;
	/// <summary>
	/// Overwritten in Awake from the "UseGyro" pref and passed to the player's controller.
	/// </summary>
	public bool useHyro = true;
	/// <summary>
	/// nvx, nvy and nvz hold the next traffic spawn point; SetNewVehiclePos writes them and Update
	/// reads them right after.
	/// </summary>
	private float nvx;
	private float nvy;
	private float nvz;
	private float start_z;
	/// <summary>
	/// 1 for oncoming traffic spawned at the ovp points, -1 for same-direction traffic at the vp
	/// points.
	/// </summary>
	private float dir;
	private float vx;
	[HideInInspector]
	public int vehicles;
	public bool isNight = true;
	public bool IncreaseTraffic = true;
	public bool UseMirror = true;
	private UISprite IconWheels;
	private UISprite IconGearbox;
	private UISprite IconSuspension;
	private UISprite IconEngine;
	[HideInInspector]
	public MidatorBreakablePart[] CarWheels;
	private MidatorBreakablePart CarEngine;
	/// <summary>
	/// Every breakable part under the player car whose object name contains "Suspension".
	/// </summary>
	public MidatorBreakablePart[] CarSuspension;
	private MidatorBreakablePart CarGearbox;
	private AxisCarController ax;
	private Axles axl;
	public bool PlayerCarIsLoaded = false;
	/// <summary>
	/// Maps a condition from 0 to 1 onto an icon color, running from black at 0 through red, orange
	/// and yellow at 0.5 to green at 1.
	/// </summary>
	private Gradient gradient;
	private GradientColorKey[] colorKeys;
	private GradientAlphaKey[] alphaKeys;
    public Color DefaultWaterColor = new Color(0.0f, 0.6f, 0.8f);
	/// <summary>
	/// Cursor and running minimum of the pass now in progress; at each wrap the minimum is copied
	/// to the published field and reset to 1.
	/// </summary>
	private int cc_cur_wheel_index = 0;
	private float cc_wheel_min_condition = 1f;
	private int cc_cur_susp_index = 0;
	private float cc_susp_min_condition = 1f;
	private GameObject MirrorCam;
	private Transform MirrorTr;
    [HideInInspector]
    public int lang = 0;

    /// <summary>
    /// While false, CreateSceneLimits returns without building boundary colliders; nothing in this
    /// class sets it.
    /// </summary>
    private bool createLimits = false;

    /// <summary>
    /// Shows only the mini message; lang 1 picks the English text, any other value the Russian
    /// text.
    /// </summary>
    public void ShowNoMoneyMessage()
    {
        if (lang == 1)
        {
            ShowInfoMessage(string.Empty, "NOT ENOUGH MONEY!", false);
        }
        else
        {
            ShowInfoMessage(string.Empty, "МАЛО ДЕНЕГ!", false);
        }
    }

    /// <summary>
    /// UpdateStats switches this to cmRaceComplete when the race ends.
    /// </summary>
    public enum CameraMode
    {
        cmRaceBegin=0,
        cmRace=1,
        cmRaceComplete=2,
    }

    /// <summary>
    /// ChangeMode swaps panels only for hmGame and hmMenu; hmStaticCam is just recorded in mode.
    /// </summary>
    public enum HMenuMode
    {
        hmGame = 0,
        hmMenu = 1,
        hmStaticCam = 2,
    }

    /// <summary>
    /// The big label moves through lbFlyIn, lbShow, lbFlyOut and lbHide in that order, driven by
    /// ProcessMessageLabel each frame.
    /// </summary>
    private enum MessageLabelMode
    {
        lbFlyIn,
        lbShow,
        lbFlyOut,
        lbHide,
    }

    /// <summary>
    /// Adds with no range check, so a negative value lowers the balance.
    /// </summary>
    public void AddMoney(int add_value)
    {
        money += add_value;
    }

    /// <summary>
    /// The mini label and the big label are handled on their own. An empty MiniMessage stops the
    /// mini fade handling, and an empty Message leaves the big label untouched.
    /// </summary>
    public void ShowInfoMessage(string Message, string MiniMessage, bool extra)
    {
        if (MiniMessage.Length > 0)
        {
            LabelMiniMessage.text = MiniMessage;
            LabelMiniMessage.gameObject.SetActive(true);
            ShowMiniMessage = true;
            // Restarts the 1.2 s fade clock read by ProcessMessageLabel, so a new mini message
            // replaces a running one.
            ShowMiniMessageStartTime = Time.timeSinceLevelLoad;
        }
        else
        {
            ShowMiniMessage = false;
        }

        if (Message.Length > 0)
        {
            LabelMessage.text = Message;
            // Starts the fly-in again from the right edge even if a message is already on screen.
            SwitchMessageLabelMode(MessageLabelMode.lbFlyIn);
        }
    }

    /// <summary>
    /// The money parameter hides the field of the same name; this only displays the amount and does
    /// not change the balance.
    /// </summary>
    public void ShowMoneyMessage(float money)
    {
        if (lang == 1)
        {
            ShowInfoMessage(string.Empty, "Bonus:" + money.ToString(), false);
        }
        else
        {
            ShowInfoMessage(string.Empty, "Бонус:" + money.ToString(), false);
        }
    }

    /// <summary>
    /// Only lbHide and lbFlyIn have entry actions; every mode resets the start time that
    /// ProcessMessageLabel measures elapsed time from.
    /// </summary>
    private void SwitchMessageLabelMode(MessageLabelMode newMode)
    {
        MessageLabelChangeModeTime = Time.timeSinceLevelLoad;
        Transform msgTr = LabelMessage.gameObject.transform;

        switch (newMode)
        {
            case MessageLabelMode.lbHide:
                LabelMessage.gameObject.SetActive(false);
                LabelMiniMessage.gameObject.SetActive(false);
                break;
            case MessageLabelMode.lbFlyIn:
                // Places the label lrp pixels to the right of center, e.g. 1280 on a 1920-wide
                // screen.
                msgTr.localPosition = new Vector3(lrp, msgTr.localPosition.y, 0.0f);
                MessageLabelChangeModeTime = Time.timeSinceLevelLoad;
                LabelMessage.gameObject.SetActive(true);
                break;
        }

        msgLabelMode = newMode;
    }

    /// <summary>
    /// The label slides at one screen width per second. On a 1200-wide screen lrp is 800, so the
    /// fly-in reaches x &lt;= 0 after about 0.67 s, holds for 1.2 s, then flies out to -800 in
    /// about another 0.67 s.
    /// </summary>
    private void ProcessMessageLabel()
    {
        Transform msgTr = LabelMessage.gameObject.transform;
        float elapsed = Time.timeSinceLevelLoad - MessageLabelChangeModeTime;

        switch (msgLabelMode)
        {
            case MessageLabelMode.lbFlyIn:
                msgTr.localPosition = new Vector3(lrp - ScreenWidth * elapsed, msgTr.localPosition.y, 0.0f);
                if (msgTr.localPosition.x <= 0.0f)
                {
                    SwitchMessageLabelMode(MessageLabelMode.lbShow);
                }
                break;
            case MessageLabelMode.lbShow:
                if (elapsed > 1.2f)
                {
                    SwitchMessageLabelMode(MessageLabelMode.lbFlyOut);
                }
                break;
            case MessageLabelMode.lbFlyOut:
                msgTr.localPosition = new Vector3(0.0f - ScreenWidth * elapsed, msgTr.localPosition.y, 0.0f);
                if (msgTr.localPosition.x <= -lrp)
                {
                    SwitchMessageLabelMode(MessageLabelMode.lbHide);
                }
                break;
        }

        if (ShowMiniMessage)
        {
            // Mini message alpha rises from 0 to about 1 over 0.3 s, is left unchanged strictly
            // between 0.3 and 0.6 s, then follows 3.33*(0.9-t), reaching 0 at 0.9 s; the label is
            // hidden after 1.2 s.
            mlt = Time.timeSinceLevelLoad - ShowMiniMessageStartTime;
            if (mlt < 0.3f)
            {
                LabelMiniMessage.color = new Color(1.0f, 1.0f, 1.0f, mlt * 3.33f);
            }
            else if (!((mlt > 0.3f) && (mlt < 0.6f)))
            {
                LabelMiniMessage.color = new Color(1.0f, 1.0f, 1.0f, 3.33f * (0.9f - mlt));
            }

            if (mlt > 1.2f)
            {
                ShowMiniMessage = false;
                LabelMiniMessage.gameObject.SetActive(false);
            }
        }
    }

    public bool InitGL;

    public HMenuMode mode;
    public float modeChangeTime = 0f;
    public GameObject[] GamePanels;
    public GameObject[] MenuPanels;
    public UILabel LabelMoney;
    public int money = 100000;
    public UILabel LabelOpponents;
    public UILabel LabelMessage;
    public UILabel LabelMiniMessage;

    /// <summary>
    /// Damage components parallel to RacerCar by index, filled in Awake.
    /// </summary>
    private MidatorCarDamage[] RacerCarDamage;
    private float LastRacerCarCountCheckTime = 0.0f;
    private float MessageLabelChangeModeTime = 0.0f;
    private MessageLabelMode msgLabelMode = MessageLabelMode.lbHide;

    private float mlt;
    /// <summary>
    /// Off-screen distance for the big label: Screen.width / 1.5, measured once in Awake.
    /// </summary>
    private float lrp;
    private float ScreenWidth;

    private bool ShowMiniMessage=false;

    private float ShowMiniMessageStartTime = 0f;

    /// <summary>
    /// Number of opponents whose engine or gearbox condition was 0 at the last 2-second check.
    /// </summary>
    public int wasted = 0;
    private Drivetrain plDt;
    public UILabel GearGauge;
    public UISprite TachoGauge;
    public bool RaceEndShowed = false;
    public CameraMode cameraMode = CameraMode.cmRaceBegin;
    public float RaceCompleteTime = 0.0f;
    /// <summary>
    /// Scratch count for UpdateRacersCarsStats before it is copied into wasted.
    /// </summary>
    private int wrecked;
    public float UpdateStatsLastTime=0.0f;

    /// <summary>
    /// Filled in Awake and left null when no WaterSpace object exists; water_count is then 0, so
    /// CheckInWater never indexes it.
    /// </summary>
    WaterBounds[] waterSpace;
    Transform CameraTransform;
    bool CamInWater = false;
    /// <summary>
    /// Fog color of the water volume the camera is in, taken from the last volume that contains it.
    /// </summary>
    Color FWColor;
    int water_count = 0;
    /// <summary>
    /// Scene fog settings saved in Awake and restored by SwitchWater when the camera leaves water.
    /// </summary>
    Color sfogColor;
    float sfogStartDistance;
    float sfogEndDistance;
    bool sfog;
    bool checkedWater = false;
    /// <summary>
    /// Extra AI cars that Awake initializes and starts and that each stats check retargets; they
    /// are not counted as opponents.
    /// </summary>
    public AxisCarController[] InitObjects;

    /// <summary>
    /// Called once from Awake and then every 2 s from Update. RaceEndShowed makes the end-of-race
    /// block run only once.
    /// </summary>
    public void UpdateStats()
    {

        // For example, 2 of 3 opponents wrecked shows "2/3".
        LabelOpponents.text = wasted.ToString() + "/" + RacerCar.Length.ToString();
        // With no opponents at all (a single OpponentsExample entry), 0 equals 0 and the race ends
        // on the call made by Awake.
        if (wasted == RacerCar.Length)
        {
            if (!RaceEndShowed)
            {
                // Update waits 1 s after this time before opening the tally panel.
                FinishRaceTime = Time.timeSinceLevelLoad;
                // The inside view check is made twice, so the finish camera sees the car. The first
                // sets NeedSwitchView, and the second calls SwitchView at once if still inside.
                if (ax.mode == AxisCarController.CameraMode.InsideCar)
                {
                    ax.NeedSwitchView = true;
                }
                // The flag is cleared along with the destroy so Update stops copying the mirror
                // pose onto a destroyed transform.
                if(UseMirror)
                {
                    UseMirror = false;
                    Destroy(MirrorTr.gameObject);
                }
                foreach(GameObject gp in GamePanels)
                {
                    gp.SetActive(false);
                }
                cameraMode = CameraMode.cmRaceComplete;
                RaceEndShowed = true;
                RaceCompleteTime = Time.timeSinceLevelLoad;
                // Saves the pre-tally balance; FinishCount later saves the balance left after
                // buying stars.
                ObscuredPrefs.SetInt("money", money);
                if (ax.mode == AxisCarController.CameraMode.InsideCar)
                {
                    ax.SwitchView();
                }
                if (lang == 1)
                {
                    ShowInfoMessage("RACE COMPLETE", string.Empty, false);
                }
                else
                {
                    ShowInfoMessage("ГОНКА ЗАКОНЧЕНА", string.Empty, false);
                }
                ax.BrakeInput();
                
            }
        }
        LabelMoney.text = money.ToString();
    }

    /// <summary>
    /// Recounts wrecked opponents and tells AI cars to pick targets again. Called every 2 s from
    /// Update just before UpdateStats, which reads wasted.
    /// </summary>
    private void UpdateRacersCarsStats()
    {
        wrecked = 0;
        for(int pl=0;pl<RacerCarDamage.Length;pl++)
        {
            // An opponent counts as wrecked once its engine or gearbox condition is exactly 0.
            if (((RacerCarDamage[pl].bp_engine.condition == 0) || (RacerCarDamage[pl].bp_gearbox.condition == 0)))
            {
                wrecked += 1;
            }
        }

        // Opponents only re-select a target when the wrecked count changed since the last check.
        if (wasted != wrecked)
        {
            foreach (GameObject rc in RacerCar)
            {
                AxisCarController rc_ax = (AxisCarController)rc.GetComponent(typeof(AxisCarController));
                rc_ax.SelectTarget();
            }
        }

        // Unlike the opponents, InitObjects re-select on every check.
        foreach (AxisCarController i in InitObjects)
        {
            i.SelectTarget();
        }

        // wasted is assigned last so the comparison above sees the previous count.
        wasted = wrecked;
    }

    /// <summary>
    /// Only hmMenu and hmGame touch panels; each shows one panel group and hides the other.
    /// </summary>
    public void ChangeMode(HMenuMode newMode)
    {
        if (newMode == HMenuMode.hmMenu)
        {
            foreach (GameObject gp in GamePanels)
            {
                gp.SetActive(false);
            }

            foreach(GameObject mp in MenuPanels)
            {
                mp.SetActive(true);
            }
        }

        if (newMode == HMenuMode.hmGame)
        {
            foreach (GameObject gp in GamePanels)
            {
                gp.SetActive(true);
            }

            foreach (GameObject mp in MenuPanels)
            {
                mp.SetActive(false);
            }
        }

        mode = newMode;
    }

    /// <summary>
    /// Needs scene objects named Cam, CarStartPos, CarStartPos1 to CarStartPosN, the button
    /// objects, rule_area and the four Icon sprites. GameObject.Find returns null for a missing
    /// one, and the next member access then throws.
    /// </summary>
    private void Awake()
    {
        // Price of each star by star number; index 0 stays 0 and is never bought, since
        // ProcessCountedMoney starts at stars + 1.
        StarsMoney = new int[6];
        StarsMoney[1] = 10000;
        StarsMoney[2] = 25000;
        StarsMoney[3] = 50000;
        StarsMoney[4] = 100000;
        StarsMoney[5] = 300000;
        FWColor = DefaultWaterColor;


        // Captured before any water check so SwitchWater can restore the scene's own fog.
        sfogColor = RenderSettings.fogColor;
        sfogStartDistance = RenderSettings.fogStartDistance;
        sfogEndDistance = RenderSettings.fogEndDistance;
        sfog = RenderSettings.fog;

        // Only WaterSpace1..WaterSpace10 are searched. The fill loop below takes every match in
        // turn, so the numbers may have gaps.
        for (int i = 0; i < 10; i++)
        {
            if (GameObject.Find("WaterSpace" + (i + 1).ToString()) != null)
            {
                water_count++;
            }
        }

        if (water_count > 0)
        {
            // Sized by the first pass so the second pass can fill it without gaps.
            waterSpace = new WaterBounds[water_count];
            int n = 0;
            for (int i = 0; i < 10; i++)
            {
                if (GameObject.Find("WaterSpace" + (i + 1).ToString()) != null)
                    waterSpace[n++] = (WaterBounds)GameObject.Find("WaterSpace" + (i + 1).ToString()).GetComponent(typeof(WaterBounds));
            }
        }
        CameraTransform = GameObject.Find("Cam").transform;

        // One slot fewer than the prefabs, leaving room to skip the player's own model.
        RacerCar = new GameObject[OpponentsExample.Length - 1];
        ScreenWidth = Screen.width;
        lrp = ScreenWidth / 1.5f;

        gradient = new Gradient();
        colorKeys = new GradientColorKey[5];
        alphaKeys = new GradientAlphaKey[2];

        colorKeys[0].color = Color.black;
        colorKeys[0].time = 0.0f;
        colorKeys[1].color = Color.red;
        colorKeys[1].time = 0.03f;
        // The gradient takes alpha from alphaKeys, so the alpha byte here is ignored.
        colorKeys[2].color = new Color32(0xff, 0x99, 00, 01);
        colorKeys[2].time = 0.23f;
        colorKeys[3].color = Color.yellow;
        colorKeys[3].time = 0.5f;
        colorKeys[4].color = Color.green;
        colorKeys[4].time = 1.0f;

        alphaKeys[0].alpha = 1.0f;
        alphaKeys[0].time = 0.0f;

        alphaKeys[1].alpha = 1.0f;
        alphaKeys[1].time = 1.0f;

        gradient.SetKeys(colorKeys, alphaKeys);

        start_z = GameObject.Find("CarStartPos").transform.position.z;

        CreateSceneLimits();

        stars = ObscuredPrefs.GetInt("stars", 0);

        money = ObscuredPrefs.GetInt("money", 0);

        UseMirror = ObscuredPrefs.GetBool("Mirror", false);
        useHyro = ObscuredPrefs.GetBool("UseGyro", true);

        // Any stored value other than "RU" selects English.
        string s_lang = ObscuredPrefs.GetString("Lang", "RU");
        if (s_lang == "RU")
        {
            this.lang = 0;
        }
        else
        {
            this.lang = 1;
        }

        IncreaseTraffic = ObscuredPrefs.GetBool("IncreaseTraffic", true);

        if (IncreaseTraffic == true)
        {
            max_vehicles = 40;
        }
        else
        {
            max_vehicles = 20;
        }
        // The saved name is both the Resources path of the player prefab and the prefix of its
        // upgrade-level keys.
        string car_name = ObscuredPrefs.GetString("PlayerCar", "Granta");

        this.car = (GameObject)Instantiate(Resources.Load(car_name, typeof(GameObject)));
        // Overwrites the "(Clone)" suffix Instantiate adds, so the object carries the saved name.
        this.car.name = car_name;
        PlayerTransform = car.transform;
        this.CarEngineLevel = ObscuredPrefs.GetInt(car_name+"_engine_level", 0);
        // The shield level is stored under the gearbox key; SetupUpgrades uses it to scale engine
        // and gearbox break force.
        this.CarShieldLevel = ObscuredPrefs.GetInt(car_name + "_gearbox_level", 0);
        this.CarWeightLevel = ObscuredPrefs.GetInt(car_name + "_weight_level", 0);
        this.CarSuspensionLevel = ObscuredPrefs.GetInt(car_name + "_suspension_level", 0);

        if (GameObject.Find("view_obtacle") != null)
        {
            far_forest_obtacle ffo = (far_forest_obtacle)GameObject.Find("view_obtacle").GetComponent(typeof(far_forest_obtacle));
            ffo.car = this.car.transform;
        }

        BrakeButton bb = (BrakeButton)GameObject.Find("brake_button").GetComponent(typeof(BrakeButton));

        AccelButton ab = (AccelButton)GameObject.Find("accel_button").GetComponent(typeof(AccelButton));

        GearButton gu = (GearButton)GameObject.Find("gear_up_button").GetComponent(typeof(GearButton));
        gu.SetPcar();

        GearButton gd = (GearButton)GameObject.Find("gear_down_button").GetComponent(typeof(GearButton));
        gd.SetPcar();

        CamSwitchButton cb = (CamSwitchButton)GameObject.Find("cam_button").GetComponent(typeof(CamSwitchButton));
        cb.SetPcar();

        this.car.transform.position = GameObject.Find("CarStartPos").transform.position;
        this.car.transform.rotation = GameObject.Find("CarStartPos").transform.rotation;
        MidatorCarDamage cs = (MidatorCarDamage)this.car.GetComponent(typeof(MidatorCarDamage));
        // Damage is initialized here, before SetupUpgrades rescales its break forces at the end of
        // Awake.
        cs.Init();

        foreach (GameObject ub in this.upgButtons)
        {
            UpgradeButton ugb = (UpgradeButton)ub.GetComponent(typeof(UpgradeButton));
            ugb.Init();
        }

        if (GameObject.Find("measure") != null)
        {
            Measure ms = (Measure)GameObject.Find("measure").GetComponent(typeof(Measure));
            ms.Init(this.car);
        }

        ax = (AxisCarController)car.GetComponent(typeof(AxisCarController));
        ax.useHyro = useHyro;

        // The accelerate, brake and rule-area objects receive the player's controller and only
        // then are marked loaded.
        ab.ac = ax;
        ab.loaded = true;

        bb.ac = ax;
        bb.loaded = true;

        RuleArea ra = (RuleArea)GameObject.Find("rule_area").GetComponent(typeof(RuleArea));
        ra.ac = ax;
        ra.carBody = car.rigidbody;
        ra.loaded = true;

        axl = (Axles)car.GetComponent(typeof(Axles));

        // The mirror camera copies the main camera's skybox material; Update moves it onto
        // ax.mirror every frame.
        if (this.UseMirror)
        {
            MirrorCam = (GameObject)Instantiate(Resources.Load("Effects/MirrorCamera"));

            Skybox mirror_skybox = (Skybox)MirrorCam.GetComponent(typeof(Skybox));
            Skybox cam_skybox = (Skybox)GameObject.Find("Cam").GetComponent(typeof(Skybox));

            mirror_skybox.material = cam_skybox.material;


            MirrorTr = MirrorCam.transform;
        }

        this.RacerCarDamage = new MidatorCarDamage[RacerCar.Length];

        int racer_iter = 0;

        // The n-th spawned opponent goes to CarStartPos(n+1) with a placeholder rotation; the next
        // loop sets the rotation from the same start point.
        for(int opp=0;opp<OpponentsExample.Length;opp++)
        {
            if ((OpponentsExample[opp].name != car_name)&&((racer_iter)<RacerCar.Length))
            {
                RacerCar[racer_iter] = (GameObject)Instantiate(OpponentsExample[opp], GameObject.Find("CarStartPos"+(racer_iter+1).ToString()).transform.position, new Quaternion(0.0f, 0.0f, 0.0f, 0.0f));
                RacerCar[racer_iter].name = OpponentsExample[opp].name;
                racer_iter++;
            }
        }
        // Every opponent is initialized in this loop before any starts its AI in the loop after,
        // so no AI runs while others are still uninitialized.
        for(int initidx=0;initidx<RacerCar.Length;initidx++)
        {
            RacerCar[initidx].transform.rotation = GameObject.Find("CarStartPos"+(initidx+1).ToString()).transform.rotation;
            AxisCarController raCarCon = (AxisCarController)RacerCar[initidx].GetComponent(typeof(AxisCarController));
            raCarCon.Init();
            RacerCarDamage[initidx] = (MidatorCarDamage)RacerCar[initidx].GetComponent(typeof(MidatorCarDamage));
            RacerCarDamage[initidx].Init();
        }
        for (int initidx = 0; initidx < RacerCar.Length; initidx++)
        {                        
            AxisCarController raCarCon = (AxisCarController)RacerCar[initidx].GetComponent(typeof(AxisCarController));
            raCarCon.StartAI();
        }

        foreach (AxisCarController i in InitObjects)
        {
            i.Init();
            MidatorCarDamage icont = (MidatorCarDamage)i.gameObject.GetComponent(typeof(MidatorCarDamage));
            icont.Init();
            i.StartAI();
        }

        IconSuspension = (UISprite)GameObject.Find("IconSuspension").GetComponent(typeof(UISprite));
        IconEngine = (UISprite)GameObject.Find("IconEngine").GetComponent(typeof(UISprite));
        IconWheels = (UISprite)GameObject.Find("IconWheels").GetComponent(typeof(UISprite));
        IconGearbox = (UISprite)GameObject.Find("IconGearbox").GetComponent(typeof(UISprite));

        // Breakable parts are gathered before ax.Init and UpdateStats run, and Update indexes
        // these arrays from its first frame.
        CarWheels = new MidatorBreakablePart[axl.allWheels.Length];
        int cwi = 0;

        foreach (Wheel wh in axl.allWheels)
        {
            CarWheels[cwi] = (MidatorBreakablePart)wh.gameObject.GetComponent(typeof(MidatorBreakablePart));
            cwi++;
        }

        CarEngine = (MidatorBreakablePart)car.transform.FindChild("EnginePos").GetComponent(typeof(MidatorBreakablePart));

        CarGearbox = (MidatorBreakablePart)car.transform.FindChild("GearboxPos").GetComponent(typeof(MidatorBreakablePart));

        plDt = (Drivetrain)car.GetComponent(typeof(Drivetrain));

        // Two passes over the same components: the first counts the suspension parts to size the
        // array, the second fills it.
        Component[] allExBrChilds = car.GetComponentsInChildren(typeof(MidatorBreakablePart));

        int suspcnt = 0;

        foreach (MidatorBreakablePart brpart in allExBrChilds)
        {
            if (brpart.gameObject.name.Contains("Suspension"))
            {
                suspcnt++;
            }
        }

        CarSuspension = new MidatorBreakablePart[suspcnt];

        int suspIndex = 0;

        foreach (MidatorBreakablePart brpart in allExBrChilds)
        {
            if (brpart.gameObject.name.Contains("Suspension"))
            {
                CarSuspension[suspIndex] = (MidatorBreakablePart)brpart.gameObject.GetComponent(typeof(MidatorBreakablePart));
                suspIndex++;
            }
        }

        // Runs after all parts are gathered. SetupUpgrades must run only once, since it multiplies
        // the car's values.
        ax.Init();
        ax.NeedSwitchView = true;
        SetupUpgrades();
        PlayerCarIsLoaded = true;
        UpdateStats();
    }
    
    /// <summary>
    /// Saved upgrade levels read in Awake; each acts as an exponent of 1.1 in SetupUpgrades.
    /// </summary>
    int CarEngineLevel;
    int CarWeightLevel;
    int CarSuspensionLevel;
    int CarShieldLevel;

    /// <summary>
    /// In water, fog runs from 1 to 10 units in the volume's color; out of water, the settings
    /// saved in Awake come back.
    /// </summary>
    void SwitchWater(bool InWater, Color WaterColor)
    {
        if (InWater)
        {
            RenderSettings.fog = true;
            RenderSettings.fogStartDistance = 1f;
            RenderSettings.fogEndDistance = 10f;
            RenderSettings.fogColor = WaterColor;
            
        }
        else
        {
            RenderSettings.fog = sfog;
            RenderSettings.fogStartDistance = sfogStartDistance;
            RenderSettings.fogEndDistance = sfogEndDistance;
            RenderSettings.fogColor = sfogColor;
        } 
        
        CamInWater = InWater;
    }

    /// <summary>
    /// Every volume is tested and the last one that contains the camera gives the color.
    /// SwitchWater is only called on a change between in and out, so moving from one volume
    /// straight into another keeps the first fog color.
    /// </summary>
    void CheckInWater()
    {
        checkedWater = false;
        for(int i=0;i<water_count;i++)
        {
            if (waterSpace[i].Contain(CameraTransform.position) == true)
            {
                checkedWater = true;
                FWColor = waterSpace[i].WaterColor;
            }
        }
        if(checkedWater == true)
        {
            if(!this.CamInWater)
            {
                SwitchWater(true, FWColor);
            }
        }
        else
        {
            if(this.CamInWater)
            {
                SwitchWater(false, this.DefaultWaterColor);
            }
        }
    }
    /// <summary>
    /// The part scans move one index per frame. With 4 wheels the frames check wheels 0, 1, 2 and
    /// 3; on the wrap the pass minimum is published and reset to 1, so the icon trails the real
    /// state by up to one pass.
    /// </summary>
    void Update()
    {
        if (showFps == true)
        {
            fps += 1;
        }

        this.cc_cur_wheel_index += 1;
        if (this.cc_cur_wheel_index > (CarWheels.Length - 1))
        {
            this.wheel_min_condition = this.cc_wheel_min_condition;
            this.cc_cur_wheel_index = 0;
            cc_wheel_min_condition = 1f;
        }

        if (CarWheels[this.cc_cur_wheel_index].condition < this.cc_wheel_min_condition)
        {
            this.cc_wheel_min_condition = CarWheels[this.cc_cur_wheel_index].condition;
        }

        this.cc_cur_susp_index += 1;
        if (this.cc_cur_susp_index > (this.CarSuspension.Length - 1))
        {
            this.susp_min_condition = this.cc_susp_min_condition;
            this.cc_cur_susp_index = 0;
            this.cc_susp_min_condition = 1f;
        }

        if (CarSuspension[this.cc_cur_susp_index].condition < this.cc_susp_min_condition)
        {
            this.cc_susp_min_condition = CarSuspension[this.cc_cur_susp_index].condition;
        }

        if (this.UseMirror)
        {
            MirrorTr.position = ax.mirror.position;
            MirrorTr.rotation = ax.mirror.rotation;
        }

        UpdateCarIconsColors();
        ProcessMessageLabel();

        // Tops the traffic up to max_vehicles, one vehicle a frame. Oncoming ones (dir 1, at the
        // "ovp" points) face -z; the rest (dir -1, at the "vp" points) face +z.
        if (VehicleExample != null && VehicleExample.Length > 0 && vehicles < max_vehicles)
        {
            SetNewVehiclePos();
            Quaternion nvr = (dir == 1) ? Quaternion.LookRotation(Vector3.back) : Quaternion.identity;
            GameObject nv = (GameObject)Instantiate(VehicleExample[UnityEngine.Random.Range(0, VehicleExample.Length)], new Vector3(nvx, nvy, nvz), nvr);
            Vehicle veh = (Vehicle)nv.GetComponent(typeof(Vehicle));
            veh.Init();
            vehicles++;
        }

        // The opponent recount and label refresh run at most once every 2 s instead of every
        // frame.
        if ((Time.timeSinceLevelLoad - UpdateStatsLastTime) > 2f)
        {
            UpdateRacersCarsStats();
            UpdateStats();
            UpdateStatsLastTime = Time.timeSinceLevelLoad;
        }

        // After the race ends, the balance is counted down into CountedMoney, which buys stars as
        // it grows, until the balance is 0 and FinishCount settles the rest.
        if (this.RaceEndShowed && !this.FinishCalculateCompleted)
        {
            if ((Time.timeSinceLevelLoad - this.FinishRaceTime) > 1f)
            {
                // The first frame after the 1 s delay opens the panel and looks up its sounds and
                // label, which must exist by then.
                if (!this.FinishCalculationPanel.activeSelf)
                {
                    this.FinishCalculationPanel.SetActive(true);
                    this.CounterSound = GameObject.Find("CounterSound").audio;
                    this.KassSound = GameObject.Find("BuyStarSound").audio;
                    this.LabelMoneyFinish = (UILabel)GameObject.Find("LabelMoneyFinish").GetComponent(typeof(UILabel));
                    this.CounterSound.Play();
                    this.ShowStars();
                }
                else
                {
                    if (this.money > 0)
                    {
                        // Roughly 10000 per second: at 60 fps deltaTime is about 0.0167, giving
                        // 167 per frame, capped at the money left.
                        int add_money = Mathf.RoundToInt((Time.deltaTime * 10000f));
                        if (add_money > this.money)
                        {
                            add_money = money;
                        }
                        

                        money -= add_money;
                        this.CountedMoney += add_money;
                        this.LabelMoneyFinish.text = money.ToString();
                        this.ProcessCountedMoney();
                    }
                    else
                    {
                        this.LabelMoneyFinish.text = money.ToString();
                        this.FinishCount();
                    }
                }
            }
        }


    }

    /// <summary>
    /// Works at any time: FinishCount still runs, so the whole balance goes through the star
    /// purchase before the garage scene loads.
    /// </summary>
    public void PressExit()
    {
        this.FinishCount();
        Application.LoadLevel("garage");
    }

    /// <summary>
    /// Moves the rest of the balance into CountedMoney, buys what stars it can, and saves whatever
    /// is left as the new balance. For example, from 0 stars with 40000: star 1 costs 10000 and
    /// star 2 costs 25000, which leaves 5000 and 2 stars.
    /// </summary>
    private void FinishCount()
    {
        this.FinishCalculateCompleted = true;

        // CounterSound is only set once the tally panel has opened.
        if (this.CounterSound)
        {
            this.CounterSound.Stop();
        }

        this.CountedMoney += money;
        money = 0;
        this.ProcessCountedMoney();

        this.money = this.CountedMoney;
        this.CountedMoney = 0;

        ObscuredPrefs.SetInt("money", this.money);
    }

    /// <summary>
    /// Buys stars in order, from the next one up to 5, each with CountedMoney. Prices rise, so once
    /// a star can't be paid for, no later star can be either.
    /// </summary>
    private void ProcessCountedMoney()
    {
        int old_stars = this.stars;
        int star;

        // With 5 stars already the loop doesn't run and the money stays in CountedMoney.
        for (star = (old_stars + 1); star < 6; star++)
        {
            if (this.CountedMoney >= this.StarsMoney[star])
            {
                this.CountedMoney -= this.StarsMoney[star];
                // An exit before the tally panel opened has no till sound yet.
                if (this.KassSound)
                {
                    this.KassSound.Play();
                }
                this.stars = star;
                ObscuredPrefs.SetInt("stars", this.stars);
                this.ShowStars();
            }
        }
    }

    /// <summary>
    /// First resets sprStar0 to sprStar5 to outlines, then fills stars 1 up to the current count;
    /// missing sprites are skipped.
    /// </summary>
    private void ShowStars()
    {
        int i = 0;
        for(i=0;i<=5;i++)
        {
            if(GameObject.Find("sprStar"+i.ToString())!=null)
            {
                UISprite sp = (UISprite)GameObject.Find("sprStar" + i.ToString()).GetComponent(typeof(UISprite));
                sp.spriteName = "outline_star";
            }
        }
        for(i=1;i<=this.stars;i++)
        {
            if (GameObject.Find("sprStar" + i.ToString()) != null)
            {
                UISprite sp = (UISprite)GameObject.Find("sprStar" + i.ToString()).GetComponent(typeof(UISprite));
                sp.spriteName = "inline_star";
            }
        }
    }

    private void FixedUpdate()
    {
        if (showFps == true)
        {
            // fps counts Update frames; after more than 1 s of accumulated fixed steps the count
            // is stored in lastFPS and reset.
            FPSdeltaCheck += Time.deltaTime;
            if (FPSdeltaCheck > 1.0f)
            {
                LastFPSTimeCheck = Time.realtimeSinceStartup;
                lastFPS = fps;
                fps = 0;
                FPSdeltaCheck = 0;
            }
            DebugInfoFPS = "FPS:" + lastFPS.ToString("00.00");
        }

        // Drivetrain gear 0 is reverse and 1 is neutral; gear n >= 2 shows n-1, so gear 3 reads
        // "2".
        if (plDt.gear == 0)
        {
            GearGauge.text = "R";
        }
        else
        {
            if (plDt.gear == 1)
            {
                GearGauge.text = "N";
            }
            else
            {
                GearGauge.text = (plDt.gear - 1).ToString();
            }
        }

        // At maxRPM the dial fills to 0.85; for example, 3000 of 6000 rpm gives 0.425.
        TachoGauge.fillAmount = 0.85f * plDt.rpm / plDt.maxRPM;
        CheckInWater();
    }

    /// <summary>
    /// Range(-40, 40) yields -40 to 39, so half the spawns are oncoming. x and y come from two
    /// separate random lane picks, so they may belong to different lanes.
    /// </summary>
    void SetNewVehiclePos()
    {
        if (UnityEngine.Random.Range(-40, 40) < 0)
        {
            this.dir = 1;
            this.nvx = GameObject.Find("ovp" + UnityEngine.Random.Range(1, rowNum + 1)).transform.position.x;
            this.nvy = GameObject.Find("ovp" + UnityEngine.Random.Range(1, rowNum + 1)).transform.position.y;
            this.nvz = car.transform.position.z + 400;
        }
        else
        {
            this.dir = -1;
            this.nvx = GameObject.Find("vp" + UnityEngine.Random.Range(1, rowNum + 1)).transform.position.x;
            this.nvy = GameObject.Find("vp" + UnityEngine.Random.Range(1, rowNum + 1)).transform.position.y;
            // Same-direction cars spawn 90 units behind when a random 0..89 exceeds the player's
            // forward speed: about half the time at 45, never at 89 or more. Otherwise they spawn
            // 400 units ahead.
            if ((UnityEngine.Random.Range(0, 90) > car.rigidbody.velocity.z))
            {
                this.nvz = car.transform.position.z - 90;
            }
            else
            {
                this.nvz = car.transform.position.z + 400;
            }

        }
    }

    /// <summary>
    /// Builds four box colliders 20 thick and 100 tall on layer 18 along the edges of a SceneXSize
    /// by SceneZSize area around the object named Center.
    /// </summary>
    void CreateSceneLimits()
    {
        if (!this.createLimits)
        {
            return;
        }
        Vector3 center = GameObject.Find("Center").transform.position;
        GameObject cb1 = new GameObject();
        cb1.name = "cbBack";
        cb1.transform.position = new Vector3(0.0f, center.y, center.z - (this.SceneZSize / 2.0f));
        cb1.AddComponent(typeof(BoxCollider));
        cb1.layer = 18;
        BoxCollider bc1 = (BoxCollider)cb1.GetComponent(typeof(BoxCollider));
        bc1.size = new Vector3(this.SceneXSize, 100, 20);

        GameObject cb2 = new GameObject();
        cb2.name = "cbFront";
        cb2.transform.position = new Vector3(0.0f, center.y, center.z + (this.SceneZSize / 2.0f));
        cb2.AddComponent(typeof(BoxCollider));
        cb2.layer = 18;
        BoxCollider bc2 = (BoxCollider)cb2.GetComponent(typeof(BoxCollider));
        bc2.size = new Vector3(this.SceneXSize, 100, 20);

        GameObject cb3 = new GameObject();
        cb3.name = "cbLeft";
        cb3.transform.position = new Vector3(center.x - (this.SceneXSize / 2.0f), center.y, center.z);
        cb3.AddComponent(typeof(BoxCollider));
        cb3.layer = 18;
        BoxCollider bc3 = (BoxCollider)cb3.GetComponent(typeof(BoxCollider));
        bc3.size = new Vector3(20, 100, this.SceneZSize);

        GameObject cb4 = new GameObject();
        cb4.name = "cbRight";
        cb4.transform.position = new Vector3(center.x + (this.SceneXSize / 2.0f), center.y, center.z);
        cb4.AddComponent(typeof(BoxCollider));
        cb4.layer = 18;
        BoxCollider bc4 = (BoxCollider)cb4.GetComponent(typeof(BoxCollider));
        bc4.size = new Vector3(20, 100, this.SceneZSize);

    }


    /// <summary>
    /// Engine and gearbox colors use live conditions; wheels and suspension use the minima from the
    /// last completed pass.
    /// </summary>
    private void UpdateCarIconsColors()
    {
        this.IconEngine.color = gradient.Evaluate(CarEngine.condition);
        this.IconWheels.color = gradient.Evaluate(this.wheel_min_condition);
        this.IconSuspension.color = gradient.Evaluate(this.susp_min_condition);
        this.IconGearbox.color = gradient.Evaluate(CarGearbox.condition);
    }

    /// <summary>
    /// Searches Road0 to Road9 for the nearest open nav point within 50000 units; if none is found,
    /// the input position comes back unchanged.
    /// </summary>
    private Vector3 FindRestorePosition(Vector3 MyPlace)
    {
        float minDist = 50000f;
        float dist;

        Vector3 retVec = MyPlace;

        for (int i = 0; i < 10; i++)
        {
            if (GameObject.Find("Road" + i.ToString()) != null)
            {
                MidatorRoad road = (MidatorRoad)GameObject.Find("Road" + i.ToString()).GetComponent(typeof(MidatorRoad));

                for (int j = 0; j < road.Navs.Length; j++)
                {
                    if (road.OpenedNav(j))
                    {
                        dist = Vector3.Distance(MyPlace, road.Navs[j].position);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            retVec = road.Navs[j].position;
                        }
                    }
                }
            }
        }

        return retVec;
    }

    /// <summary>
    /// Only the position and rotation are set: one unit above the nearest open nav point, with
    /// identity rotation.
    /// </summary>
    public void RestorePlayerCar()
    {
        PlayerTransform.position = this.FindRestorePosition(PlayerTransform.position) + Vector3.up;
        PlayerTransform.rotation = Quaternion.identity;
    }

    public void TranslateBreakMessage(string brk_message, string mini_message)
    {
        this.ShowInfoMessage(brk_message, mini_message, true);
    }

    /// <summary>
    /// Each level scales by 1.1 to its power, so level 3 gives 1.331. Weight raises mass, engine
    /// raises power and torque, suspension raises spring rate, and shield raises break forces and
    /// divides maxMoveDelta. A second call would compound the values.
    /// </summary>
    private void SetupUpgrades()
    {        
        float wl = Mathf.Pow(1.1f, this.CarWeightLevel);
        this.car.rigidbody.mass *= wl;

        float engl = Mathf.Pow(1.1f, this.CarEngineLevel);
        Drivetrain cDt = (Drivetrain)car.GetComponent(typeof(Drivetrain));
        cDt.maxPower *= engl;
        cDt.maxTorque *= engl;
        cDt.clutch.maxTorque *= engl;

        float sp = Mathf.Pow(1.1f, this.CarSuspensionLevel);
        Axles cAxl = (Axles)car.GetComponent(typeof(Axles));

        cAxl.frontAxle.suspensionRate *= sp;
        cAxl.rearAxle.suspensionRate *= sp;

        float sd = Mathf.Pow(1.1f, this.CarShieldLevel);

        MidatorCarDamage dmg = (MidatorCarDamage)car.GetComponent(typeof(MidatorCarDamage));

        dmg.EngineBreakForce *= sd;
        dmg.bp_engine.BreakForce = dmg.EngineBreakForce;
        dmg.bp_engine.SetResidualMax();

        dmg.GearboxBreakForce *= sd;
        dmg.bp_gearbox.BreakForce = dmg.GearboxBreakForce;
        dmg.bp_gearbox.SetResidualMax();

        dmg.maxMoveDelta /= sd;
    }

    public GameObject FinishCalculationPanel;
    UILabel LabelMoneyFinish;
    float FinishRaceTime = 0f;
    int CountedMoney = 0;
    /// <summary>
    /// Filled in Awake; read by ProcessCountedMoney.
    /// </summary>
    int[] StarsMoney;
    AudioSource CounterSound;
    AudioSource KassSound;
    int stars = 0;
    bool FinishCalculateCompleted = false;
}
