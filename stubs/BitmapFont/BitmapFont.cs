// Stand-in of the bitmap-font component the project takes from outside: glyphs with their pixel
// rectangles on one page, and those rectangles in the page's UV space.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BitmapChar {
	public int Id;
	public Rect Rect;
}

public class BitmapFont : MonoBehaviour {
	public Texture PageAtlas;
	public List<BitmapChar> Chars = new List<BitmapChar>();

	/// <summary>
	/// The glyph's rectangle over the page's size; y counts from the bottom, as UVs do. An unknown id
	/// gives an empty rectangle.
	/// </summary>
	public Rect GetUVRect(int id) {
		foreach (BitmapChar c in Chars)
			if (c.Id == id)
				return new Rect(c.Rect.x / PageAtlas.width, c.Rect.y / PageAtlas.height, c.Rect.width / PageAtlas.width, c.Rect.height / PageAtlas.height);
		return new Rect();
	}
}
