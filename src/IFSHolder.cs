/*
 * Drives the scene around one IFS: it owns the current project, keeps a TransformationHolder
 * object per transformation, rebuilds the mesh in LateUpdate whenever NoUpdate has been cleared,
 * and draws control lines after rendering. Projects are saved as an .ifs file plus a screenshot
 * with the project embedded, loaded from either form, or posted to an online gallery. Starting and
 * loading both go through PrepareProject, which clears old objects, rebuilds holders, picks the
 * material and forces several redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ProtoBuf;

public class IFSHolder : MonoBehaviour {
	public TransformationHolder[] transformations;
	
	[SerializeField]
	IFS ifs;
	public IFS Ifs { get { return ifs; } }
	
	public Material _lineMaterial, faceMaterial, fontMaterial;
	public static Material lineMaterial;

	public int _maxLevels;
	public int maxLevels {
		get {
			return ifs.maxLevels;
		}
		set {
			ifs.maxLevels = value;
		}
	}
	
	IFSProject project;

	/// <summary>
	/// Depth by transformation count at index count−1: 1 transformation draws 20 levels, 7 draw 3;
	/// other counts fall back to 2 in LateUpdate.
	/// </summary>
	private int[] MaxLevelArray = new int[] { 20, 9, 6, 5, 4, 3, 3 };

	/// <summary>
	/// Builds the shared line material once and hides it from the hierarchy and from saving.
	/// </summary>
	public static void CreateLineMaterial() {
		if (!lineMaterial) {
			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass { " +
				"    Blend SrcAlpha OneMinusSrcAlpha " +
				"    ZWrite Off Cull Off Fog { Mode Off } " +
				"    BindChannels {" +
				"      Bind \"vertex\", vertex Bind \"color\", color }} } }" );
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}

	/// <summary>
	/// Grows the holder array by one, creates a holder for the new transformation under this
	/// object's parent, and requests a rebuild.
	/// </summary>
	public void AddTransformation(Transformation t) {
		ifs.transformations.Add(t);
		TransformationHolder[] newArray = new TransformationHolder[transformations.Length+1];
		for (int i = 0; i < transformations.Length; i++) {
			newArray[i] = transformations[i];
		}
		TransformationHolder tr = TransformationHolder.CreateFromTransformation(t);
		tr.transform.root.parent = transform.parent;
		newArray[newArray.Length-1] = tr;
		transformations = newArray;
		NoUpdate = false;
	}
	
	public void RemoveTransformation(TransformationHolder holder, bool forceRemoval = false) {
		// Keeps at least one transformation unless removal is forced.
		if (ifs.transformations.Count < 2 && !forceRemoval) return;
		ifs.transformations.Remove(holder.transformation);
		transformations = transformations.Where(x=>x!=holder).ToArray();
		Destroy(holder.transform.parent.gameObject);
		NoUpdate = false;
	}

	void OnLevelUnload() {
		ClearProject();
	}
	
	GameObject[] controlsFound = new GameObject[0];
	public static bool showControls = true;
	public void ToggleControls(bool show) {
		// FindGameObjectsWithTag returns only active objects, so once controls are hidden the
		// search comes back empty and the last non-empty result is used to show them again.
		GameObject[] go = GameObject.FindGameObjectsWithTag ("Control");
		if (go.Length > 0) {
			controlsFound = go;
		}

		foreach (GameObject o in controlsFound) {
			if (o != null)
				o.SetActiveRecursively(show);
		}
		showControls = show;
	}

	/// <summary>
	/// Serializes the project to memory first, writes it as an .ifs file beside a new unique .jpg
	/// name, then saves a screenshot with the same bytes embedded as metadata.
	/// </summary>
	public void Save() {
		project.ifs = ifs;
		MemoryStream ms = new MemoryStream();
		project.SaveToStream(ms);

		string path = ExternalStorage.GetUniqueFileName(".jpg");

		ExternalStorage.FileStream(Path.ChangeExtension(path, ".ifs"), FileMode.OpenOrCreate, FileAccess.Write, delegate(Stream f) {
			if (f != null) {
				ms.WriteTo(f);
				f.Flush();
				f.Dispose();
			}

			StartCoroutine(OptionsMenu.Instance.TakeScreenshot (delegate(IMetaImageFile imageFile) {
				MetaData.InsertByteStream(imageFile, ms);

				ExternalStorage.FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, delegate(Stream stream) {
					imageFile.Save(stream);
					stream.Flush();
					stream.Dispose();
					Singleton<NotifyHelper>.Instance.Notify("Creation saved in gallery.");
				});
			}));
		});
	}

	private delegate void LoadFile(string filename);
	/// <summary>
	/// Starts as an empty delegate so it can be invoked before Start adds Load.
	/// </summary>
	private static LoadFile OnLoadFile = delegate(string file){};

	public static string fileToLoadOnStart = string.Empty;
	public static bool IsLoading = false;

	public static string FileToLoadOnStart {
		set {
			fileToLoadOnStart = value;
			OnLoadFile(value);
		}
	}

	/// <summary>
	/// IsLoading stays set until ReRender finishes or an .ifs load fails.
	/// </summary>
	public void Load(string filename) {
		IsLoading = true;

		if (filename.EndsWith(".jpg")) {
			MetaData.ExtractByteStream(filename, delegate(Stream stream) {
				IFSProjectExtensions.LoadFromStream(stream, delegate(IFSProject tempProject) {
					if (tempProject != null) {
						project = tempProject;
						PrepareProject();
						NoUpdate = false;
					} else {
						// If the image holds no readable project, falls back to the .ifs file with
						// the same name.
						Load(Path.ChangeExtension(filename, ".ifs"));
					}
				});
			});
		}

		if (filename.EndsWith(".ifs")) {
			IFSProjectExtensions.LoadFromFile(filename, delegate(IFSProject tempProject) {
				if (tempProject != null) {
					project = tempProject;
					PrepareProject();
					NoUpdate = false;
				} else {
					Debug.LogError(".ifs file " + filename + " could not be loaded.");
					IsLoading = false;
				}
			});
		}
	}

	/// <summary>
	/// Destroys the listed holders and then every other TransformationHolder found in the scene, so
	/// holders missing from the array are removed too.
	/// </summary>
	private void ClearProject() {
		if (ifs != null) {
			ifs.ClearMesh();
			ifs.mesh.parent = transform.parent;
		}

		foreach (TransformationHolder t in transformations) {
			if (t && t.transform.parent)
				Destroy(t.transform.parent.gameObject);
		}
		TransformationHolder[] foundBefore = (TransformationHolder[])FindObjectsOfType(typeof(TransformationHolder));
		foreach (TransformationHolder t in foundBefore) {
			Destroy(t.transform.parent.gameObject);
		}
	}

	private void PrepareProject() {
		ClearProject();

		ifs = project.ifs;
		ifs.OnGenerationMethodChange += GenerationMethodChange;
		
		transformations = new TransformationHolder[ifs.transformations.Count];
		for (int i = 0; i < ifs.transformations.Count; i++) {
			transformations[i] = TransformationHolder.CreateFromTransformation(ifs.transformations[i]);
			transformations[i].transform.parent.parent = transform.parent;
		}
		
		SelectMaterialByType();
		SetGenerationMethodFromResources(ifs.GenerationMethodPath);

		NoUpdate = false;
		StartCoroutine(ReRender());
	}

	public void Share() {
		StartCoroutine(ShareCoroutine());
	}

	/// <summary>
	/// Waits for the screenshot coroutine before reading lastImageBase64, then posts the base64
	/// project and thumbnail to the gallery and opens the URL the server answers with.
	/// </summary>
	private IEnumerator ShareCoroutine() {

		Singleton<NotifyHelper>.Instance.Notify("Sharing your creation, wait a moment");

		yield return StartCoroutine(BuildSharingImage());
		string image = lastImageBase64;

		string url = BuildSharingURL();
		string config = BuildConfigBase64();
		string mail = BuildMailURL(url, image);

		WWWForm form = new WWWForm();
		form.AddField("config", config);
		form.AddField("thumbnail", image);
		WWW www = new WWW("http://ifs-gallery.example/gallery/create/", form);

		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			Singleton<NotifyHelper>.Instance.Notify("Sharing error: " + www.error);
		} else {
			string answer = www.text;
			Application.OpenURL(answer);
		}
	}

	public string urlPrefix = "http://ifs-gallery.example/import/?i=";

	private string BuildMailURL(string dataUrl, string imageUrl) {
		return "mailto:?subject=Iterazer Image&body=Click on this link to open the image: " + dataUrl;
	}

	private string lastImageBase64 = string.Empty;
	/// <summary>
	/// Screenshots the scene, embeds the serialized project in the image and keeps the image as
	/// base64; lastImageBase64 stays empty if the callback never runs.
	/// </summary>
	private IEnumerator BuildSharingImage() {
		lastImageBase64 = string.Empty;
		project.ifs = ifs;
		MemoryStream ms = new MemoryStream();
		project.SaveToStream(ms);

		string path = ExternalStorage.GetUniqueFileName(".jpg");

		yield return StartCoroutine(OptionsMenu.Instance.TakeScreenshot (delegate(IMetaImageFile imageFile) {
				MetaData.InsertByteStream(imageFile, ms);
			MemoryStream mss = new MemoryStream();
			imageFile.Save(mss);
			lastImageBase64 = System.Convert.ToBase64String(mss.ToArray());
		}));
		yield break;
	}

	private string BuildConfigBase64() {
		MemoryStream ms = new MemoryStream();
		project.SaveToStream (ms);
		return System.Convert.ToBase64String(ms.ToArray());
	}
	
	private string BuildSharingURL() {
		return urlPrefix + BuildConfigBase64();
	}

	/*
	 * after loading a project the screen may stay black,
	 * so drawing a new picture is forced over three frame cycles
	 */
	private IEnumerator ReRender() {
		NoUpdate = false;
		yield return null;
		NoUpdate = false;
		yield return null;
		NoUpdate = false;
		IsLoading = false;
	}

	private void GenerationMethodChange(GenerationMethod newMethod) {
		SelectMaterialByType();
	}

	/// <summary>
	/// Only Font and Quad change the material; other types keep the current one.
	/// </summary>
	private void SelectMaterialByType() {
		if (ifs.generationMethod.Type == GenerationMethodType.Font) {
			ifs.mesh.material = fontMaterial;
		} else if (ifs.generationMethod.Type == GenerationMethodType.Quad) {
			ifs.mesh.material = faceMaterial;
		}
		NoUpdate = false;
	}

	public void SetFaceTexture(Texture2D texture) {
		if (texture == null) return;
		faceMaterial.mainTexture = texture;
		// Assigning Type raises the change chain through IFS back to GenerationMethodChange, which
		// reselects the material.
		ifs.generationMethod.Type = GenerationMethodType.Quad;
		NoUpdate = false;
	}

	public void SetFont(BitmapFont font) {
		if (font == null) return;
		fontMaterial.mainTexture = font.PageAtlas;
		FontUVProvider.Instance.Font = font;
		ifs.generationMethod.Type = GenerationMethodType.Font;
		NoUpdate = false;
	}

	public void SetGenerationMethodFromResources(string path) {
		Object res = Resources.Load(path);
		if (!res) return;
		bool loaded = false;
		// Exact type checks: a texture becomes the face texture, a prefab carrying a BitmapFont
		// becomes the font; the path is stored in the IFS only when one of them applied.
		if (res.GetType() == typeof(Texture2D)) {
			Texture2D texture = (Texture2D) res;
			if (texture != null) {
				SetFaceTexture(texture);
				loaded = true;
			}
		} else if (res.GetType() == typeof(GameObject)) {
			BitmapFont font = (res as GameObject).GetComponent<BitmapFont>();
			if (font != null) {
				SetFont(font);
				loaded = true;
			}
		}
		if (loaded)
			ifs.GenerationMethodPath = path;
	}

	public void CallStart() {
		Start();
	}

	void OnDestroy() {
		OnLoadFile -= Load;
	}

	/// <summary>
	/// Collects the transformations of the inspector holders; PrepareProject then destroys those
	/// holder objects and recreates holders for the same transformations.
	/// </summary>
	void Start () {
		project = new IFSProject();
		ifs = new IFS();
		ifs.OnGenerationMethodChange += GenerationMethodChange;
		foreach (TransformationHolder t in transformations) {
			ifs.transformations.Add(t.transformation);
		}
		
		project.ifs = ifs;
		
		PrepareProject();
		
		SelectMaterialByType();

		ifs.CreateMesh(false);	

		OnLoadFile -= Load;
		OnLoadFile += Load;
		if (fileToLoadOnStart != string.Empty)
			Load(fileToLoadOnStart);

		NoUpdate = false;

		useGUILayout = false;
	}

	/// <summary>
	/// The setter can only clear the flag: assigning false requests a rebuild, assigning true
	/// changes nothing. Only OnPostRender sets it again, so a request causes rebuilding until the
	/// next frame has rendered.
	/// </summary>
	static bool noUpdate;
	public static bool NoUpdate { get {return noUpdate;} 
		set { noUpdate = noUpdate && value; } 
	}
	static bool updatedThisFrame;
	public static bool UpdatedThisFrame {get{return updatedThisFrame;}}
	void LateUpdate() {
		updatedThisFrame = !NoUpdate;
		Antialias.doBlur = !updatedThisFrame;
		if (NoUpdate) return;
		int transfCount = ifs.transformations.Count;
		if (transfCount > 0 && transfCount <= MaxLevelArray.Length) {
			// For example, 3 transformations give depth 6, which is 3 + 9 + … + 3⁷ = 3279 quads.
			maxLevels = MaxLevelArray[transfCount -1];
		} else {
			maxLevels = 2;
		}

		// A fixed seed makes the random font glyphs identical on every rebuild; the previous seed
		// is restored afterwards.
		int oldseed = Random.seed;
		Random.seed = 1000;
		ifs.CreateMesh(false);
		Random.seed = oldseed;
		
	}
	
	void OnPostRender() {
		// Re-arms the flag directly, bypassing the setter, so later frames skip rebuilding until
		// something requests one.
		noUpdate = true;
		if (!showControls) return;
		CreateLineMaterial();
		
		_lineMaterial.SetPass(0);
		GL.PushMatrix();
		GL.Begin(GL.LINES);
		GL.Color(BorderScale.BLUE);
		
		if (ifs.transformations != null)
			foreach (Transformation t in ifs.transformations) {
				t.DrawLines();
			}
		
		GL.End();
		GL.PopMatrix();
	}
	
	void OnDisable() {
		if (ifs != null)
			ifs.ClearMesh();
	}                           
}
