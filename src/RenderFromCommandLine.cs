using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Renders saved projects that have no .jpg yet, one a frame, and writes the image beside the
/// .ifs file with the project inside.
/// </summary>
public class RenderFromCommandLine : MonoBehaviour {
	class Job {
		public string path;
		public int width, height;
	}

	Queue<Job> jobs = new Queue<Job>();

	public void AddJob(string ifsPath, int width, int height) {
		Job job = new Job();
		job.path = ifsPath;
		job.width = width;
		job.height = height;
		jobs.Enqueue(job);
	}

	void Update() {
		if (jobs.Count == 0) return;
		Job job = jobs.Dequeue();

		// Loading a project moves the main camera to the saved pose; the gallery's is put back
		// after the render.
		Camera main = Camera.main;
		Transform cam = main.transform;
		Vector3 position = cam.position;
		Quaternion rotation = cam.rotation;

		IFSProjectExtensions.LoadFromFile(job.path, delegate(IFSProject project) {
			IFS ifs = project.ifs;
			ifs.CreateMesh(false);
			// Set after CreateMesh, which starts new submeshes without a parent.
			ifs.mesh.parent = transform;

			// Drawn by the main camera, at the pose saved with the project, into a target of the
			// job's size.
			RenderTexture target = new RenderTexture(job.width, job.height, 24);
			main.targetTexture = target;
			main.Render();
			RenderTexture.active = target;
			Texture2D tex = new Texture2D(job.width, job.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0, 0, job.width, job.height), 0, 0);
			tex.Apply();
			RenderTexture.active = null;
			main.targetTexture = null;
			Destroy(target);
			JpegImageFile image = new JpegImageFile(tex.EncodeToJPG());
			Destroy(tex);
			ifs.ClearMesh();

			MetaData.InsertByteStream(image, new MemoryStream(File.ReadAllBytes(job.path)));
			ExternalStorage.FileStream(Path.ChangeExtension(job.path, ".jpg"), FileMode.Create, FileAccess.Write, delegate(Stream stream) {
				if (stream == null) return;
				image.Save(stream);
				stream.Dispose();
				foreach (GalleryElement element in FindObjectsOfType(typeof(GalleryElement))) {
					if (element.FileName == job.path) element.Reload();
				}
			});
		});

		cam.position = position;
		cam.rotation = rotation;
	}
}
