/*
 * Drives the built scene through the same command lines the host reads, and checks positions,
 * materials, flags and the printed output. Each test gets a fresh instance whose constructor sends
 * console output to a StringWriter, empties the static engine and builds the scene again. Time and
 * frame count therefore restart, and the first frame has already run. Sounds and script exceptions
 * show up only as printed lines, so many checks search that text.
 */
using System;
using System.IO;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

// The engine stand-in is static: one test at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	StringWriter output = new StringWriter();

	public JobTests() {
		Console.SetOut(output);
		Engine.Clear();
		Scene.Build();
	}

	static void Do(params string[] lines) {
		foreach (string line in lines) Program.Run(line);
	}

	static Transform At(string name) => Program.Find(name).transform;
	static T Get<T>(string name) => Program.Find(name).GetComponent<T>();
	/// <summary>
	/// Throws on a renderer whose material is null, which is why the reset test checks null
	/// materials directly.
	/// </summary>
	static string Material(string name) => Get<Renderer>(name).material.name;
	static death Pit => Get<death>("death pit");

	/// <summary>
	/// Each fall is one collision enter with the pit, then 1.3 s, that is 65 frames, before the
	/// next.
	/// </summary>
	static void FallIntoPit(string player, int times) {
		for (int i = 0; i < times; i++) Do("enter " + player + " / death pit", "wait 1.3");
	}

	[Fact]
	public void TileSinksAfterTwoSecondsAndRises() {
		// 1.9 s after the touch the tile must still be at its start height; the next 0.2 s passes
		// the two-second mark.
		Do("enter P1 / tile1", "wait 1.9");
		Assert.Equal(-2.39, At("tile1").position.y, 2);
		Do("wait 0.2");
		Assert.NotEqual(0f, At("Main Camera").position.x);
		Assert.Contains("sound drop: - at volume 0.3, delay 0 samples", output.ToString());
		Do("wait 1");
		Assert.Equal(-10, At("tile1").position.y, 2);
		Assert.Equal(0f, At("Main Camera").position.x);
		Assert.DoesNotContain("sound rise", output.ToString());
		Do("wait 2.5");
		Assert.Equal(-2.39, At("tile1").position.y, 2);
		// The rise sound is played with a delay of 30000 samples, which the stub only prints.
		Assert.Contains("sound rise: - at volume 0.2, delay 30000 samples", output.ToString());
	}

	[Fact]
	public void TileStaysWhilePlayerTouchesDeathPit() {
		// The stay message comes first, so the tile is touched while P1 still counts as touching
		// the pit.
		Do("stay P1 / death pit", "enter P1 / tile1", "wait 3.1");
		Assert.Equal(-2.39, At("tile1").position.y, 2);
		Do("exit P1 / death pit", "enter P1 / tile1", "wait 3.1");
		Assert.Equal(-10, At("tile1").position.y, 2);
	}

	[Fact]
	public void FallIntoPitScoresForTheOtherPlayerAndPinsTheFallen() {
		Do("enter P2 / death pit", "wait 0.1");
		Assert.Equal(1, Pit.p1Score);
		Assert.False(Get<Renderer>("polySurface3").enabled);
		Assert.Contains("sound point: - at volume 5", output.ToString());
		// Moves P2 away, so the check below shows it was put back to its start height of -0.56.
		At("P2").position = new Vector3(9, 9, 9);
		Do("wait 1");
		Assert.Equal(90, At("p1score1").eulerAngles.x, 2);
		Assert.Equal("p2", Material("p1score1"));
		Assert.Equal(-0.56, At("P2").position.y, 2);
		Assert.False(Get<ThirdPersonUserControl1>("P2").enabled);
		Do("exit P2 / death pit");
		Assert.True(Get<ThirdPersonUserControl1>("P2").enabled);

		Do("enter P1 / death pit", "wait 1");
		Assert.Equal(1, Pit.p2Score);
		Assert.Equal("p1", Material("p2score1"));
		Assert.Equal("white", Material("p1score2"));
	}

	[Fact]
	public void TitleBlinksThreeTimesEndingShownAndAgainOnTheNextFall() {
		for (int fall = 0; fall < 2; fall++) {
			Do("enter P2 / death pit");
			// Seven samples 0.2 s apart, at 0.1, 0.3 and on up to 1.3 s after the fall. The title
			// must end shown and repeat the same pattern for the second fall.
			foreach (bool shown in new[] { false, true, false, true, false, true, true }) {
				Do("wait 0.1");
				Assert.Equal(shown, Get<Renderer>("polySurface3").enabled);
				Do("wait 0.1");
			}
		}
	}

	[Fact]
	public void ThirdPointEndsTheMatch() {
		// tile1 starts sunk at y -10 here. After the restart below it must be back at -2.39
		// without any rise sound.
		At("tile1").position = new Vector3(2, -10, 0);
		FallIntoPit("P2", 3);
		Assert.True(Pit.gameStateWin);
		Assert.Equal("p2", Pit.actualWinner);
		Assert.False(Get<shake>("Main Camera").shakalaka);
		foreach (string part in new[] { "ethan", "winMsg", "winMsgPrompt" }) Assert.Equal("p2", Material(part));
		Do("wait 3", "enter P2 / death pit", "enter P1 / death pit", "enter P1 / tile2", "wait 3");
		// -1.16 is where the end screen must have moved to from its start x of -6.
		Assert.Equal(-1.16, At("end screen").position.x, 2);
		Assert.Equal(3, Pit.p1Score);
		Assert.Equal(0, Pit.p2Score);
		Assert.Equal(-2.39, At("tile1").position.y, 2);
		Assert.Equal(-2.39, At("tile2").position.y, 2);
		Assert.DoesNotContain("sound rise", output.ToString());
	}

	[Fact]
	public void PlayerOneFallingThriceEndsTheMatchWithP1Win() {
		FallIntoPit("P1", 3);
		Assert.Equal("p1", Pit.actualWinner);
		Assert.Equal("p1", Material("winMsg"));
		Assert.Equal("p1", Material("p2score3"));
	}

	[Fact]
	public void RestartWithRAfterTheEndScreenHasShownForFourSeconds() {
		FallIntoPit("P2", 3);
		Do("key r");
		Assert.True(Program.Find("P1").activeSelf);
		Do("wait 2.8", "key r", "exit P2 / death pit", "wait 0.4");
		Assert.False(Program.Find("P1").activeSelf);
		Assert.Equal(0, Pit.p1Score);
		Assert.False(Pit.gameStateWin);
		Assert.Equal(-1, At("Count3").position.y, 1);
		Do("wait 0.7");
		Assert.Equal(-6, At("end screen").position.x, 2);
		Assert.Equal("white", Material("p1score3"));
		Assert.Equal("p2", Material("p1score2"));
		Do("wait 1");
		Assert.Equal(0, At("p1score1").eulerAngles.x, 2);
		Assert.Equal("white", Material("p1score1"));
		Do("wait 1.3");
		Assert.Equal(-1, At("count_go").position.y, 1);
		Do("key r", "wait 0.7");
		Assert.Equal(-5, At("count_go").position.y, 2);
		Assert.Equal(-5, At("Count3").position.y, 2);
		Assert.True(Program.Find("P1").activeSelf);
		// Start positions from Scene.Build with y raised by 0.5: 0.57 becomes 1.07, and -0.56
		// becomes -0.06.
		Assert.Equal("(-4.74, 1.07, 1.56)", At("P1").position.ToString());
		Assert.Equal("(3.48, -0.06, -7.21)", At("P2").position.ToString());
	}

	[Fact]
	public void ResetMessagesWhitenPlayerTwoSquaresInReverse() {
		// A null material marks each square as not yet whitened. Each reset message can then be
		// seen to whiten exactly one square, in the order p2score3, p2score2, p2score1.
		foreach (string square in new[] { "p2score1", "p2score2", "p2score3" }) Get<Renderer>(square).material = null;
		string[] whitened = { "p2score3", "p2score2", "p2score1" };
		for (int i = 0; i < 3; i++) {
			Do("send end screen / reset" + (i + 1));
			Assert.Equal("white", Material(whitened[i]));
			if (i < 2) Assert.Null(Get<Renderer>(whitened[i + 1]).material);
		}
	}

	[Fact]
	public void SplashPlaysOneOfItsClips() {
		Do("trigger P1 / water");
		// The regex accepts any of the three clip names Scene.Build gives the splash.
		Assert.Matches("sound water: splash[123] at volume 0.2", output.ToString());
	}

	[Fact]
	public void JiggleGrowsAndShrinksForever() {
		// Sampled at 1, 2 and 3 s: grown, back to 1, then grown again.
		foreach (double scale in new[] { 1.05, 1, 1.05 }) {
			Do("wait 1");
			Assert.Equal(scale, At("logo").localScale.x, 2);
		}
	}

	[Fact]
	public void NoRotateHoldsTheWorldRotation() {
		At("arrow").eulerAngles = new Vector3(1, 2, 3);
		Do("wait 0.02");
		// One frame after the change, the angles read back as these, wrapped into 0 to 360 by the
		// stub transform.
		Assert.Equal("(270.00, 180.00, 0.00)", At("arrow").eulerAngles.ToString());
	}

	[Fact]
	public void AutoRotateTurnsSpeedDegreesASecond() {
		Do("wait 1");
		// The angle after 50 frames of 0.02 s.
		Assert.Equal(40.8, At("spinner").eulerAngles.y, 2);
	}

	[Fact]
	public void SpentEffectIsDestroyedOrOnlyDeactivatedAndWatchedAgainOnEnable() {
		// Taken through the parent, because Find("fx") reaches the child of fx group, which is
		// created first.
		GameObject pooled = At("fx pooled").GetChild(0).gameObject;
		Do("wait 1.6", "show fx group", "show fx");
		Assert.Contains("fx group: gone", output.ToString());
		Assert.Contains("fx: gone", output.ToString());
		Assert.False(pooled.activeSelf);
		Assert.False(Program.Find("fx pooled").destroyed);
		// Reactivating calls OnEnable on its enabled scripts. The effect must still be active
		// after 0.4 s and inactive again by 0.6 s.
		pooled.SetActive(true);
		Do("wait 0.4");
		Assert.True(pooled.activeSelf);
		Do("wait 0.2");
		Assert.False(pooled.activeSelf);
	}

	[Fact]
	public void RandomDirTurnsAboutYOnly() {
		Vector3 angles = At("debris").eulerAngles;
		Assert.NotEqual(0f, angles.y);
		// Wrapped angles are never negative, so a zero sum means x and z are both 0.
		Assert.Equal(0f, angles.x + angles.z);
	}

	[Fact]
	public void RotateCameraOrbitsTheCentreWhileRotating() {
		// rotating is static and outlives Engine.Clear, so finally sets it back for the tests
		// after this one.
		try {
			Do("wait 1");
			Transform cam = At("FX Camera");
			double turn = cam.eulerAngles.y * Math.PI / 180;
			Assert.Equal(30.6, cam.eulerAngles.y, 2);
			// With the camera at z -10 and the centre at the origin, a turn of θ about y puts it
			// at x = -10 sin θ, z = -10 cos θ; for example, θ = 90° gives (-10, 0, 0).
			Assert.Equal(-10 * Math.Sin(turn), cam.position.x, 3);
			Assert.Equal(-10 * Math.Cos(turn), cam.position.z, 3);
			CFX_Demo_RotateCamera.rotating = false;
			Do("wait 1");
			Assert.Equal(30.6, cam.eulerAngles.y, 2);
		} finally {
			CFX_Demo_RotateCamera.rotating = true;
		}
	}

	[Fact]
	public void UnlockEditingMenuClearsLocked() {
		Do("menu help / Unlock editing");
		Assert.False(Get<CFX_InspectorHelp>("help").Locked);
	}

	[Fact]
	public void ThreadFixTurnsEmissionOffForOneFrameThenReplays() {
		GameObject burst = Program.Find("burst");
		// 5.1 s passes the stub's default particle duration of 5 s, so spark2 is no longer alive.
		Do("wait 5.1");
		Assert.False(Get<ParticleSystem>("spark2").IsAlive(true));
		// Off and on again fires OnEnable on the burst's scripts. Emission must be off straight
		// away, and back on with the sparks replayed one frame later.
		burst.SetActive(false);
		burst.SetActive(true);
		Assert.False(Get<ParticleSystem>("spark1").enableEmission);
		Do("wait 0.02");
		foreach (string spark in new[] { "spark1", "spark2" }) {
			Assert.True(Get<ParticleSystem>(spark).enableEmission);
			Assert.True(Get<ParticleSystem>(spark).IsAlive(true));
		}
	}
}
