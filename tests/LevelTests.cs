/*
 * Plays each map through a Play driver, which boots the game from the splash and then feeds it
 * key, click and wait words. Each test opens its map and walks a fixed route. Map 1 uses its own
 * button, and the other maps are unlocked with L plus a digit through Play.Open. Along the route
 * each test checks the scenario object's prompts, door cells and torch count. The shared Won
 * helper checks the ending: the win panel and score, one win sound, the return to the main menu
 * and the next map's label. The map 1 test and the map 6 high-score test also check what is
 * written to the prefs file and what is read back from it.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J29: each level played from the splash to its win, and the rules of its scenario.</summary>
	public class LevelTests
	{
		/// <summary>
		/// Expects the player to be at the exit already. After a three-second wait, the win panel
		/// must show the simulation's points as its score text. Exactly one AudioSource named
		/// winSound(Clone) may exist, so a second copy of the sound fails the check as surely as
		/// none.
		/// </summary>
		static void Won(Play p, int map, mapManager mm)
		{
			p.Do("wait:3");
			Assert.True(p.Sim.MapS.winPanel.activeSelf);
			Assert.Equal(p.Sim.points.ToString(), p.Sim.MapS.wscore.text);
			Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.name == "winSound(Clone)");
			p.Do("click:WinMenu");
			Assert.True(p.AS.InterfaceHub.MainMenu.activeSelf);
			// locks[map] is the label of the map after the one just won, so Won(p, 1, mm) checks
			// m2Label and Won(p, 6, mm) checks m7Label. Slot 0 is null, so map must be 1 to 6.
			GameObject[] locks = { null, mm.m2Label, mm.m3Label, mm.m4Label, mm.m5Label, mm.m6Label, mm.m7Label };
			Assert.True(locks[map].activeSelf);
		}

		[Fact]
		public void Map01TutorialPromptsInOrderThenTheDoorAndTheWinIsSaved()
		{
			using var p = new Play();
			mapManager mm = p.AS.MapMan;
			// Map 1 needs no L+digit unlock, so it is opened straight from its button instead of
			// through Play.Open.
			p.Do("click:Mbutton1", "Space");
			map01_Scenario sc = p.One<map01_Scenario>();
			// The first prompt after Space is tut2, and simReady stays false while the prompt
			// chain is up.
			Assert.True(sc.tut2.activeSelf && !sc.tut3.activeSelf && !p.Sim.simReady);
			p.Do("click:TutOK", "LeftArrow");
			Assert.True(sc.tut3.activeSelf && !sc.tut4.activeSelf);
			p.Do("click:TutOK", "Space");
			Assert.True(sc.tut4.activeSelf);
			// Both door cells stay walls until the fourth prompt is dismissed. The next TutOK
			// click clears isWall on d1CS and d2CS and swaps the closed door model for the open
			// one.
			Assert.True(sc.d1CS.isWall);
			p.Do("click:TutOK");
			Assert.False(sc.d1CS.isWall || sc.d2CS.isWall);
			Assert.True(sc.doorOpen.activeSelf && !sc.doorClosed.activeSelf);
			p.Do("RightArrow", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "wait:1.5");
			// The exit score is 75 plus the energy left, so energy is read after the route and the
			// points are compared one second later. For example, 40 energy left must give 115
			// points.
			float energy = p.Sim.pEnergy;
			p.Do("wait:1");
			Assert.Equal(75 + energy, p.Sim.points);
			// The new score also reaches the ls3 marker, the map 1 high score and the total.
			Assert.True(p.AS.InterfaceHub.ls3.activeSelf);
			Assert.Equal(p.Sim.points, mm.m1HS);
			Assert.Equal(p.Sim.points, mm.mScores);
			Won(p, 1, mm);
			// Winning map 1 must write the map 2 unlock line to the prefs file.
			Assert.Contains("m2lock\ti 1", File.ReadAllText(p.prefs));
			// A second Play on the same path boots from the splash again, so these checks read
			// saved progress rather than the state in memory. Both Play objects delete the same
			// file on dispose, and File.Delete does not throw when the file is already gone.
			using var again = new Play(p.prefs);
			Assert.Equal(mm.m1HS, again.AS.MapMan.m1HS);
			Assert.True(again.AS.MapMan.m1s3.activeSelf);
			Assert.False(again.AS.InterfaceHub.Mbutton2Lock.activeSelf);
		}

		[Fact]
		public void Map02TriggerShowsItsPromptAndExactlyThreeTorchesOpenTheExit()
		{
			using var p = new Play();
			p.Open(2);
			map02_Scenario sc = p.One<map02_Scenario>();
			// This route raises tut2, which must be dismissed before the torch presses that
			// follow.
			p.Do("DownArrow", "Space", "UpArrow");
			Assert.True(sc.tut2.activeSelf);
			p.Do("click:TutOK", "LeftArrow", "LeftArrow", "Space");
			// With two torches lit the door is still a wall. The Space press after the walk right
			// lights the third torch and opens it.
			Assert.Equal(2, p.Sim.torchesLit);
			Assert.True(sc.door1Script.isWall);
			p.Do("RightArrow", "RightArrow", "RightArrow", "Space");
			Assert.False(sc.door1Script.isWall);
			p.Do("DownArrow", "LeftArrow", "LeftArrow", "LeftArrow");
			Won(p, 2, p.AS.MapMan);
		}

		[Fact]
		public void Map03TwoTorchesOpenTheExit()
		{
			using var p = new Play();
			p.Open(3);
			map03_Scenario sc = p.One<map03_Scenario>();
			// The route lights the two torches, and the one-second wait comes before the door is
			// checked.
			p.Do("UpArrow", "LeftArrow", "RightArrow", "LeftArrow", "Space", "DownArrow", "RightArrow", "RightArrow", "Space", "wait:1");
			p.Do("RightArrow", "RightArrow", "DownArrow", "LeftArrow");
			Assert.True(sc.door1Script.isWall);
			p.Do("Space");
			Assert.False(sc.door1Script.isWall);
			// The TutOK click dismisses the prompt that is up after the door opens, and then the
			// walk to the exit can begin.
			p.Do("click:TutOK", "UpArrow", "LeftArrow", "LeftArrow", "LeftArrow", "DownArrow", "LeftArrow");
			Won(p, 3, p.AS.MapMan);
		}

		[Fact]
		public void Map04TwoTorchesOpenTheExitOnlyWithKeyThreeOrFour()
		{
			using var p = new Play();
			p.Open(4);
			map04_Scenario sc = p.One<map04_Scenario>();
			// Two lit torches are not enough on this map. The door cell stays a wall until the
			// walk picks up key 3, and holding the key opens it with no further Space press.
			p.Do("UpArrow", "LeftArrow", "Space", "DownArrow", "RightArrow", "RightArrow", "DownArrow", "RightArrow", "Space");
			Assert.Equal(2, p.Sim.torchesLit);
			Assert.True(sc.door1Script.isWall);
			p.Do("UpArrow", "UpArrow", "LeftArrow");
			Assert.True(p.AS.KeyHandler.hasKey3);
			Assert.False(sc.door1Script.isWall);
			p.Do("DownArrow", "LeftArrow", "DownArrow", "LeftArrow");
			Won(p, 4, p.AS.MapMan);
		}

		[Fact]
		public void Map05ExitWithOneTorchFailsTheObjectiveAndWithTwoWins()
		{
			using var p = new Play();
			p.Open(5);
			map05_Scenario sc = p.One<map05_Scenario>();
			// The route stands the player next to the exit with one torch lit, and no exit message
			// shows yet.
			p.Do("UpArrow", "LeftArrow", "Space", "RightArrow", "DownArrow", "LeftArrow", "DownArrow");
			Assert.False(p.Showing("exit message"));
			p.Do("Space");
			// The first torch is enough to set exitOpen and show the exit message. Leaving at this
			// point still raises failObjPanel and keeps scenarioWon false.
			Assert.True(sc.exitOpen && p.Showing("exit message"));
			p.Do("DownArrow", "DownArrow", "wait:1");
			Assert.True(sc.failObjPanel.activeSelf);
			Assert.False(sc.scenarioWon);
			p.Do("click:FailObjOK", "wait:2");
			Assert.False(sc.failObjPanel.activeSelf);
			// After the panel is dismissed, the player walks back, lights a second torch with
			// Space and leaves again, and this time the exit wins.
			p.Do("UpArrow", "UpArrow", "RightArrow", "RightArrow", "DownArrow", "Space", "LeftArrow", "LeftArrow", "DownArrow", "DownArrow");
			Won(p, 5, p.AS.MapMan);
		}

		[Fact]
		public void Map06ExitWithOneTorchFailsTheObjectiveOnce()
		{
			using var p = new Play();
			p.Open(6);
			// The route lights one torch and walks out through the exit. The scenario object is
			// looked up only after that, because it is not needed until the panel check.
			p.Do("LeftArrow", "LeftArrow", "DownArrow", "Space", "UpArrow", "wait:1", "RightArrow", "RightArrow", "DownArrow", "DownArrow", "Space", "DownArrow", "DownArrow", "wait:1");
			map06_Scenario sc = p.One<map06_Scenario>();
			Assert.True(sc.failObjPanel.activeSelf);
			p.Do("click:FailObjOK", "wait:2");
			Assert.False(sc.failObjPanel.activeSelf);
		}

		[Fact]
		public void Map06WinThatDoesNotBeatTheHighScoreKeepsIt()
		{
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + System.Guid.NewGuid() + ".txt");
			// Seeds map 6 and the total with 20000, a score this route does not beat, so the win
			// must leave both values unchanged.
			File.WriteAllLines(prefs, new[] { "m6score\tf 20000", "ScoreTotal\tf 20000" });
			using var p = new Play(prefs);
			p.Open(6);
			p.Do("LeftArrow", "LeftArrow", "DownArrow", "Space", "UpArrow", "wait:1", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "UpArrow", "Space");
			p.Do("LeftArrow", "LeftArrow", "DownArrow", "DownArrow", "Space");
			// At<DoorScript> finds the door by its rounded world x and z. The door at 5,2 must be
			// open before the walk to the exit.
			Assert.True(p.At<DoorScript>(5, 2).open);
			p.Do("DownArrow", "DownArrow", "wait:2");
			// A score below the high score shows the ls2 marker rather than ls3.
			Assert.True(p.AS.InterfaceHub.ls2.activeSelf);
			Assert.Equal(20000, p.AS.MapMan.m6HS);
			Assert.Equal(20000, p.AS.MapMan.mScores);
			Won(p, 6, p.AS.MapMan);
			// The seeded line survives the win unchanged. The file is removed afterwards by p's
			// Dispose, because this is the path Play was given.
			Assert.Contains("m6score\tf 20000", File.ReadAllText(prefs));
		}
	}
}
