/*
 * Tests terraincomposer_save's terrain helpers: slope angles sampled across neighbouring tiles,
 * finding a terrain by position, tile or name, tile index arithmetic, time text, row-by-row object
 * generation, and converting terrains to meshes. The constructor gives each test its own script.
 * Most tests build flat or ramped 5 x 5 tiles with the tile helper, and world heights are the
 * helper's normalized values times the size height of 10. The angle test hangs neighbour tiles on
 * terrain_class.neighbors, using index 0 for below, 1 for right, 2 for above and 3 for left.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// An empty component type that the lookup test adds to a GameObject named _RTP_LODmanager.
/// </summary>
public class RTP_LODmanager : MonoBehaviour { }

public class TerrainTests : EngineTest
{
	/// <summary>
	/// xUnit builds a new TerrainTests for each test, so no test sees another test's script or
	/// terrains.
	/// </summary>
	terraincomposer_save s;

	public TerrainTests ()
	{
		s = new GameObject ("s").AddComponent<terraincomposer_save> ();
	}

	// A 5 x 5 heightmap over 4 x 4 (one unit a cell), 10 high: column c at h + c * ramp.
	static terrain_class tile (string name, float h, float x = 0, float ramp = 0)
	{
		float[,] heights = new float[5, 5];
		// heights[row, column]: with ramp 0.1, column c is 0.1 * c normalized, which is c units
		// high at the size height of 10.
		for (int i = 0; i < 25; i++)
			heights [i / 5, i % 5] = h + i % 5 * ramp;
		TerrainData data = new TerrainData { heightmapResolution = 5, size = new Vector3 (4, 10, 4) };
		data.SetHeights (0, 0, heights);
		// The rect places the tile in world x/z from x to x + 4, and prearea.area is given the
		// same rect below.
		terrain_class t = new terrain_class { name = name, rect = new Rect (x, 0, 4, 4), size = data.size, heightmap_resolution = 5, heightmap_conversion = new Vector2 (1, 1) };
		t.terrain = new GameObject (name).AddComponent<Terrain> ();
		t.terrain.terrainData = data;
		t.prearea.area = t.rect;
		return t;
	}

	/// <summary>
	/// The run is 4 / 5 * 3 = 2.4, so a span of 2 gives atan(2 / 2.4), about 39.8 degrees. Asserts
	/// compare to three decimals.
	/// </summary>
	static float angle (float span) { return Mathf.Atan (span / (4f / 5 * 3)) * Mathf.Rad2Deg; }

	[Fact]
	public void calc_terrain_angle_across_tile_edges ()
	{
		terrain_class t = tile ("t", 0, 0, 0.1f);
		// Columns 1 and 3 are 1 and 3 high.
		Assert.Equal (angle (2), s.calc_terrain_angle (t, 2, 2, 1), 3);
		// Without a left tile the square slides to columns 0..2.
		Assert.Equal (angle (2), s.calc_terrain_angle (t, 0, 2, 1), 3);
		// The left neighbour goes in index 3. At 0.5 it is 5 units high everywhere.
		t.neighbors [3] = tile ("left", 0.5f);
		// Column 3 of the left tile (5 high) against column 1 here (1 high).
		Assert.Equal (angle (4), s.calc_terrain_angle (t, 0, 2, 1), 3);
		// Both left samples come from the left tile, 0 high, and both right ones from the right tile.
		t.neighbors [3] = tile ("left", 0);
		Assert.Equal (angle (1), s.calc_terrain_angle (t, 0, 2, 1), 3);
		// The right neighbour, index 1, is 5 high. At column 4 it faces column 3 here, which is 3
		// high, giving a span of 2.
		t.neighbors [1] = tile ("right", 0.5f);
		Assert.Equal (angle (2), s.calc_terrain_angle (t, 4, 2, 1), 3);
		// Columns 1 and 3 of the tile above are 4 and 2 high, of the tile below 3 and 9.
		t.neighbors [2] = tile ("above", 0.5f, 0, -0.1f);
		Assert.Equal (angle (3), s.calc_terrain_angle (t, 2, 4, 1), 3);
		t.neighbors [0] = tile ("below", 0, 0, 0.3f);
		Assert.Equal (angle (8), s.calc_terrain_angle (t, 2, 0, 1), 3);
	}

	[Fact]
	public void find_terrain_by_position ()
	{
		s.terrains.Add (tile ("a", 0));
		s.terrains.Add (tile ("b", 0, 4));
		// A rect holds its x/y min, not its max.
		Assert.Equal (1, s.find_terrain_by_position (new Vector3 (4, 9, 1)));
		// z is matched against the rect's y range, and z = 4 is the max, so no tile holds it. The
		// y of 9 above didn't block a match, so height is not checked.
		Assert.Equal (-1, s.find_terrain_by_position (new Vector3 (1, 0, 4)));
	}

	[Fact]
	public void find_terrain_by_tile_falls_back_to_0_resetting_tiles_once ()
	{
		// s serves as its own script_base.
		s.script_base = s;
		s.terrains.Add (tile ("a", 0));
		s.terrains.Add (tile ("b", 0));
		s.terrains [1].tile_x = 1;
		s.terrains [1].tiles = new Vector2 (2, 1);
		// tile_x 1, with tile_z left at 0, makes tile b the match for (1, 0).
		Assert.Equal (1, s.find_terrain (1, 0));
		// No tile is at (2, 2). The call falls back to 0, and the next assert shows it reset b to
		// tile_x 0 and tiles (1, 1).
		Assert.Equal (0, s.find_terrain (2, 2));
		Assert.Equal ((0, new Vector2 (1, 1)), (s.terrains [1].tile_x, s.terrains [1].tiles));
		s.terrains [1].tile_x = 1;
		// When the lookup misses a second time, it still returns 0 but leaves b alone, and the
		// order message is printed only once.
		Assert.Equal (0, s.find_terrain (2, 2));
		Assert.Equal (1, s.terrains [1].tile_x);
		Assert.Single (Engine.Printed, l => l.StartsWith ("The order of the terrains"));
	}

	[Fact]
	public void calc_terrain_tile_and_index2 ()
	{
		tile_class tiles = new tile_class { x = 4, y = 3 };
		// Index 9 in a grid 4 wide is row 9 / 4 = 2 and column 9 % 4 = 1. calc_terrain_index2 maps
		// back with 2 * 4 + 1 = 9.
		tile_class t = s.calc_terrain_tile (9, tiles);
		Assert.Equal ((1, 2), (t.x, t.y));
		Assert.Equal (9, s.calc_terrain_index2 (t, tiles));
	}

	[Fact]
	public void find_terrain_by_name_takes_the_first_set ()
	{
		// An entry with no terrain, checked first, is passed over without a match.
		s.terrains.Add (new terrain_class ());
		s.terrains.Add (tile ("b", 0));
		s.terrains.Add (tile ("a", 0));
		s.terrains.Add (tile ("a", 0));
		// A fresh GameObject named "a" is passed, so the match goes by name. Of the two "a"
		// entries, the first, at 2, wins.
		Assert.Equal (2, s.find_terrain_by_name (tile ("a", 0).terrain));
		Assert.Equal (-1, s.find_terrain_by_name (tile ("c", 0).terrain));
	}

	[Fact]
	public void reset_terrains_tiles_counts_its_own_list ()
	{
		terraincomposer_save other = new GameObject ("o").AddComponent<terraincomposer_save> ();
		// s holds one entry and other holds two, so only the first of other's terrains is reset:
		// the count comes from s's own list.
		s.terrains.Add (null);
		for (int i = 0; i < 2; i++)
			other.terrains.Add (new terrain_class { tiles = new Vector2 (3, 3), tile_z = 2 });
		s.reset_terrains_tiles (other);
		Assert.Equal ((new Vector2 (1, 1), 0), (other.terrains [0].tiles, other.terrains [0].tile_z));
		Assert.Equal ((new Vector2 (3, 3), 2), (other.terrains [1].tiles, other.terrains [1].tile_z));
	}

	[Fact]
	public void calc_terrain_needed_tiles ()
	{
		s.terrains.Add (tile ("a", 0));
		s.terrains.Add (tile ("b", 0));
		s.terrainTiles = new Vector2 (3, 2);
		s.calc_terrain_needed_tiles ();
		Assert.Equal ((new Vector2 (2, 1), 4), (s.terrainInstances, s.terrain_instances));
		s.calc_terrain_one_more_tile ();
		Assert.Equal (2, s.terrain_tiles);
	}

	[Theory]
	[InlineData (42.5f, true, "42.50")]
	[InlineData (125.5f, true, "2:05.50")]
	[InlineData (125.5f, false, "2:05")]
	public void sec_to_timeMin (float seconds, bool display_seconds, string text)
	{
		// 125.5 seconds is 2 minutes 5.5 seconds, so minutes come before a colon and seconds are
		// padded to two digits. Two decimals appear only with display_seconds set, and under a
		// minute there is no minute part.
		Assert.Equal (text, s.sec_to_timeMin (seconds, display_seconds));
	}

	[Fact]
	public void get_rtp_lodmanager ()
	{
		// With no GameObject named _RTP_LODmanager, RTP_LODmanager1 stays null. Once one exists,
		// rtpLod_script is its component.
		s.get_rtp_lodmanager ();
		Assert.Null (s.RTP_LODmanager1);
		RTP_LODmanager lod = new GameObject ("_RTP_LODmanager").AddComponent<RTP_LODmanager> ();
		s.get_rtp_lodmanager ();
		Assert.Same (lod, s.rtpLod_script);
	}

	[Theory]
	[InlineData (1, 25)]
	[InlineData (0, 0)]
	public void generate_object_two_rows_a_call_then_next_terrain (float keep, int placed)
	{
		// One layer placing object 0 with the chance its filter's curve gives.
		s.filter.Add (new filter_class { curve = new AnimationCurve (new Keyframe (0, keep), new Keyframe (1, keep)) });
		layer_class layer = new layer_class ();
		layer.prefilter.filter_index.Add (0);
		layer.object_output.object_value.curve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (1, 0));
		layer.object_output.@object.Add (new object_class { scale_start = Vector3.one, scale_end = new Vector3 (2, 2, 2) });
		// A second layer picks at its curve's top, 1, and keeps x at a fixed scale.
		layer_class second = new layer_class ();
		second.prefilter.filter_index.Add (0);
		second.object_output.object_value.curve = new AnimationCurve (new Keyframe (0, 1), new Keyframe (1, 1));
		second.object_output.@object.Add (new object_class { scale_start = Vector3.one, scale_end = new Vector3 (1, 2, 2) });
		prelayer_class p = s.prelayer;
		p.layer.Add (layer);
		p.layer.Add (second);
		s.terrains.Add (s.preterrain = tile ("a", 0));
		s.terrains.Add (tile ("b", 0, 4));
		s.generate = true;
		s.generate_speed = 1;
		s.generate_terrain_start ();
		// Generation runs on tile a first. The calls return 1, 1, then 2, and the third leaves
		// preterrain on tile b.
		Assert.Equal (new[] { 1, 1, 2 }, new[] { s.generate_object (p), s.generate_object (p), s.generate_object (p) });
		// With keep 1, each layer places 25 objects, one for each of the 5 x 5 heightmap points of
		// tile a. With keep 0 neither places any.
		Assert.Equal ((placed, placed), (layer.object_output.@object [0].placed, second.object_output.@object [0].placed));
		Assert.Equal (Vector3.one * keep, s.scale);
		Assert.Same (s.terrains [1], s.preterrain);
		// Tile b's rect becomes the prelayer's area, and generateDone stays false while b is still
		// to do.
		Assert.Equal ((new Rect (4, 0, 4, 4), 4f, false), (p.prearea.area, p.y, s.generateDone));
		// Calling while the result is 1 runs through tile b until generation ends.
		while (s.generate_object (p) == 1) { }
		Assert.True (s.generateDone);
	}

	[Fact]
	public void convert_terrains_to_mesh ()
	{
		s.terrains.Add (tile ("a", 0));
		s.terrains.Add (new terrain_class ());
		// Checks come in order: a missing terrain, a missing terrainData, an unsupported
		// resolution, then no active terrain. Each failure returns its message as a string.
		Assert.Equal ("All terrains must be assigned", s.convert_terrains_to_mesh ());
		s.terrains [1] = tile ("b", 0);
		s.terrains [1].terrain.terrainData = null;
		Assert.Equal ("All terrainData's must be assigned", s.convert_terrains_to_mesh ());
		s.terrains [1] = tile ("b", 0);
		s.terrains [1].terrain.terrainData.heightmapResolution = 257;
		Assert.Equal ("Can only convert 33, 65 and 129 heightmap resolution at the moment", s.convert_terrains_to_mesh ());
		s.terrains.RemoveAt (1);
		s.terrains [0].active = false;
		Assert.Equal ("Please activate at least 1 terrain", s.convert_terrains_to_mesh ());
		s.terrains [0].active = true;
		Assert.Equal ("Converting 1 terrains to meshes done", s.convert_terrains_to_mesh ());
		// The meshes sit under an object named Terrains Mesh, one child per terrain named after
		// it.
		Transform mesh = GameObject.Find ("Terrains Mesh").transform.GetChild (0);
		Mesh m = mesh.GetComponent<MeshFilter> ().mesh;
		// Vertex 24 is the last of 5 x 5 and sits at the far corner, (4, 0, 4) for a 4 x 4 tile
		// that is 0 high.
		Assert.Equal (("a", new Vector3 (4, 0, 4)), (mesh.name, m.vertices [24]));
		// The far corner's uv is 1, and 4 x 4 cells give 96 indices, none left over.
		Assert.Equal ((1f, 1f, 96), (m.uv [24].x, m.uv [24].y, m.triangles.Length));
	}

	// A 3 x 3 grid, one unit a cell, heights from h[row * 3 + column].
	static vertex_class grid (params float[] h)
	{
		// x is the column and z the row, so index i = row * 3 + column.
		vertex_class v = new vertex_class { vertices = new Vector3[9] };
		for (int i = 0; i < 9; i++)
			v.vertices [i] = new Vector3 (i % 3, h [i], i / 3);
		return v;
	}

	[Fact]
	public void calc_normal ()
	{
		// Every row rises 1 a unit in x, a 45 degree slope, so the normal's y is cos 45 = √0.5,
		// about 0.7071.
		normal_class n = s.calc_normal (1, grid (0, 1, 2, 0, 1, 2, 0, 1, 2), 4, 3);
		Assert.Equal (Mathf.Sqrt (0.5f), n.normal.y, 4);
		Assert.Equal (new Vector4 (-1, 2, 0, -1).normalized, n.tangent);
	}

	[Fact]
	public void calc_normal_border_left ()
	{
		// Index 1 matches the flat grid v[1]. With neighbor.left unset, the first call gives a
		// normal of straight up.
		terrain_class t = new terrain_class { index = 1 };
		// The left tile's column 1 (x -1 here) is 1 high, all else 0.
		List<vertex_class> v = new List<vertex_class> { grid (0, 1, 0, 0, 1, 0, 0, 1, 0), grid (new float[9]) };
		normal_class n = s.calc_normal_border_left (t, 1, v, 1, 3, new Vector3 (2, 0, 2));
		Assert.Equal ((Vector3.up, new Vector4 (-1, 0, 0, -1).normalized), (n.normal, n.tangent));
		// Pointing left at v[0] brings in its raised column, so the normal tilts away from up.
		t.neighbor.left = 0;
		n = s.calc_normal_border_left (t, 1, v, 1, 3, new Vector3 (2, 0, 2));
		Assert.True (n.normal.y < 0.99f);
		Assert.Equal (new Vector4 (-1, -1, 0, -1).normalized, n.tangent);
	}
}
