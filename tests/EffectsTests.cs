/*
 * Runs small scene behaviours one frame step at a time and checks what they leave behind: texture
 * offsets, rotations, poses, material colours and textures, audio and counts. Each test calls
 * Host.Fresh, then builds or loads a scene. It advances the scene with Engine.Step or sends it a
 * message with Engine.Send, then reads the results back. Shows repeats this for the ad component
 * over many level loads and returns the interstitial count.
 */
using System;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class EffectsTests
{
	[Fact]
	public void SceneEffectsScrollSpinFaceTheCameraAndTakeTheLevelsCubemap()
	{
		Host.Fresh();
		Engine.LoadLevel("polygon");
		Cubemap cube = new Cubemap();
		Engine.AddResource("Reflections/polygon", cube);
		GameObject cam = Host.Make("cam", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.rotation = Quaternion.Euler(20, 30, 0);
		GameObject scroll = Host.Make("road", typeof(MeshRenderer), typeof(MovingTexture));
		Material road = scroll.renderer.sharedMaterial = new Material((Shader)null);
		scroll.GetComponent<MovingTexture>().speed = 100;
		Material limiter = new Material((Shader)null);
		Host.Make("limiter", typeof(LimiterMaterial)).GetComponent<LimiterMaterial>().limiterMaterial = limiter;
		Transform gaz = Host.Make("gaz", typeof(Gaz66Fun)).transform;
		Transform lamp = Host.Make("migalka", typeof(Migalka)).transform;
		Transform sprite = Host.Make("sprite", typeof(MidatorSprite)).transform;
		Transform car = new GameObject("car").transform;
		Transform shadow = Host.Make("shadow", typeof(BlobShadowController)).transform;
		shadow.parent = car;
		Material paint = new Material((Shader)null);
		Host.Make("reflection", typeof(MidatorCarSceneReflection)).GetComponent<MidatorCarSceneReflection>().ReflectionMatrls = new Material[] { paint };
		car.position = new Vector3(5, 0, 7);
		car.rotation = Quaternion.Euler(0, 90, 0);
		Engine.Step();

		// After one frame the road's main and bump offsets both move by -0.04, and the limiter's
		// by a tenth of that, -0.004.
		Assert.Equal(-0.04f, road.GetTextureOffset("_MainTex").x, 5);
		Assert.Equal(-0.04f, road.GetTextureOffset("_BumpMap").x, 5);
		Assert.Equal(-0.004f, limiter.GetTextureOffset("_MainTex").x, 5);
		Assert.Equal(10, gaz.eulerAngles.z, 3);
		Assert.Equal(6, lamp.eulerAngles.y, 3);
		Assert.InRange(Vector3.Distance(-cam.transform.forward, sprite.forward), 0, 1e-4f);
		// The shadow keeps the car's x and z. It points straight down, with its up along the car's
		// forward, which a 90 degree yaw turns to world right.
		Assert.Equal(new Vector3(5, 8.246965f, 7), shadow.position);
		Assert.InRange(Vector3.Distance(Vector3.down, shadow.forward), 0, 1e-4f);
		Assert.InRange(Vector3.Distance(Vector3.right, shadow.up), 0, 1e-4f);
		// The paint takes the cubemap stored under the loaded level's name.
		Assert.Same(cube, paint.GetTexture("_Cube"));
		// Offsets wrap back to 0 at -5: the road in 126 frames, the limiter in about 1251.
		Engine.Step(125);
		// 126 frames at -0.04 reach -5.04, just past the wrap, so the road reads between -0.1 and
		// 0.
		Assert.InRange(road.GetTextureOffset("_MainTex").x, -0.1f, 0);
		Engine.Step(1127);
		// 1253 frames in all at -0.004 reach about -5.01, just past the limiter's wrap.
		Assert.InRange(limiter.GetTextureOffset("_MainTex").x, -0.1f, 0);
	}

	[Fact]
	public void FarObstacleStaysAheadAndTheSirenAlternatesUntilItsCarIsWrecked()
	{
		Host.Fresh();
		Engine.LoadLevel("highway1");
		Engine.Step();
		Transform car = Host.Get<Highway>("highway").car.transform;
		car.position = new Vector3(3, 0, 50);
		GameObject rival = GameObject.Find("Sedan");
		MidatorPoliceSiren siren = Host.Make("siren", typeof(AudioSource), typeof(MidatorPoliceSiren)).GetComponent<MidatorPoliceSiren>();
		siren.transform.parent = rival.transform;
		siren.red = new Material((Shader)null);
		siren.blue = new Material((Shader)null);
		siren.audio.Play();
		Engine.Step();
		// The obstacle keeps the car's x, sits 2 below it and 150 ahead of its z of 50.
		Assert.Equal(new Vector3(3, -2, 200), GameObject.Find("view_obtacle").transform.position);
		float red = siren.red.GetColor("_TintColor").a;
		// The red and blue alphas add up to 1, so one light brightens as the other fades.
		Assert.Equal(1, red + siren.blue.GetColor("_TintColor").a, 5);
		Engine.Step(10);
		Assert.NotEqual(red, siren.red.GetColor("_TintColor").a);
		Assert.Equal(1, siren.red.GetColor("_TintColor").a + siren.blue.GetColor("_TintColor").a, 5);
		Assert.True(siren.audio.isPlaying);
		// Zeroing the rival's engine condition wrecks its car: the siren's audio stops and the red
		// alpha holds still over the next 10 frames.
		rival.GetComponent<MidatorCarDamage>().bp_engine.condition = 0;
		Engine.Step();
		red = siren.red.GetColor("_TintColor").a;
		Assert.False(siren.audio.isPlaying);
		Engine.Step(10);
		Assert.Equal(red, siren.red.GetColor("_TintColor").a);
	}

	[Fact]
	public void NoiseDriftsWithinMinusOneToOne()
	{
		Host.Fresh();
		// Noise is reached by name through reflection and built with 3f as its one constructor
		// argument; Update returns the next value.
		Type noise = typeof(Highway).Assembly.GetType("Noise", true);
		object n = Activator.CreateInstance(noise, 3f);
		MethodInfo next = noise.GetMethod("Update");
		float min = 1, max = -1;
		for (int i = 0; i < 2000; i++)
		{
			float v = (float)next.Invoke(n, null);
			min = Mathf.Min(min, v);
			max = Mathf.Max(max, v);
		}
		// Over 2000 samples the values must stay within -1 and 1 yet reach past -0.2 and 0.2, so a
		// constant or shrinking output fails.
		Assert.InRange(min, -1, -0.2f);
		Assert.InRange(max, 0.2f, 1);
	}

	[Fact]
	public void MenuCameraLoopsThroughItsPointsAndFliesToTheSpecPointAndBack()
	{
		Host.Fresh();
		Transform[] points = { new GameObject("p0").transform, new GameObject("p1").transform, new GameObject("p2").transform };
		points[1].position = new Vector3(10, 0, 0);
		points[2].position = new Vector3(10, 0, 10);
		CameraFollow cf = Host.Make("cam", typeof(CameraFollow)).GetComponent<CameraFollow>();
		cf.points = points;
		cf.speed = 10;
		cf.SpecPoint = new GameObject("spec").transform;
		cf.SpecPoint.position = new Vector3(0, 5, 0);
		Transform cam = cf.transform;
		// Each leg takes 10 / speed = 1 s (50 frames) and a frame to turn to the next.
		Engine.Step(25);
		// The expected points are the midpoints of p0 to p1, p1 to p2, p2 back to p0 and p0 to p1
		// again, so the tour wraps from the last point to the first.
		Assert.InRange(Vector3.Distance(new Vector3(5, 0, 0), cam.position), 0, 0.3f);
		Engine.Step(51);
		Assert.InRange(Vector3.Distance(new Vector3(10, 0, 5), cam.position), 0, 0.5f);
		Engine.Step(51);
		Assert.InRange(Vector3.Distance(new Vector3(5, 0, 5), cam.position), 0, 0.8f);
		Engine.Step(51);
		Assert.InRange(Vector3.Distance(new Vector3(5, 0, 0), cam.position), 0, 1f);

		cf.FlyToSpecPoint();
		// Two frames bring the camera exactly onto the spec point.
		Engine.Step(2);
		Assert.Equal(cf.SpecPoint.position, cam.position);
		cf.FlyOutOfSpecPoint();
		// Back at the first point in about 5 frames, then half way along the first leg.
		Engine.Step(31);
		Assert.InRange(Vector3.Distance(new Vector3(5, 0, 0), cam.position), 0, 0.3f);
	}

	static int Playing(AudioSource[] tracks)
	{
		int n = 0;
		foreach (AudioSource t in tracks) if (t.isPlaying) n++;
		return n;
	}

	[Fact]
	public void MusicPlaysARandomTrackAndTheNextWhenOneStops()
	{
		Host.Fresh();
		Engine.LoadLevel("garage");
		Engine.Step();
		AudioSource[] tracks = { Host.Get<AudioSource>("Track1"), Host.Get<AudioSource>("Track2") };
		bool[] heard = new bool[2];
		for (int i = 0; i < 10; i++)
		{
			Assert.Equal(1, Playing(tracks));
			// Stopping whichever track plays must start one on the next step; over ten random
			// picks both tracks are expected to be heard.
			AudioSource now = tracks[0].isPlaying ? tracks[0] : tracks[1];
			heard[now == tracks[0] ? 0 : 1] = true;
			now.Stop();
			Engine.Step();
		}
		Assert.True(heard[0] && heard[1]);
	}

	[Fact]
	public void MusicOffRemovesTheMusic()
	{
		Host.Fresh();
		ObscuredPrefs.SetBool("MusicOff", true);
		Engine.LoadLevel("garage");
		Engine.Step(2);
		Assert.Null(GameObject.Find("Music"));
		Assert.Null(GameObject.Find("Track1"));
	}

	[Fact]
	public void ImageEffectsPassTheRampOrSquaredThresholdToTheirMaterial()
	{
		Host.Fresh();
		Shader ramp = new Shader(), edges = new Shader();
		GameObject cam = Host.Make("cam", typeof(Camera), typeof(ColorCorrectionEffect));
		ColorCorrectionEffect cc = cam.GetComponent<ColorCorrectionEffect>();
		cc.shader = ramp;
		cc.textureRamp = new Texture2D(256, 1);
		EdgeDetectEffect ed = Host.Make("cam2", typeof(Camera), typeof(EdgeDetectEffect)).GetComponent<EdgeDetectEffect>();
		ed.shader = edges;
		ed.threshold = 0.3f;
		Engine.Step();
		RenderTexture src = new RenderTexture(64, 64, 0), dst = new RenderTexture(64, 64, 0);

		Engine.Send(cam, "OnRenderImage", src, dst);
		Assert.Same(ramp, Graphics.LastMaterial.shader);
		Assert.Same(cc.textureRamp, Graphics.LastMaterial.GetTexture("_RampTex"));
		// A new ramp shows in the next image.
		cc.textureRamp = new Texture2D(256, 1);
		Engine.Send(cam, "OnRenderImage", src, dst);
		Assert.Same(cc.textureRamp, Graphics.LastMaterial.GetTexture("_RampTex"));

		Engine.Send(ed.gameObject, "OnRenderImage", src, dst);
		Assert.Same(edges, Graphics.LastMaterial.shader);
		// The threshold is passed squared: 0.3 gives 0.09 under the name _Treshold.
		Assert.Equal(0.09f, Graphics.LastMaterial.GetFloat("_Treshold"), 5);
	}

	static int Shows(HZAds.HZAdMode mode, float probability, int loads)
	{
		Host.Fresh();
		// The registered level builds a new HZAds on each load, so each of the loads runs a new ad
		// component with these settings.
		Engine.RegisterLevel("ads", () =>
		{
			HZAds ads = Host.Make("ads", typeof(HZAds)).GetComponent<HZAds>();
			ads.mode = mode;
			ads.Probability = probability;
			ads.publisher_id = "pub";
		});
		for (int i = 0; i < loads; i++)
		{
			Engine.LoadLevel("ads");
			Engine.Step();
		}
		return HZInterstitialAd.Shows;
	}

	[Fact]
	public void AdsStartTheServiceAndShowInterstitialsWithTheirProbability()
	{
		// Initialize mode starts the ad service and shows nothing. Interstitial mode at
		// probability 0.3 over 1000 loads should land near 300 shows and leaves the service
		// unstarted.
		Assert.Equal(0, Shows(HZAds.HZAdMode.hzInitialize, 1, 1));
		Assert.True(HeyzapAds.Started);
		Assert.InRange(Shows(HZAds.HZAdMode.hzInterstitial, 0.3f, 1000), 250, 350);
		Assert.False(HeyzapAds.Started);
		Assert.Equal(0, Shows(HZAds.HZAdMode.hzInterstitial, 0, 1000));
	}
}
