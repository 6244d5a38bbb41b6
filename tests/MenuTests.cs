/*
 * Checks the front end of the game: the splash and main menu, level buttons and their locks,
 * reset, the L-plus-digit unlock, the help and info panels, menu sounds and the score total. Most
 * tests drive a Play, which boots through the splash and deletes its prefs file on dispose. The
 * splash test uses Example.Host directly so it can step time in chosen slices. Saved progress is
 * set up by writing prefs lines with Seeded and passing that path to the game.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>J1–J6: splash, level select, saved progress, debug unlock, panels, menu sounds.</summary>
	public class MenuTests
	{
		/// <summary>
		/// Each call gets its own Guid-named file, so tests do not share prefs. The file is removed
		/// either by Play's Dispose or, when no Play owns it, by the test itself.
		/// </summary>
		static string Seeded(params string[] lines)
		{
			string file = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
			File.WriteAllLines(file, lines);
			return file;
		}

		[Fact]
		public void SplashShowsTheSlideThenTheMenuWithMusicAndSavedProgress()
		{
			string file = Seeded("m2lock\ti 1", "m1score\tf 160", "m2score\tf 140", "ScoreTotal\tf 300");
			var host = new Example.Host(file);
			GameObject slide = GameObject.Find("Splash").GetComponent<open_spash>().introSlide;
			// Time advances in slices. The intro slide is still hidden at 1.6 s and visible by 1.9
			// s, and allscripts exists only once 3.4 s have passed.
			host.Run(1.6f);
			Assert.False(slide.activeSelf);
			host.Run(0.3f);
			Assert.True(slide.activeSelf);
			Assert.Null(host.AS);
			host.Run(1.5f);
			allscripts AS = host.AS;
			Assert.True(AS.InterfaceHub.MainMenu.activeInHierarchy);
			Assert.True(AS.Lsounds.menuMusic.GetComponent<AudioSource>().isPlaying);
			// Only map 2 has a seeded unlock line, so map 3 stays locked.
			Assert.False(AS.MapMan.m2Locked);
			Assert.True(AS.MapMan.m3Locked);
			// A score of 160 on map 1 shows two score markers but not a third, and 140 on map 2
			// shows one marker but not a second.
			Assert.Equal(160, AS.MapMan.m1HS);
			Assert.True(AS.MapMan.m1s2.activeSelf);
			Assert.False(AS.MapMan.m1s3.activeSelf);
			Assert.True(AS.MapMan.m2s1.activeSelf);
			Assert.False(AS.MapMan.m2s2.activeSelf);
			File.Delete(file);
		}

		[Fact]
		public void MapButtonsLoadOpenMapsOnlyAndPlayLoadsTheLastChoice()
		{
			using var p = new Play();
			Assert.False(p.AS.InterfaceHub.M3BS.enabled);
			Assert.True(p.AS.InterfaceHub.Mbutton3Lock.activeSelf);
			// Clicking a locked map's button does nothing, and the main menu stays up.
			p.Do("click:Mbutton3");
			Assert.True(p.AS.InterfaceHub.MainMenu.activeSelf);
			// L+Alpha3 enables the map 3 button, hides its lock and shows its label, after which
			// the same click loads map03.
			p.Do("L+Alpha3");
			Assert.True(p.AS.InterfaceHub.M3BS.enabled);
			Assert.False(p.AS.InterfaceHub.Mbutton3Lock.activeSelf);
			Assert.True(p.AS.MapMan.m3Label.activeSelf);
			p.Do("click:Mbutton3");
			Assert.Equal("map03", Engine.sceneName);
			Assert.Equal("map03", p.AS.MapMan.levelToLoad);
			Assert.False(p.AS.InterfaceHub.MainMenu.activeSelf);
			// After quitting through the pause menu, PlayButton reloads map03 from levelToLoad and
			// shows the intro screen.
			p.Do("Space", "click:PauseButton", "click:PauseQuit");
			Assert.True(p.AS.InterfaceHub.MainMenu.activeSelf);
			p.Do("click:PlayButton");
			Assert.Equal("map03", Engine.sceneName);
			Assert.True(p.Showing("intro"));
		}

		[Fact]
		public void ResetRelocksAndZeroesScoresInMemoryAndInPrefsAcrossARestart()
		{
			string file = Seeded("m2lock\ti 1", "m3lock\ti 1", "m1score\tf 9000", "m3score\tf 2500", "ScoreTotal\tf 11500");
			using (var p = new Play(file))
			{
				Assert.False(p.AS.MapMan.m3Locked);
				// ResetButton must relock maps 2 and 3, zero the map 1 high score, disable the map
				// 3 button and hide the score markers straight away.
				p.Do("click:ResetButton");
				Assert.True(p.AS.MapMan.m2Locked && p.AS.MapMan.m3Locked);
				Assert.Equal(0, p.AS.MapMan.m1HS);
				Assert.False(p.AS.InterfaceHub.M3BS.enabled);
				Assert.False(p.AS.MapMan.m1s3.activeSelf);
			}
			// The second Play boots from the splash on the same path. It must start with maps 2
			// and 3 locked, map 1 open and every checked score at zero.
			using (var again = new Play(file))
			{
				Assert.True(again.AS.MapMan.m2Locked && again.AS.MapMan.m3Locked);
				Assert.False(again.AS.MapMan.m1Locked);
				Assert.Equal(0, again.AS.MapMan.m3HS);
				Assert.Equal(0, again.AS.MapMan.mScores);
			}
		}

		[Fact]
		public void HoldingLWithADigitUnlocksThatMapOnly()
		{
			using var p = new Play();
			// Neither the digit alone nor L alone unlocks anything. Only the combined word works,
			// and only for its own map: maps 5 and 8 open while map 4 stays locked.
			p.Do("Alpha5", "L");
			Assert.True(p.AS.MapMan.m5Locked);
			p.Do("L+Alpha5", "L+Alpha8");
			Assert.False(p.AS.MapMan.m5Locked);
			Assert.False(p.AS.MapMan.m8Locked);
			Assert.True(p.AS.MapMan.m4Locked);
			Assert.False(p.AS.InterfaceHub.Mbutton8Lock.activeSelf);
		}

		[Fact]
		public void HelpAndInfoToggleTheirPanelAndTheMenu()
		{
			using var p = new Play();
			interfaceManager ui = p.AS.InterfaceHub;
			// Each panel hides the button menu while it is up, and Info also replaces Help. The
			// back buttons bring the menu and title back.
			p.Do("click:HelpButton");
			Assert.True(ui.Help.activeSelf);
			Assert.False(ui.ButtonMenu.activeSelf || ui.Title.activeSelf);
			p.Do("click:HelpBack", "click:InfoButton");
			Assert.True(ui.Info.activeSelf);
			Assert.False(ui.Help.activeSelf || ui.ButtonMenu.activeSelf);
			p.Do("click:InfoBack");
			Assert.False(ui.Info.activeSelf);
			Assert.True(ui.ButtonMenu.activeSelf && ui.Title.activeSelf);
		}

		[Fact]
		public void MusicButtonZoomClicksAndSliderPrints()
		{
			using var p = new Play();
			AudioSource music = p.AS.Lsounds.menuMusic.GetComponent<AudioSource>();
			AudioSource click = p.AS.Lsounds.zoomClkSndObj.GetComponent<AudioSource>();
			// The menu music has already played at boot, so the count is taken before the click.
			int played = music.timesPlayed;
			p.Do("click:MusicButton");
			Assert.Equal(played + 1, music.timesPlayed);
			// Two drags with no time between them give one click. After a 0.5 s wait, one more
			// drag gives the second click.
			p.Do("drag:ZoomSlider=0.25", "drag:ZoomSlider");
			Assert.Equal(1, click.timesPlayed);
			p.Do("wait:0.5", "drag:ZoomSlider");
			Assert.Equal(2, click.timesPlayed);
			// Standard error is captured around the two debug buttons and restored in finally,
			// even if a click throws. Each button must print the slider value once, so "0.25"
			// occurs twice. Split returns one piece more than the number of matches, hence the -1.
			TextWriter err = Console.Error;
			var log = new StringWriter();
			Console.SetError(log);
			try { p.Do("click:TestButton", "click:SliderButton"); }
			finally { Console.SetError(err); }
			Assert.Equal(2, log.ToString().Split("0.25").Length - 1);
		}

		[Fact]
		public void TheTotalOnlyRisesAndPlaysThePointsEffectWhenItDoes()
		{
			using var p = new Play();
			mapManager mm = p.AS.MapMan;
			ParticleSystem fx = p.AS.InterfaceHub.pointsUIFX.GetComponent<ParticleSystem>();
			// The total only moves upward. Raising m4HS to 999 lifts it and emits 40 points
			// particles, while lowering m4HS to 500 leaves the total at 999 and emits nothing.
			mm.m4HS = 999;
			int before = fx.emitted;
			mm.TotalmScores();
			Assert.Equal(999, mm.mScores);
			Assert.Equal(before + 40, fx.emitted);
			mm.m4HS = 500;
			mm.TotalmScores();
			Assert.Equal(999, mm.mScores);
			Assert.Equal(before + 40, fx.emitted);
		}
	}
}
