/*
 * Shows one saved gallery item as a textured quad whose thumbnail image is loaded asynchronously
 * from beside its file, and keeps its placement in a nested ElementData that protobuf serialises.
 * A static list of enabled elements sets stacking order: pressing moves an element to the end and
 * ReorderElements spaces y positions in list order. Setting FileName or calling Reload runs
 * LoadFile, which either queues a render job when no .jpg exists or loads the image into a
 * placeholder texture, then rescales to the image aspect and raises OnChangedTexture. Clicking
 * saves the gallery and opens the editor with this file.
 */
using ProtoBuf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GalleryElement : MonoBehaviour {
	public Renderer imageTarget;
	private string file = string.Empty;
	private ElementData data;
	public bool hasBeenPlaced = false;
	/// <summary>
	/// Enabled elements in stacking order: OnEnable adds, OnDisable removes, OnPress moves to the
	/// end.
	/// </summary>
	private static List<GalleryElement> elements = new List<GalleryElement>();	
	
	public delegate void ChangedTexture(GalleryElement element);
	[System.NonSerialized]
	public ChangedTexture OnChangedTexture = delegate(GalleryElement element) {};
	
	public ElementData Data { get{ return data; } set { data = value; } }
	
	private static Color Gray = new Color(0.7f,0.7f,0.7f,1f);
	private volatile byte[] binaryData;
	
	private Texture Tex {
		get { return imageTarget.material.mainTexture; }
		set {
			imageTarget.material.mainTexture = value;
			Rescale(value.width, value.height);
			OnChangedTexture.Invoke(this);
		}
	}
	public string FileName {
		get { return file; }
		// Setting the name already held starts no load.
		set { if(file!=value) {
				StartCoroutine(LoadFile(value));
			}
		}
	}
	
	public static void ReorderElements() {
		// Step is at most 0.01 and shrinks with count: 200 elements give 0.005, placing the last
		// at y 0.995.
		float delta = Mathf.Min(0.01f,1f/elements.Count);
		float z = 0f;
		foreach(GalleryElement element in elements) {
			Vector3 pos = element.transform.position;
			pos.y = z;
			element.transform.position = pos;
			z += delta;
		}
	}
	
	void OnClick() {
		GalleryLoader loader = (FindObjectOfType(typeof(GalleryLoader)) as GalleryLoader);
		loader.Save(null);
		ApplicationManager.LoadLevel("02_Editor");
		IFSHolder.FileToLoadOnStart = file;
	}
	
	void OnDrag(Vector2 diff) {
		ReorderElements();
	}
	void OnPress(bool pressed) {
		if(pressed) {
			// Remove then Add moves this element to the end, so it gets the highest y.
			elements.Remove(this);
			elements.Add(this);
			ReorderElements();
		}
	}
	
	public void Reload() {
		StartCoroutine(LoadFile(FileName));
	}
	private IEnumerator LoadFile(string filename) {
		
		// A texture wider than one pixel means a real image is shown; the 1x1 gray placeholder
		// does not count.
		if(Tex!=null && Tex.width>1)
			yield break;
		
		
		this.file = filename;
		
		string imageFilename = Path.ChangeExtension(filename,".jpg");
		if(!File.Exists(imageFilename)) {
			RenderFromCommandLine rfcl = FindObjectOfType<RenderFromCommandLine>();
			// No thumbnail yet: queues a 512-wide render at screen aspect (1920x1080 gives 288
			// high) and stops without setting a texture.
			rfcl.AddJob(filename, 512,(int)(512f * Screen.height / Screen.width));
			yield break;
		}
		filename = imageFilename;
		yield return new WaitForSeconds(0.2f);
				
		// One gray pixel shown until the loader fills this texture through its native id.
		Texture2D tex = new Texture2D(1,1);
		tex.SetPixel(0,0,Gray);
		tex.Apply();
		imageTarget.material.mainTexture = tex;

		
		AsyncImageTask task = AndroidAsyncImageLoader.LoadTexture(filename,tex.GetNativeTextureID());
		// Polls once per frame until the loader finishes.
		while(!task.IsDone) {
			yield return null;
		}
		
		
		Rescale(task.OriginalWidth,task.OriginalHeight);
		OnChangedTexture.Invoke(this);
		
		yield break;
	}
	
	void Rescale(int width,int height) {
	Vector3 size = transform.localScale;
		// x becomes aspect times z, so x/z matches width/height: 800x600 with z 1.5 gives x 2.
		float imageAspect = ((float)width) / height;
		size.Scale(new Vector3(imageAspect/(transform.localScale.x/transform.localScale.z),1f,1f));
		transform.localScale = size;
	}
	
	public void Setup() {
		// Zero stored scale means no saved placement, so data takes the current transform;
		// otherwise saved values are applied to it.
		if(data.scale.sqrMagnitude == 0)
			data.Transform = transform;
		else
			data.BindTransform(transform);
	}
	
	void OnEnable() {
		elements.Add(this);
	}
	
	void OnDisable() {
		// Writes a snapshot into data's own fields so values remain after the transform is gone.
		if(transform!=null && data!=null) {
			data.position = transform.position;
			data.rotation = transform.rotation;
			data.scale = transform.localScale;
		}
		elements.Remove(this);
	}
	
	[ProtoContract]
	public class ElementData {
		private int rating;
		
		public ElementData() {
			rating = 0;
		}
		
		[ProtoMember(1)]
		public Vector3Wrapper Position {
			get { return position; }
			set { position = value; }
		}
		
		private Vector3 mPosition = Vector3.zero;
		public Vector3 position {
			get { return transform!=null ? transform.position : mPosition; }
			set {
				if(transform!=null) {
					transform.position = value;
				}
				mPosition = value;
			}
		}
		
		[ProtoMember(2)]
		public QuaternionWrapper Rotation {
			get { return rotation; }
			set { rotation = value; }
		}
		
		private Quaternion mRotation = Quaternion.identity;
		public Quaternion rotation {
			get { return transform!=null ? transform.rotation : mRotation; }
			set {
				if(transform!=null) {
					transform.rotation = value;
				}
				mRotation = value;
			}
		}
		[ProtoMember(3)]
		public Vector3Wrapper Scale {
			get { return scale; }
			set { scale = value; }
		}
		
		private Vector3 mScale = Vector3.zero;
		public Vector3 scale {
			get { return transform!=null ? transform.localScale : mScale; }
			set {
				if(transform!=null) {
					transform.localScale = value;
				}
				mScale = value;
			}
		}
		[ProtoMember(5)]
		public int Rating {
			get { return rating; }
			set {
				// Clamps to 0 to 5: 7 stores 5, -2 stores 0.
				rating = value>5?5:value<0?0:value;
			}
		}

		private Transform transform;
		/// <summary>
		/// Binding a non-null transform copies its current values into the fields.
		/// </summary>
		public Transform Transform { get{ return transform; } set{ transform = value;
				if(transform!=null) {
					position = transform.position;
					rotation = transform.rotation;
					scale = transform.localScale;
				}
			}
		}
		
		public void BindTransform(Transform transform) {
			// Pushes stored values onto the transform before binding, so saved placement wins over
			// the transform's own.
			transform.position = position;
			transform.rotation = rotation;
			transform.localScale = scale;
			Transform = transform;
		}
		
		override public string ToString() {
			return string.Format ("[ElementData: position={0}, rotation={1}, scale={2}, Rating={3}, Transform={4}]", position, rotation, scale, Rating, Transform); 
		}
	}
}
