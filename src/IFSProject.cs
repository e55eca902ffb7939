/*
 * Defines the protobuf contract for a saved project (format version, the IFS and camera settings)
 * and helpers that write and read it through GalleryLoader.IFSS, on a stream or in an external
 * storage file. Reads hand their result to a callback instead of returning it.
 */
using UnityEngine;
using System.IO;

using ProtoBuf;

[ProtoContract]
public class IFSProject {
	private const int MAJOR_VERSION = 0;
	private const int MINOR_VERSION = 1;

	public IFSProject() {
		cameraSettings = new CameraSettings();
		version = new System.Version(MAJOR_VERSION, MINOR_VERSION, 0, 0);
	}
	[ProtoMember(1)]
	public System.Version version;
	
	[ProtoMember(10)]
	public IFS ifs;
	
	[ProtoMember(20)]
	public CameraSettings cameraSettings;
}

[ProtoContract]
public class ProtoBufSamples {

	[ProtoMember(1)]
	public int someInt;

	[ProtoMember(2)]
	public bool someBoolean;

	[ProtoMember(3, IsRequired = false)]
	public bool someOtherBoolean;
	
	/// <summary>
	/// Follows protobuf-net's ShouldSerialize pattern: someBoolean is written only when it differs
	/// from true.
	/// </summary>
	public bool ShouldSerializesomeBoolean() {
		 bool defaultValue = true;
		 return someBoolean != defaultValue;
	}
}

//IO operations for IFSProject, platform dependent
public static class IFSProjectExtensions {

	public static void SaveToStream(this IFSProject project, Stream stream) {
		GalleryLoader.IFSS.Serialize(stream, project);
	}

	public static void LoadFromStream(Stream stream, System.Action<IFSProject> action) {
		// A null stream gives the callback null.
		action(stream == null ? null : (IFSProject)GalleryLoader.IFSS.Deserialize(stream, null, typeof(IFSProject)));
	}

	public static void SaveToFile(this IFSProject project) {
		ExternalStorage.FileStream(ExternalStorage.GetUniqueFileName(), FileMode.OpenOrCreate, delegate(Stream outputStream) {
			GalleryLoader.IFSS.Serialize(outputStream, project);
		});
	}

	public static void LoadFromFile(string filename, System.Action<IFSProject> action) {
		ExternalStorage.FileStream(filename, FileMode.Open, delegate(Stream inputStream) {
			LoadFromStream(inputStream, action);
		});
	}

	/// <summary>
	/// Rewinds both streams, so both must be seekable, then copies in 8192-byte chunks until Read
	/// returns 0.
	/// </summary>
	public static void CopyStream(this Stream input, Stream output) {
		input.Seek(0, SeekOrigin.Begin);
		output.Seek(0, SeekOrigin.Begin);
		byte[] buffer = new byte[8192];
		int count;
		while ((count = input.Read(buffer, 0, buffer.Length)) > 0) { 
			output.Write(buffer, 0, count);
		}
	}
}
