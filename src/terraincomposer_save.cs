/*
 * Samples Unity terrain heights across tile edges to get slope angles, maps between world
 * positions, tile grids and terrain list indices, and steps object placement through layered areas
 * a few rows per call. generate_object is called repeatedly and keeps its progress in shared
 * fields (prelayer, prelayer_stack, preterrain, break_x_value and the per-prelayer x and y). Its
 * return code tells the caller what happened: 1 means a batch of rows was done, 2 means an area
 * finished, and 3 means a placed object opened a nested area. Terrains with heightmaps up to 129
 * can be turned into meshes, and vertex normals can be computed from neighbouring vertices,
 * including those of an adjacent tile.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class terraincomposer_save : MonoBehaviour
{
	/// <summary>
	/// Returns the slope in degrees at local point (x, y) from the four corner heights of a
	/// (2·smooth+1)-sample window, reaching into neighbour tiles when a window edge goes off this
	/// tile. Example: size.x 1000 and resolution 513 give space 1000/512 ≈ 1.953, so x = 100 maps
	/// to sample 51, and smooth 1 spans samples 50..52.
	/// </summary>
	public float calc_terrain_angle (terrain_class preterrain1, float x, float y, int smooth)
	{
		Vector3 size = preterrain1.terrain.terrainData.size;
		float resolution = preterrain1.terrain.terrainData.heightmapResolution;
		float space = size.x / (resolution - 1);

		// Truncating casts floor non-negative positions to the sample at or left of/below the
		// point.
		short pos_x = (short)(x / space);
		short pos_y = (short)(y / space);
		bool other_terrain = false;

		// The four corners are (x_start, y_end), (x_end, y_start), (x_start2, y_end2) and (x_end2,
		// y_start2), that is (−s, +s), (+s, +s), (−s, −s) and (+s, −s) around the centre.
		short x_start = (short)(pos_x - smooth);
		short y_end = (short)(pos_y + smooth);
		terrain_class preterrain_start = preterrain1;

		short x_end = (short)(pos_x + smooth);
		short y_start = (short)(pos_y + smooth);
		terrain_class preterrain_end = preterrain1;

		short x_start2 = (short)(pos_x - smooth);
		short y_end2 = (short)(pos_y - smooth);
		terrain_class preterrain_start2 = preterrain1;

		short x_end2 = (short)(pos_x + smooth);
		short y_start2 = (short)(pos_y - smooth);
		terrain_class preterrain_end2 = preterrain1;
		// Only one x edge can be handled, the low one first. With no neighbour the window shifts
		// inward and keeps its width: pos_x 0 and smooth 2 give x_start −2, so x_end becomes 2 + 2
		// = 4 and x_start becomes 0.
		if (x_start < 0)
		{
			// neighbors[3] is used for the low x side. The wrapped index counts back from the
			// neighbour's last sample, which is shared with this tile's sample 0.
			if (preterrain1.neighbors [3] != null)
			{
				preterrain_start = preterrain1.neighbors [3];
				preterrain_start2 = preterrain_start;
				x_start = (short)(resolution - 1 + x_start);
				x_start2 = x_start;
				other_terrain = true;
			}
			else
			{
				x_end -= x_start;
				x_end2 = x_end;
				x_start = 0;
				x_start2 = x_start;
			}
		}
		else if (x_end > resolution - 1)
		{
			// neighbors[1] is used past the high x edge. The overshoot becomes an index from the
			// neighbour's sample 0.
			if (preterrain1.neighbors [1] != null)
			{
				preterrain_end = preterrain1.neighbors [1];
				preterrain_end2 = preterrain_end;
				x_end = (short)(x_end - (resolution - 1));
				x_end2 = x_end;
				other_terrain = true;
			}
			else
			{
				// With no neighbour, the window slides left by the overshoot and x_end is pinned
				// to the last sample.
				x_start -= (short)(x_end - ((short)resolution - 1));
				x_start2 = x_start;
				x_end = (short)(resolution - 1);
				x_end2 = x_end;
			}
		}
		// The y edges use neighbors[0] for the low side and neighbors[2] for the high side. Only
		// the pair of corners on that side is redirected.
		if (y_end2 < 0)
		{
			// The vertical neighbors are taken from preterrain_start and preterrain_end rather
			// than preterrain1, so when the x edge already moved to a neighbor, the lookup goes
			// through that tile's neighbor.
			if (preterrain_start.neighbors [0] != null)
			{
				preterrain_start2 = preterrain_start.neighbors [0];
				preterrain_end2 = preterrain_end.neighbors [0];
				y_end2 = (short)(resolution - 1 + y_end2);
				y_start2 = y_end2;
				other_terrain = true;
			}
			else
			{
				y_end -= y_end2;
				y_start = y_end;
				y_end2 = 0;
				y_start2 = y_end2;
			}
		}
		else if (y_end > resolution - 1)
		{
			if (preterrain_end.neighbors [2] != null)
			{
				preterrain_start = preterrain_start.neighbors [2];
				preterrain_end = preterrain_end.neighbors [2];
				y_end = (short)(y_end - (resolution - 1));
				y_start = y_end;
				other_terrain = true;
			}
			else
			{
				y_end2 -= (short)(y_end - ((short)resolution - 1));
				y_start2 = y_end2;
				y_end = (short)(resolution - 1);
				y_start = y_end;
			}
		}
		float pos1 = 0;
		float pos2 = 0;
		float pos3 = 0;
		float pos4 = 0;
		// After any redirect, each corner reads from its own tile. Otherwise all four corners read
		// from preterrain1.
		if (other_terrain)
		{
			pos1 = preterrain_start.terrain.terrainData.GetHeight(x_start, y_end);
			pos2 = preterrain_end.terrain.terrainData.GetHeight(x_end, y_start);
			pos3 = preterrain_start2.terrain.terrainData.GetHeight(x_start2, y_end2);
			pos4 = preterrain_end2.terrain.terrainData.GetHeight(x_end2, y_start2);
		}
		else
		{
			pos1 = preterrain1.terrain.terrainData.GetHeight(x_start, y_end);
			pos2 = preterrain1.terrain.terrainData.GetHeight(x_end, y_start);
			pos3 = preterrain1.terrain.terrainData.GetHeight(x_start2, y_end2);
			pos4 = preterrain1.terrain.terrainData.GetHeight(x_end2, y_start2);
		}
		// cmax and cmin end up as the highest and lowest of the four corner heights.
		float cmax = 0;
		float cmin = 0;
		if (pos1 > pos2)
		{
			cmax = pos1;
			cmin = pos2;
		}
		else
		{
			cmax = pos2;
			cmin = pos1;
		}
		if (pos3 > cmax)
			cmax = pos3;
		if (pos4 > cmax)
			cmax = pos4;
		if (pos3 < cmin)
			cmin = pos3;
		if (pos4 < cmin)
			cmin = pos4;
		// The height range is rounded to steps of 1/(101 − round_angle). With round_angle 1 the
		// step is 0.01, so a range of 2.3456 becomes round(234.56)/100 = 2.35.
		float height2 = Mathf.Round ((cmax - cmin) * (101 - settings.round_angle)) / (101 - settings.round_angle);
		// grades is the horizontal run across the window, and atan(rise/run) gives the angle,
		// which Rad2Deg turns into degrees.
		float grades = size.x / resolution * (smooth * 2 + 1);
		return Mathf.Atan (height2 / grades) * Rad2Deg;
	}
	/// <summary>
	/// Returns the index of the first terrain whose rect holds the world x/z point, or −1 if none
	/// does.
	/// </summary>
	public int find_terrain_by_position (Vector3 position)
	{
		for (int i = 0; i < terrains.Count; i++)
		{
			if (terrains [i].rect.Contains (new Vector2 (position.x, position.z)))
			{
				return i;
			}
		}
		return -1;
	}
	/// <summary>
	/// Looks up a terrain by grid tile coordinates. On a miss it logs once, marks generate_error,
	/// resets every tile assignment and still returns 0, so the caller gets the first terrain.
	/// </summary>
	public int find_terrain (int tile_x, int tile_y)
	{
		for (int i = 0; i < terrains.Count; i++)
		{
			if (terrains [i].tile_x == tile_x && terrains [i].tile_z == tile_y)
			{
				return i;
			}
		}
		// generate_error stops the message and the reset from repeating until generate_object
		// clears the flag when an area finishes.
		if (!generate_error)
		{
			Debug.Log ("The order of the terrains has been changed! If you have more terrains please shift click <Fit All> in Terrain List -> Data -> Size.");
			generate_error = true;
			reset_terrains_tiles (script_base);
		}
		return 0;
	}

	/// <summary>
	/// terrainInstances is the per-axis shortfall of the first terrain's tile count against
	/// terrainTiles, and terrain_instances is the total grid minus the terrains that exist.
	/// Example: terrainTiles (3,3), first tiles (2,2) and 4 terrains give (1,1) and 5.
	/// </summary>
	public void calc_terrain_needed_tiles ()
	{
		terrainInstances = new Vector2 (terrainTiles.x - terrains [0].tiles.x, terrainTiles.y - terrains [0].tiles.y);
		terrain_instances = (int)(terrainTiles.x * terrainTiles.y - terrains.Count);

	}
	public void calc_terrain_one_more_tile ()
	{
		// terrain_tiles is set to one more than the first terrain's tiles.x before the counts are
		// recalculated.
		terrain_tiles = (int)(terrains [0].tiles.x + 1);
		calc_terrain_needed_tiles ();
	}
	/// <summary>
	/// Converts a row-major list index to grid coordinates using integer division. Index 7 in a
	/// grid 3 wide gives y 2 and x 1. calc_terrain_index2 reverses this: 1 + 2·3 = 7.
	/// </summary>
	public tile_class calc_terrain_tile (int terrain_index, tile_class tiles)
	{
		tile_class tile = new tile_class ();
		tile.y = terrain_index / tiles.x;
		tile.x = terrain_index - tile.y * tiles.x;
		return tile;
	}

	public int calc_terrain_index2 (tile_class tile, tile_class tiles)
	{
		return tile.x + tile.y * tiles.x;
	}

	/// <summary>
	/// Matches by GameObject name and skips entries with no terrain assigned. The first match wins,
	/// and −1 means none was found.
	/// </summary>
	public int find_terrain_by_name (Terrain terrain)
	{
		string name = terrain.name;
		for (int i = 0; i < terrains.Count; i++)
		{
			if (terrains [i].terrain && terrains [i].terrain.name == name)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The loop count comes from this instance's terrain list, while the writes go to script_save's
	/// list. Each entry goes back to a 1×1 grid at tile (0,0).
	/// </summary>
	public void reset_terrains_tiles (terraincomposer_save script_save)
	{
		for (int i = 0; i < terrains.Count; i++)
		{
			script_save.terrains [i].tiles = new Vector2 (1, 1);
			script_save.terrains [i].tile_x = 0;
			script_save.terrains [i].tile_z = 0;
		}
	}

	/// <summary>
	/// Under a minute it returns seconds with two decimals, so 42.5 gives "42.50". Otherwise it
	/// returns m:ss.hh with the hundredths truncated, so 125.678 gives "2:05.67"; without
	/// display_seconds that becomes "2:05".
	/// </summary>
	public string sec_to_timeMin (float seconds, bool display_seconds)
	{
		int minutes = (int)(seconds / 60);
		seconds -= minutes * 60;
		if (minutes == 0)
		{
			return seconds.ToString ("F2");
		}
		else
		{
			int s = (int)seconds;
			seconds -= s;
			int ms = (int)(seconds * 100);
			if (display_seconds)
			{
				return minutes.ToString () + ":" + s.ToString ("D2") + "." + ms.ToString ("D2");
			}
			else
			{
				return minutes.ToString () + ":" + s.ToString ("D2");
			}
		}
	}

	/// <summary>
	/// The component is found by type name string. If the named GameObject is absent, rtpLod_script
	/// keeps its earlier value.
	/// </summary>
	public void get_rtp_lodmanager ()
	{
		RTP_LODmanager1 = GameObject.Find ("_RTP_LODmanager");
		if (RTP_LODmanager1)
		{
			rtpLod_script = RTP_LODmanager1.GetComponent ("RTP_LODmanager");
		}
	}
	/// <summary>
	/// Processes generate_speed + 1 rows of prelayer3 per call, walking from prelayer3.y downward.
	/// Example: generate_speed 2, step 1 and y 100 cover rows 100, 99 and 98, and the next call
	/// starts at 97.
	/// </summary>
	public int generate_object (prelayer_class prelayer3)
	{
		// frames is the call rate, measured from the gap since the previous call.
		frames = 1 / (Time.realtimeSinceStartup - auto_speed_time);
		auto_speed_time = Time.realtimeSinceStartup;
		break_x = false;
		row_object_count = 0;
		prelayer3.counter_y = prelayer3.y;
		while (prelayer3.counter_y >= prelayer3.y - generate_speed * prelayer.prearea.step.y)
		{
			generate_call_time = Time.realtimeSinceStartup;
			float y = prelayer3.y;
			int terrain_index = 0;
			// Rows below the area's yMin mean this area is finished, and the else branch handles
			// that.
			if (prelayer3.counter_y >= prelayer3.prearea.area.yMin)
			{
				if (generate_world_mode ||
				    prelayer3.index > 0)
				{
					for (terrain_index = 0; terrain_index < terrains.Count; terrain_index++)
					{
						// Marks each terrain's on_row from whether its rect holds its own area x
						// at prelayer3.y.
						if (terrains [terrain_index].rect.Contains (new Vector2 (terrains [terrain_index].prearea.area.x, y)))
						{
							terrains [terrain_index].on_row = true;
						}
						else
						{
							terrains [terrain_index].on_row = false;
						}
					}
				}
				// break_x_value resumes a row partway through after a nested area has run. It is 0
				// when a row starts fresh.
				prelayer3.x = prelayer3.prearea.area.x + prelayer3.break_x_value;
				while (prelayer3.x <= prelayer3.prearea.area.xMax)
				{
					float x = prelayer3.x;
					float point_y = prelayer3.counter_y;
					// In world mode or for nested areas, each point selects the terrain under it.
					// Points on no terrain are skipped, and rotation is applied only after the
					// lookup, so the lookup uses the unrotated point. Otherwise preterrain stays
					// as the caller set it.
					if (generate_world_mode || prelayer3.index > 0)
					{
						bool no_terrain = true;
						for (terrain_index = 0; terrain_index < terrains.Count; terrain_index++)
						{
							if (terrains [terrain_index].rect.Contains (new Vector2 (x, point_y)))
							{
								no_terrain = false;
								preterrain = terrains [terrain_index];
								break;
							}
						}
						if (!no_terrain)
						{
							if (prelayer3.prearea.rotation_active)
							{
								Vector2 rotated = calc_rotation_pixel (x, point_y, prelayer3.prearea.center.x, prelayer3.prearea.center.y, prelayer3.prearea.rotation.y);
								x = rotated.x;
								point_y = rotated.y;
							}
						}
						else
						{
							prelayer3.x += prelayer3.prearea.step.x;
							continue;
						}

					}
					local_x = x - preterrain.rect.x;
					local_y = point_y - preterrain.rect.y;
					local_x_rot = x - preterrain.rect.x;
					local_y_rot = point_y - preterrain.rect.y;
					if (settings.showTerrains)
					{
						//calculate height and degree overlay
						degree = calc_terrain_angle (preterrain, local_x_rot, local_y_rot, settings.smooth_angle) * settings.global_degree_strength + settings.global_degree_level;
						// Height is normalised by the terrain height (size.y) before the global
						// strength and level are applied.
						height = preterrain.terrain.terrainData.GetHeight ((int)(local_x_rot / preterrain.heightmap_conversion.x), (int)(local_y_rot / preterrain.heightmap_conversion.y)) / preterrain.size.y * settings.global_height_strength + settings.global_height_level;
					}
					// random_range is drawn once per point and shared by all the layers below.
					random_range = UnityEngine.Random.Range (0.0f, 1000.0f);
					int layer_index = 0;
					for (; layer_index < prelayer3.layer.Count; layer_index++)
					{
						current_layer = prelayer3.layer [layer_index];
						//setup filters
						filter_value = 0;
						filter_strength = 1;
						layer_x = local_x_rot;
						layer_y = local_y_rot;
						//subfilter all layer value from sub filter and prefilter
						for (int i = 0; i < current_layer.prefilter.filter_index.Count; i++)
						{
							// calc_filter_value writes its result into shared fields.
							// filter_value, subfilter_value and filter_strength together decide
							// this layer's placement below.
							calc_filter_value (filter [current_layer.prefilter.filter_index [i]], point_y, x);
						}
						//fit on
						if (subfilter_value * current_layer.strength * filter_strength <= 0)
						{
							continue;
						}
						// The curve maps filter_value onto the object list. With 4 objects, a
						// curve value of 0.6 gives 2.4, which truncates to 2.
						int object_index = (int)(current_layer.object_output.object_value.curve.Evaluate (filter_value) * current_layer.object_output.@object.Count);
						// A value of 1 at the top of the range picks the last object.
						if (object_index >= current_layer.object_output.@object.Count)
							object_index = current_layer.object_output.@object.Count - 1;

						object_class ob = current_layer.object_output.@object [object_index];
						// Seeding from the position and layer makes the same point draw the same
						// values on every run. The +1 form keeps a zero coordinate from collapsing
						// the product: seed 100 at x 5, y 0, layer 0 gives 90 + 6 + 10000000 =
						// 10000096.
						if (current_layer.positionSeed)
						{
							if (point_y == 0 || x == 0)
							{
								UnityEngine.Random.seed = ((int)(seed - 10 + (point_y + 1) * (x + 1) + 10000000 * (layer_index + 1)));
							}
							else
							{
								UnityEngine.Random.seed = (int)(seed - 10 + point_y * x * (layer_index + 1));
							}
						}
						random_range2 = UnityEngine.Random.Range (0.0f, 1.0f);
						// The object is placed only when the draw falls within the chance, so a
						// chance of 0.3 places it about 30% of the time.
						if (random_range2 > subfilter_value * current_layer.strength * filter_strength)
						{
							continue;
						}
						place = true;
						Quaternion rotation = Quaternion.identity;
						position = new Vector3 (x, 0, point_y);
						Vector3 position_start = ob.position_start;
						Vector3 position_end = ob.position_end;
						Vector3 random_position = new Vector3 ();
						random_position.x = UnityEngine.Random.Range (position_start.x, position_end.x);
						random_position.y = UnityEngine.Random.Range (position_start.y, position_end.y);
						random_position.z = UnityEngine.Random.Range (position_start.z, position_end.z);
						if (ob.random_position)
						{
							// random_position jitters the point by up to one grid step on each
							// side.
							random_position.x += UnityEngine.Random.Range (-prelayer3.prearea.step.x, prelayer3.prearea.step.x);
							random_position.z += UnityEngine.Random.Range (-prelayer3.prearea.step.y, prelayer3.prearea.step.y);
						}
						position += random_position;
						if (ob.terrain_rotate)
						{
							// The normal is sampled at normalised terrain coordinates. Scaling x
							// and z by 2/3 leans the object less than the full slope.
							Vector3 normal = preterrain.terrain.terrainData.GetInterpolatedNormal ((local_x_rot + random_position.x) / preterrain.size.x, (local_y_rot + random_position.z) / preterrain.size.z);
							normal.x = normal.x / 3 * 2;
							normal.z = normal.z / 3 * 2;
							rotation = Quaternion.FromToRotation (Vector3.up, normal);
						}
						// The random x, y and z rotations are applied in that order, followed by
						// the object's parent_rotation.
						rotation *= Quaternion.AngleAxis (UnityEngine.Random.Range (ob.rotation_start.x, ob.rotation_end.x), Vector3.right);
						rotation *= Quaternion.AngleAxis (UnityEngine.Random.Range (ob.rotation_start.y, ob.rotation_end.y), Vector3.up);
						rotation *= Quaternion.AngleAxis (UnityEngine.Random.Range (ob.rotation_start.z, ob.rotation_end.z), Vector3.forward);
						rotation *= Quaternion.Euler (ob.parent_rotation);
						// Without terrain_height the y position is just the random y offset,
						// because position.y started at 0.
						if (ob.terrain_height)
						{
							height_interpolated = preterrain.terrain.terrainData.GetInterpolatedHeight ((local_x_rot + random_position.x) / preterrain.size.x, (local_y_rot + random_position.z) / preterrain.size.z);
							position.y = height_interpolated + preterrain.terrain.transform.position.y + random_position.y;
						}
						float length = ob.scale_end.x - ob.scale_start.x;
						scale.x = UnityEngine.Random.Range (ob.scale_start.x, ob.scale_end.x);
						// proz is how far scale.x sits across its range (0..1). y and z follow the
						// same fraction, spread out by unlink_y/unlink_z and clamped to their own
						// ranges. With scale 1..3, a pick of 2 and unlink 0, y goes to the middle of
						// its range. A fixed x scale sits at its start, so proz is 0.
						float length2 = scale.x - ob.scale_start.x;
						float proz = 0;
						if (length != 0)
							proz = length2 / length;
						float length_y = ob.scale_end.y - ob.scale_start.y;
						float scale_y_start = (length_y * proz - ob.unlink_y * length2) + ob.scale_start.y;
						if (scale_y_start < ob.scale_start.y)
							scale_y_start = ob.scale_start.y;
						float scale_y_end = (length_y * proz + ob.unlink_y * length2) + ob.scale_start.y;
						if (scale_y_end > ob.scale_end.y)
							scale_y_end = ob.scale_end.y;
						scale.y = UnityEngine.Random.Range (scale_y_start, scale_y_end);
						float length_z = ob.scale_end.z - ob.scale_start.z;
						float scale_z_start = (length_z * proz - ob.unlink_z * length2) + ob.scale_start.z;
						if (scale_z_start < ob.scale_start.z)
							scale_z_start = ob.scale_start.z;
						float scale_z_end = (length_z * proz + ob.unlink_z * length2) + ob.scale_start.z;
						if (scale_z_end > ob.scale_end.z)
							scale_z_end = ob.scale_end.z;
						scale.z = UnityEngine.Random.Range (scale_z_start, scale_z_end);
						if (ob.raycast)
						{
							// The sphere is cast from cast_height above the point. The hit's layer
							// becomes a bit (layer 8 gives 256) tested against layerMask, and only
							// a match moves y to the hit point.
							if (Physics.SphereCast (position + new Vector3 (0, ob.cast_height, 0), ob.ray_radius, ob.ray_direction, out hit, ob.ray_length))
							{
								layerHit = (int)Mathf.Pow (2, hit.transform.gameObject.layer);
								if ((layerHit & ob.layerMask) != 0)		
								{
									position.y = hit.point.y;
								}
							}
						}
						// The half-height offset uses the scale before object_output.scale
						// multiplies it in.
						if (ob.pivot_center)
							position.y = position.y + scale.y / 2;
						scale *= current_layer.object_output.scale;
						if (place)
						{
							ob.placed++;
							ob.placed_prelayer++;
							current_layer.object_output.placed++;

							row_object_count++;
							// An object that owns an active prelayer switches generation into that
							// nested area, and prelayer3's resume point is saved first.
							if (ob.prelayer_created)
							{
								if (prelayers [ob.prelayer_index].prearea.active)
								{
									set_object_child (ob, rotation.eulerAngles);
									prelayer3.x += prelayer3.prearea.step.x;
									prelayer3.y = prelayer3.counter_y;
									// If the next x still lies in the row, its offset is kept in
									// break_x_value. Otherwise the resume point moves down one row
									// and starts at its beginning.
									if (prelayer3.x <= prelayer.prearea.area.xMax)
									{
										prelayer3.break_x_value = prelayer3.x - prelayer3.prearea.area.x;
									}
									else
									{
										prelayer3.y -= prelayer3.prearea.step.y;
										prelayer3.break_x_value = 0;
									}
									// Pushing onto prelayer_stack lets the finished branch later
									// return to this parent.
									prelayer_stack.Add (ob.prelayer_index);
									prelayer = prelayers [ob.prelayer_index];
									// The child area is its saved area_old, scaled by the object's
									// x/z scale and offset to the object's position.
									prelayer.prearea.area.x = position.x + prelayer.prearea.area_old.x * scale.x;
									prelayer.prearea.area.y = position.z + prelayer.prearea.area_old.y * scale.z;
									prelayer.prearea.area.width = prelayer.prearea.area_old.width * scale.x;
									prelayer.prearea.area.height = prelayer.prearea.area_old.height * scale.z;
									// This tests the quaternion's y component, not an angle in
									// degrees.
									if (rotation.y != 0)
									{
										prelayer.prearea.rotation = rotation.eulerAngles;
										prelayer.prearea.rotation_active = true;
									}
									// Both steps become half the diagonal of step_old, so step_old
									// (2,2) gives √8/2 ≈ 1.414.
									prelayer.prearea.step.y = Mathf.Sqrt (Mathf.Pow (prelayer.prearea.step_old.x, 2) + Mathf.Pow (prelayer.prearea.step_old.y, 2)) / 2;
									prelayer.prearea.step.x = prelayer.prearea.step.y;

									prelayer.prearea.center = new Vector2 (position.x, position.z);

									// The child area starts at its top edge. Return 3 tells the
									// caller a nested area has begun.
									prelayer.y = prelayer.prearea.area.yMax;
									return 3;
								}
							}
						}
					}
					prelayer3.x += prelayer3.prearea.step.x;
				}
				prelayer3.counter_y -= prelayer.prearea.step.y;
			}
			else
			{
				// A finished nested area is popped, the parent becomes prelayer again, and the
				// parent resumes from its saved x and y.
				if (prelayer_stack.Count > 1)
				{
					prelayer_stack.RemoveAt (prelayer_stack.Count - 1);
					prelayer = prelayers [prelayer_stack [prelayer_stack.Count - 1]];
					generate_error = false;
					return 2;
				}
				// In world mode all terrains are applied once at the end, and generate is switched
				// off.
				if (generate_world_mode)
				{
					generate = false;
					for (terrain_index = 0; terrain_index < terrains.Count; terrain_index++)
					{
							
						terrain_apply (terrains [terrain_index]);
					}
				}
				generate_time = Time.realtimeSinceStartup - generate_time_start;
				if (generate)
				{
					// Outside world mode, generation moves on to the next terrain that
					// find_terrain(false) accepts, or stops and sets generateDone.
					prelayer3.count_terrain++;
					if (find_terrain (false))
					{
						preterrain = terrains [prelayer3.count_terrain];
						generate_terrain_start ();
					}
					else
					{
						generate = false;
						generateDone = true;
					}
				}
				generate_error = false;
				return 2;
			}
		}
		// The batch loop ran to its row limit without finishing the area, so y moves past all the
		// rows just handled.
		prelayer3.y -= (generate_speed + 1) * prelayer.prearea.step.y;
		generate_time = Time.realtimeSinceStartup - generate_time_start;
		return 1;
	}
	/// <summary>
	/// Checks every terrain before building anything, then builds one mesh per active terrain under
	/// a new "Terrains Mesh" parent. It returns a status message in every case.
	/// </summary>
	public string convert_terrains_to_mesh ()
	{
		List<vertex_class> vertex2 = new List<vertex_class> ();
		int i_end = 0;
		int pos = 0;
		List<Mesh> mesh_all = new List<Mesh> ();
		int v = 0;
		terrain_class preterrain = terrains [0];
		int index;
		Vector3 space = new Vector3 ();
		v = 0;
		for (pos = 0; pos < terrains.Count; pos++)
		{
			if (!terrains [pos].terrain)
			{
				return "All terrains must be assigned";
			}
			else if (!terrains [pos].terrain.terrainData)
			{
				return "All terrainData's must be assigned";
			}
			else if (terrains [pos].terrain.terrainData.heightmapResolution <= 129)
			{
				if (terrains [pos].active)
				{
					v++;
				}
			}
			else
			{
				return "Can only convert 33, 65 and 129 heightmap resolution at the moment";
			}

		}
		if (v == 0)
		{
			return "Please activate at least 1 terrain";
		}
		v = 0;
		index = 0;
		GameObject parent = new GameObject ();
		parent.name = "Terrains Mesh";
		for (pos = 0; pos < terrains.Count; pos++)
		{
			if (terrains [pos].active)
			{
				i_end = terrains [pos].terrain.terrainData.heightmapResolution;
				space.x = preterrain.terrain.terrainData.size.x / (i_end - 1);
				space.z = preterrain.terrain.terrainData.size.z / (i_end - 1);
				space.y = preterrain.terrain.terrainData.size.y;
	
				// index records each terrain's list position, and calc_normal_border_left uses it
				// to pick that terrain's vertex set.
				terrains [pos].index = pos;
				mesh_all.Add (convert_terrain_to_mesh (terrains [pos], parent));
				vertex2.Add (new vertex_class ());
				vertex2 [v].vertices = mesh_all [v].vertices;
				v++;
				index++;
			}
		}

		return "Converting " + index.ToString () + " terrains to meshes done";
	}
	#region
	/// <summary>
	/// Builds a grid mesh from the heightmap, one vertex per sample in row-major order, placed at
	/// the terrain's position under parent. It returns null when the terrain or its data is
	/// missing.
	/// </summary>
	public Mesh convert_terrain_to_mesh (terrain_class preterrain1, GameObject parent)
	{
		if(preterrain1.terrain && preterrain1.terrain.terrainData)
		{

				 var heightmapResolution = preterrain1.terrain.terrainData.heightmapResolution;
				var i_endx = heightmapResolution * heightmapResolution;
				Vector3[] vertices = new Vector3[i_endx];
				int index_all = 0;
				Vector2[] uvs = new Vector2[vertices.Length];
				var spaceX = preterrain1.terrain.terrainData.size.x / (heightmapResolution - 1);
				var spaceZ = preterrain1.terrain.terrainData.size.z / (heightmapResolution - 1);

				for (var y = 0; y < heightmapResolution; y++)
				{
				for (var x = 0; x < heightmapResolution; x++)
				{
					// Height comes straight from GetHeight, so it is in world units relative to
					// the terrain's base.
					vertices [index_all] = new Vector3 ((x * spaceX), preterrain1.terrain.terrainData.GetHeight (x, y), (y * spaceZ));

					// UVs divide by resolution - 1, so the last vertex reaches 1.
					uvs[index_all++] = new Vector2(x*1.0f/(heightmapResolution-1), y*1.0f/(heightmapResolution-1));
				}
				}
				// 6 indices for each of the (resolution - 1)² cells.
				var triangles = new int[(heightmapResolution-1)*(heightmapResolution-1)*6];
				var index_b = 0;
				var index_y = 0;

				for (var y = 0; y < heightmapResolution-1; y++)
				{
				for (var x = 0; x < heightmapResolution-1; x++)
				{
					// For each cell, index_y is its lower-left vertex, and the cell is split into
					// triangles (i+1, i, i+res) and (i+1, i+res, i+res+1). A resolution of 33
					// gives 1089 vertices and 32·32·6 = 6144 indices.
					index_y = y * heightmapResolution + x;
					triangles[index_b] = index_y+1;
					triangles[1+index_b] = index_y;
					triangles[2+index_b] = index_y+heightmapResolution;
					
					triangles[3+index_b] = index_y+1;
					triangles[4+index_b] = index_y+heightmapResolution;
					triangles[5+index_b] = index_y+heightmapResolution+1;
					index_b += 6;
					}
				}
				GameObject generatedMesh = new GameObject();
				generatedMesh.transform.position = preterrain1.terrain.transform.position;
				generatedMesh.transform.parent = parent.transform;
				generatedMesh.name = preterrain1.name;
				Mesh objmesh = new Mesh();
				MeshFilter mf = (MeshFilter)generatedMesh.AddComponent(typeof(MeshFilter));
				MeshRenderer mr = (MeshRenderer)generatedMesh.AddComponent(typeof(MeshRenderer));
				// The material comes from settings.mesh_material.
				mr.material = settings.mesh_material;
				mf.mesh = objmesh;

				objmesh.vertices = vertices;
				objmesh.triangles = triangles;
				objmesh.uv = uvs;

				return objmesh;
		}
		return null;
	}
	/// <summary>
	/// pos must be an interior vertex with all 8 neighbours in a row-major grid of width
	/// resolution. Otherwise the offsets cross row ends or leave the array.
	/// </summary>
	public normal_class calc_normal (float space, vertex_class vertex, int pos, int resolution)
	{
		normal_class normal1 = new normal_class ();
		Vector3 vertex_point = new Vector3 (), triangle1 = new Vector3 (), triangle2 = new Vector3 (), triangle3 = new Vector3 (), triangle4 = new Vector3 (), triangle5 = new Vector3 (), triangle6 = new Vector3 (), triangle7 = new Vector3 (), triangle8 = new Vector3 ();
		float alt_point_x;
		float alt_point_y;
			
		vertex_point = vertex.vertices [pos];
		triangle1 = vertex.vertices [pos - resolution - 1];
		triangle2 = vertex.vertices [pos - resolution];
		triangle3 = vertex.vertices [pos - resolution + 1];
		triangle4 = vertex.vertices [pos - 1];
		triangle5 = vertex.vertices [pos + 1];
		triangle6 = vertex.vertices [pos + resolution - 1];
		triangle7 = vertex.vertices [pos + resolution];
		triangle8 = vertex.vertices [pos + resolution + 1];
			
		// Cross products of consecutive neighbour pairs around the vertex are summed. Dividing by
		// 8 before normalising does not change the direction.
		normal1.normal = (Vector3.Cross (triangle1 - vertex_point, triangle2 - vertex_point));
		normal1.normal += Vector3.Cross (triangle2 - vertex_point, triangle3 - vertex_point);
		normal1.normal += Vector3.Cross (triangle4 - vertex_point, triangle1 - vertex_point);
		normal1.normal += Vector3.Cross (triangle3 - vertex_point, triangle5 - vertex_point);
		normal1.normal += Vector3.Cross (triangle6 - vertex_point, triangle4 - vertex_point);
		normal1.normal += Vector3.Cross (triangle5 - vertex_point, triangle8 - vertex_point);
		normal1.normal += Vector3.Cross (triangle7 - vertex_point, triangle6 - vertex_point);
		normal1.normal += Vector3.Cross (triangle8 - vertex_point, triangle7 - vertex_point);
		normal1.normal = (normal1.normal / 8).normalized;
		normal1.normal.y *= -1;
		alt_point_x = triangle4.y;
		alt_point_y = triangle5.y;
			
		// The tangent's slope comes from the height difference between the right and left
		// neighbours, and all four components are normalised together.
		normal1.tangent = new Vector4 (-space, alt_point_y - alt_point_x, 0, -space).normalized;

		return normal1;
	}
	#endregion
	/// <summary>
	/// Normal for the vertex at column 0 of row y. 0 &lt; y &lt; resolution − 1 is needed for the
	/// row above and below.
	/// </summary>
	public normal_class calc_normal_border_left (terrain_class preterrain1, float space, List<vertex_class> vertex, int y, int resolution, Vector3 size)
	{
		normal_class normal1 = new normal_class ();
		Vector3 triangle1 = new Vector3 (), triangle2 = new Vector3 (), triangle3 = new Vector3 (), triangle4 = new Vector3 (), triangle5 = new Vector3 (), triangle6 = new Vector3 (), triangle7 = new Vector3 (), triangle8 = new Vector3 (), triangle9 = new Vector3 ();
		bool up_left = true;
		bool up = true;
		bool up_right = true;
		bool left = true;
		bool down_left = true;
		bool right = true;
		bool down = true;
		Vector3 tangent = Vector3.zero;
		float alt_point_x = 0;
		float alt_point_y = 0;
		float count = 0;
		triangle1 = vertex [preterrain1.index].vertices [y * resolution];
		if (preterrain1.neighbor.left > -1)
		{
			// The left neighbour's column resolution − 2 is used because its last column shares
			// this edge. Subtracting size.x moves those vertices into this tile's space.
			triangle2 = vertex [preterrain1.neighbor.left].vertices [resolution - 2 + (y - 1) * resolution] - new Vector3 (size.x, 0, 0);
			triangle4 = vertex [preterrain1.neighbor.left].vertices [resolution - 2 + y * resolution] - new Vector3 (size.x, 0, 0);
			triangle6 = vertex [preterrain1.neighbor.left].vertices [resolution - 2 + (y + 1) * resolution] - new Vector3 (size.x, 0, 0);
		}
		else
		{
			// up, up_right, right and down stay true, so without a left neighbour 4 of the 8 terms
			// remain, and with one all 8 count.
			up_left = false;
			left = false;
			down_left = false;
		}
		triangle3 = vertex [preterrain1.index].vertices [(y - 1) * resolution];
		triangle5 = vertex [preterrain1.index].vertices [1 + (y - 1) * resolution];
		triangle7 = vertex [preterrain1.index].vertices [(y + 1) * resolution];
		triangle8 = vertex [preterrain1.index].vertices [1 + (y + 1) * resolution];
		triangle9 = vertex [preterrain1.index].vertices [1 + y * resolution];
				
		if (up_left && up)
		{
			tangent += Vector3.Cross (triangle2 - triangle1, triangle3 - triangle1);
			count++;
		}
		if (up && up_right)
		{
			tangent += Vector3.Cross (triangle3 - triangle1, triangle5 - triangle1);
			count++;
		}
		if (left && up_left)
		{
			tangent += Vector3.Cross (triangle4 - triangle1, triangle2 - triangle1);
			count++;
		}
		if (up_right)
		{
			tangent += Vector3.Cross (triangle5 - triangle1, triangle9 - triangle1);
			count++;
		}
		if (down_left && left)
		{
			tangent += Vector3.Cross (triangle6 - triangle1, triangle4 - triangle1);
			count++;
		}
		if (down)
		{
			tangent += Vector3.Cross (triangle9 - triangle1, triangle8 - triangle1);
			count++;
		}
		if (down_left && right)
		{
			tangent += Vector3.Cross (triangle7 - triangle1, triangle6 - triangle1);
			count++;
		}
		if (right && down)
		{
			tangent += Vector3.Cross (triangle8 - triangle1, triangle7 - triangle1);
			count++;
		}
		// tangent holds the averaged cross products. Its y is flipped as in calc_normal and it is
		// stored as the normal.
		tangent = (tangent / count).normalized;
		tangent.y *= -1;
		normal1.normal = tangent;
		// The tangent slope uses the left neighbour's height when one exists, and otherwise the
		// vertex's own height.
		if (left)
		{
			alt_point_x = triangle4.y;
		}
		else
		{
			alt_point_x = triangle1.y;
		}
		alt_point_y = triangle9.y;
		normal1.tangent = new Vector4 (-space, alt_point_y - alt_point_x, 0, -space).normalized;
		return normal1;
	}
}
