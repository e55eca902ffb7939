using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// An image file that carries metadata.
/// </summary>
public interface IMetaImageFile {
	void Save(Stream stream);
}

/// <summary>
/// A JPEG whose metadata goes into APP10 segments that begin with "IFSPROJECT\0", written right
/// after SOI and the leading APP0 (JFIF) segments.
/// </summary>
public class JpegImageFile : IMetaImageFile {
	public const int AppMarker = 0xEA;
	public static readonly byte[] Signature = { (byte)'I', (byte)'F', (byte)'S', (byte)'P', (byte)'R', (byte)'O', (byte)'J', (byte)'E', (byte)'C', (byte)'T', 0 };
	// The length field counts itself and is 16 bits: 65535 - 2 - signature.
	private static readonly int MaxChunk = 65533 - Signature.Length;

	private byte[] jpeg;
	private List<JpegSegment> segments;
	private int scanStart;
	private byte[] metaData;

	public JpegImageFile(byte[] jpeg) {
		segments = JpegSegment.ReadHeader(jpeg, out scanStart);
		this.jpeg = jpeg;
	}

	public void SetMetaData(byte[] bytes) {
		metaData = bytes;
	}

	public void Save(Stream stream) {
		stream.Write(jpeg, 0, 2);
		bool written = false;
		for (int i = 0; i < segments.Count; i++) {
			JpegSegment s = segments[i];
			if (!written && s.marker != 0xE0) {
				WriteMetaData(stream);
				written = true;
			}
			// Segments of ours already in the JPEG are replaced when metadata was put in.
			if (metaData == null || !s.IsOurs(jpeg))
				stream.Write(jpeg, s.start, s.end - s.start);
		}
		if (!written)
			WriteMetaData(stream);
		stream.Write(jpeg, scanStart, jpeg.Length - scanStart);
	}

	private void WriteMetaData(Stream stream) {
		if (metaData == null)
			return;
		int offset = 0;
		do {
			int count = Math.Min(MaxChunk, metaData.Length - offset);
			int length = 2 + Signature.Length + count;
			stream.WriteByte(0xFF);
			stream.WriteByte((byte)AppMarker);
			stream.WriteByte((byte)(length >> 8));
			stream.WriteByte((byte)length);
			stream.Write(Signature, 0, Signature.Length);
			stream.Write(metaData, offset, count);
			offset += count;
		} while (offset < metaData.Length);
	}
}

/// <summary>
/// A marker segment of a JPEG header: start is its first 0xFF (fill bytes included), end is one
/// past its payload.
/// </summary>
public class JpegSegment {
	public int marker, start, payloadStart, end;

	public bool IsOurs(byte[] data) {
		if (marker != JpegImageFile.AppMarker || end - payloadStart < JpegImageFile.Signature.Length)
			return false;
		for (int i = 0; i < JpegImageFile.Signature.Length; i++) {
			if (data[payloadStart + i] != JpegImageFile.Signature[i])
				return false;
		}
		return true;
	}

	/// <summary>
	/// The header segments of the JPEG file at path, with all its bytes in data.
	/// </summary>
	public static List<JpegSegment> ReadHeader(string path, out byte[] data) {
		data = File.ReadAllBytes(path);
		int scanStart;
		return ReadHeader(data, out scanStart);
	}

	/// <summary>
	/// Walks the markers from SOI up to SOS (or EOI) and returns the segments with a length; scanStart
	/// is where SOS (or EOI) begins. Returns null when the data is no well-formed JPEG header.
	/// </summary>
	public static List<JpegSegment> ReadHeader(byte[] data, out int scanStart) {
		scanStart = -1;
		if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
			return null;
		List<JpegSegment> segments = new List<JpegSegment>();
		int pos = 2;
		while (true) {
			if (pos >= data.Length || data[pos] != 0xFF)
				return null;
			int start = pos;
			while (pos < data.Length && data[pos] == 0xFF)
				pos++;
			if (pos >= data.Length || data[pos] == 0x00)
				return null;
			int marker = data[pos++];
			// TEM, RSTn and SOI stand alone without a length.
			if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD8))
				continue;
			if (marker == 0xD9 || marker == 0xDA) {
				scanStart = start;
				return segments;
			}
			if (pos + 2 > data.Length)
				return null;
			int length = (data[pos] << 8) | data[pos + 1];
			if (length < 2 || pos + length > data.Length)
				return null;
			JpegSegment s = new JpegSegment();
			s.marker = marker;
			s.start = start;
			s.payloadStart = pos + 2;
			s.end = pos + length;
			segments.Add(s);
			pos += length;
		}
	}
}

public static class MetaData {
	/// <summary>
	/// Puts the whole content of bytes, whatever its Position, into the image's metadata, replacing
	/// what was put before.
	/// </summary>
	public static void InsertByteStream(IMetaImageFile file, MemoryStream bytes) {
		((JpegImageFile)file).SetMetaData(bytes.ToArray());
	}

	/// <summary>
	/// Hands action a seekable stream over the metadata bytes of the image at path, or null when
	/// the file holds none, can't be read or is no JPEG.
	/// </summary>
	public static void ExtractByteStream(string path, Action<Stream> action) {
		MemoryStream result = null;
		try {
			byte[] data;
			List<JpegSegment> segments = JpegSegment.ReadHeader(path, out data);
			if (segments != null) {
				foreach (JpegSegment s in segments) {
					if (s.IsOurs(data)) {
						if (result == null)
							result = new MemoryStream();
						int from = s.payloadStart + JpegImageFile.Signature.Length;
						result.Write(data, from, s.end - from);
					}
				}
			}
		} catch (IOException) {
			result = null;
		}
		if (result != null)
			result.Position = 0;
		action(result);
	}
}
