using UnityEngine;

public class DeviceDependantScaling : MonoBehaviour {

	[System.Serializable]
	public class Setting {
		public UIAtlas useAtlas;
		public float referenceScale;
		public bool activateNow;
		public int fromDensity = 160;
	}


	public Setting[] settings;

	public float dpi;

	public UIRoot uiRoot;

	public UIAtlas referenceAtlas;

	Setting currentSettings;
	
	// Use this for initialization
	void Awake () {

		dpi = Screen.dpi;

		foreach(Setting s in settings) {

			// Takes the first setting whose density reaches the screen dpi, so settings must be
			// ordered by ascending fromDensity. If none matches, the last one is taken.
			if(s.fromDensity>=dpi) {
				ChooseSetting(s);
				break;
			}
			
		}
		if(currentSettings == null) ChooseSetting(settings[settings.Length-1]);

		uiRoot.scalingStyle = UIRoot.Scaling.FixedSize;

	}

	void Update () {

		// Example: a screen 1280 pixels high with referenceScale 2 gives manualHeight 640.
		uiRoot.manualHeight = (int)(Screen.height / currentSettings.referenceScale);
	}

	void ChooseSetting(Setting s) {

		currentSettings = s;

		referenceAtlas.replacement = s.useAtlas;
		RescaleToScreenSize.globalScale = s.referenceScale;
		BorderScale.globalScale = s.referenceScale;
	}

}
