/*
 * Start chooses whether to resize a clipped UIPanel or a UIWidget. Each LateUpdate then stretches
 * that target to the screen height minus the top and bottom padding.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SYNOLIN_UIFill : MonoBehaviour {
	
	public bool fillVertically = true;
	public bool fillHorizontally = true;

	public RectOffset padding;

	public enum Mode
    {
        ClipPanel = 0,
        Widget = 1,
		None = 2
    }
	public Mode mode;

	UIPanel panel;
	UIWidget widget;

	void Start () {
		panel = this.GetComponent<UIPanel>();
		widget = this.GetComponent<UIWidget>();

		// A panel counts only when it clips; otherwise a widget is used, and with neither the
		// script does nothing.
		if(panel!=null && panel.clipping != UIDrawCall.Clipping.None) {
			mode = Mode.ClipPanel;
		} else if(widget!=null) {
			mode = Mode.Widget;
		} else {
			mode = Mode.None;
		}

	}
	void LateUpdate () {

		float newHeight = Screen.height - padding.bottom - padding.top;

		if(mode == Mode.ClipPanel) {

			// With a screen height of 800, a top padding of 20 and a bottom padding of 30, the
			// height is 750 and the clip centre is -(375+20) = -395, just below the top padding.
			float clipPos =  -(newHeight/2 + padding.top);
			Vector4 clipRange = panel.clipRange;

			clipRange.y = (int)clipPos;
			clipRange.w = (int)newHeight;

			panel.clipRange = clipRange;

		} else if(mode==Mode.Widget) {

			widget.height = (int)newHeight; 

		}

	}

}
