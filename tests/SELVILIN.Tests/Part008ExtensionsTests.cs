/*
 * Tests the SELVILIN.Extensions helpers one area at a time: terrain sampling, scanning and
 * rotation; RectTransform insets and screen clamping; explicit vertical navigation; ScrollRect
 * scrolling; string helpers; PNG save and load; Transform helpers; StoryPoint equality; and
 * localized TimeSpan text. Each test builds its own objects. Only the Grass and Rock layers are
 * shared, and the tests compare them by reference to tell which layer a lookup returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELVILIN.Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part008ExtensionsTests : EngineTest
	{
		private static readonly TerrainLayer Grass = new TerrainLayer { name = "Grass" };
		private static readonly TerrainLayer Rock = new TerrainLayer { name = "Rock" };

		/// <summary>A 10 x 10 terrain at (100, 0, 50): grass on the west half, rock on the east half (alphamap 10 x 10).</summary>
		private static Terrain HalfRockTerrain()
		{
			// 10 m over 10 alphamap cells is 1 m per cell, and columns below 5 are grass, so world
			// x 100 to 105 is grass and 105 to 110 is rock.
			var data = new TerrainData { size = new Vector3(10, 1, 10), alphamapResolution = 10, terrainLayers = new[] { Grass, Rock } };
			var map = new float[10, 10, 2];
			for (int y = 0; y < 10; y++)
				for (int x = 0; x < 10; x++) map[y, x, x < 5 ? 0 : 1] = 1f;
			data.SetAlphamaps(0, 0, map);
			var terrain = new GameObject("Terrain").AddComponent<Terrain>();
			terrain.terrainData = data;
			terrain.transform.position = new Vector3(100, 0, 50);
			return terrain;
		}

		[Fact]
		public void TerrainScanListsWhereEachLayerDominates()
		{
			Terrain terrain = HalfRockTerrain();

			Assert.Same(Rock, terrain.TerrainLayerAtPos(new Vector2(107, 52)));
			Assert.Same(Grass, terrain.TerrainLayerAtPosWithCheck(new Vector2(101, 59)));
			// x 99 lies west of the terrain, so the checked lookup returns null.
			Assert.Null(terrain.TerrainLayerAtPosWithCheck(new Vector2(99, 52)));
			// The far edge reads the last column and row.
			Assert.Same(Rock, terrain.TerrainLayerAtPos(new Vector2(110, 60)));
			Assert.Same(Rock, terrain.TerrainLayerAtPosWithCheck(new Vector2(110, 60)));

			// Area 4 x 0 around (106, 51), step 2: samples x 104, 106, 108 on the row z 51.
			List<TerrainLayerPos> found = terrain.Scan(new[] { Rock }, new Vector2(4, 0), new Vector2(106, 51), new Vector2(2, 1));

			// x 104 reads grass, so Rock gets a single entry holding the two rock samples.
			TerrainLayerPos rock = Assert.Single(found);
			Assert.Same(Rock, rock.Layer);
			Assert.Equal(new[] { new Vector2(106, 51), new Vector2(108, 51) }, rock.Pos);
		}

		[Fact]
		public void TerrainRotateDataTurnsGroundAndTreesTogetherAtNinetyDegrees()
		{
			var data = new TerrainData { heightmapResolution = 4, alphamapResolution = 4, terrainLayers = new[] { Grass, Rock }, detailPrototypes = new[] { new DetailPrototype() } };
			// A detail resolution of 4 matches the other maps, so the same cell index marks the
			// same spot in each; 8 is the resolution per patch.
			data.SetDetailResolution(4, 8);
			// One marked cell at column (x) 1, row (z) 0 in every map, and a tree on the same spot.
			data.SetHeights(0, 0, new float[,] { { 0, 0.5f, 0, 0 } });
			data.SetAlphamaps(0, 0, new float[,,] { { { 1, 0 }, { 0, 1 }, { 1, 0 }, { 1, 0 } } });
			data.SetDetailLayer(0, 0, 0, new int[,] { { 0, 7, 0, 0 } });
			// 1/3 is column 1 on a 4-sample map, normalized over its 3 steps.
			data.treeInstances = new[] { new TreeInstance { position = new Vector3(1 / 3f, 0, 0) } };

			TerrainData turned = data.RotateData(90);

			// Turned 90 degrees about up: (x, z) goes to (z, 1 - x), so column 1 row 0 lands on column 0 row 2.
			Assert.Equal(0.5f, turned.GetHeights(0, 2, 1, 1)[0, 0]);
			Assert.Equal(1f, turned.GetAlphamaps(0, 2, 1, 1)[0, 0, 1]);
			Assert.Equal(7, turned.GetDetailLayer(0, 2, 1, 1, 0)[0, 0]);
			Vector3 tree = turned.treeInstances[0].position;
			Assert.Equal(0f, tree.x, 4);
			// (1/3, 0) turns to (0, 1 - 1/3) = (0, 2/3), so the tree stays on the marked cell.
			Assert.Equal(2 / 3f, tree.z, 4);
			// The source is left as it was.
			Assert.Equal(0.5f, data.GetHeights(1, 0, 1, 1)[0, 0]);
			Assert.Equal(new Vector3(1 / 3f, 0, 0), data.treeInstances[0].position);
		}

		private static RectTransform Rect(string name, Transform parent, Vector2 size)
		{
			var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
			rt.SetParent(parent, false);
			rt.sizeDelta = size;
			return rt;
		}

		[Fact]
		public void RectTransformInsetsAndScreenClamp()
		{
			RectTransform canvas = Rect("Canvas", null, new Vector2(1920, 1080));
			// Centred at (960, 540), the 1920 x 1080 canvas spans 0 to 1920 by 0 to 1080, so the
			// positions below read as screen pixels.
			canvas.position = new Vector3(960, 540);
			RectTransform panel = Rect("Panel", canvas, Vector2.zero);
			panel.anchorMin = Vector2.zero;
			panel.anchorMax = Vector2.one;

			panel.SetLeft(10);
			panel.SetRight(20);
			panel.SetTop(5);
			panel.SetBottom(15);

			Assert.Equal(10, panel.GetLeft());
			Assert.Equal(20, panel.GetRight());
			Assert.Equal(30, panel.HorizontalMargin());
			Assert.Equal(20, panel.VerticalMargin());
			// Insets of 10 + 20 and 5 + 15 take 30 and 20 off the canvas size.
			Assert.Equal(new Vector2(1890, 1060), panel.rect.size);
			// (11, 16) lies just inside the left inset of 10 and the bottom inset of 15, and x 9
			// falls outside.
			Assert.True(panel.Contains(new Vector2(11, 16)));
			Assert.False(panel.Contains(new Vector2(9, 16)));

			// A 200 x 100 tooltip asked at the top-right corner is pushed back inside, 10 px from the edges.
			RectTransform tooltip = Rect("Tooltip", canvas, new Vector2(200, 100));
			tooltip.AdjustScreenPosition(new Vector3(1900, 1060), new Vector2(10, 10));
			// The tooltip's centre may go no further than 1920 - 10 - 100 = 1810 and 1080 - 10 -
			// 50 = 1020, that is half its size plus the margin from each edge.
			Assert.Equal(new Vector3(1810, 1020), tooltip.position);
			tooltip.AdjustScreenPosition(new Vector3(40, 30));
			// With no margin given, the lower-left clamp is half the size: 100 and 50.
			Assert.Equal(new Vector3(100, 50), tooltip.position);
		}

		[Fact]
		public void VerticalExplicitNavigationMovesAndWrapsThroughTheEventSystem()
		{
			new GameObject("EventSystem").AddComponent<EventSystem>();
			Selectable Make(string name) => new GameObject(name).AddComponent<Selectable>();
			Selectable a = Make("A"), hidden = Make("Hidden"), b = Make("B"), c = Make("C"), back = Make("Back");
			hidden.gameObject.SetActive(false);

			// Back is passed as the first of the four neighbours, and the test reaches it with
			// Left.
			new[] { a, hidden, b, c }.MapVerticalExplicitNavigation(back, null, null, null);

			a.Select();
			UIInput.Move(MoveDirection.Down);
			// Hidden is inactive, so Down from A skips it and lands on B.
			Assert.Same(b.gameObject, EventSystem.current.currentSelectedGameObject);
			UIInput.Move(MoveDirection.Down);
			UIInput.Move(MoveDirection.Down);
			// Down from C wraps to A, and Up from A wraps to C.
			Assert.Same(a.gameObject, EventSystem.current.currentSelectedGameObject);
			UIInput.Move(MoveDirection.Up);
			Assert.Same(c.gameObject, EventSystem.current.currentSelectedGameObject);
			UIInput.Move(MoveDirection.Left);
			Assert.Same(back.gameObject, EventSystem.current.currentSelectedGameObject);
			// The inactive entry's navigation is left as it was.
			Assert.Equal(Navigation.Mode.Automatic, hidden.navigation.mode);
		}

		[Fact]
		public void ScrollRectScrollsTargetsIntoView()
		{
			// A 100 x 100 viewport over a 100 x 500 content of five 100 x 100 items, scrolled to the top.
			var scroll = new GameObject("Scroll", typeof(RectTransform)).AddComponent<ScrollRect>();
			RectTransform viewport = Rect("Viewport", scroll.transform, new Vector2(100, 100));
			RectTransform content = Rect("Content", viewport, new Vector2(100, 500));
			content.anchorMin = content.anchorMax = content.pivot = new Vector2(0.5f, 1);
			content.anchoredPosition = Vector2.zero;
			var items = new RectTransform[5];
			for (int i = 0; i < 5; i++)
			{
				items[i] = Rect("Item" + i, content, new Vector2(100, 100));
				items[i].anchorMin = items[i].anchorMax = items[i].pivot = new Vector2(0.5f, 1);
				items[i].anchoredPosition = new Vector2(0, -100 * i);
			}
			scroll.viewport = viewport;
			scroll.content = content;
			scroll.horizontal = false;
			Assert.Equal(1f, scroll.verticalNormalizedPosition, 4);

			// ScrollTo moves only as far as needed: item 3's bottom comes to the viewport's bottom.
			scroll.ScrollTo(items[3]);
			// The scroll range is 500 - 100 = 400. Item 3 ends 400 from the top, so the content
			// moves up 300, and the position is 1 - 300 / 400 = 0.25.
			Assert.Equal(0.25f, scroll.verticalNormalizedPosition, 4);
			Assert.Equal(-50f, RectTransformUtility.CalculateRelativeRectTransformBounds(viewport, items[3]).min.y, 3);
			// A fully visible item needs no further offset.
			Assert.Equal(Vector2.zero, scroll.GetScrollOffsetNormalized(items[3]));

			scroll.ScrollToCenter(items[2]);
			// Item 2's centre comes to the viewport's centre.
			Assert.Equal(0f, RectTransformUtility.CalculateRelativeRectTransformBounds(viewport, items[2]).center.y, 3);

			scroll.AddScroll(new Vector2(0, 5));
			// The added scroll is clamped, so the position stops at the top value of 1.
			Assert.Equal(1f, scroll.verticalNormalizedPosition, 4);
		}

		[Fact]
		public void StringUtilities()
		{
			// The test expects true when any letter is upper case, not only when all letters are.
			Assert.True("hAndle".IsUpperCase());
			Assert.False("handle".IsUpperCase());
			Assert.Equal("Élan", "élan".UpperFirstLetter());
			Assert.Equal("clues", "clue".Pluralize(true));
			Assert.Equal("a\\\\b\\n\\\"c\\\"", "a\\b\n\"c\"".EscapeSpecialsChars());
			Assert.Equal("p4_ab", "p3_ab".IncrementPrefix("p"));
			// With no prefix present, the counter starts at 0.
			Assert.Equal("p0_ab", "ab".IncrementPrefix("p"));
			Assert.Equal("TileCopy_1", "TileCopy_0".IncrementSuffix("Copy"));
			Assert.Equal("Item_10", "Item_9".IncrementSuffix());
			Assert.Equal("Item_0", "Item".IncrementSuffix());
			// Only the last occurrence of the suffix is incremented.
			Assert.Equal("ACopy_1BCopy_2", "ACopy_1BCopy_1".IncrementSuffix("Copy"));
			Assert.Equal("Room_1_2", "Room_1_1".IncrementSuffix());
			// An empty suffix marker is rejected with ArgumentNullException.
			Assert.Throws<ArgumentNullException>(() => "Item".IncrementSuffix(""));
			// The two backing-field conversions undo each other.
			Assert.Equal("Name", "Name".GetBackingFieldFromPropertyName().GetPropertyNameFromBackingField());
		}

		[Fact]
		public void TextureSavedAsPngLoadsBackWithItsName()
		{
			// Each run uses a fresh directory under the temp path, which finally removes even when
			// an assertion fails.
			string dir = Path.Combine(Path.GetTempPath(), "selvilin-008-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				var texture = new Texture2D(3, 2);
				var pixels = new Color32[6];
				for (int i = 0; i < 6; i++) pixels[i] = new Color32((byte)(40 * i), 10, 200, 255);
				texture.SetPixels32(pixels);
				string file = dir + "/icon.png";

				texture.SaveToFile(file);
				// Saving twice to the same path is expected to overwrite without error.
				texture.SaveToFile(file);
				Texture2D loaded = file.LoadPNG();

				// The loaded texture takes its name from the file name without its extension.
				Assert.Equal("icon", loaded.name);
				Assert.Equal(pixels, loaded.GetPixels32());
				Sprite sprite = loaded.CreateSprite();
				Assert.Equal(new Rect(0, 0, 3, 2), sprite.rect);
				// The sprite covers the whole texture, with its pivot at the centre in pixels: 3 /
				// 2 by 2 / 2.
				Assert.Equal(new Vector2(1.5f, 1f), sprite.pivot);
				// A missing file returns null rather than throwing.
				Assert.Null((dir + "/missing.png").LoadPNG());
			}
			finally { Directory.Delete(dir, true); }
		}

		[Fact]
		public void TransformHelpers()
		{
			var root = new GameObject("Root").transform;
			var arm = new GameObject("Arm").transform;
			arm.SetParent(root);
			var hand = new GameObject("Hand").transform;
			hand.SetParent(arm);
			Assert.Same(hand, root.FindChildRecursivelyByName("Hand"));
			// The search includes the starting transform itself.
			Assert.Same(root, root.FindChildRecursivelyByName("Root"));
			Assert.Null(root.FindChildRecursivelyByName("Foot"));

			// The angle is wrapped first: 450 degrees is 90, so forward input goes up.
			Vector3 move = root.Move3DVector(new Vector2(1, 2), 450);
			Assert.Equal(1f, move.x, 4);
			Assert.Equal(2f, move.y, 4);
			Assert.Equal(0f, move.z, 4);

			// A prefab whose only renderer sits 2 m to the right lands with that renderer on the parent.
			var prefab = new GameObject("Prefab");
			var mesh = new GameObject("Mesh");
			mesh.AddComponent<MeshRenderer>();
			mesh.transform.SetParent(prefab.transform);
			mesh.transform.localPosition = new Vector3(2, 0, 0);
			GameObject placed = root.InstatiateAtRenderCenter(prefab);
			Assert.Equal(root.position, placed.transform.Find("Mesh").position);

			root.DestroyAllChildren();
			Assert.Equal(0, root.childCount);
			// Unity's overloaded == reports destroyed objects as null, so the grandchild Hand is
			// expected to be gone along with its parent Arm.
			Assert.True(hand == null);
		}

		[Fact]
		public void StoryPointComparesByChapterAndScene()
		{
			var point = new StoryPoint(StoryChapter.CH1, StoryScene.Sc1);
			var counts = new Dictionary<StoryPoint, int> { [point] = 1 };

			// Differently named chapters are expected to compare equal here, and the dictionary
			// lookup below shows they hash alike too.
			Assert.True(point == new StoryPoint(StoryChapter.ChapterA, StoryScene.Sc1));
			Assert.True(point != new StoryPoint(StoryChapter.CH1, StoryScene.Sc2));
			Assert.True(counts.ContainsKey(new StoryPoint(StoryChapter.First, StoryScene.Sc1)));
			// Equals with null returns false rather than throwing.
			Assert.False(point.Equals(null));
			Assert.Equal("CHAPITRE1_Sc1", point.ToString());
		}

		[Fact]
		public void TimeSpanTextSwitchesToHoursAfterAnHour()
		{
			var locale = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("fr");

			Assert.Equal("5m 7s", new System.TimeSpan(0, 5, 7).FormatTimeSpanLocalized(locale));
			// From one hour on, the text shows hours and minutes, and the 30 seconds are dropped.
			Assert.Equal("1h 5m", new System.TimeSpan(1, 5, 30).FormatTimeSpanLocalized(locale));
		}
	}
}
