/*
 * Turns the glyphs of a bitmap font into a table of four-corner UV sets and appends them, for a
 * given or random glyph, to a UV list. The table is rebuilt whenever Font changes, including
 * changes to the inspector field _font, which Update copies into Font each frame. One shared
 * instance is reached through Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class FontUVProvider : MonoBehaviour {

	public BitmapFont _font;
	private BitmapFont font;
	public static FontUVProvider instance;
	
	public BitmapFont Font {
		get {
			return font; }
		set {
			// Only a different font triggers a rebuild, so the per-frame assignment from Update
			// rebuilds only on a change.
			if (font != value) {
				font = value;
				_font = value;
				RecalculateDictionary();
			}
		}
	}
	
	public static FontUVProvider Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(FontUVProvider)) as FontUVProvider;
				if (instance == null) {
					Debug.LogError("No font provider found");
				}
			}
			return instance;
		}
		set {
			instance = value;
		}
	}
	
	void Awake() {
		UpdateFontUVs();
		Instance = Instance;
	}
	
	void Update() {
		Font = _font;
	}
	
	public void UpdateFontUVs() {
		RecalculateDictionary();
	}

	private UVCoords[] uvCoords;
	private int[] uvCoordsIndex;
	private int charCount;



	private void RecalculateDictionary() {
		if (font == null) {
			return;
		}
		
		// Glyph ids index this 1024-slot table directly; ids of 1024 or more are skipped, and ids
		// with no glyph keep slot 0.
		uvCoordsIndex = new int[1024];
		List<UVCoords> coordsList = new List<UVCoords>();
		
		foreach (BitmapChar ch in font.Chars) {
			int key = ch.Id;
			Rect value = font.GetUVRect(key);
			if(uvCoordsIndex.Length <= key) continue;
			uvCoordsIndex[key] = coordsList.Count;
			coordsList.Add(new UVCoords(value));
		}
		uvCoords = coordsList.ToArray();
		charCount = coordsList.Count;
	}
	
	public void AddUVs(List<Vector2> uvs) {
		// Range(0, charCount) excludes charCount, so it yields a slot 0..charCount-1 of uvCoords.
		int randomid = Random.Range(0, charCount);
		UVCoords c = uvCoords[randomid];
		// One UV per quad vertex, in the order bottom-left, bottom-right, top-right, top-left.
		uvs.Add(c.BLUV);
		uvs.Add(c.BRUV);
		uvs.Add(c.TRUV);
		uvs.Add(c.TLUV);
	}

	public void AddUVs(List<Vector2> uvs, int charID) {
		int slot = uvCoordsIndex[charID];
		UVCoords c = uvCoords[slot];
		uvs.Add(c.BLUV);
		uvs.Add(c.BRUV);
		uvs.Add(c.TRUV);
		uvs.Add(c.TLUV);
	}

	private class UVCoords {
		public Vector2 BLUV;
		public Vector2 BRUV;
		public Vector2 TLUV;
		public Vector2 TRUV;
		
		public UVCoords(Rect uvRect) {
			BLUV = new Vector2(uvRect.x, uvRect.y);
			BRUV = new Vector2(uvRect.x + uvRect.width, uvRect.y);
			TLUV = new Vector2(uvRect.x, uvRect.y + uvRect.height);
			TRUV = new Vector2(uvRect.x + uvRect.width, uvRect.y + uvRect.height);
		}
	}
}
