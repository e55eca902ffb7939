using System.Collections.Generic;
using System.IO;
using System.Threading;

public class AsyncImageTask {
	private volatile bool isDone;
	private int originalWidth, originalHeight;

	public bool IsDone { get { return isDone; } }
	public int OriginalWidth { get { return originalWidth; } }
	public int OriginalHeight { get { return originalHeight; } }

	public void Finish(int width, int height) {
		originalWidth = width;
		originalHeight = height;
		// The volatile write comes last, so whoever sees IsDone also sees the sizes.
		isDone = true;
	}
}

public static class AndroidAsyncImageLoader {
	/// <summary>
	/// Reads the image on a worker thread and reports its size from the JPEG's frame header (SOFn);
	/// sizes stay 0 where it can't be read.
	/// </summary>
	public static AsyncImageTask LoadTexture(string path, int nativeTextureId) {
		AsyncImageTask task = new AsyncImageTask();
		ThreadPool.QueueUserWorkItem(delegate(object state) {
			int width = 0, height = 0;
			try {
				byte[] data;
				List<JpegSegment> segments = JpegSegment.ReadHeader(path, out data);
				if (segments != null) {
					foreach (JpegSegment s in segments) {
						if (s.marker >= 0xC0 && s.marker <= 0xCF && s.marker != 0xC4 && s.marker != 0xC8 && s.marker != 0xCC && s.end - s.payloadStart >= 5) {
							height = (data[s.payloadStart + 1] << 8) | data[s.payloadStart + 2];
							width = (data[s.payloadStart + 3] << 8) | data[s.payloadStart + 4];
							break;
						}
					}
				}
			} catch (IOException) {
			} finally {
				// Filling the GL texture nativeTextureId with the pixels is the device's part and is not rebuilt.
				task.Finish(width, height);
			}
		});
		return task;
	}
}
