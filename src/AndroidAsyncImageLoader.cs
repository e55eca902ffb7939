using System;
using System.IO;
using System.Threading;

public class AsyncImageTask {
	private volatile bool isDone;
	private int originalWidth, originalHeight;

	public bool IsDone { get { return isDone; } }
	public int OriginalWidth { get { return originalWidth; } }
	public int OriginalHeight { get { return originalHeight; } }

	internal void Finish(int width, int height) {
		originalWidth = width;
		originalHeight = height;
		// The volatile write comes last, so whoever sees IsDone also sees the sizes.
		isDone = true;
	}
}

public static class AndroidAsyncImageLoader {
	public static AsyncImageTask LoadTexture(string path, int nativeTextureId) {
		AsyncImageTask task = new AsyncImageTask();
		ThreadPool.QueueUserWorkItem(delegate(object state) {
			int width = 0, height = 0;
			try {
				using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
					if (!ReadSize(stream, out width, out height))
						width = height = 0;
				}
			} catch (Exception) {
				width = height = 0;
			} finally {
				// Filling the GL texture nativeTextureId with the pixels is the device's part and is not rebuilt.
				task.Finish(width, height);
			}
		});
		return task;
	}

	/// <summary>
	/// Walks the JPEG markers up to the frame header (SOFn) and reads the size from it.
	/// </summary>
	static bool ReadSize(Stream stream, out int width, out int height) {
		width = height = 0;
		byte[] buffer = new byte[5];
		if (!ReadFully(stream, buffer, 2) || buffer[0] != 0xFF || buffer[1] != 0xD8)
			return false;
		while (true) {
			int b = stream.ReadByte();
			if (b != 0xFF)
				return false;
			while (b == 0xFF)
				b = stream.ReadByte();
			if (b <= 0)
				return false;
			// TEM, RSTn and SOI stand alone without a length.
			if (b == 0x01 || (b >= 0xD0 && b <= 0xD8))
				continue;
			if (b == 0xD9 || b == 0xDA)
				return false;
			if (!ReadFully(stream, buffer, 2))
				return false;
			int length = (buffer[0] << 8) | buffer[1];
			if (length < 2)
				return false;
			if (b >= 0xC0 && b <= 0xCF && b != 0xC4 && b != 0xC8 && b != 0xCC) {
				if (length < 7 || !ReadFully(stream, buffer, 5))
					return false;
				height = (buffer[1] << 8) | buffer[2];
				width = (buffer[3] << 8) | buffer[4];
				return true;
			}
			stream.Seek(length - 2, SeekOrigin.Current);
		}
	}

	static bool ReadFully(Stream stream, byte[] buffer, int count) {
		int read = 0;
		while (read < count) {
			int n = stream.Read(buffer, read, count - read);
			if (n <= 0)
				return false;
			read += n;
		}
		return true;
	}
}
