using UnityEngine;

/// <summary>
/// Platformized widget will replace its label text or sprite with the platform-specific value.
/// </summary>

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("NGUI/UI/Platformize")]
public class UIPlatformize : MonoBehaviour
{
	/// <summary>
	/// Associated platformization key.
	/// If left empty, the widget's name will be used instead.
	/// </summary>

	public string key;

	string mLanguage;
	bool mStarted = false;

	/// <summary>
	/// Immediately change the value of the label.
	/// </summary>

	void OnPlatformize (ILocalization loc)
	{
		// Runs only when the language differs from the last one applied, so repeated calls for the
		// same language do nothing.
		if (mLanguage != loc.currentLanguage)
		{
			UIWidget w = GetComponent<UIWidget>();
			UILabel lbl = w as UILabel;
			UISprite sp = w as UISprite;

			// If this is the first time localization is used, save the initial value
			if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null)
			{
				// On first use with no key set, a label's own text becomes the key.
				key = lbl.text;
			}

			// Try to localize the associated key
			string val = string.IsNullOrEmpty(key) ? loc.Get(w.name) : loc.Get(key);

			// Get handing back the key unchanged counts as no entry. mLanguage stays unset, so a
			// later call tries again.
			if (val == (string.IsNullOrEmpty(key) ? w.name : key)) 
			{
				//no localization found, don't do anything
				return;
			}
			
			// If we have a valid localization for this key, use it
			if (lbl != null)
			{
				lbl.text = val;
			}
			else if (sp != null)
			{
				sp.spriteName = val;
				// Resizes the widget to the new sprite's native size.
				sp.MakePixelPerfect();
			}
			mLanguage = loc.currentLanguage;
		}
	}

	void OnEnable ()
	{
		// mStarted keeps the first enable, which comes before Start, from applying twice. Later
		// re-enables refresh the value.
		if (mStarted && SimplePlatformization.instance != null)
		{
			OnPlatformize(SimplePlatformization.instance);
		}
	}

	void Start ()
	{
		mStarted = true;

		if (SimplePlatformization.instance != null)
		{
			OnPlatformize(SimplePlatformization.instance);
		}	
	}
}
