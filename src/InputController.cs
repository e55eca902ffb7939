/*
 * Level components are collected into a lazily created singleton, sorted by name, and one is kept
 * loaded at a time. Switching through Current always unloads the old level before loading the new
 * one.
 */
using UnityEngine;
public class GlobalSettings {
	public static bool DebugMode = false;
}
public class ApplicationManager : MonoBehaviour {
	private static ApplicationManager instance;
	[SerializeField]
	private Level current;
	public System.Collections.Generic.List<Level> levels = new System.Collections.Generic.List<Level>(); 
	public bool findAllSceneLevels = true;
	public bool loadFirstLevelOnStart = true; 

    static System.Comparison<Level> db;

	/// <summary>
	/// The first access finds an existing manager in the scene or creates a GameObject holding one.
	/// </summary>
	public static ApplicationManager Instance {
		get {
            if (instance == null) {
				instance = (ApplicationManager) FindObjectOfType(typeof(ApplicationManager));
				if (instance == null) {
					GameObject go = new GameObject("Singleton::ApplicationManager");
					instance = go.AddComponent<ApplicationManager>();
				} 
			}
			
			return instance;
		}
	}
	static System.Collections.Generic.List<Level> Levels {
		get {
			// Scene levels are gathered on first access only when the list is empty and
			// findAllSceneLevels is set; otherwise an empty list stays empty.
			if(Instance.levels.Count==0 && Instance.findAllSceneLevels) Instance.FindAllSceneLevels();
			return Instance.levels; }
	}
	static Level Current {
		get { return Instance.current; }
		set {
				// A null value is ignored, so LoadLevel with an unknown name leaves the current
				// level loaded.
				if(value==null) return;
				if(Instance.current!=null) Instance.current.Unload();
				Instance.current = value;
				Instance.current.Load();
		}
	}

	public void Awake () {
		// The first level in name order is loaded, which also triggers scene discovery through
		// Levels.
		if(loadFirstLevelOnStart && Levels.Count > 0) {
			LoadLevel(Levels[0].name);
		}
	}

	private void FindAllSceneLevels () {
		levels = new System.Collections.Generic.List<Level>((Level[])FindObjectsOfType(typeof(Level)));
		// Sorting by name fixes the order used by the index overload and by Awake.
		levels.Sort(delegate(Level x, Level y) {
		   return string.Compare(x.name, y.name);
		});
	}
	
	public static void LoadLevel( string levelName ) {
		Current = Levels.Find( delegate(Level x) { return x.name == levelName; } );
	}
	public static void LoadLevel( int levelNumber ) {
		// This reads the list directly and does not trigger discovery; with three levels, indices
		// 0 to 2 load and 3 throws.
		if(levelNumber>-1 && levelNumber<Instance.levels.Count) {
			Current = Instance.levels[levelNumber];
		} else {
			throw new System.IndexOutOfRangeException("No Level with this index.");
		}
	}
}
