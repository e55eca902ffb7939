using UnityEngine;
using System;
using System.IO;

/// <summary>
/// The app's picture folder and the file access the gallery and the editor share.
/// </summary>
public static class ExternalStorage {
	/// <summary>
	/// Null where the platform has no persistent folder.
	/// </summary>
	public static string Dir {
		get {
			string dir = Application.persistentDataPath;
			if (string.IsNullOrEmpty(dir)) return null;
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			return dir;
		}
	}

	public static char DirectorySeparatorChar {
		get { return Path.DirectorySeparatorChar; }
	}

	public static void FileStream(string path, FileMode mode, Action<Stream> action) {
		FileStream(path, mode, FileAccess.ReadWrite, action);
	}

	/// <summary>
	/// A relative path is taken inside Dir. The action gets null when the file can't be opened; the
	/// stream is disposed once the action returns.
	/// </summary>
	public static void FileStream(string path, FileMode mode, FileAccess access, Action<Stream> action) {
		if (!Path.IsPathRooted(path)) path = Path.Combine(Dir, path);
		Stream stream = null;
		try {
			stream = new System.IO.FileStream(path, mode, access);
		} catch (IOException) {
		} catch (UnauthorizedAccessException) {
		}
		using (stream) {
			action(stream);
		}
	}

	public static string GetUniqueFileName() {
		return GetUniqueFileName(".ifs");
	}

	/// <summary>
	/// A time stamp, with a counter when taken; the .ifs and the .jpg of a creation share the name.
	/// </summary>
	public static string GetUniqueFileName(string extension) {
		string name = Path.Combine(Dir, DateTime.Now.ToString("yyyyMMdd_HHmmss"));
		string path = name;
		for (int i = 1; File.Exists(path + ".ifs") || File.Exists(path + ".jpg"); i++) {
			path = name + "_" + i;
		}
		return path + extension;
	}
}
