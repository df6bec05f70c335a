/*
 * Holds the serialized state of a terrain generation pass along with a few helpers that step
 * through it. find_terrain moves prelayer.count_terrain over the active entries of terrains.
 * generate_terrain_start copies preterrain's area into prelayer and starts its row at the top
 * edge. calc_filter_value samples preterrain's height or slope at a world point and passes it
 * through a filter curve, leaving the result in subfilter_value and filter_value. The plain
 * serializable classes below hold the settings, terrains, areas, layers, filters and objects these
 * methods read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class terraincomposer_save : MonoBehaviour
{
	public List<terrain_class> terrains = new List<terrain_class> ();
	public setting_class settings = new setting_class ();
	public prelayer_class prelayer = new prelayer_class ();
	public List<prelayer_class> prelayers = new List<prelayer_class> ();
	public List<int> prelayer_stack = new List<int> ();
	public List<filter_class> filter = new List<filter_class> ();
	public terrain_class preterrain;
	public terraincomposer_save script_base;
	public Vector2 terrainTiles;
	public Vector2 terrainInstances;
	public int terrain_instances;
	public int terrain_tiles;
	public GameObject RTP_LODmanager1;
	public Component rtpLod_script;

	public float frames;
	public float auto_speed_time;
	public bool break_x;
	public int row_object_count;
	public int generate_speed;
	public float generate_call_time;
	public bool generate_world_mode;
	public float local_x;
	public float local_y;
	public float local_x_rot;
	public float local_y_rot;
	public float degree;
	public float height;
	public float random_range;
	public float random_range2;
	public layer_class current_layer;
	public float filter_value;
	public float filter_strength;
	public float subfilter_value;
	public float layer_x;
	public float layer_y;
	public int seed;
	public bool place;
	public Vector3 position;
	public Vector3 scale;
	public RaycastHit hit;
	public int layerHit;
	public float height_interpolated;
	public bool generate;
	public float generate_time;
	public float generate_time_start;
	public bool generateDone;
	public bool generate_error;

	const float Rad2Deg = Mathf.Rad2Deg;

	/// <summary>
	/// Turns the point (x, y) about (center_x, center_y) by rotation degrees, the way a rotation
	/// about the world y axis turns x and z.
	/// </summary>
	public Vector2 calc_rotation_pixel (float x, float y, float center_x, float center_y, float rotation)
	{
		// Degrees become radians by dividing by Rad2Deg. At 90 degrees, cos is 0 and sin is 1, so
		// the point (1, 0) about (0, 0) becomes (0, -1).
		float angle = rotation / Rad2Deg;
		float cos = Mathf.Cos (angle);
		float sin = Mathf.Sin (angle);
		// The point is shifted to the center before rotating and shifted back in the return value.
		x -= center_x;
		y -= center_y;
		return new Vector2 (center_x + x * cos + y * sin, center_y - x * sin + y * cos);
	}

	/// <summary>
	/// Reads the filter's curve at the height (0..1 of size.y) or the slope (degrees) of preterrain
	/// at world position (x, y).
	/// </summary>
	public void calc_filter_value (filter_class filter1, float y, float x)
	{
		// World coordinates become terrain-local by subtracting the terrain rect's origin.
		float local_x1 = x - preterrain.rect.x;
		float local_y1 = y - preterrain.rect.y;
		float value = 0;
		if (filter1.slope)
		{
			value = calc_terrain_angle (preterrain, local_x1, local_y1, settings.smooth_angle);
		}
		else
		{
			// Local x and y are divided by size.x and size.z to give 0..1 sample coordinates, and
			// the height is divided by size.y. A height of 150 on a 600-high terrain gives 0.25.
			value = preterrain.terrain.terrainData.GetInterpolatedHeight (local_x1 / preterrain.size.x, local_y1 / preterrain.size.z) / preterrain.size.y;
		}
		// filter_value is overwritten with the curve value, not combined with an earlier one.
		subfilter_value = filter1.curve.Evaluate (value);
		filter_value = subfilter_value;
	}

	public void set_object_child (object_class object1, Vector3 rotation)
	{
		// The object's prelayer_index picks the prelayer. Every object in every layer of that
		// prelayer gets the same parent_rotation.
		prelayer_class prelayer1 = prelayers [object1.prelayer_index];
		for (int i = 0; i < prelayer1.layer.Count; i++)
		{
			for (int ii = 0; ii < prelayer1.layer [i].object_output.@object.Count; ii++)
			{
				prelayer1.layer [i].object_output.@object [ii].parent_rotation = rotation;
			}
		}
	}

	/// <summary>
	/// Moves prelayer.count_terrain to the next active terrain, counting from 0 when first is true.
	/// Returns false when none is left.
	/// </summary>
	public bool find_terrain (bool first)
	{
		if (first)
		{
			// Without first, the search begins at the current index itself. A terrain just found
			// is therefore found again unless the caller advances count_terrain first.
			prelayer.count_terrain = 0;
		}
		for (; prelayer.count_terrain < terrains.Count; prelayer.count_terrain++)
		{
			if (terrains [prelayer.count_terrain].active)
			{
				return true;
			}
		}
		// When no active terrain is left, count_terrain ends equal to terrains.Count.
		return false;
	}

	public void generate_terrain_start ()
	{
		prelayer.prearea.area = preterrain.prearea.area;
		// The row counter starts at the area's top edge, yMax, with break_x_value cleared.
		prelayer.y = prelayer.prearea.area.yMax;
		prelayer.break_x_value = 0;
	}

	public void terrain_apply (terrain_class preterrain1)
	{
		// An unset terrain is skipped, so Flush runs only on an assigned one.
		if (preterrain1.terrain)
		{
			preterrain1.terrain.Flush ();
		}
	}
}

[Serializable]
public class setting_class
{
	public bool showTerrains = true;
	public float round_angle;
	/// <summary>
	/// smooth_angle is the value calc_filter_value passes to calc_terrain_angle for slope filters.
	/// </summary>
	public int smooth_angle = 1;
	public float global_degree_strength = 1;
	public float global_degree_level;
	public float global_height_strength = 1;
	public float global_height_level;
	public Material mesh_material;
}

[Serializable]
public class terrain_class
{
	public string name;
	public Terrain terrain;
	public bool active = true;
	public int index;
	public Rect rect;
	public area_class prearea = new area_class ();
	public bool on_row;
	public Vector3 size;
	public float heightmap_resolution;
	public Vector2 heightmap_conversion;
	/// <summary>
	/// Each terrain counts as a single 1×1 tile unless it is set otherwise.
	/// </summary>
	public Vector2 tiles = new Vector2 (1, 1);
	public int tile_x;
	public int tile_z;
	// 0 below, 1 right, 2 above, 3 left; null where this tile has none.
	public terrain_class[] neighbors = new terrain_class[4];
	public neighbor_class neighbor = new neighbor_class ();
}

[Serializable]
public class neighbor_class
{
	// Index of the left tile in the terrain list, -1 for none.
	public int left = -1;
}

[Serializable]
public class tile_class
{
	public int x;
	public int y;
}

[Serializable]
public class area_class
{
	public bool active = true;
	public Rect area;
	public Rect area_old;
	public Vector2 step = new Vector2 (1, 1);
	public Vector2 step_old = new Vector2 (1, 1);
	public Vector2 center;
	public Vector3 rotation;
	public bool rotation_active;
}

[Serializable]
public class prelayer_class
{
	public int index;
	public area_class prearea = new area_class ();
	public List<layer_class> layer = new List<layer_class> ();
	public float x;
	public float y;
	public float counter_y;
	public float break_x_value;
	/// <summary>
	/// count_terrain is the cursor that find_terrain moves through terrains.
	/// </summary>
	public int count_terrain;
}

[Serializable]
public class layer_class
{
	public float strength = 1;
	public bool positionSeed;
	public prefilter_class prefilter = new prefilter_class ();
	public object_output_class object_output = new object_output_class ();
}

[Serializable]
public class prefilter_class
{
	public List<int> filter_index = new List<int> ();
}

[Serializable]
public class filter_class
{
	// Reads the slope in degrees instead of the height.
	public bool slope;
	/// <summary>
	/// The curve maps a normalized height, or a slope in degrees, to the value calc_filter_value
	/// stores.
	/// </summary>
	public AnimationCurve curve;
}

[Serializable]
public class object_output_class
{
	// Picks the object: its value at filter_value times the object count is the index.
	public animation_curve_class object_value = new animation_curve_class ();
	public List<object_class> @object = new List<object_class> ();
	public float scale = 1;
	public int placed;
}

[Serializable]
public class animation_curve_class
{
	public AnimationCurve curve;
}

[Serializable]
public class object_class
{
	public Vector3 position_start;
	public Vector3 position_end;
	public bool random_position;
	public bool terrain_rotate;
	public bool terrain_height;
	public Vector3 rotation_start;
	public Vector3 rotation_end;
	/// <summary>
	/// parent_rotation is written by set_object_child for every object of a prelayer.
	/// </summary>
	public Vector3 parent_rotation;
	public Vector3 scale_start;
	public Vector3 scale_end;
	public float unlink_y;
	public float unlink_z;
	public bool raycast;
	public float cast_height;
	public float ray_radius;
	public Vector3 ray_direction;
	public float ray_length;
	public int layerMask;
	public bool pivot_center;
	public int placed;
	public int placed_prelayer;
	public bool prelayer_created;
	/// <summary>
	/// prelayer_index selects the prelayer whose objects set_object_child updates.
	/// </summary>
	public int prelayer_index;
}

[Serializable]
public class vertex_class
{
	public Vector3[] vertices;
}

[Serializable]
public class normal_class
{
	public Vector3 normal;
	public Vector4 tangent;
}
