// Stand-in of the NGUI user interface library: only the members the project calls, plain. It draws
// nothing; widgets hold their values.
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	public UIAtlas replacement;
}

public class UIRoot : MonoBehaviour {
	public enum Scaling { PixelPerfect, FixedSize }
	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
}

public class UIWidget : MonoBehaviour {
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
	public enum Clipping { None, SoftClip }
}

public class UIPanel : MonoBehaviour {
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector2 clipOffset;
	public Vector4 clipRange;
}

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;

	/// <summary>
	/// Lays the active children out in one row, to the right.
	/// </summary>
	public void Reposition() {
		int i = 0;
		for (int c = 0; c < transform.childCount; c++) {
			Transform t = transform.GetChild(c);
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(i * cellWidth, 0f, 0f);
			i++;
		}
	}
}

public static class NGUITools {
	/// <summary>
	/// Instantiates the prefab under parent, with a reset local transform.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return go;
	}
}
