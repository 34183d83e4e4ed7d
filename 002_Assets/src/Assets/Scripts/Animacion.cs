/*
 * Plays frame animations cut from sprite sheets that are described by JSON text. ParseSheet reads
 * each sheet's "frames" and "meta.size", and AddImage groups frames into named animations by
 * dropping the trailing digits of each frame name. SetAnimation picks one of these lists and can
 * mirror "_l" names to "_r" by flipping the X scale. Update advances current_frame by elapsed
 * time, and UpdateFrame rebuilds a four-vertex quad whose vertices and UVs cut that frame out of
 * its sheet. In the editor the parsed frames are copied to serialized_animations so Awake can
 * rebuild the table, while SetBeeSheet loads sheets at runtime through AddSheet.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[ExecuteInEditMode]
[Serializable]
public class AnimacionSheet : MonoBehaviour
{
	/// <summary>
	/// Looked up by object name in Start or SetBeeSheet; SetBeeSheet returns at once while it is
	/// missing.
	/// </summary>
	private LocalInfo info;
	/// <summary>
	/// Name last accepted by SetBeeSheet; calling again with the same name does nothing.
	/// </summary>
	private string current_bee_sheet;
	/// <summary>
	/// When true, SetAnimation swaps a trailing "_la", "_lb" or "_l" for "_ra", "_rb" or "_r" and
	/// makes the X scale negative.
	/// </summary>
	public bool use_mirror_anim;
	public Texture2D[] sprite_tex;
	public TextAsset[] sprite_data;
	/// <summary>
	/// Sheet JSON text, index-aligned with sprite_tex and sprite_sizes so a frame's img_sheet
	/// selects all three.
	/// </summary>
	private string[] sprite_string;
	/// <summary>
	/// Pixel size of each sheet from its JSON "meta.size", used to turn frame pixel rectangles into
	/// UV fractions.
	/// </summary>
	[HideInInspector]
	public Vector2[] sprite_sizes;
	
	/// <summary>
	/// Maps an animation name to an Array of SheetImage frames, played in list order.
	/// </summary>
	private Hashtable animations;
	private Array current_anim;
	/// <summary>
	/// Key of current_anim; "__" marks a request that matched no animation.
	/// </summary>
	private String current_anim_name;
	
	/// <summary>
	/// Flat copy of every parsed frame, written only in the editor so Awake can regroup it without
	/// the JSON.
	/// </summary>
	[HideInInspector]
	public SheetImage[] serialized_animations;
	
	private Vector2 orig_localScale;
	
	/// <summary>
	/// Seconds per frame; zero or less stops Update from stepping.
	/// </summary>
	public float timeFrame;
	private float lastUpdate;
	/// <summary>
	/// Accumulated time not yet spent on frame steps, so leftovers carry into the next Update.
	/// </summary>
	private float dt;
	public string this_anim;
	public int current_frame;

	public bool doPingPong;
	/// <summary>
	/// Step direction, +1 or -1, reversed at either end when doPingPong is set.
	/// </summary>
	private int inc_dir;

	public bool update_offscreen;
	public bool update_only_once;
	private bool already_updated;
	/// <summary>
	/// When set, SetAnimation derives the starting frame from global time so instances playing the
	/// same animation stay in step.
	/// </summary>
	public bool isSync;

	/// <summary>
	/// When true, UpdateFrame never replaces the material texture, and editor updates only switch
	/// animations.
	/// </summary>
	public bool bAlreadyTextured;
	
	public AnimacionSheet()
	{
		animations = new Hashtable();
		timeFrame = 0.05f;
		inc_dir = 1;
		
		update_offscreen = true;
	}
	
	/// <summary>
	/// Rebuilds animations from serialized_animations, appending frames per anim_name in array
	/// order, before Start runs.
	/// </summary>
	public virtual void Awake ()
	{
		if(serialized_animations != null)
		{
			for(int i = 0; i < serialized_animations.Length; ++i)
			{
				string anim_name = serialized_animations[i].anim_name;
				var list = animations[anim_name] as Array;
				if(list == null)
				{
					list = new Array();
					animations[anim_name] = list;
				}
				list.Add(serialized_animations[i]);
			}
		}
	}

	public virtual void Start ()
	{
		if(GameObject.Find("LocalInfo")) info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		lastUpdate = MutantTime.time();
		orig_localScale = new Vector2(transform.localScale.x, transform.localScale.y);
		
		UpdateSheetsInfo();
	}
	
	/// <summary>
	/// Editor only: rebuilds the sheet text and sizes when the table is empty or array lengths
	/// disagree. It parses only if texture and text counts match and the table is empty; otherwise
	/// it clears the table, so 2 textures with 1 text asset leave no animations.
	/// </summary>
	public virtual void UpdateSheetsInfo()
	{
		if(!Application.isPlaying)
		{
			if(sprite_tex != null && sprite_data != null 
				&& (animations.Count <= 0 || sprite_string == null || sprite_string.Length != sprite_data.Length
					|| sprite_sizes == null || sprite_sizes.Length != sprite_tex.Length))
			{
				// Sizes start as zeros here; ParseSheet overwrites each entry from that sheet's
				// JSON.
				sprite_sizes = new Vector2[sprite_tex.Length];
				sprite_string = new string[sprite_data.Length];
				for(int i = 0; i < sprite_data.Length; ++i)
				{
					if(sprite_data[i]) sprite_string[i] = sprite_data[i].text;
				}
				
				if(sprite_tex.Length == sprite_string.Length && animations.Count <= 0)
				{
					ParseSheet();
				}
				else
				{
					animations.Clear();
					current_anim = null;
				}
			}
		}
		// At play time this forces one immediate Update for pre-textured objects.
		if(Application.isPlaying && bAlreadyTextured) Update();
	}

	public virtual void Update()
	{
		if(!Application.isPlaying)
		{
			if(bAlreadyTextured)
			{
				if(string.IsNullOrEmpty(this_anim)) return;
				
				UpdateSheetsInfo();
				if(animations.ContainsKey(this_anim)
					&& (current_anim == null || string.IsNullOrEmpty(current_anim_name) || current_anim_name != this_anim))
				{
					int tmp_curr = current_frame;
					SetAnimation(this_anim);
					SetFrame(tmp_curr);
				}
				if(!animations.ContainsKey(this_anim)) current_anim = null;
			}
			else
			{
				// A zero size means a sheet was never parsed; nulling sprite_sizes satisfies
				// UpdateSheetsInfo's rebuild condition.
				bool all_greater_than_zero = true;
				if(sprite_sizes != null)
				{
					for(int i = 0, length_9 = sprite_sizes.Length; i < length_9; ++i)
					{
						if(sprite_sizes[i].x <= 0 || sprite_sizes[i].y <= 0) all_greater_than_zero = false;
					}
				}

				if(!all_greater_than_zero) sprite_sizes = null;

				if(sprite_sizes == null) // Reset it!
				{
					UpdateSheetsInfo();
				}
			}
		}
		else
		{
			// Skips when already run once in update_only_once mode, when hidden and offscreen
			// updates are off, or when beyond 990 units on Z either way.
			if(update_only_once && already_updated
			   || (!update_offscreen && renderer && !renderer.isVisible)
			   || Mathf.Abs(transform.position.z) > 990
			   ) return;
			
			if(string.IsNullOrEmpty(this_anim)) return;
			
			// A changed this_anim switches animation but keeps the current frame index.
			int tmp_curr = current_frame;
			if(animations.ContainsKey(this_anim)
				&& (current_anim == null || string.IsNullOrEmpty(current_anim_name) || current_anim_name != this_anim))
			{
				SetAnimation(this_anim);
				SetFrame(tmp_curr);
			}
			
			if(animations == null || animations.Count <= 0 || current_anim == null) return;
			
			// Example: timeFrame 0.05 and dt 0.12 gives two steps, dt 0.02 left over, and one
			// UpdateFrame.
			dt += MutantTime.dt();
			if(timeFrame > 0 && current_anim.length > 1 && dt >= timeFrame)
			{
				bool updated = false;
				while(dt >= timeFrame)
				{
					dt -= timeFrame;
					if(doPingPong)
					{
						// With 3 frames the sequence is 0, 1, 2, 1, 0, 1.
						if(current_frame >= current_anim.length - 1) inc_dir = -1; else if(current_frame <= 0) inc_dir = 1;
						current_frame += inc_dir;
					}
					else
					{
						// Wraps to the start, so with 4 frames frame 3 becomes 0.
						current_frame = ++current_frame % current_anim.length;
					}
					updated = true;
				}
				if(updated) UpdateFrame();
			}

			lastUpdate = MutantTime.time();
			already_updated = true;
		}
	}
	
	/// <summary>
	/// Coroutine that clears all sheet arrays, waits for info to fetch a bundle, and falls back to
	/// Resources when none comes back. Each text asset whose name equals a texture's name is passed
	/// to AddSheet with it. The bundle is then unloaded unless new_bee equals
	/// info.usuario.custom_body.
	/// </summary>
	public virtual IEnumerator SetBeeSheet(string new_bee)
	{
		if(!info && GameObject.Find("LocalInfo")) info = (LocalInfo)GameObject.Find("LocalInfo").GetComponent(typeof(LocalInfo));
		if(current_bee_sheet == new_bee || !info) yield break; // Same sheet, no need to reset;
		
		current_bee_sheet = new_bee;
		use_mirror_anim = true;
		
		// Clearing these makes the first AddSheet start from empty arrays.
		sprite_tex = null;
		sprite_data = null;
		sprite_string = null;
		sprite_sizes = null;
		
		yield return StartCoroutine(info.GetRequestedBodyAsset(new_bee)); // Coroutine
		
		AssetBundle bee_asset = info.last_cached_body_asset;
		UnityEngine.Object[] bundle_datas, bundle_tex;
		if(bee_asset)
		{
			bundle_datas = bee_asset.LoadAll(typeof(TextAsset));
			bundle_tex = bee_asset.LoadAll(typeof(Texture2D));
		}
		else
		{
			bundle_datas = Resources.LoadAll("BeesAndroid/bee_sheets/" + new_bee + "/", typeof(TextAsset));
			bundle_tex = Resources.LoadAll("BeesAndroid/bee_sheets/" + new_bee + "/", typeof(Texture2D));
		}
		
		// Compares every text asset with every texture, so a name shared by several textures adds
		// several sheets.
		foreach(UnityEngine.Object cso in bundle_datas)
		{
			foreach(UnityEngine.Object cto in bundle_tex)
			{
				if(cso is TextAsset && cto is Texture2D && ((TextAsset)cso).name == ((Texture2D)cto).name)
				{
					AddSheet((TextAsset)cso, (Texture2D)cto);
				}
			}
		}
		
		if(bee_asset && new_bee != info.usuario.custom_body)
		{
			bee_asset.Unload(false);
			Destroy(bee_asset);
		}
	}
	
	public virtual void AddSheet(TextAsset new_data, Texture2D new_tex)
	{
		AddSheet(new_data.text, new_tex);
	}
	
	/// <summary>
	/// Prepends the new sheet, so index 0 is always the newest and older sheets shift up by one.
	/// ParseSheet then rebuilds the whole table, so every call reparses all sheets.
	/// </summary>
	public virtual void AddSheet(String new_data, Texture2D new_tex)
	{
		
		Texture2D[] new_sheets = new Texture2D[(sprite_tex == null ? 0 : sprite_tex.Length) + 1];
		String[] new_strings = new String[(sprite_string == null ? 0 : sprite_string.Length) + 1];
		Vector2[] new_sheet_sizes = new Vector2[(sprite_sizes == null ? 0 : sprite_sizes.Length) + 1];
		
		new_sheets[0] = new_tex;
		new_strings[0] = new_data;
		// Overwritten by ParseSheet from the JSON meta size when the sheet parses.
		new_sheet_sizes[0] = new Vector2(1024, 1024);
		for(int i = 1; i < new_sheets.Length; ++i)
		{
			new_sheets[i] = sprite_tex[i - 1];
			new_strings[i] = sprite_string[i - 1];
			new_sheet_sizes[i] = sprite_sizes[i - 1];
		}
		
		sprite_tex = new_sheets;
		sprite_string = new_strings;
		sprite_sizes = new_sheet_sizes;
		
		ParseSheet();
	}
	
	public virtual void SetAnimation(string new_anim_request)
	{
		String anim_request = new_anim_request;
		
		if(use_mirror_anim)
		{
			// Requires a name of at least three characters when mirroring is on.
			String ending = new_anim_request.Substring(new_anim_request.Length - 3);
			String ending_two = new_anim_request.Substring(new_anim_request.Length - 2);
			// Example: "walk_la" becomes "walk_ra" and the X scale of this object and its children
			// turns negative; an unmatched name restores positive scale.
			if(ending.Equals("_la")) anim_request = System.Text.RegularExpressions.Regex.Replace(new_anim_request, "_la$", "_ra");
			else if(ending.Equals("_lb")) anim_request = System.Text.RegularExpressions.Regex.Replace(new_anim_request, "_lb$", "_rb");
			else if(ending_two.Equals("_l")) anim_request = System.Text.RegularExpressions.Regex.Replace(new_anim_request, "_l$", "_r");
			
			if(anim_request != new_anim_request)
			{
				transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
				foreach(Transform child in transform)
				{
					child.localScale = new Vector3(-Mathf.Abs(child.localScale.x), child.localScale.y, child.localScale.z);
				}
			}
			else
			{
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
				foreach(Transform child in transform)
				{
					child.localScale = new Vector3(Mathf.Abs(child.localScale.x), child.localScale.y, child.localScale.z);
				}
				
			}
		}
		
		// Requesting the playing animation again does not reset it, so callers may call this every
		// frame.
		if(current_anim == null || anim_request != current_anim_name) // Different anim
		{
			this_anim = anim_request;
			
			if(animations.ContainsKey(anim_request)) { current_anim = (Array)animations[anim_request]; current_anim_name = anim_request; }
			else { current_anim = null; current_anim_name = "__"; }
			SetFrame(0);

			if(isSync && timeFrame > 0 && current_anim != null && current_anim.length > 0)
			{
				// Example: timeFrame 0.1, 4 frames, time 1.37 gives 1.37 % 0.4 = 0.17, frame 1 and
				// dt 0.07. The mesh still shows frame 0 until Update next steps.
				dt = MutantTime.time() % (timeFrame * current_anim.length);
				current_frame = (int)Mathf.Floor(dt / timeFrame);
				dt = dt - current_frame * timeFrame;
			}
		}
	}
	
	public virtual void SetFrame(int new_frame)
	{
		current_frame = new_frame;
		UpdateFrame();
	}
	
	/// <summary>
	/// Does nothing when no animation is set or the frame index is past the end. Otherwise it maps
	/// the frame's pixel rectangle on its sheet to UVs and sizes the quad to the frame's trimmed
	/// area within its source size.
	/// </summary>
	public virtual void UpdateFrame()
	{
		if(current_anim != null && sprite_tex != null && current_frame < current_anim.length)
		{
			SheetImage img = (SheetImage)current_anim[current_frame];
			if(img == null || sprite_tex.Length <= img.img_sheet) return;
			
			if(!bAlreadyTextured && renderer.material.mainTexture != sprite_tex[img.img_sheet])
			{
				renderer.material.mainTexture = sprite_tex[img.img_sheet];
				renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
			}
			
			Vector2 nd = new Vector2();
			Vector2 nc = new Vector2();
			if(img.rotated)
			{
				// Rotated frames are stored sideways on the sheet, so width and height swap in UV
				// space.
				nd = new Vector2((img.h*1.0f)/(sprite_sizes[img.img_sheet].x*1.0f)*1.0f, (img.w*1.0f)/(sprite_sizes[img.img_sheet].y*1.0f)*1.0f);
				nc = new Vector2((img.x*1.0f)/(sprite_sizes[img.img_sheet].x*1.0f)*1.0f, -1.0f*(img.y+img.w)/(sprite_sizes[img.img_sheet].y*1.0f)*1.0f);
			}
			else
			{
				nd = new Vector2((img.w*1.0f)/(sprite_sizes[img.img_sheet].x*1.0f)*1.0f, (img.h*1.0f)/(sprite_sizes[img.img_sheet].y*1.0f)*1.0f);
				nc = new Vector2((img.x*1.0f)/(sprite_sizes[img.img_sheet].x*1.0f)*1.0f, -1.0f*(img.y+img.h)/(sprite_sizes[img.img_sheet].y*1.0f)*1.0f);
			}
			
			// JSON Y counts from the top while UV counts from the bottom; for a 1024-high sheet, y
			// 0 and h 256 give -0.25, wrapped to 0.75, the top quarter.
			if(nd.x < 0) nd.x += 1;
			if(nd.y < 0) nd.y += 1;
			if(nc.x < 0) nc.x += 1;
			if(nc.y < 0) nc.y += 1;
			
			Mesh mesh = null;
			// In the editor a fresh mesh is assigned to sharedMesh each call; at play the
			// per-object mesh is reused.
			if(!Application.isPlaying)
			{
				mesh = new Mesh();
				mesh.name = "PlaneSheet";
				((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh = mesh;
			}
			else
			{
				mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
				if(!mesh && ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh != null) ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh;
				else if(mesh == null)
				{
					mesh = new Mesh(); mesh.name = "PlaneSheet";
					((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
				}
			}
			// Example: source 100x100, frame 50x40, sprite_x 10, sprite_y 20 gives w 0.5, h 0.4
			// and corner (-0.4, -0.1). Y is flipped because sprite_y counts from the top.
			float w = ((img.w*1.0f)/img.source_w), h = ((img.h*1.0f)/img.source_h);
			Vector3 rs = new Vector3(-0.5f + (img.sprite_x*1.0f)/img.source_w, -0.5f + ((img.source_h - img.h - img.sprite_y)*1.0f)/img.source_h, 0);
			mesh.vertices = new Vector3[] {
				rs, rs + new Vector3(w, 0, 0), rs + new Vector3(0, h, 0), rs + new Vector3(w, h, 0)
			};
			
			mesh.triangles = new int[] { // Careful of setting the triangle indices - random or duplicates may result in seams that are visible but also incorrect rendered tris
				0, 2, 1, 1, 2, 3
			};
			
			// Rotated frames use a permuted corner order so the sideways image appears upright.
			if(img.rotated)
			{
				mesh.uv = new Vector2[] {
					new Vector2(nc.x, nc.y+nd.y), new Vector2(nc.x, nc.y), new Vector2(nc.x + nd.x, nc.y+nd.y), new Vector2(nc.x + nd.x, nc.y)
				};
			}
			else
			{
				mesh.uv = new Vector2[] {
					new Vector2(nc.x, nc.y), new Vector2(nc.x + nd.x, nc.y), new Vector2(nc.x, nc.y+nd.y), new Vector2(nc.x + nd.x, nc.y+nd.y)
				};
			}
			
			// Default normals
			mesh.normals = new Vector3[] {
				new Vector3(0, 0, -1),
				new Vector3(0, 0, -1),
				new Vector3(0, 0, -1),
				new Vector3(0, 0, -1)
			};
		}
	}
	
	/// <summary>
	/// Restores a unit quad centred on the origin showing the whole texture.
	/// </summary>
	public virtual void ResetFrame()
	{
		Mesh mesh = null;
		if(!Application.isPlaying)
		{
			mesh = new Mesh();
			mesh.name = "PlaneSheet";
			((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh = mesh;
		}
		else
		{
			mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh;
			if(!mesh && ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh != null) ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = ((MeshFilter)GetComponent(typeof(MeshFilter))).sharedMesh;
			else if(mesh == null)
			{
				mesh = new Mesh(); mesh.name = "PlaneSheet";
				((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
			}
		}
		mesh.vertices = new Vector3[] {
			new Vector3(-0.5f,-0.5f,0),
			new Vector3(0.5f,-0.5f,0),
			new Vector3(-0.5f,0.5f,0),
			new Vector3(0.5f,0.5f,0)
		};
		
		mesh.triangles = new int[] { // Careful of setting the triangle indices - random or duplicates may result in seams that are visible but also incorrect rendered tris
			0, 2, 1, 1, 2, 3
		};
		
		mesh.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2(1, 0),
			new Vector2(0,1),
			new Vector2(1,1)
		};
		
		// Default normals
		mesh.normals = new Vector3[] {
			new Vector3(0, 0, -1),
			new Vector3(0, 0, -1),
			new Vector3(0, 0, -1),
			new Vector3(0, 0, -1)
		};
	}
	
	/// <summary>
	/// Sheets whose JSON fails or lacks "frames" are skipped but still advance index_sheet, keeping
	/// img_sheet aligned with sprite_tex. "frames" may be an object keyed by filename or an array
	/// of entries holding "filename". Each parsed sheet needs meta.size, and sprite_sizes must be
	/// at least as long as sprite_string.
	/// </summary>
	public virtual void ParseSheet()
	{
		Dictionary<string, object> json = null;
		
		int n_images = 0;
		animations.Clear();
		current_anim = null;
		
		int index_sheet = 0;
		foreach(String sheet in sprite_string)
		{
			json = LocalInfo.jsonToString(sheet);
			
			if(json == null || !json.ContainsKey("frames"))
			{
				index_sheet++;
				continue;
			}
			
			Dictionary<string, object> jframes = json["frames"] as Dictionary<string, object>;
			
			if(jframes != null)
			{
				foreach(string img in jframes.Keys)
				{
					AddImage(index_sheet, img, (Dictionary<string, object>)jframes[img]);
					n_images++;
				}
			}
			else
			{
				foreach(Dictionary<string, object> jimg in (IEnumerable)json["frames"]) // Second way of parsing!
				{
					AddImage(index_sheet, (string)jimg["filename"], jimg);
					n_images++;
				}
			}

			Dictionary<string, object> meta = (Dictionary<string, object>)json["meta"];
			Dictionary<string, object> size = (Dictionary<string, object>)meta["size"];
			
			sprite_sizes[index_sheet].x = Convert.ToSingle(size["w"]);
			sprite_sizes[index_sheet].y = Convert.ToSingle(size["h"]);
			
			index_sheet++;
		}
		
		// Only editor parsing refreshes the serialized copy used by Awake.
		if(!Application.isPlaying)
		{
			serialized_animations = new SheetImage[n_images];
			int next_index = 0;
			foreach(Array list in animations.Values)
			{
				foreach(SheetImage img in list)
				{
					serialized_animations[next_index] = img;
					next_index++;
				}
			}
		}
		
	}

	
	/// <summary>
	/// Drops the last four characters of the filename, then strips trailing digits for the
	/// animation name. "walk_l0003" plus four characters becomes animation "walk_l". A name with no
	/// trailing digits forms a one-frame animation.
	/// </summary>
	public virtual void AddImage(int img_id, string filename, Dictionary<string, object> jimg)
	{
		SheetImage img = new SheetImage();
		
		img.img_sheet = img_id;
		
		img.img_name = filename.Substring(0, filename.Length - 4);
		
		Dictionary<string, object> data = (Dictionary<string, object>)jimg["frame"];
		img.rotated = Convert.ToBoolean(jimg["rotated"]);
		img.x = Convert.ToInt32(data["x"]);
		img.y = Convert.ToInt32(data["y"]);
		
		Dictionary<string, object> sprite_source_size = (Dictionary<string, object>)jimg["spriteSourceSize"];
		img.sprite_x = Convert.ToInt32(sprite_source_size["x"]);
		img.sprite_y = Convert.ToInt32(sprite_source_size["y"]);
		
		img.w = Convert.ToInt32(data["w"]);
		img.h = Convert.ToInt32(data["h"]);
		
		Dictionary<string, object> source_size = (Dictionary<string, object>)jimg["sourceSize"];
		img.source_w = Convert.ToInt32(source_size["w"]);
		img.source_h = Convert.ToInt32(source_size["h"]);
		
		Array list = null;
		int cut_index = img.img_name.Length - 1;
		int digit;
		for(; cut_index >= 0 && int.TryParse(String.Empty + img.img_name[cut_index], out digit); cut_index--){}
		String anim_name = img.img_name.Substring(0, cut_index+1);
		
		img.anim_name = anim_name;
		
		if(animations.ContainsKey(anim_name))
		{
			list = (Array)animations[anim_name];
			list.Add(img);
			// Ordinal string order, so "run10" sorts before "run9" unless frame numbers are
			// zero-padded.
			list.Sort(delegate(object x, object y)
			{
				return string.Compare(((SheetImage)x).img_name, ((SheetImage)y).img_name);
			});
			
		}
		else
		{
			list = new Array();
			list.Add(img);
			animations[img.anim_name] = list;
		}
	}
	
	/// <summary>
	/// Does no checks, so it needs an animation set and current_frame within its length.
	/// </summary>
	public virtual SheetImage GetCurrentImg()
	{
		return (SheetImage)current_anim[current_frame];
	}
}
