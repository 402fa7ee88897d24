/*
 * Drives a scene with the same typed commands the host reads, then checks screens, ads, dirt
 * spawning and washing, camera zoom, the back key, the store link and the model's rotation. It
 * reads the scene's fields and the console text captured in log. xUnit builds a new instance for
 * each test, and the constructor makes a fresh scene and runs one frame so that Awake and Start
 * have already run. Wash and Scrub are the shared steps: turn the camera to the car's side and
 * start a wash, then drag a held touch across a grid of pixels.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests {
	Scene scene;
	StringWriter log = new StringWriter();

	public GameTests() {
		// Captured output lets tests assert the lines printed for ads, analytics and URLs, and it
		// also collects every Status line.
		Console.SetOut(log);
		// The sensor rotation is static, so without this a tilt set in another test would carry
		// over into this scene.
		SensorHelper.rotation = Quaternion.identity;
		scene = Scene.Build();
		// "wait 0" runs exactly one frame.
		Run("wait 0");
	}

	void Run(params string[] commands) {
		foreach (string c in commands)
			scene.Command(c);
	}

	// The camera faces the car's left side.
	void Wash() => Run("tilt 90", "screen 2", "wait 3");

	void Scrub() {
		// 5 x values times 3 y values give 15 touches around the screen centre (400, 240), each
		// held for 0.3 s.
		for (int x = 300; x <= 500; x += 50)
			for (int y = 180; y <= 300; y += 60)
				Run($"touch {x} {y}", "wait 0.3");
	}

	// How far a point lies outside the car's box.
	float Outside(Vector3 p) {
		Vector3 e = scene.car.GetComponent<BoxCollider>().bounds.extents;
		// The result is 0 on the box's surface, positive outside it and negative inside. With
		// extents (0.5, 0.3, 0.8), the point (0.51, 0, 0) gives 0.01.
		return Math.Max(Math.Abs(p.x) - e.x, Math.Max(Math.Abs(p.y) - e.y, Math.Abs(p.z) - e.z));
	}

	[Fact]
	public void EachProviderShowsAnInterstitialAndAdMobLoadsTheNext() {
		AdController.ShowInterstitial(true);
		AdController.ShowInterstitial(AdController.ADProvider.AdMob);
		AdController.ShowInterstitial(AdController.ADProvider.UnityAD);
		// Splitting on the line gives one more piece than it occurs. The two AdMob calls each show
		// an ad, because every show loads the next one.
		Assert.Equal(2, log.ToString().Split("AdMob interstitial shown: " + AdController.adMobInterstitialId).Length - 1);
		Assert.Contains("Unity Ads interstitial shown", log.ToString());
	}

	[Fact]
	public void OnlyTheChosenScreenShowsAndANumberWithNoScreenHidesAll() {
		Run("screen 1");
		Assert.Equal(new[] { false, true, false, false }, scene.main.goScreen.Select(g => g.activeSelf));
		// Neither 7 nor -1 matches one of the four screens, so all of them end up hidden.
		Run("screen 7", "screen -1");
		Assert.DoesNotContain(scene.main.goScreen, g => g.activeSelf);
	}

	[Fact]
	public void AWashShowsAnAdThenDirtiesTheCarBeforeScreenThree() {
		Run("screen 2");
		Assert.Contains("AdMob interstitial shown", log.ToString());
		// After 2.5 s and one more frame the wash is still loading. Screen 3 arrives by the 0.2 s
		// wait that follows.
		Run("wait 2.5");
		Assert.Equal(2, scene.main.screenN);
		Run("wait 0.2");
		Assert.Equal(3, scene.main.screenN);
		Assert.Equal(1f, scene.bar.value);
		Assert.NotEmpty(scene.Spots());
		foreach (GameObject spot in scene.Spots()) {
			Vector3 p = spot.transform.position;
			Assert.Equal(0.01f, Outside(p), 3);
			// Each spot sits 0.01 outside the box, and stepping 0.01 back along its rotated up
			// lands on the surface. Spots therefore lie along the surface normal.
			Assert.Equal(0f, Outside(p - spot.transform.rotation * Vector3.up * 0.01f), 3);
			Assert.Same(scene.car.transform, spot.transform.parent);
		}
	}

	[Fact]
	public void ASecondDirtingDestroysTheFirstSpots() {
		Run("screen 2", "wait 1");
		GameObject[] first = scene.Spots();
		scene.dirt.DoDirt();
		// An empty intersection means that every earlier spot was removed from the loop's list.
		Assert.Empty(first.Intersect(PlayerLoop.objects));
		Assert.NotEmpty(scene.Spots());
	}

	[Fact]
	public void AHeldTouchWashesTheSideUntilReleased() {
		Wash();
		int before = scene.Spots().Length;
		Scrub();
		Assert.True(scene.brush.activeSelf && scene.water.emit && scene.sound.isPlaying);
		Assert.InRange(scene.Spots().Length, 1, before - 1);
		// The bar shows the fraction of spots still left, to 4 places.
		Assert.Equal((float)scene.Spots().Length / before, scene.bar.value, 4);
		Run("release");
		Assert.False(scene.brush.activeSelf || scene.water.emit || scene.sound.isPlaying);
	}

	[Fact]
	public void DirtComesBackEveryThreeSecondsOnlyAfterSomeWashing() {
		Wash();
		int count = scene.Spots().Length;
		Run("wait 3");
		Assert.Equal(count, scene.Spots().Length);
		Scrub();
		Run("release");
		count = scene.Spots().Length;
		Run("wait 3");
		// Three idle seconds add nothing before any washing, but exactly one spot once some
		// washing has happened.
		Assert.Equal(count + 1, scene.Spots().Length);
	}

	[Fact]
	public void TheCameraOrbitsAtTheZoomedDistanceThatNeverGoesBelowZero() {
		Wash();
		Run("zoom 1", "wait 0.5", "stopzoom", "wait 8");
		Assert.Equal(3f + 1f / 30f, scene.main.distance, 3);
		// With the camera turned 90° about up, it settles on the -x side at exactly the zoomed
		// distance from the car's centre.
		Assert.Equal(0f, Vector3.SqrMagnitude(scene.main.transform.position - new Vector3(-scene.main.distance, 0f, 0f)), 4);
		Run("zoom -10", "wait 1", "stopzoom", "wait 8");
		// Zooming far inward stops at 0 and does not go negative.
		Assert.Equal(0f, scene.main.distance, 3);
	}

	[Fact]
	public void BackLeavesTheWashWithAUnityAdIsIgnoredWhileLoadingAndQuitsFromTheMenu() {
		Run("screen 2", "back");
		// Back is ignored while the wash is loading, so the screen stays at 2.
		Assert.Equal(2, scene.main.screenN);
		Run("wait 3");
		Assert.DoesNotContain("Unity Ads", log.ToString());
		Run("back");
		Assert.Equal(0, scene.main.screenN);
		Assert.Contains("Unity Ads interstitial shown", log.ToString());
		Assert.False(Application.quitCalled);
		Run("exit");
		Assert.True(Application.quitCalled);
	}

	[Fact]
	public void MoreGamesSendsTheEventAndOpensTheStorePage() {
		Run("moregames");
		Assert.Contains("Analytics.CustomEvent(MoreGames_Click)", log.ToString());
		Assert.Contains("OpenURL(https://play.google.com/store/apps/developer?id=Example+Studio)", log.ToString());
		scene.moreGames.account = "";
		Run("moregames");
		// An empty account still opens the store link, with an empty id.
		Assert.Contains("OpenURL(https://play.google.com/store/apps/developer?id=)", log.ToString());
	}

	[Fact]
	public void TheModelTakesTheDeviceRotationAtStartThenEasesTowardIt() {
		SensorHelper.rotation = Quaternion.AngleAxis(40f, Vector3.up);
		scene = Scene.Build();
		Run("wait 0");
		// At Start the model copies the sensor rotation. For a 40° turn about up, y is sin 20°,
		// about 0.342.
		Assert.Equal(SensorHelper.rotation.y, scene.model.transform.rotation.y, 4);
		Run("tilt 90");
		// The target y is now sin 45°, about 0.707. After one frame the model lies only part of
		// the way there, between 0.35 and 0.7.
		Assert.InRange(scene.model.transform.rotation.y, 0.35f, 0.7f);
		Run("wait 5");
		Assert.Equal(SensorHelper.rotation.y, scene.model.transform.rotation.y, 4);
	}
}
