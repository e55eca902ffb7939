// Stand-in of the NGUI user interface library: only the members the project calls, plain. It draws
// nothing; widgets hold their values.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	public UIAtlas replacement;
}

public class UIRoot : MonoBehaviour {
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
}

public class UIWidget : MonoBehaviour {
	public int width = 100;
	public int height = 100;
	public virtual void MakePixelPerfect() {}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName = "";
}

public class UIDrawCall : MonoBehaviour {
	public enum Clipping { None, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour {
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipOffset;
	public Vector4 clipRange;
}

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	/// <summary>
	/// Lays the active children out in rows of maxPerLine (0: one row), down and to the right.
	/// </summary>
	public void Reposition() {
		int i = 0;
		for (int c = 0; c < transform.childCount; c++) {
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf) continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0f);
			i++;
		}
	}
}

public static class NGUITools {
	/// <summary>
	/// Instantiates the prefab under parent, on its layer, with a reset local transform.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
