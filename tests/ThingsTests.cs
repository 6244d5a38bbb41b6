/*
 * Checks the objects the player meets on a map: key pickups and their UI slots, locked doors and
 * chests, barrels and breakable walls with their loot, health loot, coal and wall torches, the
 * hidden door and decorative props. Each test opens a map through Play, walks a fixed route and
 * finds the object either by its rounded grid position with At<T> or by type with One<T>. Points,
 * energy, coal and health are read just before the action, so each check measures the exact change
 * that action causes.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J16–J22, J28, J30: keys, doors, chests, barrels and walls, loot, torches, props.</summary>
	public class ThingsTests
	{
		[Fact]
		public void KeysAreTakenOnceWithPointsAndTheirIconInTheNextSlot()
		{
			using var p = new Play();
			p.Open(4);
			p.Do("UpArrow");
			float points = p.Sim.points;
			// Stepping onto key 3 gives 5 for the cell plus 15 for the key and removes the pickup
			// at 3,3. Its icon goes to slot1.
			p.Do("RightArrow");
			Assert.True(p.AS.KeyHandler.hasKey3);
			Assert.Equal(points + 5 + 15, p.Sim.points);
			Assert.Null(p.At<KeyPickup>(3, 3));
			Assert.Equal(p.AS.UiKeyHandler.slot1.transform, p.AS.UiKeyHandler.key3.transform.parent);
			// Key 4 adds the same 5 + 15, so the total gain is 10 + 30. Its icon takes slot2, the
			// next slot in pickup order.
			p.Do("RightArrow", "LeftArrow");
			Assert.True(p.AS.KeyHandler.hasKey4);
			Assert.Equal(2, p.AS.KeyHandler.hasNumb);
			Assert.Equal(points + 10 + 30, p.Sim.points);
			Assert.True(p.AS.UiKeyHandler.key4.activeSelf);
			Assert.Equal(p.AS.UiKeyHandler.slot2.transform, p.AS.UiKeyHandler.key4.transform.parent);
		}

		[Fact]
		public void LockedDoorOpensOnlyWithItsKey()
		{
			using var p = new Play();
			p.Open(5);
			DoorScript door = p.At<DoorScript>(2, 1);
			// The door at 2,1 shows key 1's lock material. Space while holding key 2 leaves it
			// locked and closed, with no unlock prompt.
			Assert.Equal(p.AS.KeyHandler.key1mat, door.@lock.GetComponent<Renderer>().material);
			p.Do("DownArrow", "Space", "K+Alpha2", "Space");
			Assert.True(door.locked && !door.open);
			Assert.True(door.DoorCell.isWall);
			Assert.False(p.Showing("unlock prompt"));
			p.Do("UpArrow", "RightArrow", "DownArrow", "LeftArrow", "DownArrow");
			// Once key 1 is picked up, the prompt appears. Space then opens the door for 20 points
			// and 4 actions, hides the hasp and plays the doorPos clip.
			Assert.True(p.AS.KeyHandler.hasKey1);
			Assert.True(p.Showing("unlock prompt"));
			float points = p.Sim.points, actions = p.Sim.actions;
			p.Do("Space");
			Assert.True(door.open);
			Assert.False(door.hasp.activeSelf);
			Assert.True(door.unlockSound.activeSelf && door.openSound.activeSelf);
			Assert.Equal("doorPos", door.HingeDoor.GetComponent<Animation>().lastPlayed);
			Assert.Equal(points + 20, p.Sim.points);
			Assert.Equal(actions + 4, p.Sim.actions);
			// The door cell stops being a wall and is retagged cell, so the next DownArrow enters
			// 2,1.
			Assert.False(door.DoorCell.isWall);
			Assert.Equal("cell", door.myCell.tag);
			p.Do("DownArrow");
			Assert.Equal((2, 1), p.Player);
		}

		[Fact]
		public void ChestsOpenFacingThemAndTheirLootTakesItself()
		{
			using var p = new Play();
			p.Open(6);
			p.Do("LeftArrow", "LeftArrow");
			float points = p.Sim.points, energy = p.Sim.pEnergy;
			// Facing the chest at 3,5 opens it, giving 5 for the cell plus 15 for the chest and
			// costing 2 energy.
			p.Do("UpArrow");
			chest ch = p.At<chest>(3, 5);
			Assert.True(ch.open);
			Assert.Equal("default", ch.GetComponent<Animation>().lastPlayed);
			Assert.Equal(points + 5 + 15, p.Sim.points);
			Assert.Equal(energy - 2, p.Sim.pEnergy);
			// Within a second the key loot takes itself, adding 15 more and leaving no KeyPickup.
			// Coming back later adds nothing.
			p.Do("wait:1");
			Assert.True(p.AS.KeyHandler.hasKey2);
			Assert.Equal(points + 5 + 15 + 15, p.Sim.points);
			Assert.Empty(Object.FindObjectsOfType<KeyPickup>());
			p.Do("UpArrow", "wait:1");
			Assert.Equal(points + 5 + 15 + 15, p.Sim.points);
			p.Do("RightArrow", "LeftArrow");
			// After the player leaves, the chest cell's overlay is hidden.
			Assert.False(ch.ChestCell.cellOverlayObj.GetComponent<Renderer>().enabled);
		}

		[Fact]
		public void LockedChestWantsItsKeyAndSpaceAndRevealBehindOpensTheCellBehind()
		{
			using (var p = new Play())
			{
				p.Open(4);
				// Space at the chest at 3,1 without its key leaves it locked. After the walk up
				// and back, the unlock prompt shows.
				p.Do("RightArrow", "DownArrow", "Space");
				chest ch = p.At<chest>(3, 1);
				Assert.True(ch.locked && !ch.open);
				p.Do("UpArrow", "UpArrow", "DownArrow", "DownArrow");
				Assert.True(p.Showing("unlock prompt"));
				float energy = p.Sim.pEnergy;
				p.Do("Space", "wait:1");
				Assert.True(ch.open);
				// Opening costs 1 energy and the loot adds 20, so 40 becomes 59.
				Assert.Equal(energy - 1 + 20, p.Sim.pEnergy);
			}
			using (var p = new Play())
			{
				p.Open(3);
				p.Do("UpArrow");
				// On map 3, cell 3,2 reads -2 after UpArrow. After RightArrow and a second, coal
				// reads 5 and the cell moves to state 2.
				Assert.Equal(-2, p.Cell(3, 2).cellState);
				p.Do("RightArrow", "wait:1");
				Assert.Equal(5, p.Sim.pCoal);
				Assert.Equal(2, p.Cell(3, 2).cellState);
			}
		}

		[Fact]
		public void BarrelsAndWallsBreakToSpaceAndOpenTheirCell()
		{
			using (var p = new Play())
			{
				p.Open(6);
				p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow");
				barrel b = p.At<barrel>(9, 4);
				// The barrel at 9,4 raises the smash prompt. Space breaks it for 10 points and 1
				// energy, clears isWall and retags its cell.
				Assert.True(p.Showing("smash prompt"));
				float points = p.Sim.points, energy = p.Sim.pEnergy;
				p.Do("Space");
				Assert.True(b.broken);
				Assert.Equal(points + 10, p.Sim.points);
				Assert.Equal(energy - 1, p.Sim.pEnergy);
				Assert.False(b.BarrelCellScript.isWall);
				Assert.Equal("cell", b.myCell.tag);
				Assert.NotNull(p.One<BarrelBreakFX>());
				// Stepping in takes its loot, which brings energy to 100, and the barrel and its
				// break effect are destroyed.
				p.Do("RightArrow");
				Assert.Equal((9, 4), p.Player);
				Assert.Equal(100, p.Sim.pEnergy);
				Assert.True(b == null);
				Assert.Empty(Object.FindObjectsOfType<BarrelBreakFX>());
			}
			using (var p = new Play())
			{
				p.Open(3);
				// Space breaks the wall at 4,2, and stepping in adds 4 coal to the 2 held.
				p.Do("RightArrow", "RightArrow", "Space", "RightArrow");
				Assert.Equal((4, 2), p.Player);
				Assert.Equal(2 + 4, p.Sim.pCoal);
				Assert.Null(p.At<BreakableWall>(4, 2));
			}
			using (var p = new Play())
			{
				p.Open(6);
				// A lootSit of -1, and for the wall a null myLoot as well, still lets the player
				// enter the broken object's cell.
				p.At<barrel>(9, 4).lootSit = -1;
				p.Do("RightArrow", "RightArrow", "RightArrow", "RightArrow", "Space", "RightArrow");
				Assert.Equal((9, 4), p.Player);
			}
			using (var p = new Play())
			{
				p.Open(3);
				BreakableWall w = p.At<BreakableWall>(4, 2);
				w.lootSit = -1;
				w.myLoot = null;
				p.Do("RightArrow", "RightArrow", "Space", "RightArrow");
				Assert.Equal((4, 2), p.Player);
			}
			using (var p = new Play())
			{
				p.Open(6);
				// A barrel copied to 9,7 finds its south dependant cell, 9,6, after one short
				// wait.
				barrel edge = Object.Instantiate(p.At<barrel>(9, 4), new Vector3(9, 0, 7), Quaternion.identity);
				p.Do("wait:0.1");
				Assert.Equal(p.Cell(9, 6), edge.SouthDependantCell);
			}
		}

		[Fact]
		public void LootGivesItsKindCappedAndLiesWhileTheMeterIsFull()
		{
			using var p = new Play();
			p.Open(6);
			// The health loot from the chest at 4,5 lies untaken while health is full.
			p.Do("LeftArrow", "UpArrow");
			chest healthChest = p.At<chest>(4, 5);
			Assert.True(healthChest.open);
			p.Do("wait:1");
			loot lying = p.At<loot>(4, 5);
			Assert.False(lying.taken);
			// The walk costs health. Going back then takes the loot, and health is capped at 100.
			p.Do("RightArrow", "UpArrow", "UpArrow", "LeftArrow", "LeftArrow", "RightArrow", "wait:2");
			Assert.True(p.Sim.pHealth < 100);
			p.Do("RightArrow", "DownArrow", "DownArrow", "LeftArrow", "UpArrow", "wait:1");
			Assert.True(lying == null);
			Assert.Equal(100, p.Sim.pHealth);
			// Cell 1,4 holds no loot, and health stays at 100.
			p.Do("DownArrow", "LeftArrow", "LeftArrow", "LeftArrow");
			Assert.Equal((1, 4), p.Player);
			Assert.Null(p.At<loot>(1, 4));
			Assert.Equal(100, p.Sim.pHealth);
		}

		[Fact]
		public void CoalTorchNeedsEnoughCoalThenLightsForPointsAndEnergy()
		{
			using var p = new Play();
			p.Open(3);
			// With 2 coal there is no flame prompt, and Space leaves the torch at 1,3 unlit.
			p.Do("UpArrow", "LeftArrow");
			coalTorch t = p.At<coalTorch>(1, 3);
			Assert.False(p.Showing("flame prompt"));
			p.Do("Space");
			Assert.False(t.isLit);
			Assert.Equal(2, p.Sim.pCoal);
			// After a step coal is enough and the prompt shows. Lighting gives 20 points and 5
			// energy, leaves coal at 3 and makes the lit count 1, and a second Space adds nothing
			// more.
			p.Do("RightArrow", "LeftArrow");
			Assert.True(p.Showing("flame prompt"));
			float points = p.Sim.points, energy = p.Sim.pEnergy;
			p.Do("Space");
			Assert.True(t.isLit && t.litGeo.activeSelf && !t.unlitGeo.activeSelf);
			Assert.Equal(3, p.Sim.pCoal);
			Assert.Equal(points + 20, p.Sim.points);
			Assert.Equal(energy + 5, p.Sim.pEnergy);
			Assert.Equal(1, p.Sim.torchesLit);
			p.Do("Space");
			Assert.Equal(1, p.Sim.torchesLit);
		}

		[Fact]
		public void WallTorchLightsItselfOnceAndAlwaysLitTorchesStartLit()
		{
			using (var p = new Play())
			{
				// On map 1, the always-lit wall torch and coal torch start with their lit geometry
				// showing.
				p.Open(1);
				Assert.True(p.At<torch>(5, 3).litGeo.activeSelf);
				Assert.True(p.At<coalTorch>(6, 2).litGeo.activeSelf);
			}
			using (var p = new Play())
			{
				p.Open(2);
				torch t = p.At<torch>(4, 2);
				// The wall torch at 4,2 lights itself only when the player steps back down. It
				// gives 20 points once and marks both its cell and the west neighbour hasLit.
				p.Do("RightArrow", "UpArrow");
				Assert.False(t.litGeo.activeSelf);
				float points = p.Sim.points;
				p.Do("DownArrow");
				Assert.True(t.litGeo.activeSelf && t.gaveP);
				Assert.Equal(points + 20, p.Sim.points);
				Assert.True(t.TCS.hasLit, "cell");
				Assert.True(t.Wds.hasLit, "west");
				// Later moves earn only the 5 for a newly opened cell, not the torch points again.
				p.Do("RightArrow", "LeftArrow", "UpArrow", "DownArrow");
				Assert.Equal(points + 20 + 5, p.Sim.points);
			}
		}

		[Fact]
		public void HiddenDoorPlaysOncePerCrossing()
		{
			using var p = new Play();
			p.Open(4);
			Animation door = p.One<hidDoor>().door.GetComponent<Animation>();
			// Crossing plays the hidden door once. Stepping up and back down does not replay it,
			// and crossing back plays it a second time.
			p.Do("RightArrow", "RightArrow");
			Assert.Equal(1, door.timesPlayed);
			p.Do("UpArrow", "DownArrow");
			Assert.Equal(1, door.timesPlayed);
			p.Do("LeftArrow");
			Assert.Equal(2, door.timesPlayed);
		}

		[Fact]
		public void PropsBobBlinkAwayNameTheirCellAndTheGameRootStays()
		{
			using var p = new Play();
			// The Game root object is the same instance after map 1 loads.
			GameObject root = GameObject.Find("Game");
			p.Do("click:Mbutton1");
			Assert.True(root == GameObject.Find("Game"));
			// The mover crystal bobs, moving within 0.3 s and staying between 0.5 and 0.7 in y.
			mover crystal = p.One<mover>();
			float y = crystal.transform.position.y;
			p.Do("wait:0.3");
			Assert.NotEqual(y, crystal.transform.position.y);
			Assert.InRange(crystal.transform.position.y, 0.5f, 0.7f);
			// The exit and start props name themselves after their cells, and the exit's texture
			// is cmats.exit.
			Assert.NotNull(GameObject.Find("Exit - 1x_y3"));
			Assert.Equal(p.AS.cmats.exit, GameObject.Find("Exit - 1x_y3").GetComponent<Renderer>().sharedMaterial.mainTexture);
			Assert.NotNull(GameObject.Find("Start - 2x_y1"));
			Renderer hint = p.One<blinkAway>().GetComponent<Renderer>();
			// The blinkAway hint toggles its renderer within 0.25 s and is destroyed within a
			// further 2 s.
			bool shown = hint.enabled;
			p.Do("wait:0.25");
			Assert.NotEqual(shown, hint.enabled);
			p.Do("wait:2");
			Assert.Empty(Object.FindObjectsOfType<blinkAway>());
		}
	}
}
