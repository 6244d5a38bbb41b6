/*
 * Exercises moment-to-moment play on opened maps: starting a level, arrow turns and steps, walls
 * and doors, the energy, health and coal meters, enemy turns, cell states, camera modes, HUD cheat
 * keys, tapping and pausing. Tests pass setting words such as autoTS=false to Play, which splits
 * each one at '=' into the host's settings before booting. Most input goes through Play.Do words.
 * Timing-sensitive cases press and release keys on Engine directly and step single frames, so a
 * key can be held for a chosen span or a second press can land while the camera is still moving.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J7–J15: starting a level, moving, turns and meters, death, camera, HUD, tap, pause.</summary>
	public class PlayTests
	{
		[Fact]
		public void LevelStartsWithItsPanelsAndMetersAndReturnReadiesIt()
		{
			using var p = new Play();
			p.Do("L+Alpha2");
			// Return is held down while the map 2 button is clicked. The level still comes up with
			// its intro and objective panels, not ready, and with the HUD hidden.
			Engine.Press(KeyCode.Return);
			p.Do("click:Mbutton2");
			Engine.Release(KeyCode.Return);
			// The start pose is cell 3,2 with charDir 3 and a yaw of 180, and the camera is
			// centred on x 3. The meters start at 20 energy and 120 coal.
			Assert.Equal((3, 2), p.Player);
			Assert.Equal(3, p.Sim.charDir);
			Assert.Equal(180, Mathf.RoundToInt(p.Sim.playerCont.transform.localEulerAngles.y));
			Assert.Equal(3, Mathf.RoundToInt(p.AS.CamScriptObj.transform.position.x));
			Assert.True(p.Sim.MapS.introPanel.activeSelf && p.Sim.MapS.objPanel.activeSelf);
			Assert.False(p.Sim.simReady);
			Assert.False(p.AS.InterfaceHub.GameHUD.activeSelf);
			Assert.Equal(20, p.Sim.pEnergy);
			Assert.Equal(120, p.Sim.pCoal);
			// The start sound count is read first, so the check after Return is for exactly one
			// more play.
			int starts = p.AS.Lsounds.startSndObj.GetComponent<AudioSource>().timesPlayed;
			p.Do("Return");
			Assert.False(p.Sim.MapS.introPanel.activeSelf || p.Sim.MapS.objPanel.activeSelf);
			Assert.True(p.AS.InterfaceHub.GameHUD.activeSelf && p.AS.InterfaceHub.compassPlane.activeSelf);
			Assert.Equal(starts + 1, p.AS.Lsounds.startSndObj.GetComponent<AudioSource>().timesPlayed);
			Assert.True(p.Sim.simReady && p.Sim.mapinit);
			// Once the level is ready, the player cell and the cell to its north carry names in
			// the same x_y pattern that Play.Cell builds, and that north cell reads state -1.
			Assert.Equal("3x_y2", p.Sim.playerCell.name);
			Assert.Equal("3x_y3", p.Sim.northCell.name);
			Assert.Equal(-1, p.Cell(3, 3).cellState);
		}

		[Fact]
		public void ArrowsTurnThenRevealAndStepButNotIntoWalls()
		{
			// With autoTS off, turning and stepping are separate presses.
			using var p = new Play(null, "autoTS=false");
			p.Open(3);
			// The first press only turns: charDir becomes 2 and one action is spent, while the
			// player stays at 2,2.
			p.Do("RightArrow");
			Assert.Equal((2, 2), p.Player);
			Assert.Equal(2, p.Sim.charDir);
			Assert.Equal(1, p.Sim.actions);
			// The second press steps to 3,2, scores 5 for the newly opened cell, leaves coal at 1
			// and sets the cell to state 2.
			p.Do("RightArrow");
			Assert.Equal((3, 2), p.Player);
			Assert.Equal(5, p.Sim.points);
			Assert.Equal(1, p.Sim.pCoal);
			Assert.Equal(2, p.Cell(3, 2).cellState);
			GameObject comb = GameObject.Find("COMB");
			Assert.True(comb.GetComponent<MeshFilter>().mesh.vertexCount > 0);
			Assert.Equal(p.Sim.MapS.maskCont.transform, p.Cell(5, 3).cellStateObj.transform.parent);
			// Cell 4,2 holds a breakable wall. The press reveals it for 5 more points but does not
			// move the player. COMB compares equal to null through Unity's object equality once it
			// has been destroyed.
			p.Do("RightArrow");
			Assert.Equal((3, 2), p.Player);
			Assert.Equal(2, p.Cell(4, 2).cellState);
			Assert.Equal(10, p.Sim.points);
			Assert.True(comb == null);
			// Two left presses turn and then step back to 2,2. Re-entering a known cell adds no
			// points, and stepsTaken counts the two moves but not the turns.
			p.Do("LeftArrow", "LeftArrow");
			Assert.Equal((2, 2), p.Player);
			Assert.Equal(10, p.Sim.points);
			Assert.Equal(2, p.Sim.stepsTaken);
		}

		[Fact]
		public void AClosedDoorBesideAWalledCellIsNotEnteredUntilItOpens()
		{
			using var p = new Play();
			p.Open(6);
			// The third press brings the player to 5,3, next to the door at 5,2, whose cell reads
			// state 2. K+Alpha2 grants key 2 and Space opens the door, and only then does
			// DownArrow enter the cell.
			p.Do("DownArrow", "DownArrow", "DownArrow");
			Assert.Equal((5, 3), p.Player);
			Assert.Equal(2, p.Cell(5, 2).cellState);
			p.Do("K+Alpha2", "Space", "DownArrow");
			Assert.Equal((5, 2), p.Player);
		}

		[Fact]
		public void AutoCamParentsTheCameraToThePlayerAndFollowsTheFacing()
		{
			// With autoCam on, the camera is parented under playerCont and stays there across a
			// step. lookDir reads 4 after the first turn.
			using var p = new Play(null, "autoTS=false", "autoCam=true");
			p.Open(3);
			p.Do("RightArrow");
			Assert.Equal(4, p.Sim.lookDir);
			Assert.Equal(p.Sim.playerCont.transform, p.AS.CamScriptObj.transform.parent);
			p.Do("UpArrow");
			Assert.Equal((3, 2), p.Player);
			Assert.Equal(p.Sim.playerCont.transform, p.AS.CamScriptObj.transform.parent);
		}

		[Fact]
		public void WithoutRevealingAPressTurnsAndStepsAndAWallBlocks()
		{
			// useAnim spreads a step over time. LeftArrow is held for 0.2 s and the player is read
			// mid-walk, with x between 4 and 5 and the walk clip playing.
			using var p = new Play(null, "skipRevealing=true", "useAnim=true");
			p.Open(6);
			p.Do("wait:0.2");
			Engine.Press(KeyCode.LeftArrow);
			p.host.Run(0.2f);
			Engine.Release(KeyCode.LeftArrow);
			Assert.True(p.Sim.walking);
			float x = p.Sim.playerObject.transform.position.x;
			Assert.True(x < 5 && x > 4);
			Assert.Equal("walk", p.Sim.chib.GetComponent<Animation>().lastPlayed);
			p.Do("wait:1");
			Assert.Equal((4, 4), p.Player);
			Assert.False(p.Sim.walking);
			Assert.Equal("4x_y5", p.Sim.northCell.name);
			// With reveal skipped, one press both turns and steps. The cell to the south is a
			// wall, so DownArrow only turns: the player stays at 4,4, the 4z3 turn clip plays and
			// the turn counts as the second action.
			p.Do("DownArrow");
			Assert.Equal((4, 4), p.Player);
			Assert.Equal(3, p.Sim.charDir);
			Assert.Equal("4z3", p.Sim.playerCont.GetComponent<Animation>().lastPlayed);
			Assert.Equal(2, p.Sim.actions);
		}

		[Fact]
		public void WithoutRevealingAPressPastTheBoardsEdgeNeitherStepsNorCosts()
		{
			using var p = new Play(null, "skipRevealing=true");
			p.Open(5);
			// The route ends on row 0. A press past the board's edge changes neither the position
			// nor the action count.
			p.Do("UpArrow", "RightArrow", "LeftArrow", "DownArrow", "Space", "DownArrow", "DownArrow");
			Assert.Equal((2, 0), p.Player);
			float actions = p.Sim.actions;
			p.Do("DownArrow");
			Assert.Equal((2, 0), p.Player);
			Assert.Equal(actions, p.Sim.actions);
		}

		[Fact]
		public void EachActionCostsEnergyThenTheEnemiesTakeTheirTurn()
		{
			using var p = new Play();
			p.Open(4);
			ghost g = p.One<ghost>();
			Vector3 before = g.transform.position;
			// A 0.1 s press costs one energy, taking map 4's 40 down to 39, and hands over to the
			// enemy turn. The ghost moves only in the next 0.1 s, and after 0.4 s in all the enemy
			// turn has ended.
			Engine.Press(KeyCode.UpArrow);
			p.host.Run(0.1f);
			Engine.Release(KeyCode.UpArrow);
			Assert.Equal(39, p.Sim.pEnergy);
			Assert.True(p.Sim.enemyTurn);
			Assert.True(g.transform.position == before);
			p.host.Run(0.1f);
			Assert.True(g.transform.position != before);
			p.host.Run(0.2f);
			Assert.False(p.Sim.enemyTurn);
		}

		[Fact]
		public void MergedEnergyCostsHealthAtItsRateAndIgnoredEnergyNothing()
		{
			using (var p = new Play(null, "mergeEnergy=true"))
			{
				p.Open(4);
				// With mergeEnergy on, the HUD's EnergyGroup is hidden, and the two presses cost
				// one health in total while energy stays at 40.
				Assert.False(GameObject.Find("GameHUD").transform.Find("EnergyGroup").gameObject.activeSelf);
				p.Do("UpArrow", "LeftArrow");
				Assert.Equal(99, p.Sim.pHealth);
				Assert.Equal(40, p.Sim.pEnergy);
			}
			// Adding ignoreEnergy makes the press cost no health either, though it is still
			// counted as an action.
			using (var p = new Play(null, "mergeEnergy=true", "ignoreEnergy=true"))
			{
				p.Open(4);
				p.Do("UpArrow");
				Assert.Equal(100, p.Sim.pHealth);
				Assert.Equal(40, p.Sim.pEnergy);
				Assert.Equal(1, p.Sim.actions);
			}
		}

		[Fact]
		public void RunningOutOfEnergyStopsInputAndShowsTheFailPanel()
		{
			using var p = new Play();
			p.Open(2);
			// Ten right-left pairs spend all 20 starting energy on map 2. After 0.5 s the fail
			// panel shows and simReady is false.
			for (int i = 0; i < 10; i++) p.Do("RightArrow", "LeftArrow");
			p.Do("wait:0.5");
			Assert.Equal(0, p.Sim.pEnergy);
			Assert.False(p.Sim.simReady);
			Assert.True(p.Sim.MapS.failPanel.activeSelf);
			// Once the player has failed, both the arrow and the pause button are ignored: the
			// position, the 20 actions and the unpaused state all stay as they were.
			p.Do("RightArrow", "click:PauseButton");
			Assert.Equal((3, 2), p.Player);
			Assert.Equal(20, p.Sim.actions);
			Assert.False(p.Sim.gamePaused);
		}

		[Fact]
		public void CellStatesSettleAroundThePlayerAndRefuseUnrevealedOrCuedCells()
		{
			using var p = new Play();
			p.Open(4);
			p.Do("RightArrow");
			Assert.Equal(-1, p.Cell(3, 3).cellState);
			// A one-frame press is released at once and one more frame is stepped, so cell states
			// can be read while camD is still moving.
			Engine.Press(KeyCode.RightArrow);
			Engine.Step(1 / 60f);
			Engine.Release(KeyCode.RightArrow);
			Engine.Step(1 / 60f);
			Assert.True(p.AS.camD.moving);
			// During the move, the target cell 3,3 reads -2 and the cell being left reads 0. After
			// the wait the cells around 3,2 settle to -1, 0 and 1, and 3,3 stays at -2.
			Assert.Equal(-2, p.Cell(3, 3).cellState);
			Assert.Equal(0, p.Cell(3, 2).cellState);
			p.Do("wait:1");
			Assert.Equal(-1, p.Cell(4, 3).cellState);
			Assert.Equal(-1, p.Cell(4, 1).cellState);
			Assert.Equal(0, p.Cell(3, 2).cellState);
			Assert.Equal(1, p.Cell(2, 2).cellState);
			Assert.Equal(-2, p.Cell(3, 3).cellState);
			// An enemy cue on 4,3 keeps that cell at -1, and UpArrow does not enter it.
			p.Cell(4, 3).cueEnemy = 1;
			p.Do("UpArrow");
			Assert.Equal(-1, p.Cell(4, 3).cellState);
			Assert.Equal((4, 2), p.Player);
			// The tap path is called directly: touchedCell is set first, then GetTappedCellInfo
			// and GetandSetTappedState run in that order. A tap on cell 3,3, which is in state -2,
			// changes neither its state nor the player's position.
			p.Sim.touchedCell = p.Cell(3, 3).transform;
			p.Sim.GetTappedCellInfo();
			p.Sim.GetandSetTappedState();
			Assert.Equal(-2, p.Cell(3, 3).cellState);
			Assert.Equal((4, 2), p.Player);
		}

		[Fact]
		public void HealthAtZeroZeroesEnergyHidesOverlaysAndOrbitsTheCamera()
		{
			using var p = new Play();
			p.Open(6);
			p.Do("UpArrow", "UpArrow", "LeftArrow", "LeftArrow", "RightArrow");
			// The route leaves the player taking damage. The loop waits up to 30 s in one-second
			// steps and stops once health reaches 0.
			for (int i = 0; i < 30 && p.Sim.pHealth > 0; i++) p.Do("wait:1");
			Assert.Equal(0, p.Sim.pHealth);
			Assert.Equal(0, p.Sim.pEnergy);
			// At zero health, energy is zeroed at once, but the fail panel waits for the next
			// input. After that input the cell overlays are hidden and the camera pivot turns 10
			// degrees in one second, compared to zero decimal places.
			Assert.False(p.Sim.MapS.failPanel.activeSelf);
			p.Do("LeftArrow", "wait:0.5");
			Assert.False(p.Sim.simReady);
			Assert.True(p.Sim.MapS.failPanel.activeSelf);
			Assert.False(p.Cell(5, 6).cellOverlayObj.GetComponent<Renderer>().enabled);
			float yaw = p.AS.camD.pivot.transform.localEulerAngles.y;
			p.Do("wait:1");
			Assert.Equal(10, p.AS.camD.pivot.transform.localEulerAngles.y - yaw, 0);
		}

		[Fact]
		public void CameraTurnsRemapTheArrowsAndTheViewsSwitch()
		{
			using var p = new Play();
			p.Open(6);
			// D turns the camera pivot to 270 and sets lookDir to 2, so UpArrow then steps to 4,4.
			// Two A presses bring it to 90 and lookDir 4, where UpArrow steps to 5,4.
			p.Do("D");
			Assert.Equal(270, Mathf.RoundToInt(p.AS.camD.pivot.transform.localEulerAngles.y));
			Assert.Equal(2, p.Sim.lookDir);
			p.Do("UpArrow");
			Assert.Equal((4, 4), p.Player);
			p.Do("A", "A");
			Assert.Equal(90, Mathf.RoundToInt(p.AS.camD.pivot.transform.localEulerAngles.y));
			Assert.Equal(4, p.Sim.lookDir);
			p.Do("UpArrow");
			Assert.Equal((5, 4), p.Player);
			// T swaps to nonDOFcamera and O makes the main camera orthographic. T and then P bring
			// back the depth camera in perspective.
			p.Do("T");
			Assert.True(p.AS.camD.nonDOFcamera.activeSelf && !p.AS.camD.cameraObj.activeSelf);
			p.Do("O");
			Assert.True(Camera.main.orthographic);
			p.Do("T", "P");
			Assert.True(p.AS.camD.cameraObj.activeSelf);
			Assert.False(Camera.main.orthographic);
			int steps = p.Sim.stepsTaken;
			// Two one-frame presses land while camD is still moving from the first one, and
			// together they produce a single step, to 5,5.
			for (int i = 0; i < 2; i++)
			{
				Engine.Press(KeyCode.LeftArrow);
				Engine.Step(1 / 60f);
				Engine.Release(KeyCode.LeftArrow);
				Assert.True(p.AS.camD.moving);
			}
			p.Do("wait:1");
			Assert.Equal((5, 5), p.Player);
			Assert.Equal(steps + 1, p.Sim.stepsTaken);
		}

		[Fact]
		public void HudFollowsTheMetersAndTheCheatKeysWork()
		{
			using var p = new Play();
			p.Open(6);
			p.Do("LeftArrow", "LeftArrow", "DownArrow", "Space");
			interfaceManager ui = p.AS.InterfaceHub;
			// The energy bar fills to energy / 100, and its label shows the same number. The torch
			// counter reads 1 after the one torch lit on the route.
			Assert.Equal(p.Sim.pEnergy / 100, ui.ebar.fillAmount);
			Assert.Equal(p.Sim.pEnergy.ToString(), ui.evallab.text);
			Assert.Equal("1", ui.tval.text);
			Assert.True(ui.torchIcon.activeSelf);
			Assert.Equal(p.Sim.points.ToString(), ui.score.text);
			// After H and E energy is at 100, and after U+E it is still 100 following a step.
			p.Do("RightArrow", "H", "E");
			Assert.Equal(100, p.Sim.pEnergy);
			p.Do("U+E", "LeftArrow");
			Assert.Equal(100, p.Sim.pEnergy);
			// After M and D autoTS is off, and after the second M the compass plane sits at 90
			// degrees.
			p.Do("M", "D");
			Assert.False(p.Sim.autoTS);
			p.Do("M");
			Assert.Equal(90, Mathf.RoundToInt(ui.compassPlane.transform.localEulerAngles.y));
			// X turns on reveal, and the material of the wall cell at 4,5 switches to wallDebug.
			p.Do("X");
			Assert.True(p.AS.cmats.reveal);
			Assert.Equal(p.AS.cmats.wallDebug, p.Cell(4, 5).cellStateObj.GetComponent<Renderer>().material);
			// Lopt 3 removes shadows from the torch at 7,5 but keeps hard shadows on the one at
			// 3,3.
			p.Do("Alpha3");
			Assert.Equal(3, p.Sim.Lopt);
			Assert.Equal(LightShadows.None, p.At<coalTorch>(7, 5).myLight.GetComponent<Light>().shadows);
			Assert.Equal(LightShadows.Hard, p.At<coalTorch>(3, 3).myLight.GetComponent<Light>().shadows);
			p.Do("V");
			Assert.False(p.Cell(3, 4).cellBodyObj.activeSelf);
			Assert.True(p.Cell(4, 5).cellBodyObj.activeSelf);
			// K+digit grants that key and puts its icon in the next free slot, so key 5 lands in
			// slot2 after key 3. K+Alpha0 clears the keys and resets the count to 0.
			p.Do("K+Alpha3", "K+Alpha5");
			Assert.True(p.AS.KeyHandler.hasKey3 && p.AS.KeyHandler.hasKey5);
			Assert.True(p.AS.UiKeyHandler.key5.activeSelf);
			Assert.Equal(p.AS.UiKeyHandler.slot2.transform, p.AS.UiKeyHandler.key5.transform.parent);
			p.Do("K+Alpha0");
			Assert.False(p.AS.KeyHandler.hasKey3);
			Assert.Equal(0, p.AS.KeyHandler.hasNumb);
		}

		[Fact]
		public void TappingACellMovesThePlayerThere()
		{
			// With tapKey on, tap:x,z moves the player. Tapping 5,5 steps there and scores 5,
			// while tapping 2,4 is refused.
			using var p = new Play(null, "tapKey=true");
			p.Open(6);
			p.Do("tap:5,5");
			Assert.Equal((5, 5), p.Player);
			Assert.Equal(5, p.Sim.points);
			p.Do("tap:2,4");
			Assert.Equal((5, 5), p.Player);
			Engine.Press(KeyCode.UpArrow);
			Engine.Step(1 / 60f);
			Engine.Release(KeyCode.UpArrow);
			while (p.AS.camD.moving) Engine.Step(1 / 60f);
			Assert.True(p.Sim.enemyTurn);
			p.Do("tap:5,5");
			Assert.Equal((5, 6), p.Player);
		}

		[Fact]
		public void PauseIsRefusedDuringPromptsAndResumeRestartAndQuitWork()
		{
			using var p = new Play();
			p.Do("L+Alpha2", "click:Mbutton2");
			// InGPause is called directly while the intro prompt is up, and the pause is refused.
			p.AS.InterfaceHub.InGPause();
			Assert.False(p.Sim.gamePaused);
			p.Do("Space", "click:PauseButton");
			Assert.True(p.Sim.gamePaused && AudioListener.pause);
			Assert.True(p.AS.InterfaceHub.pauseMenu.activeSelf && p.Sim.MapS.objPanel.activeSelf);
			// While paused, an arrow costs no action. After resuming, DownArrow costs one, and
			// K+Alpha2 and D add none.
			p.Do("DownArrow");
			Assert.Equal(0, p.Sim.actions);
			p.Do("click:PauseResume", "DownArrow", "K+Alpha2", "D");
			Assert.Equal(1, p.Sim.actions);
			// Restart reloads map02 and resets the actions, points, coal, key 2 and camera yaw.
			// The intro panel shows again.
			p.Do("click:PauseButton", "click:PauseRestart", "wait:1");
			Assert.Equal("map02", Engine.sceneName);
			Assert.Equal(0, p.Sim.actions);
			Assert.Equal(0, p.Sim.points);
			Assert.Equal(120, p.Sim.pCoal);
			Assert.False(p.AS.KeyHandler.hasKey2);
			Assert.Equal(0, Mathf.RoundToInt(p.AS.camD.pivot.transform.localEulerAngles.y));
			Assert.True(p.Sim.MapS.introPanel.activeSelf);
			// Pause is refused while the prompt raised on this step is up. After TutOK, pause and
			// quit return to the menu with the music playing and the audio listener unpaused.
			p.Do("Space", "UpArrow", "click:PauseButton");
			Assert.Equal((3, 3), p.Player);
			Assert.False(p.Sim.gamePaused);
			p.Do("click:TutOK", "click:PauseButton", "click:PauseQuit");
			Assert.True(p.AS.InterfaceHub.MainMenu.activeSelf);
			Assert.True(p.AS.Lsounds.menuMusic.GetComponent<AudioSource>().isPlaying);
			Assert.False(AudioListener.pause);
		}
	}
}
