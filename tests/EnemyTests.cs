/*
 * Plays levels 4 to 6 through Play, which opens a level, takes key names or "wait:" and "tap:"
 * steps, and exposes the simulation, the player's cell and the grid cells. Each test checks one
 * hazard or enemy against the player's moves: when it switches on, where it goes, how much health
 * a hit takes and what happens to its cell when it dies. Destroyed enemies are checked with ==
 * null, which the stub Object makes true once an object is destroyed. Some tests open a second
 * Play with settings such as autoTS=false or useAnim=true.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J23–J27: spikes, saw traps, ghosts, zombies, cobwebs and spiders.</summary>
	public class EnemyTests
	{
		[Fact]
		public void SpikesHitOncePerRaise()
		{
			using var p = new Play();
			p.Open(6);
			p.Do("UpArrow", "UpArrow", "RightArrow", "LeftArrow", "LeftArrow", "RightArrow");
			spikes manual = p.At<spikes>(6, 6);
			Assert.Equal(0, manual.cycleState);
			p.Do("RightArrow");
			Assert.Equal(1, manual.cycleState);
			// The press that raises the manual spikes costs 10 health, and waiting two seconds on
			// them costs nothing more, so one raise hits only once.
			Assert.Equal(90, p.Sim.pHealth);
			p.Do("wait:2");
			Assert.Equal(90, p.Sim.pHealth);
			p.Do("UpArrow");
			Assert.Equal(2, manual.cycleState);
			Assert.Equal(80, p.Sim.pHealth);
			p.Do("DownArrow");
			Assert.Equal(0, manual.cycleState);
			Assert.Equal(80, p.Sim.pHealth);
			p.Do("LeftArrow", "LeftArrow");
			spikes auto = p.At<spikes>(4, 6);
			float health = p.Sim.pHealth;
			int raises = 0, state = auto.cycleState;
			// 300 steps of 1/60 s run five seconds straight through Engine.Step; a raise is
			// counted each time the automatic spikes enter state 1 from another state.
			for (int i = 0; i < 300; i++)
			{
				Engine.Step(1 / 60f);
				if (auto.cycleState == 1 && state != 1) raises++;
				state = auto.cycleState;
			}
			Assert.True(raises >= 2);
			// Health must drop by exactly 10 per counted raise, so every raise hits once and
			// nothing else hurts the player.
			Assert.Equal(health - 10 * raises, p.Sim.pHealth);
		}

		[Fact]
		public void SawsSwitchOnWithTheirFourCellsAndTheBladeHitsAlongThemAndBack()
		{
			var p = new Play();
			p.Open(5);
			SawTrap manual = p.At<SawTrap>(5, 2), auto;
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow");
			Assert.False(manual.turnedon);
			p.Do("RightArrow");
			Assert.True(manual.turnedon);
			// Waiting on its second cell (M: a press only turns), the blade goes there and back.
			p.Do("LeftArrow", "M");
			var cells = new System.Collections.Generic.List<int>();
			// Alternating Up and Down keeps the player on (6, 2); the blade's x is read before
			// each press, and only a press made while it sits at x 6 costs 15 health.
			for (int i = 0; i < 8; i++)
			{
				int x = Mathf.RoundToInt(manual.sawGeo.transform.position.x);
				float before = p.Sim.pHealth;
				p.Do(i % 2 == 0 ? "UpArrow" : "DownArrow");
				Assert.Equal((6, 2), p.Player);
				Assert.Equal(x == 6 ? before - 15 : before, p.Sim.pHealth);
				cells.Add(x);
			}
			// The blade runs along cells 5 to 8 and back, one cell per press.
			Assert.Equal(new[] { 6, 7, 8, 7, 6, 5, 6, 7 }, cells);
			// The same trap, played with animation and taps on cells instead of keys, must still
			// have hurt the player by half a second after the taps.
			p = new Play(null, "useAnim=true", "tapKey=true");
			p.Open(5);
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "tap:6,2", "tap:5,2", "wait:0.5");
			Assert.True(p.Sim.pHealth <= 70);
			p = new Play();
			p.Open(5);
			auto = p.At<SawTrap>(5, 1);
			p.Do("RightArrow", "RightArrow", "RightArrow", "DownArrow", "RightArrow", "RightArrow", "RightArrow");
			Assert.True(auto.turnedon);
			p.Do("LeftArrow", "LeftArrow");
			float health = p.Sim.pHealth;
			// Without any press, six seconds next to the automatic saw must bring at least one
			// 15-point hit, and its blade must have played a clip named "saw_" something.
			p.Do("wait:6");
			Assert.True(p.Sim.pHealth <= health - 15);
			Assert.StartsWith("saw_", auto.sawGeo.GetComponent<Animation>().lastPlayed);
		}

		[Fact]
		public void OldSawWaitsForAllFourCellsAndCutsAlongThem()
		{
			using var p = new Play();
			p.Open(6);
			saw_oldbackup saw = p.At<saw_oldbackup>(9, 3);
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "Space", "RightArrow", "DownArrow");
			Assert.False(saw.turnedon);
			p.Do("UpArrow", "Space", "UpArrow", "UpArrow", "UpArrow");
			Assert.True(saw.turnedon);
			Assert.True(saw.sawgap.activeSelf);
			p.Do("DownArrow", "DownArrow", "DownArrow");
			Assert.Equal((9, 3), p.Player);
			float health = p.Sim.pHealth;
			// Sideways presses while the blade is elsewhere leave health alone; the next press
			// takes 15 once it is back.
			p.Do("LeftArrow", "RightArrow", "LeftArrow");
			Assert.Equal(health, p.Sim.pHealth);
			Assert.Equal(3, Mathf.RoundToInt(saw.sawGeo.transform.position.z));
			p.Do("RightArrow");
			Assert.Equal(health - 15, p.Sim.pHealth);
		}

		[Fact]
		public void GhostWalksThroughWallsBouncesAtTheEdgeAndHaunts()
		{
			using var p = new Play();
			p.Open(4);
			ghost g = p.One<ghost>();
			p.Do("RightArrow");
			Assert.Equal(4f, g.transform.position.z);
			Assert.False(g.body.activeSelf);
			p.Do("LeftArrow");
			Assert.Equal(4f, g.transform.position.z);
			Assert.Equal(180, Mathf.RoundToInt(g.transform.localEulerAngles.y));
			p.Do("RightArrow");
			Assert.Equal(3f, g.transform.position.z);
			Assert.True(g.body.activeSelf);
			p.Do("RightArrow", "RightArrow", "LeftArrow", "LeftArrow", "LeftArrow");
			Assert.Equal(1, p.Cell(5, 2).cellState);
			// Up to 20 presses wait for the ghost to turn cell (5, 2) from state 1 to -2, ending
			// with the ghost at x 5.
			for (int i = 0; i < 20 && p.Cell(5, 2).cellState == 1; i++) p.Do(i % 2 == 0 ? "RightArrow" : "LeftArrow");
			Assert.Equal(-2, p.Cell(5, 2).cellState);
			Assert.Equal(5, Mathf.RoundToInt(g.transform.position.x));
			// Turning back at the north edge (M: a press only turns), it leaves the dark cell now
			// ahead of it alone.
			using var q = new Play();
			q.Open(4);
			g = q.One<ghost>();
			q.Do("RightArrow", "RightArrow", "RightArrow", "UpArrow", "DownArrow", "M", "UpArrow", "DownArrow", "UpArrow", "M", "LeftArrow", "M");
			Assert.Equal(1, q.Cell(5, 3).cellState);
			q.Do("UpArrow");
			Assert.Equal((4f, 180), (g.transform.position.z, Mathf.RoundToInt(g.transform.localEulerAngles.y)));
			Assert.Equal(1, q.Cell(5, 3).cellState);
		}

		[Fact]
		public void ZombieHoldsItsCellAndDiesWhenFaced()
		{
			using var p = new Play();
			p.Open(6);
			zombie z = p.One<zombie>();
			// The zombie starts on a cell marked as a wall and tagged "wall".
			Assert.True(z.CurrentCell.isWall);
			Assert.Equal("wall", z.myCell.tag);
			Vector3 start = z.transform.position;
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "Space", "RightArrow");
			Assert.True(z.transform.position != start);
			p.Do("Space");
			Assert.True(z != null);
			p.Do("UpArrow");
			Assert.True(p.Showing("smash prompt"));
			GameObject cell = z.myCell;
			p.Do("Space");
			// Once killed, its cell goes back to an ordinary, walkable cell.
			Assert.True(z == null);
			Assert.Equal("cell", cell.tag);
			Assert.False(cell.GetComponent<GridCell>().isWall);
		}

		[Fact]
		public void WithoutAutoTSTheTurnClipFacesTheZombieAndSpaceKillsIt()
		{
			using var p = new Play(null, "autoTS=false");
			p.Open(6);
			zombie z = p.One<zombie>();
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "RightArrow", "Space", "RightArrow", "UpArrow", "UpArrow");
			// With autoTS off, the turn clip still leaves the player facing y 0, toward the
			// zombie.
			Assert.Equal(0, Mathf.RoundToInt(p.Sim.playerCont.transform.localEulerAngles.y));
			Assert.True(p.Showing("smash prompt"));
			p.Do("Space");
			Assert.True(z == null);
		}

		[Fact]
		public void WebSpawnsASpiderThatDiesWhenFacedAndTakesTheWebOnIt()
		{
			using var p = new Play();
			p.Open(6);
			cobweb web = p.One<cobweb>();
			p.Do("LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "UpArrow");
			Assert.False(web.myWeb.activeSelf);
			p.Do("UpArrow");
			Assert.True(web.myWeb.activeSelf);
			Assert.Equal(3, web.spawnDir);
			int enemies = p.Sim.enemiesInPlay;
			p.Do("DownArrow", "RightArrow", "RightArrow");
			// FindObjectsOfType only finds active components, so no spider exists until the next
			// press.
			Assert.Empty(Object.FindObjectsOfType<spider>());
			p.Do("RightArrow");
			spider first = p.One<spider>();
			// The spawned spider adds one to enemiesInPlay, and killing it takes that one away
			// again.
			Assert.Equal(enemies + 1, p.Sim.enemiesInPlay);
			p.Do("LeftArrow", "LeftArrow");
			Assert.True(p.Showing("smash prompt"));
			GameObject cell = first.myCell;
			p.Do("Space");
			Assert.True(first == null);
			Assert.Equal("cell", cell.tag);
			Assert.Equal(enemies, p.Sim.enemiesInPlay);
			// A web with no spider type spawns nothing and counts no enemy.
			using var q = new Play();
			q.Open(6);
			// Spider type 0 makes the web spawn nothing and count no enemy.
			q.One<cobweb>().spiderType = 0;
			enemies = q.Sim.enemiesInPlay;
			q.Do("LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "UpArrow", "UpArrow", "DownArrow", "RightArrow", "RightArrow", "RightArrow");
			Assert.Empty(Object.FindObjectsOfType<spider>());
			Assert.Equal(enemies, q.Sim.enemiesInPlay);
		}

		[Fact]
		public void SpiderFacedOnItsWebTakesTheWebWithIt()
		{
			using var p = new Play();
			p.Open(6);
			cobweb web = p.One<cobweb>();
			p.Do("LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "UpArrow", "UpArrow", "DownArrow");
			p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "UpArrow", "UpArrow", "LeftArrow", "LeftArrow", "LeftArrow");
			spider s = p.One<spider>();
			Assert.Equal(new Vector3(1, 0, 6), s.transform.position);
			Assert.True(p.Showing("smash prompt"));
			p.Do("Space");
			// Killing the spider on its web destroys both, leaves (1, 6) an open cell, and lets
			// the player step onto it.
			Assert.True(web == null && s == null);
			Assert.Equal("cell", p.Cell(1, 6).tag);
			Assert.False(p.Cell(1, 6).isWall);
			p.Do("LeftArrow");
			Assert.Equal((1, 6), p.Player);
		}
	}
}
