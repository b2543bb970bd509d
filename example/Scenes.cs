/*
 * Builds the game's levels and prefabs in code instead of from scene files. Register pairs each
 * level name with a builder method and fills the resource table once through Assets. Each builder
 * creates named GameObjects, adds components and sets the inspector fields that the game scripts
 * read, or that they find with GameObject.Find. CarNames is the single car list: its order sets
 * the index every per-car array in the garage uses. Car builds both the player's resource cars and
 * the rivals that Highway1 makes each time it runs.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part for the main path: the levels' builders, holding the objects and
/// inspector values the scripts find or read, and the assets they load from Resources. Captions,
/// descriptions and names other than Granta and Brabus are plain placeholders; art is blank.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The order is the car index. Fifteen names match the garage's bool[15], so index 0 is Granta
	/// and index 14 is Classic, the two cars the player owns.
	/// </summary>
	public static readonly string[] CarNames = { "Granta", "Sedan", "Buggy", "Hatch", "Coupe", "Rally", "Jeep", "Pickup", "Truck", "Van", "Minibus", "Tank", "Dumper", "Crane", "Classic" };

	/// <summary>
	/// Program calls this before its first LoadLevel, so every builder and every resource exists
	/// before any level script asks for them.
	/// </summary>
	public static void Register()
	{
		// Level names here must match the strings that scripts and Program compare against, such
		// as the splash's NextSceneName "garage" and the "highway1" that Program waits for.
		Engine.RegisterLevel("splash", Splash);
		Engine.RegisterLevel("garage", Garage);
		Engine.RegisterLevel("sceneLoader", Loader);
		Engine.RegisterLevel("highway1", Highway1);
		Assets();
	}

	/// <summary>
	/// The parent is set before localPosition, so the coordinates are relative to the parent, or
	/// world coordinates when the parent is null. Objects are named because scripts look them up by
	/// name.
	/// </summary>
	static GameObject Obj(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Obj(string name, Transform parent)
	{
		return Obj(name, parent, 0, 0, 0);
	}

	static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	static UILabel Label(string name, Transform parent)
	{
		return Add<UILabel>(Obj(name, parent));
	}

	static UISprite Sprite(string name, Transform parent)
	{
		return Add<UISprite>(Obj(name, parent));
	}

	static AudioSource Sound(string name, Transform parent)
	{
		return Add<AudioSource>(Obj(name, parent));
	}

	/// <summary>
	/// Returns one string per CarNames entry, in the same order. For example, n =&gt; n.ToUpper()
	/// gives "GRANTA", "SEDAN" and so on, 15 strings in all.
	/// </summary>
	static string[] Each(Func<string, string> text)
	{
		return Array.ConvertAll(CarNames, n => text(n));
	}

	/// <summary>
	/// Builds eight names, "word 1" to "word 8". This matches the eight LevelStars entries and the
	/// eight LevelIcons textures.
	/// </summary>
	static string[] Levels(string word)
	{
		string[] names = new string[8];
		for (int i = 0; i < 8; i++) names[i] = word + " " + (i + 1);
		return names;
	}

	/// <summary>
	/// The shader is null and only the name is set, so materials are told apart by their names.
	/// </summary>
	static Material Mat(string name)
	{
		Material m = new Material((Shader)null);
		m.name = name;
		return m;
	}

	// A box lattice of 3x3x3 vertices, so a hit dents the part of the body near it.
	static Mesh Box(float hx, float hy, float hz)
	{
		// 3x3x3 = 27 vertices, with n running from 0 to 26. Box(1, 0.7f, 2.2f) spans x ±1, y ±0.7
		// and z ±2.2, including the midpoints. Only vertices are set; there are no triangles.
		Vector3[] v = new Vector3[27];
		int n = 0;
		for (int i = -1; i <= 1; i++)
			for (int j = -1; j <= 1; j++)
				for (int k = -1; k <= 1; k++) v[n++] = new Vector3(i * hx, j * hy, k * hz);
		Mesh mesh = new Mesh();
		mesh.vertices = v;
		return mesh;
	}

	/// <summary>
	/// Each call makes a new Material, so every renderer built here has its own material, named by
	/// the caller.
	/// </summary>
	static MeshRenderer Model(GameObject go, Mesh mesh, string material)
	{
		Add<MeshFilter>(go).sharedMesh = mesh;
		MeshRenderer r = Add<MeshRenderer>(go);
		r.sharedMaterial = Mat(material);
		return r;
	}

	static void Splash()
	{
		SplashScene s = Add<SplashScene>(Obj("splash", null));
		s.logo = Sprite("logo", null);
		// Each of the three splash times is one second, before the splash hands on to "garage".
		s.time1 = 1f;
		s.time2 = 1f;
		s.time3 = 1f;
		s.NextSceneName = "garage";
	}

	static void Garage()
	{
		StartGarage g = Add<StartGarage>(Obj("garage", null));
		GameObject music = Obj("Music", null);
		Sound("Track1", music.transform);
		Sound("Track2", music.transform);
		// The composer sits on the parent, with the two track sources as its children.
		Add<MidatorTrackComposer>(music);
		Camera cam = Add<Camera>(Obj("Cam", null));
		// The MainCamera tag is what Camera.main looks up.
		cam.gameObject.tag = "MainCamera";
		GameObject pivot = Obj("CamPivot", null, 0, 1, 0);
		// CamPos is local to the pivot at y 1, so in world space it is at (0, 1.5, -6).
		Obj("CamPos", pivot.transform, 0, 0.5f, -6);
		Obj("CarStartPos", null);

		Transform ui = Obj("UI", null).transform;
		g.OkButton = Obj("OkButton", ui).transform;
		g.RaceButton = Obj("RaceButton", ui).transform;
		g.SettingsButton = Obj("SettingsButton", ui).transform;
		g.CarsButton = Obj("CarsButton", ui).transform;
		g.ExitButton = Obj("ExitButton", ui).transform;
		g.LeftButton = Obj("LeftButton", ui).transform;
		g.RightButton = Obj("RightButton", ui).transform;
		g.InfoButton = Obj("InfoButton", ui).transform;
		g.UpgradesButton = Obj("UpgradesButton", ui).transform;
		g.CarInfoPanel = Obj("CarInfoPanel", ui).transform;
		g.RacerIconPanel = Obj("RacerIconPanel", ui).transform;
		g.InfoPanel = Obj("InfoPanel", ui).transform;
		g.OptionsPanel = Obj("OptionsPanel", ui).transform;
		g.LevelSelectPanel = Obj("LevelSelectPanel", ui).transform;
		g.UpgradesPanel = Obj("UpgradesPanel", ui).transform;

		// Labels are parented under the panel they belong to, so showing or hiding a panel takes
		// its labels with it.
		g.lbCarCaptionBig = Label("lbCarCaptionBig", g.CarInfoPanel);
		g.lbCarSpecs = Label("lbCarSpecs", g.CarInfoPanel);
		g.lbCarDescription = Label("lbCarDescription", g.CarInfoPanel);
		g.lbRacerDescription = Label("lbRacerDescription", g.RacerIconPanel);
		g.sprRacerIcon = Sprite("sprRacerIcon", g.RacerIconPanel);
		g.LevelName = Label("LevelName", g.LevelSelectPanel);
		g.LevelIcon = Add<UITexture>(Obj("LevelIcon", g.LevelSelectPanel));
		g.spr_Stars = new UISprite[5];
		// The names are sprStar1 to sprStar5, stored at spr_Stars[0] to spr_Stars[4].
		for (int i = 1; i <= 5; i++) g.spr_Stars[i - 1] = Sprite("sprStar" + i, g.LevelSelectPanel);
		// The two shaders differ only by name.
		g.LevelIconShader_normal = new Shader();
		g.LevelIconShader_normal.name = "Unlit/Texture";
		g.LevelIconShader_grayscale = new Shader();
		g.LevelIconShader_grayscale.name = "Unlit/Grayscale";
		Label("lbRankText", g.UpgradesPanel);
		g.lbCarOpenedText = Label("lbCarOpenedText", g.UpgradesPanel);
		g.txtEngineUpgrade = Label("txtEngineUpgrade", g.UpgradesPanel);
		g.txtShieldUpgrade = Label("txtShieldUpgrade", g.UpgradesPanel);
		g.txtWeightUpgrade = Label("txtWeightUpgrade", g.UpgradesPanel);
		g.txtSuspensionUpgrade = Label("txtSuspensionUpgrade", g.UpgradesPanel);
		g.lblMoney = Label("lblMoney", g.UpgradesPanel);
		g.engineBar = Sprite("engineBar", g.UpgradesPanel);
		g.suspensionBar = Sprite("suspensionBar", g.UpgradesPanel);
		g.weightBar = Sprite("weightBar", g.UpgradesPanel);
		g.shieldBar = Sprite("shieldBar", g.UpgradesPanel);
		g.sndUpgrade = Sound("sndUpgrade", ui);
		g.sndNoUpgrade = Sound("sndNoUpgrade", ui);

		// Arrays are reference types, so CarName is the same array as CarNames, not a copy.
		g.CarName = CarNames;
		g.CarCaptionBig_EN = Each(n => n.ToUpper());
		g.CarCaptionBig_RU = Each(n => n.ToUpper() + " (RU)");
		g.CarSpecs_EN = Each(n => "");
		g.CarSpecs_RU = Each(n => "");
		g.CarDecription_EN = Each(n => "About the " + n);
		g.CarDecription_RU = Each(n => "О машине " + n);
		g.RacerDescription_EN = Each(n => "Rival in the " + n);
		g.RacerDescription_RU = Each(n => "Соперник на " + n);
		g.IconSpriteName = Each(n => "racer_" + n.ToLower());
		g.PlayerOwnCar = new bool[15];
		g.PlayerOwnCar[0] = true;
		g.PlayerOwnCar[14] = true;
		// One entry per level, eight in all. The values 0 to 5 stay within the five star sprites.
		g.LevelStars = new byte[] { 0, 0, 1, 2, 3, 3, 4, 5 };
		// Six prices: index 0 is free, then they double from 1000 up to 16000.
		g.UpgradePrice = new int[] { 0, 1000, 2000, 4000, 8000, 16000 };
	}

	static void Loader()
	{
		SceneLoader s = Add<SceneLoader>(Obj("sceneLoader", null));
		s.progressSprite = Sprite("progress", null);
		s.levelTexture = Add<UITexture>(Obj("levelTexture", null));
		s.LevelCaption = Label("LevelCaption", null);
		s.lblLowGraphic = Label("lblLowGraphic", null);
		s.LevelNames_EN = Levels("Level");
		s.LevelNames_RU = Levels("Уровень");
	}

	static void Highway1()
	{
		// The night flag is set on the object before any other object of the level is built.
		Add<MidatorScene>(Obj("MidatorScene", null)).isNight = true;
		Highway h = Add<Highway>(Obj("highway", null));
		Camera cam = Add<Camera>(Obj("Cam", null, 0, 3, -8));
		cam.gameObject.tag = "MainCamera";
		Add<Skybox>(cam.gameObject).material = Mat("Sky");
		Obj("CarStartPos", null);
		// The two rival starts are 40 m ahead of the origin start, 5 m to either side.
		Obj("CarStartPos1", null, -5, 0, 40);
		Obj("CarStartPos2", null, 5, 0, 40);
		Obj("StartCameraPosition", null, 0, 10, -20);
		// vp1 to vp3 are at x 3.5, 7 and 10.5; ovp1 to ovp3 mirror them on negative x.
		for (int i = 1; i <= 3; i++)
		{
			Obj("vp" + i, null, i * 3.5f, 0, 0);
			Obj("ovp" + i, null, -i * 3.5f, 0, 0);
		}

		Transform ui = Obj("UI", null).transform;
		GameObject game = Obj("GamePanel", ui);
		GameObject menu = Obj("MenuPanel", ui);
		// Only the game panel is active at the start. The menu, messages and finish panel are
		// switched off until the game shows them.
		menu.SetActive(false);
		h.GamePanels = new GameObject[] { game };
		h.MenuPanels = new GameObject[] { menu };
		// Program finds "accel_button" and "brake_button" by name and sends OnPress to them, so
		// these names must stay as they are.
		GameObject accel = Obj("accel_button", game.transform);
		Add<UIButton>(accel);
		Add<AccelButton>(accel);
		GameObject brake = Obj("brake_button", game.transform);
		Add<UIButton>(brake);
		Add<BrakeButton>(brake);
		GameObject rule = Obj("rule_area", game.transform);
		Add<UIButton>(rule);
		Add<RuleArea>(rule);
		// GearButton adds its GearDelta to the requested shift: +1 on the up button, -1 on the
		// down button.
		Add<GearButton>(Obj("gear_up_button", game.transform)).GearDelta = 1;
		Add<GearButton>(Obj("gear_down_button", game.transform)).GearDelta = -1;
		Add<CamSwitchButton>(Obj("cam_button", game.transform));
		Add<LightsButton>(Obj("lights_button", game.transform));
		Sprite("IconSuspension", game.transform);
		Sprite("IconEngine", game.transform);
		Sprite("IconWheels", game.transform);
		Sprite("IconGearbox", game.transform);
		h.LabelMoney = Label("LabelMoney", game.transform);
		h.LabelOpponents = Label("LabelOpponents", game.transform);
		h.GearGauge = Label("GearGauge", game.transform);
		h.TachoGauge = Sprite("TachoGauge", game.transform);
		h.LabelMessage = Label("LabelMessage", ui);
		h.LabelMiniMessage = Label("LabelMiniMessage", ui);
		h.LabelMessage.gameObject.SetActive(false);
		h.LabelMiniMessage.gameObject.SetActive(false);
		GameObject finish = Obj("FinishPanel", ui);
		Sound("CounterSound", finish.transform);
		Sound("BuyStarSound", finish.transform);
		Label("LabelMoneyFinish", finish.transform);
		// The finish panel has six stars, sprStar0 to sprStar5, where the garage has five.
		for (int i = 0; i <= 5; i++) Sprite("sprStar" + i, finish.transform);
		finish.SetActive(false);
		h.FinishCalculationPanel = finish;

		// The rivals are built with player false: no Player tag, racer mode, no cameras, and a
		// fresh set each time this level is built.
		h.OpponentsExample = new GameObject[] { Car("Granta", false), Car("Sedan", false), Car("Coupe", false) };
		// Empty arrays rather than null, so loops over them simply do nothing.
		h.InitObjects = new AxisCarController[0];
		h.upgButtons = new GameObject[0];
		h.VehicleExample = new GameObject[] { Vehicle() };

		Road();
		WaterBounds w = Add<WaterBounds>(Obj("WaterSpace1", null));
		w.Setup(new Vector3(0, -5, -300), new Vector3(40, 10, 40));
		w.WaterColor = new Color(0f, 0.3f, 0.5f);
		Add<far_forest_obtacle>(Obj("view_obtacle", null));
		Barrel(0, 0, 120);
		// A trigger collider 600 m down the road.
		GameObject gift = Obj("BrabusGift", null, 0, 0, 600);
		Add<BoxCollider>(gift).isTrigger = true;
		Add<BrabusGetter>(gift);
	}

	// Road0: five Navs along z; Nav0 holds the lanes, which the road copies onto the others.
	static void Road()
	{
		// Road0 sits at x 30. The Navs are 100 m apart along z, at 0 to 400, and Nav0's lanes fall
		// at world x 32 and 28.
		GameObject road = Obj("Road0", null, 30, 0, 0);
		for (int i = 0; i < 5; i++)
		{
			GameObject nav = Obj("Nav" + i, road.transform, 0, 0, i * 100);
			Add<MidatorNav>(nav);
			if (i == 0)
			{
				Obj("LaneForward0", nav.transform, 2, 0, 0);
				Obj("LaneBack1", nav.transform, -2, 0, 0);
			}
		}
		MidatorRoad r = Add<MidatorRoad>(road);
		// The road has one traffic sample, made once per level build.
		r.vehicle_sample = new Transform[] { TrafficCar().transform };
		r.VehicleAddInterval = 2f;
		r.MaxDistance = 800;
		r.MinDistance = 100;
		r.ImmediateRandomStart = 2;
		r.ClosedNavs = new int[0];
	}

	static void Barrel(float x, float y, float z)
	{
		GameObject barrel = Obj("PowerUp", null, x, y, z);
		barrel.tag = "PowerUp";
		Add<BoxCollider>(barrel).isTrigger = true;
		Add<AudioSource>(barrel);
		PowerUp p = Add<PowerUp>(barrel);
		p.barrels = new GameObject[] { Obj("BarrelRed", barrel.transform), Obj("BarrelBlue", barrel.transform) };
		GameObject boom = Obj("Explosion", barrel.transform, 0, 1, 0);
		// Box(1, 1, 0) is a flat 2x2 lattice. Sixteen frames at 16 fps means MidatorAnimatedSprite
		// plays for one second, then hides the explosion.
		Model(boom, Box(1, 1, 0), "Explosion");
		MidatorAnimatedSprite a = Add<MidatorAnimatedSprite>(boom);
		a.columns = 4;
		a.rows = 4;
		a.framesPerSecond = 16;
		p.explosion_sprite = boom;
	}

	static void Assets()
	{
		// Every car name becomes a player car resource under that same name.
		foreach (string n in CarNames) Engine.AddResource(n, Car(n, true));
		GameObject brabus = Car("Brabus", true);
		// The "brabus" child is added after Car returns, so only the Brabus resource has it.
		Obj("brabus", brabus.transform);
		Engine.MakeAsset(brabus);
		Engine.AddResource("Brabus", brabus);
		foreach (string n in CarNames)
		{
			GameObject show = Obj(n, null);
			// The garage model of each car is a Body child whose material is named after the car.
			// It is stored under "Garage/" plus the name.
			Model(Obj("Body", show.transform), Box(1, 0.7f, 2.2f), n);
			Engine.AddResource("Garage/" + n, Engine.MakeAsset(show));
		}
		Engine.AddResource("Effects/Fire1", Fire("Fire1"));
		Engine.AddResource("Effects/Fire2", Fire("Fire2"));
		GameObject fire3 = Obj("Fire3", null);
		// Fire3 holds two emitters, Fire and Smoke; like the other fires, they start with emit
		// off.
		Add<ParticleEmitter>(Obj("Fire", fire3.transform)).emit = false;
		Add<ParticleEmitter>(Obj("Smoke", fire3.transform)).emit = false;
		Engine.AddResource("Effects/Fire3", Engine.MakeAsset(fire3));
		GameObject mirror = Obj("MirrorCamera", null);
		Add<Camera>(mirror);
		Add<Skybox>(mirror);
		Engine.AddResource("Effects/MirrorCamera", Engine.MakeAsset(mirror));
		// The names highway1 to highway8 line up with the eight levels.
		for (int i = 1; i <= 8; i++) Engine.AddResource("LevelIcons/highway" + i, new Texture2D(256, 128));
	}

	static GameObject Fire(string name)
	{
		GameObject fire = Obj(name, null);
		Add<ParticleEmitter>(fire).emit = false;
		return Engine.MakeAsset(fire);
	}

	static GameObject Debris()
	{
		GameObject d = Obj("Debris", null);
		// One 5 kg debris asset is made per car and shared by its bumper and its four lights.
		Add<Rigidbody>(d).mass = 5;
		return Engine.MakeAsset(d);
	}

	static MidatorBreakablePart Part(string name, Transform parent, float x, float y, float z)
	{
		return Add<MidatorBreakablePart>(Obj(name, parent, x, y, z));
	}

	/// <summary>
	/// A race car as a prefab: the player's (tagged Player, with its camera points) or a rival's.
	/// </summary>
	public static GameObject Car(string name, bool player)
	{
		GameObject car = Obj(name, null);
		Transform t = car.transform;
		if (player) car.tag = "Player";
		// The 2x3x4.5 box is larger than the body mesh, which has half-sizes of 1, 0.7 and 2.2.
		Add<Rigidbody>(car).mass = 1100;
		Add<BoxCollider>(car).size = new Vector3(2, 3, 4.5f);
		Add<Drivetrain>(car);
		Add<SoundController>(car);
		Axles axles = Add<Axles>(car);
		MidatorCarDamage dmg = Add<MidatorCarDamage>(car);
		AxisCarController ax = Add<AxisCarController>(car);
		MeshRenderer body = Model(Obj("Body", t), Box(1, 0.7f, 2.2f), "Body");
		// The damage component lists the body's mesh filter as the mesh it changes.
		dmg.optionalMeshList = new MeshFilter[] { body.GetComponent<MeshFilter>() };
		dmg.save_mesh = true;
		dmg.CarPrice = 20000;
		dmg.isOpponent = !player;

		GameObject debris = Debris();
		Transform wheels = Obj("Wheels", t).transform;
		axles.allWheels = new Wheel[4];
		for (int i = 1; i <= 4; i++)
		{
			// Working through i from 1 to 4: 1 gives (-0.8, 1.3), 2 gives (0.8, 1.3), 3 gives
			// (-0.8, -1.3) and 4 gives (0.8, -1.3). allWheels keeps this order, and CarController
			// averages their condition as its grip.
			float x = i % 2 == 1 ? -0.8f : 0.8f, z = i <= 2 ? 1.3f : -1.3f;
			MidatorBreakablePart w = Part("Wheel" + i, wheels, x, 0, z);
			w.IsWheelCollider = true;
			Add<WheelCollider>(w.gameObject);
			axles.allWheels[i - 1] = Add<Wheel>(w.gameObject);
			Obj("Model", w.transform);
			// Each suspension point sits 0.2 above its wheel, at the same x and z.
			Part("Suspension" + i, t, x, 0.2f, z).DontDoAny = true;
		}
		Part("EnginePos", t, 0, 0.5f, 1.6f).DontDoAny = true;
		Part("GearboxPos", t, 0, 0.3f, 0.6f).DontDoAny = true;
		Part("Hood", t, 0, 0.8f, 1.8f);
		// At z 2.3, the bumper sits just past the body's front face at 2.2.
		MidatorBreakablePart bumper = Part("Bumper", t, 0, 0.3f, 2.3f);
		bumper.IsAddObject = true;
		bumper.AddObject = debris;
		ax.front_lights = new GameObject[2];
		ax.back_lights = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// Index 0 is the left light (x -0.7). Front lights are at z 2.2 and back lights at
			// -2.2, on the body's ends.
			float x = i == 0 ? -0.7f : 0.7f;
			MidatorBreakablePart f = Part("FrontLight" + (i + 1), t, x, 0.5f, 2.2f);
			MidatorBreakablePart b = Part("BackLight" + (i + 1), t, x, 0.5f, -2.2f);
			f.JustThrowAndDisactivate = b.JustThrowAndDisactivate = true;
			f.AddObject = b.AddObject = debris;
			ax.front_lights[i] = f.gameObject;
			ax.back_lights[i] = b.gameObject;
		}
		ax.Spotlight = Obj("Spotlight", t, 0, 0.5f, 2.3f).transform;
		ax.SpotlightFar = Obj("SpotlightFar", t, 0, 0.6f, 2.3f).transform;
		ax.Outside_meshes = new MeshRenderer[] { body };
		ax.lightMaterials = new Material[] { body.sharedMaterial };
		ax.BreakMessageEN = name + " IS WRECKED!";
		ax.BreakMessageRU = name + " РАЗБИТ!";
		ax.Opponent_Name_EN = name;
		ax.Opponent_Name_RU = name;
		// Only the player car gets an interior, camera points, a mirror and the water body
		// component.
		if (player)
		{
			GameObject inside = Obj("Interior", t);
			ax.Inside_meshes = new MeshRenderer[] { Add<MeshRenderer>(inside) };
			ax.CamP1 = Obj("CamP1", t, 0, 1.2f, 0.2f).transform;
			ax.CamP2 = Obj("CamP2", t, 0, 2.5f, -6).transform;
			Add<Camera3person>(ax.CamP2.gameObject);
			Obj("CameraP1", t, 0, 1, 0);
			Obj("CameraP3", t, 0, 2.5f, -6);
			Obj("CarCam", t, 0, 1.2f, 0.3f);
			ax.mirror = Obj("mirror", t, 0, 1.3f, 0.5f).transform;
			Add<MidatorWaterBody>(car);
		}
		else
		{
			ax.controllerMode = AxisCarController.ControllerMode.cmRacer;
			ax.Inside_meshes = new MeshRenderer[0];
		}
		return Engine.MakeAsset(car);
	}

	// A traffic body: model, rigidbody, a box that the others' rays see, a headlight.
	static GameObject Traffic(string name, out Transform light)
	{
		GameObject car = Obj(name, null);
		// The model goes on the car object itself, with a material named after it.
		Model(car, Box(1, 0.7f, 2.2f), name);
		Add<Rigidbody>(car).mass = 1200;
		Add<BoxCollider>(car).size = new Vector3(2, 3, 4.5f);
		light = Obj("Headlight", car.transform, 0, 0.5f, 2.2f).transform;
		return car;
	}

	// A road traffic car: follows the lanes from Nav to Nav.
	static GameObject TrafficCar()
	{
		Transform light;
		GameObject car = Traffic("TrafficCar", out light);
		Add<MidatorCarPhysic>(car);
		Add<MidatorCarDamage>(car).CarPrice = 10000;
		MidatorTrafficCar tc = Add<MidatorTrafficCar>(car);
		tc.min_speed_kmh = 40;
		tc.max_speed_kmh = 60;
		// The rays use the default layers, so they hit the box colliders of other cars.
		tc.UseLayerMask = Physics.DefaultRaycastLayers;
		Add<MidatorCarEffects>(car).lights = new Transform[] { light };
		return Engine.MakeAsset(car);
	}

	// A highway vehicle: drives straight at a random speed, brakes for what is ahead.
	static GameObject Vehicle()
	{
		Transform light;
		GameObject car = Traffic("Vehicle", out light);
		Add<AudioSource>(car);
		Vehicle v = Add<Vehicle>(car);
		v.signal = true;
		v.min_speed = 50;
		// A highway vehicle's speed lies between 50 and 90.
		v.max_speed = 90;
		v.lights = new Transform[] { light };
		v.wheels = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// Working through i from 0 to 3: 0 gives (-0.8, 1.3), 1 gives (0.8, 1.3), 2 gives
			// (-0.8, -1.3) and 3 gives (0.8, -1.3). This is the same layout as Car's wheels, set
			// 0.4 below the centre.
			GameObject w = Obj("Wheel" + (i + 1), car.transform, i % 2 == 0 ? -0.8f : 0.8f, -0.4f, i < 2 ? 1.3f : -1.3f);
			Model(w, Box(0.1f, 0.3f, 0.3f), "Wheel");
			v.wheels[i] = w.transform;
		}
		return Engine.MakeAsset(car);
	}
}
