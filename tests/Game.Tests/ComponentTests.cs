/*
 * Drives game components through the simulated engine loop and checks what they visibly do: UI
 * helpers, motion and effect components, developer capture tools and collection helpers. Frames
 * are advanced by RunFrames, which is imported statically from GameBoot, or by
 * EngineLoop.RunFrame, and time steps 1/60 s per frame (30 frames give Time.time 0.5). Every test
 * resets EngineLoop on entry and again in finally, so objects, scenes and time from one test never
 * reach the next. Two tests also make a uniquely named temp folder and delete it recursively in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.pangolin.events;
using com.torvinex.pangolin.ui;
using com.torvinex.pangolin.util;
using com.torvinex.pangolin.Util;
using com.torvinex.utils;
using DG.Tweening;
using pangolin.Utility;
using TorviNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Effects;
using UnityStandardAssets.Utility;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
	public class ComponentTests
	{

		/// <summary>
		/// Creates a parentless object with just the requested component; the tests reach the
		/// object only through the returned component.
		/// </summary>
		static T Make<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		[Fact]
		public void UiParts_TypeHelpText_StretchGrid_UpperCaseInput_ShowLocale_AndSurviveSceneLoads()
		{
			// The Guid in "N" form keeps each run's folder separate, so repeated or parallel runs
			// never share saved data.
			string data = Path.Combine(Path.GetTempPath(), "components-" + Guid.NewGuid().ToString("N"));
			try
			{
				EngineLoop.Reset();
				// RakshaItem.DefaultRoot reads persistentDataPath again on every Store and Fetch,
				// so anything the game saves during this test lands under the temp folder.
				Application.persistentDataPath = Directory.CreateDirectory(data).FullName;

				// DoNotDestroy keeps its object through a scene load, which destroys a plain object.
				DoNotDestroy kept = Make<DoNotDestroy>("Kept");
				GameObject plain = new GameObject("Plain");
				RunFrames(1);
				EngineLoop.AddScene("Empty", () => { });
				SceneManager.LoadScene("Empty");
				RunFrames(1);
				// Unity's overloaded == makes a destroyed object compare equal to null, which is
				// how the unload of the plain object is observed.
				Assert.True(kept != null && plain == null);

				// The game runs to the menu: HelpTextHandler listens on App's bus.
				EngineLoop.AddScene("Startup", Program.BuildStartupScene);
				SceneManager.LoadScene("Startup");
				// AcceptTerms runs after every frame, so the boot can get past it whenever it is
				// reached. The 900-frame cap (15 s of game time) stops a stuck boot from hanging
				// the test, and the assert below tells the cap apart from success.
				for (int frame = 0; frame < 900 && UnityEngine.Object.FindObjectOfType<MainMenu>() == null; frame++)
				{
					EngineLoop.RunFrame();
					Program.AcceptTerms();
				}
				Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenu>());

				// Help text fired on the profile's bus (as UpgradeItem does) is typed out over 0.85 s.
				HelpTextHandler help = Make<HelpTextHandler>("Help");
				help.HelpLabel = help.gameObject.AddComponent<Text>();
				help.HelpLabel.text = "old";
				// Gives the handler one frame to start before the request is fired.
				RunFrames(1);
				App.Instance.Profile.EventBus.Fire(new HelpTextRequest { text = "Boosts your top speed" });
				// 25 frames is about 0.42 s of the 0.85 s. Assert.StartsWith takes the expected
				// prefix first, so it checks that the label holds a leading part of the sentence.
				RunFrames(25);
				Assert.NotEmpty(help.HelpLabel.text);
				Assert.NotEqual("Boosts your top speed", help.HelpLabel.text);
				Assert.StartsWith(help.HelpLabel.text, "Boosts your top speed");
				// After 55 frames in all (about 0.92 s) the typing is past 0.85 s and the whole
				// sentence shows.
				RunFrames(30);
				Assert.Equal("Boosts your top speed", help.HelpLabel.text);

				// The grid fits as many columns as the cell width allows, within 1..3, and refits on resize.
				GameObject gridObject = new GameObject("Grid", typeof(RectTransform), typeof(GridLayoutGroup));
				GridLayoutGroup grid = gridObject.GetComponent<GridLayoutGroup>();
				grid.cellSize = new Vector2(200f, 80f);
				grid.spacing = new Vector2(20f, 20f);
				grid.padding = new RectOffset { left = 20, right = 20 };
				RectTransform gridRect = gridObject.GetComponent<RectTransform>();
				gridRect.sizeDelta = new Vector2(1000f, 500f);
				gridObject.AddComponent<LayoutGridCellStretch>();
				// Worked: 1000 wide less 20 + 20 padding leaves 960. Four 200-wide cells with 20
				// spacing would fit (860), so 3 is the upper limit, and the cells stretch to (960
				// − 2·20)/3 = 920/3.
				RunFrames(1);
				Assert.Equal(GridLayoutGroup.Constraint.FixedColumnCount, grid.constraint);
				Assert.Equal(3, grid.constraintCount);
				Assert.Equal(920f / 3f, grid.cellSize.x, 3);
				// No frame runs before the asserts, so the refit must follow the size change at
				// once. 460 usable: three cells need 640 and two need 420, so there are 2 columns
				// of (460 − 20)/2 = 220.
				gridRect.sizeDelta = new Vector2(500f, 500f);
				Assert.Equal(2, grid.constraintCount);
				Assert.Equal(220f, grid.cellSize.x, 3);

				// Typed text turns upper case while the component is enabled.
				InputField input = Make<InputField>("Name");
				InputForceUppercase upper = input.gameObject.AddComponent<InputForceUppercase>();
				// No frame runs here either; the text is already upper case right after it is set.
				input.text = "speedy";
				Assert.Equal("SPEEDY", input.text);
				upper.enabled = false;
				input.text = "quiet";
				Assert.Equal("quiet", input.text);

				// The locale text, the colour-space warning (hidden: the game runs linear) and the FPS
				// counter (off outside debug builds).
				Text locale = Make<Text>("Locale");
				locale.gameObject.AddComponent<PreciseLocaleText>();
				Text warning = Make<Text>("Warning");
				warning.gameObject.AddComponent<WarningLinearColorSpace>().warningText = warning;
				FPSCounter fps = Make<FPSCounter>("Fps");
				RunFrames(2);
				// Expected values come from the same PreciseLocale calls, so the test holds on any
				// machine locale.
				Assert.StartsWith("LANGUAGE ID: " + PreciseLocale.GetLanguageID() + " \nLANGUAGE: " + PreciseLocale.GetLanguage(), locale.text);
				Assert.Contains("CURRENCY CODE: " + PreciseLocale.GetCurrencyCode(), locale.text);
				Assert.False(warning.enabled);
				Assert.False(fps.gameObject.activeSelf);
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(data, true);
			}
		}

		/// <summary>
		/// Compares where each rotation sends forward and up rather than comparing quaternion
		/// components. q and −q are the same turn, and two axes fix a rotation. The tolerance is
		/// 0.001.
		/// </summary>
		static void AssertTurnedAs(Quaternion expected, Quaternion actual)
		{
			foreach (Vector3 axis in new[] { Vector3.forward, Vector3.up })
			{
				Assert.True(Vector3.Distance(expected * axis, actual * axis) < 0.001f, expected + " != " + actual);
			}
		}

		[Fact]
		public void MotionAndEffects_MoveRotateSortAndEndTheirObjects()
		{
			try
			{
				EngineLoop.Reset();
				Bob bob = Make<Bob>("Bob");
				bob.transform.position = new Vector3(3f, 1f, 2f);
				Spin spin = Make<Spin>("Spin");
				Spinner spinner = Make<Spinner>("Spinner");
				GameObject tilted = new GameObject("Tilted");
				tilted.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
				FixedRotation fixedRotation = Make<FixedRotation>("Fixed");
				fixedRotation.transform.SetParent(tilted.transform, false);
				// The parent is tilted 30° about z, yet the expected world rotation is just
				// Euler(10, 0, 0), so the set rotation holds in world space whatever the parent
				// does.
				fixedRotation.Rotation = new Vector3(10f, 0f, 0f);
				SimpleAnimation swing = Make<SimpleAnimation>("Swing");
				swing.transform.position = new Vector3(1f, 0f, 0f);

				// Half a second: Bob at the top of its 2 s cycle, Spin half a turn, Spinner 45°.
				RunFrames(30);
				Assert.Equal(0.5f, Time.time, 3);
				// x and z are compared exactly, and y only to 4 places.
				Assert.Equal(3f, bob.transform.position.x);
				Assert.Equal(2f, bob.transform.position.y, 4);
				Assert.Equal(2f, bob.transform.position.z);
				AssertTurnedAs(Quaternion.Euler(0f, 180f, 0f), spin.transform.rotation);
				AssertTurnedAs(Quaternion.Euler(0f, 0f, 45f), spinner.transform.rotation);
				AssertTurnedAs(Quaternion.Euler(10f, 0f, 0f), fixedRotation.transform.rotation);
				// Worked: 1 + sin(0.5)·8 ≈ 1 + 0.479·8 ≈ 4.835 from the starting x of 1.
				Assert.Equal(1f + Mathf.Sin(0.5f) * 8f, swing.transform.position.x, 3);

				// TimedDestroy sends its copy back to the pool after its duration.
				GameObjectPool pool = Make<GameObjectPool>("Pool");
				TimedDestroy prefab = Resources.Load<TimedDestroy>("Effects/HitSpark");
				// The duration is set on the loaded prefab before the copy is taken, so the copy
				// carries 0.2 s.
				prefab.Duration = 0.2f;
				TimedDestroy spark = pool.TryGetC(prefab, null);
				// 6 frames is 0.1 s, still inside 0.2 s. The 8 more frames bring it to about 0.23
				// s, past it.
				RunFrames(6);
				Assert.True(spark.gameObject.activeSelf);
				RunFrames(8);
				Assert.False(spark.gameObject.activeSelf);
				// GameObjectPool.ReparentInPool defaults to true, so the released copy sits under
				// SleptContainer.
				Assert.Same(pool.SleptContainer.transform, spark.transform.parent);
				// The sleeping stack hands back the same instance instead of making a new copy.
				Assert.Same(spark, pool.TryGetC(prefab, null));

				// AutoKillParticles lives while a child system plays, or until its duration ends.
				ParticleSystem trailSystem = Make<ParticleSystem>("TrailParticles");
				trailSystem.transform.SetParent(new GameObject("Trail").transform, false);
				AutoKillParticles trail = trailSystem.transform.parent.gameObject.AddComponent<AutoKillParticles>();
				trailSystem.Play();
				ParticleSystem timedSystem = Make<ParticleSystem>("TimedParticles");
				timedSystem.transform.SetParent(new GameObject("Timed").transform, false);
				AutoKillParticles timed = timedSystem.transform.parent.gameObject.AddComponent<AutoKillParticles>();
				timedSystem.Play();
				timed.SetDuration(0.1f);
				DestroyParticleSystemOnComplete burst = Make<ParticleSystem>("Burst").gameObject.AddComponent<DestroyParticleSystemOnComplete>();
				burst.GetComponent<ParticleSystem>().Play();
				// 10 frames is about 0.17 s, past the 0.1 s duration, while the other two systems
				// are still playing.
				RunFrames(10);
				Assert.True(trail != null && burst != null);
				Assert.True(timed == null);
				trail.Stop();
				burst.GetComponent<ParticleSystem>().Stop();
				RunFrames(1);
				// The trail's system is a child of the destroyed object, so it goes with it.
				Assert.True(trail == null && trailSystem == null && burst == null);

				// SortingLayer sets its renderer and, with the flags, the children's and particle renderers'.
				SortingLayer sorting = Make<SpriteRenderer>("Sorted").gameObject.AddComponent<SortingLayer>();
				sorting.sortingLayerName = "Effects";
				sorting.orderInLayer = 4;
				sorting.includeChildren = true;
				sorting.includeParticleSystems = true;
				ParticleSystem sortedParticles = Make<ParticleSystem>("SortedParticles");
				ParticleSystemRenderer particleRenderer = sortedParticles.gameObject.AddComponent<ParticleSystemRenderer>();
				sortedParticles.transform.SetParent(sorting.transform, false);
				// A grandchild under the particle object checks that includeChildren reaches below
				// direct children.
				SpriteRenderer grandchild = Make<SpriteRenderer>("Grandchild");
				grandchild.transform.SetParent(sortedParticles.transform, false);

				// ExtendShadows, ParticleSystemMultiplier and SmokeParticles set things up at start.
				SFRenderer shadows = Make<SFRenderer>("Shadows");
				shadows.gameObject.AddComponent<ExtendShadows>();
				ParticleSystemMultiplier multiplier = Make<ParticleSystemMultiplier>("Explosion");
				multiplier.multiplier = 2f;
				ParticleSystem scaled = Make<ParticleSystem>("ExplosionParticles");
				scaled.transform.SetParent(multiplier.transform, false);
				AudioClip hiss = new AudioClip();
				SmokeParticles smoke = Make<AudioSource>("Smoke").gameObject.AddComponent<SmokeParticles>();
				// With a single clip, whatever clip is picked must be this one.
				smoke.extinguishSounds = new[] { hiss };
				// One frame lets every component set itself up before the asserts.
				RunFrames(1);
				Assert.Equal("Effects", sorting.GetComponent<SpriteRenderer>().sortingLayerName);
				Assert.Equal(4, particleRenderer.sortingOrder);
				Assert.Equal("Effects", grandchild.sortingLayerName);
				Assert.Equal(4, grandchild.sortingOrder);
				Assert.Equal(Rect.MinMaxRect(-1f, -1.5f, 1f, 1f), shadows.extents);
				Assert.Equal(2f, scaled.main.startSize.curveMultiplier);
				Assert.Equal(2f, scaled.main.startSpeed.curveMultiplier);
				// Lifetime is scaled by 1.5 while size and speed get the full multiplier of 2.
				Assert.Equal(1.5f, scaled.main.startLifetime.curveMultiplier);
				Assert.True(scaled.isPlaying);
				Assert.Same(hiss, smoke.GetComponent<AudioSource>().clip);
			}
			finally
			{
				EngineLoop.Reset();
			}
		}

		/// <summary>
		/// Checks the standard PNG signature and that the first chunk is IHDR. It then reads width
		/// and height as big-endian 32-bit integers from bytes 16–19 and 20–23.
		/// </summary>
		static int[] PngSize(byte[] png)
		{
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
			Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
			return new[] { png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19], png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23] };
		}

		/// <summary>
		/// Items with a weight for the ArrayRandom checks; a weight of 0 must never be picked.
		/// </summary>
		class Weighted
		{
			public float Weight;
		}

		[Fact]
		public void DeveloperTools_CaptureASpritesheet_CompositeATexture_AndHelpers()
		{
			string folder = Path.Combine(Path.GetTempPath(), "sheet-" + Guid.NewGuid().ToString("N"));
			try
			{
				EngineLoop.Reset();
				Directory.CreateDirectory(folder);

				// The maker finds the scene's particle system, promoted to its topmost particle
				// ancestor, captures 2x2 cells of 32x16 and writes a 64x32 PNG.
				ParticleSystem sparks = Make<ParticleSystem>("Sparks");
				ParticleSystem effect = Make<ParticleSystem>("Effect");
				sparks.transform.SetParent(effect.transform, false);
				SpritesheetMaker maker = Make<SpritesheetMaker>("Maker");
				maker.Camera = Make<Camera>("Camera");
				maker.FinalRaw = Make<RawImage>("Final");
				maker.FrameRaw = Make<RawImage>("Frame");
				maker.CellsX = 2;
				maker.CellsY = 2;
				maker.SizeX = 32;
				maker.SizeY = 16;
				maker.FPS = 30;
				// Given with no extension; the maker writes Sparks.png.
				maker.FileName = Path.Combine(folder, "Sparks");
				RunFrames(1);
				maker.Capture();
				string png = Path.Combine(folder, "Sparks.png");
				// Capture spreads over frames, so frames run until the file appears, with 200 as
				// the cap.
				for (int frame = 0; frame < 200 && !File.Exists(png); frame++)
				{
					EngineLoop.RunFrame();
				}
				Assert.Same(effect, maker.Particle);
				Assert.Equal(new[] { 64, 32 }, PngSize(File.ReadAllBytes(png)));
				// These asserts check that after capture the time scale, frame view, camera target
				// and effect are all back to rest.
				Assert.Equal(1f, Time.timeScale);
				Assert.False(maker.FrameRaw.enabled);
				Assert.Null(maker.Camera.targetTexture);
				Assert.False(effect.isPlaying);

				// TextureUtils composites colour and alpha images into one texture of the scaled size
				// (rounded up); colour alone is returned as it is; no data gives no texture.
				byte[] colour = new Texture2D(100, 60).EncodeToPNG();
				byte[] alpha = new Texture2D(100, 60, TextureFormat.Alpha8, false).EncodeToPNG();
				// Worked: 100·0.333 = 33.3 rounds up to 34, and 60·0.333 = 19.98 rounds up to 20.
				Texture2D combined = TextureUtils.CreateTexture2D(colour, alpha, 0.333f);
				Assert.Equal(34, combined.width);
				Assert.Equal(20, combined.height);
				Assert.Equal(TextureFormat.ARGB32, combined.format);
				Assert.Equal(TextureWrapMode.Clamp, combined.wrapMode);
				Assert.Equal(new[] { 34, 20 }, PngSize(combined.EncodeToPNG()));
				Texture2D plainColour = TextureUtils.CreateTexture2D(colour, null);
				Assert.Equal(100, plainColour.width);
				Assert.Equal(TextureFormat.RGB24, plainColour.format);
				Assert.Null(TextureUtils.CreateTexture2D(new byte[0], alpha));
				// Three bytes that are not an image still give a texture, 1 pixel wide.
				Assert.Equal(1, TextureUtils.CreateTexture2D(new byte[] { 1, 2, 3 }, null).width);

				// DOTweenDebugLogger counts the playing tweens; CharArrayExtensions writes a vector.
				maker.transform.DOMove(Vector3.one, 1f);
				RunFrames(1);
				CharArray log = new CharArray();
				DOTweenDebugLogger.LogTweens(log);
				// Called by name: the stand-in's CharArray.Write(object) hides the extension.
				CharArrayExtensions.Write(log, new Vector3(1.23456f, -2f, 0.5f));
				// Components are written with three decimals, so 1.23456 prints as 1.235.
				Assert.Equal(" num tweens playing:1(1.235,-2.000,0.500)", log.ToString());

				// EnumerableExt: Ensure adds once, ElementAtClamped clamps, ReplaceOrAdd replaces or grows.
				var counts = new Dictionary<string, List<int>>();
				counts.Ensure("a").Add(1);
				// The second Ensure returns the list already stored instead of replacing it.
				counts.Ensure("a").Add(2);
				Assert.Equal(new[] { 1, 2 }, counts["a"]);
				int[] values = { 4, 5, 6 };
				// −3 clamps to index 0 and 9 clamps to the last index; a null array gives the
				// default, 0.
				Assert.Equal(4, values.ElementAtClamped(-3));
				Assert.Equal(6, values.ElementAtClamped(9));
				Assert.Equal(0, ((int[])null).ElementAtClamped(0));
				// Trace from {4,5,6}: 5 matches itself and is replaced in place, 7 matches nothing
				// and is appended, and 9 replaces the 4 picked by the predicate, giving {9,5,6,7}.
				EnumerableExt.ReplaceOrAdd(ref values, 5);
				EnumerableExt.ReplaceOrAdd(ref values, 7);
				EnumerableExt.ReplaceOrAdd(ref values, 9, v => v == 4);
				Assert.Equal(new[] { 9, 5, 6, 7 }, values);

				// ArrayRandom picks only weighted, matching items.
				var none = new Weighted { Weight = 0f };
				var heavy = new Weighted { Weight = 3f };
				var other = new Weighted { Weight = 1f };
				var items = new List<Weighted> { heavy, none, other };
				// Picks are random, so 50 rounds make a wrong pick likely to show. Each filter
				// leaves only one item with weight, so those picks are certain.
				for (int i = 0; i < 50; i++)
				{
					Assert.NotSame(none, ArrayRandom.SelectWeighted(items, w => w.Weight));
					Assert.Same(other, ArrayRandom.SelectWeighted(items, w => w.Weight, w => w != heavy && w.Weight > 0f));
					Assert.Same(other, ArrayRandom.SelectWeighted(items.Count, i2 => items[i2].Weight, i2 => items[i2], w => w == other));
					Assert.Same(heavy, items.GetRandomElement(w => w.Weight > 2f));
					Assert.Contains(items.GetRandomElement(), items);
				}
				// No item matches, and an empty list has nothing to pick, so both give null.
				Assert.Null(items.GetRandomElement(w => w.Weight > 5f));
				Assert.Null(new List<Weighted>().GetRandomElement());
			}
			finally
			{
				EngineLoop.Reset();
				Directory.Delete(folder, true);
			}
		}
	}
}
