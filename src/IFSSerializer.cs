/*
 * Implements a protobuf-net TypeModel that turns a fixed set of thirteen types into
 * protocol-buffer bytes and back. The base class asks GetKeyImpl for a type's key, which is its
 * index in knownTypes. It then calls Serialize or Deserialize with that key, and they dispatch to
 * the matching static Write or Read overload. Nested objects and dictionary entries are written as
 * length-delimited sub-items, and their Write and Read overloads call one another recursively.
 * Writers skip fields that hold their default value (zero, null, false, Quad, or 5 for someInt).
 * Readers skip unknown fields and create instances lazily, so an empty message still yields a
 * fresh object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class IFSSerializer : TypeModel {
	/// <summary>
	/// The position of each type in this array is its key. Serialize and Deserialize switch on
	/// those same numbers, 0 to 12, so reordering or inserting an entry here without renumbering
	/// both switches sends objects to the wrong Write or Read overload.
	/// </summary>
	private static readonly Type[] knownTypes =
		new Type[] { typeof(CameraSettings), typeof(GalleryElement.ElementData), typeof(GalleryLoader.GalleryDatabase), typeof(GenerationMethod), typeof(IFS), typeof(IFSProject), typeof(ProtoBufSamples), typeof(QuaternionWrapper), typeof(Transformation), typeof(Vector3Wrapper), typeof(Version), typeof(KeyValuePair<string, GalleryElement.ElementData>), typeof(GenerationMethodType) };

	#region Write methods for root types
	/// <summary>
	/// Writes Position as field 1 and Rotation as field 2, each as a nested length-delimited
	/// message. A null property is left out entirely, so a reader leaves that property as it
	/// already was.
	/// </summary>
	private static void Write(CameraSettings cameraSettings, ProtoWriter protoWriter) {
		// The field layout here covers only the exact type, so an instance of a derived class is
		// rejected rather than written with its extra members silently dropped.
		if (cameraSettings.GetType() != typeof(CameraSettings)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(CameraSettings), cameraSettings.GetType());
		}
		// Nested messages follow one fixed order: field header with WireType.String, StartSubItem,
		// the member's own Write, then EndSubItem. The token from StartSubItem must be passed to
		// the matching EndSubItem so the writer can close the length-prefixed block.
		Vector3Wrapper x1 = cameraSettings.Position;
		if (x1 != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
			SubItemToken token1 = ProtoWriter.StartSubItem(x1, protoWriter);
			Write(x1, protoWriter);
			ProtoWriter.EndSubItem(token1, protoWriter);
		}
		QuaternionWrapper x2 = cameraSettings.Rotation;
		if (x2 != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, protoWriter);
			SubItemToken token2 = ProtoWriter.StartSubItem(x2, protoWriter);
			Write(x2, protoWriter);
			ProtoWriter.EndSubItem(token2, protoWriter);
		}
	}
	
	/// <summary>
	/// Uses field numbers 1, 2, 3 and 5; number 4 is not used by this writer. Position and Scale
	/// share the Vector3Wrapper writer, and Rotation uses the quaternion writer.
	/// </summary>
	private static void Write(GalleryElement.ElementData elementData, ProtoWriter protoWriter) {
		if (elementData.GetType() != typeof(GalleryElement.ElementData)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(GalleryElement.ElementData), elementData.GetType());
		}
		Vector3Wrapper x1 = elementData.Position;
		if (x1 != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
			SubItemToken token1 = ProtoWriter.StartSubItem(x1, protoWriter);
			Write(x1, protoWriter);
			ProtoWriter.EndSubItem(token1, protoWriter);
		}
		QuaternionWrapper x2 = elementData.Rotation;
		if (x2 != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, protoWriter);
			SubItemToken token2 = ProtoWriter.StartSubItem(x2, protoWriter);
			Write(x2, protoWriter);
			ProtoWriter.EndSubItem(token2, protoWriter);
		}
		Vector3Wrapper x3 = elementData.Scale;
		if (x3 != null) {
			ProtoWriter.WriteFieldHeader(3, WireType.String, protoWriter);
			SubItemToken token3 = ProtoWriter.StartSubItem(x3, protoWriter);
			Write(x3, protoWriter);
			ProtoWriter.EndSubItem(token3, protoWriter);
		}
		// Rating is written as a varint only when non-zero. For example, a Rating of 0 produces no
		// bytes, and a Rating of 3 produces the field-5 header followed by the varint 3.
		var x4 = elementData.Rating;
		if (x4!=0) {
			ProtoWriter.WriteFieldHeader(5, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(x4, protoWriter);
		}
	}
	
	/// <summary>
	/// Each dictionary entry becomes one repeated field 1 holding a key/value sub-message, followed
	/// by cameraSettings as field 2. An empty or null dictionary writes no field 1 at all.
	/// </summary>
	private static void Write(GalleryLoader.GalleryDatabase galleryDatabase, ProtoWriter protoWriter) {
		if (galleryDatabase.GetType() != typeof(GalleryLoader.GalleryDatabase)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(GalleryLoader.GalleryDatabase), galleryDatabase.GetType());
		}
		Dictionary<string, GalleryElement.ElementData> database1 = galleryDatabase.database;
		if (database1 != null) {
			foreach (var item in database1) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
				// The entry is a KeyValuePair struct, so null is passed instead of the pair as the
				// object that StartSubItem is given.
				SubItemToken token1 = ProtoWriter.StartSubItem(null, protoWriter);
				Write(item, protoWriter);
				ProtoWriter.EndSubItem(token1, protoWriter);
			}
		}
		CameraSettings x2 = galleryDatabase.cameraSettings;
		if (x2 != null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, protoWriter);
			SubItemToken token2 = ProtoWriter.StartSubItem(x2, protoWriter);
			Write(x2, protoWriter);
			ProtoWriter.EndSubItem(token2, protoWriter);
		}
	}
	
	/// <summary>
	/// Quad is the default and is never written. Only Font reaches the switch, where it is written
	/// as its integer value in field 1. Any value outside the two named members goes to
	/// ThrowEnumException.
	/// </summary>
	private static void Write(GenerationMethod generationMethod, ProtoWriter writer) {
		if (generationMethod.GetType() != typeof(GenerationMethod)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(GenerationMethod), generationMethod.GetType());
		}
		GenerationMethodType x1 = generationMethod.Type;
		if (x1!=GenerationMethodType.Quad) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			switch (x1) {
			case GenerationMethodType.Quad: {
				ProtoWriter.WriteInt32((int)GenerationMethodType.Quad, writer);
				break;
			}
			case GenerationMethodType.Font: {
				ProtoWriter.WriteInt32((int)GenerationMethodType.Font, writer);
				break;
			}
			default: {
				ProtoWriter.ThrowEnumException(writer, x1);
				break;
			}
			}
		}
	}
	
	/// <summary>
	/// Writes each transformation as a repeated nested field 1 in list order. It then writes
	/// maxLevels as a varint in field 2 when non-zero, and GenerationMethodPath as a string in
	/// field 10 when non-null.
	/// </summary>
	private static void Write(IFS iFS, ProtoWriter protoWriter) {
		if (iFS.GetType() != typeof(IFS)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(IFS), iFS.GetType());
		}
		List<Transformation> x1 = iFS.transformations;
		if (x1 != null) {
			foreach (Transformation x in x1) {
				ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
				SubItemToken token1 = ProtoWriter.StartSubItem(x, protoWriter);
				Write(x, protoWriter);
				ProtoWriter.EndSubItem(token1, protoWriter);
			}
		}
		var x2 = iFS.maxLevels;
		if (x2!=0) {
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, protoWriter);
			ProtoWriter.WriteInt32(x2, protoWriter);
		}
		var x3 = iFS.GenerationMethodPath;
		if (x3!=null) {
			ProtoWriter.WriteFieldHeader(10, WireType.String, protoWriter);
			ProtoWriter.WriteString(x3, protoWriter);
		}
	}
	
	/// <summary>
	/// Writes version, ifs and cameraSettings as nested messages in fields 1, 10 and 20. Each one
	/// is left out when null.
	/// </summary>
	private static void Write(IFSProject iFSProject, ProtoWriter protoWriter) {
		if (iFSProject.GetType() != typeof(IFSProject)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(IFSProject), iFSProject.GetType());
		}
		Version x1 = iFSProject.version;
		if (x1 != null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
			SubItemToken token1 = ProtoWriter.StartSubItem(x1, protoWriter);
			Write(x1, protoWriter);
			ProtoWriter.EndSubItem(token1, protoWriter);
		}
		IFS x2 = iFSProject.ifs;
		if (x2 != null) {
			ProtoWriter.WriteFieldHeader(10, WireType.String, protoWriter);
			SubItemToken token2 = ProtoWriter.StartSubItem(x2, protoWriter);
			Write(x2, protoWriter);
			ProtoWriter.EndSubItem(token2, protoWriter);
		}
		CameraSettings x3 = iFSProject.cameraSettings;
		if (x3 != null) {
			ProtoWriter.WriteFieldHeader(20, WireType.String, protoWriter);
			SubItemToken token3 = ProtoWriter.StartSubItem(x3, protoWriter);
			Write(x3, protoWriter);
			ProtoWriter.EndSubItem(token3, protoWriter);
		}
	}
	
	/// <summary>
	/// Each of the three fields has its own rule for being left out, so a reader sees only the
	/// values that differ from what the writer treats as their defaults.
	/// </summary>
	private static void Write(ProtoBufSamples protoBufSamples, ProtoWriter writer) {
		if (protoBufSamples.GetType() != typeof(ProtoBufSamples)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(ProtoBufSamples), protoBufSamples.GetType());
		}
		var x1 = protoBufSamples.someInt;
		// 5 is treated as the default here, not 0. For example, someInt = 5 writes nothing, while
		// someInt = 0 writes the field-1 header and the varint 0.
		if (x1!=5) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(x1, writer);
		}
		// Whether someBoolean is written depends on the object's ShouldSerializesomeBoolean
		// method, not on the value itself, so a false value can still be written.
		if (protoBufSamples.ShouldSerializesomeBoolean()) {
			var x2 = protoBufSamples.someBoolean;
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(x2, writer);
		}
		var x3 = protoBufSamples.someOtherBoolean;
		if (x3) {
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(x3, writer);
		}
	}
	
	/// <summary>
	/// Each component is written as a four-byte Fixed32 float only when it is not 0f. For the
	/// identity rotation (0, 0, 0, 1), only field 4 and its four bytes are emitted. Because -0f
	/// equals 0f, negative zero is also left out, while NaN compares unequal to 0f and is written.
	/// </summary>
	private static void Write(QuaternionWrapper quaternionWrapper, ProtoWriter writer) {
		if (quaternionWrapper.GetType() != typeof(QuaternionWrapper)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(QuaternionWrapper), quaternionWrapper.GetType());
		}
		var x1 = quaternionWrapper.x;
		if (x1!=0f) {
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x1, writer);
		}
		var x2 = quaternionWrapper.y;
		if (x2!=0f) {
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x2, writer);
		}
		var x3 = quaternionWrapper.z;
		if (x3!=0f) {
			ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x3, writer);
		}
		var x4 = quaternionWrapper.w;
		if (x4!=0f) {
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x4, writer);
		}
	}
	
	/// <summary>
	/// Fields 1 to 6 hold the six float coefficients a to f, each left out when 0f. Field 10 holds
	/// the flag, which is left out when false. A reader therefore leaves any absent coefficient at
	/// whatever the target instance already holds.
	/// </summary>
	private static void Write(Transformation transformation, ProtoWriter writer) {
		if (transformation.GetType() != typeof(Transformation)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Transformation), transformation.GetType());
		}
		var x1 = transformation.a;
		if (x1!=0f) {
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x1, writer);
		}
		var x2 = transformation.b;
		if (x2!=0f) {
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x2, writer);
		}
		var x3 = transformation.c;
		if (x3!=0f) {
			ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x3, writer);
		}
		var x4 = transformation.d;
		if (x4!=0f) {
			ProtoWriter.WriteFieldHeader(4, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x4, writer);
		}
		var x5 = transformation.e;
		if (x5!=0f) {
			ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x5, writer);
		}
		var x6 = transformation.f;
		if (x6!=0f) {
			ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x6, writer);
		}
		// The flag is written only when true, so false travels as an absent field 10.
		var x7 = transformation.useStandardCalculation;
		if (x7) {
			ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
			ProtoWriter.WriteBoolean(x7, writer);
		}
	}
	
	/// <summary>
	/// Writes x, y and z as Fixed32 floats in fields 1 to 3, skipping each component that equals
	/// 0f. The zero vector writes an empty sub-message.
	/// </summary>
	private static void Write(Vector3Wrapper vector3Wrapper, ProtoWriter writer) {
		if (vector3Wrapper.GetType() != typeof(Vector3Wrapper)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Vector3Wrapper), vector3Wrapper.GetType());
		}
		var x1 = vector3Wrapper.x;
		if (x1!=0f) {
			ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x1, writer);
		}
		var x2 = vector3Wrapper.y;
		if (x2!=0f) {
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x2, writer);
		}
		var x3 = vector3Wrapper.z;
		if (x3!=0f) {
			ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer);
			ProtoWriter.WriteSingle(x3, writer);
		}
	}
	
	/// <summary>
	/// Writes the four System.Version components as varints in fields 1 to 4. Each is skipped when
	/// it equals exactly 0, so components that System.Version reports as -1 are still written.
	/// </summary>
	private static void Write(Version version, ProtoWriter writer) {
		if (version.GetType() != typeof(Version)) {
			TypeModel.ThrowUnexpectedSubtype(typeof(Version), version.GetType());
		}
		var x1 = version.Major;
		if (x1!=0) {
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
			ProtoWriter.WriteInt32(x1, writer);
		}
		var x2 = version.Minor;
		if (x2!=0) {
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
			ProtoWriter.WriteInt32(x2, writer);
		}
		var x3 = version.Build;
		if (x3!=0) {
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
			ProtoWriter.WriteInt32(x3, writer);
		}
		var x4 = version.Revision;
		if (x4!=0) {
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
			ProtoWriter.WriteInt32(x4, writer);
		}
	}
	#endregion

	#region Read methods for root types
	/// <summary>
	/// Every Read overload for a class follows this pattern. It loops over field headers,
	/// dispatches on the field number, and returns either the instance passed in, filled with the
	/// fields it found, or a new instance when null was passed.
	/// </summary>
	private static CameraSettings Read(CameraSettings cameraSettings, ProtoReader protoReader) {
		int num;
		// ReadFieldHeader returns 0 or less at the end of the current sub-message or stream, which
		// ends the loop. Inside a sub-item, that limit is set by the caller's StartSubItem.
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				// The instance is created only when the first field arrives, and NoteObject
				// registers it with the reader right after construction, before any of its members
				// are filled.
				if (cameraSettings==null) {
					CameraSettings x = new CameraSettings();
					ProtoReader.NoteObject(x, protoReader);
					cameraSettings = x;
				}
				// The existing Position, if any, is passed down so the Vector3Wrapper reader
				// updates it in place. When Position is null, that reader creates and returns a
				// new wrapper, which is then stored.
				Vector3Wrapper x1 = cameraSettings.Position;
				SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
				x1 = IFSSerializer.Read(x1, protoReader);
				ProtoReader.EndSubItem(token1, protoReader);
				if (x1!=null) {
					cameraSettings.Position = x1;
				}
				break;
			}
			case 2: {
				if (cameraSettings==null) {
					CameraSettings x = new CameraSettings();
					ProtoReader.NoteObject(x, protoReader);
					cameraSettings = x;
				}
				QuaternionWrapper x2 = cameraSettings.Rotation;
				SubItemToken token2 = ProtoReader.StartSubItem(protoReader);
				x2 = IFSSerializer.Read(x2, protoReader);
				ProtoReader.EndSubItem(token2, protoReader);
				if (x2!=null) {
					cameraSettings.Rotation = x2;
				}
				break;
			}
			// Unknown field numbers are consumed with SkipField so the reader stays aligned on the
			// next header. Data written with extra fields can therefore still be read.
			default: {
				if (cameraSettings==null) {
					CameraSettings x = new CameraSettings();
					ProtoReader.NoteObject(x, protoReader);
					cameraSettings = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		// A message with no fields at all never enters the loop, so this final check still returns
		// a registered new instance rather than null.
		if (cameraSettings==null) {
			CameraSettings x = new CameraSettings();
			ProtoReader.NoteObject(x, protoReader);
			cameraSettings = x;
		}
		return cameraSettings;
	}
	
	/// <summary>
	/// Reads fields 1, 2 and 3 as nested vector, quaternion and vector messages, merging into any
	/// existing Position, Rotation and Scale. Field 5 is a varint rating, and every other field is
	/// skipped.
	/// </summary>
	private static GalleryElement.ElementData Read(GalleryElement.ElementData elementData, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (elementData==null) {
					GalleryElement.ElementData x = new GalleryElement.ElementData();
					ProtoReader.NoteObject(x, protoReader);
					elementData = x;
				}
				Vector3Wrapper x1 = elementData.Position;
				SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
				x1 = IFSSerializer.Read(x1, protoReader);
				ProtoReader.EndSubItem(token1, protoReader);
				if (x1!=null) {
					elementData.Position = x1;
				}
				break;
			}
			case 2: {
				if (elementData==null) {
					GalleryElement.ElementData x = new GalleryElement.ElementData();
					ProtoReader.NoteObject(x, protoReader);
					elementData = x;
				}
				QuaternionWrapper x2 = elementData.Rotation;
				SubItemToken token2 = ProtoReader.StartSubItem(protoReader);
				x2 = IFSSerializer.Read(x2, protoReader);
				ProtoReader.EndSubItem(token2, protoReader);
				if (x2!=null) {
					elementData.Rotation = x2;
				}
				break;
			}
			case 3: {
				if (elementData==null) {
					GalleryElement.ElementData x = new GalleryElement.ElementData();
					ProtoReader.NoteObject(x, protoReader);
					elementData = x;
				}
				Vector3Wrapper x3 = elementData.Scale;
				SubItemToken token3 = ProtoReader.StartSubItem(protoReader);
				x3 = IFSSerializer.Read(x3, protoReader);
				ProtoReader.EndSubItem(token3, protoReader);
				if (x3!=null) {
					elementData.Scale = x3;
				}
				break;
			}
			// A stream without field 5 leaves Rating untouched, which matches the writer leaving
			// out a zero rating only if the instance already holds 0.
			case 5: {
				if (elementData==null) {
					GalleryElement.ElementData x = new GalleryElement.ElementData();
					ProtoReader.NoteObject(x, protoReader);
					elementData = x;
				}
				elementData.Rating = protoReader.ReadInt32();
				break;
			}
			default: {
				if (elementData==null) {
					GalleryElement.ElementData x = new GalleryElement.ElementData();
					ProtoReader.NoteObject(x, protoReader);
					elementData = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (elementData==null) {
			GalleryElement.ElementData x = new GalleryElement.ElementData();
			ProtoReader.NoteObject(x, protoReader);
			elementData = x;
		}
		return elementData;
	}
	
	/// <summary>
	/// Field 1 entries fill the database dictionary, and field 2 fills cameraSettings through the
	/// CameraSettings reader. A null database is replaced with a new dictionary, while an existing
	/// one is added to rather than cleared.
	/// </summary>
	private static GalleryLoader.GalleryDatabase Read(GalleryLoader.GalleryDatabase galleryDatabase, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (galleryDatabase==null) {
					GalleryLoader.GalleryDatabase x = new GalleryLoader.GalleryDatabase();
					ProtoReader.NoteObject(x, protoReader);
					galleryDatabase = x;
				}
				Dictionary<string, GalleryElement.ElementData> x1 = galleryDatabase.database;
				// When the object already has a dictionary, entries are added to it directly.
				// Otherwise a new one is built and assigned after the loop.
				var newOrExisting1 = x1 ?? new Dictionary<string, GalleryElement.ElementData>();
				// The do/while keeps reading entries as long as the next header repeats this field
				// number. For example, three consecutive field-1 entries are all consumed in one
				// pass. If a field 2 sits between entries, the loop exits and later field-1
				// entries come back through this case, now adding to the dictionary assigned on
				// the first pass.
				var num1 = protoReader.FieldNumber;
				do {
					SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
					// Each entry is read as a key/value sub-message starting from a default pair,
					// so an entry without a key field yields a null key. Adding through
					// ICollection.Add means a null key or a key already in the dictionary makes
					// the Dictionary throw.
					var item1 = Read(default(KeyValuePair<string, GalleryElement.ElementData>), protoReader);
					ProtoReader.EndSubItem(token1, protoReader);
					((ICollection<KeyValuePair<string, GalleryElement.ElementData>>)newOrExisting1).Add(item1);
				} while (protoReader.TryReadFieldHeader(num1));
				// The result is null when entries went into the existing dictionary, so the setter
				// runs only when a new dictionary was created.
				var res1 = (x1==newOrExisting1) ? null : newOrExisting1;
				if (res1!=null) {
					galleryDatabase.database = res1;
				}
				break;
			}
			case 2: {
				if (galleryDatabase==null) {
					GalleryLoader.GalleryDatabase x = new GalleryLoader.GalleryDatabase();
					ProtoReader.NoteObject(x, protoReader);
					galleryDatabase = x;
				}
				CameraSettings x2 = galleryDatabase.cameraSettings;
				SubItemToken token2 = ProtoReader.StartSubItem(protoReader);
				x2 = IFSSerializer.Read(x2, protoReader);
				ProtoReader.EndSubItem(token2, protoReader);
				if (x2!=null) {
					galleryDatabase.cameraSettings = x2;
				}
				break;
			}
			default: {
				if (galleryDatabase==null) {
					GalleryLoader.GalleryDatabase x = new GalleryLoader.GalleryDatabase();
					ProtoReader.NoteObject(x, protoReader);
					galleryDatabase = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (galleryDatabase==null) {
			GalleryLoader.GalleryDatabase x = new GalleryLoader.GalleryDatabase();
			ProtoReader.NoteObject(x, protoReader);
			galleryDatabase = x;
		}
		return galleryDatabase;
	}
	
	/// <summary>
	/// Reads field 1 as an integer and maps it to GenerationMethodType, skipping every other field.
	/// When field 1 is absent, Type keeps the instance's existing value.
	/// </summary>
	private static GenerationMethod Read(GenerationMethod generationMethod, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (generationMethod==null) {
					GenerationMethod x = new GenerationMethod();
					ProtoReader.NoteObject(x, protoReader);
					generationMethod = x;
				}
				var x1 = protoReader.ReadInt32();
				var x2 = GenerationMethodType.Quad;
				// The mapping is by wire value. For example, 0 gives Quad and 1 gives Font, while
				// 2 reaches ThrowEnumException and the read fails instead of storing an undefined
				// enum value.
				switch (x1) {
				case 0:
				{
					x2 = GenerationMethodType.Quad;
					break;
				}
				case 1:
				{
					x2 = GenerationMethodType.Font;
					break;
				}
				default: {
					protoReader.ThrowEnumException(typeof(GenerationMethodType), x1);
					break;
				}
				}
				generationMethod.Type = x2;
				break;
			}
			default: {
				if (generationMethod==null) {
					GenerationMethod x = new GenerationMethod();
					ProtoReader.NoteObject(x, protoReader);
					generationMethod = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (generationMethod==null) {
			GenerationMethod x = new GenerationMethod();
			ProtoReader.NoteObject(x, protoReader);
			generationMethod = x;
		}
		return generationMethod;
	}
	
	/// <summary>
	/// Field 1 entries are appended to transformations, field 2 sets maxLevels and field 10 sets
	/// GenerationMethodPath. As with the gallery dictionary, an existing list is extended in place
	/// and a null one is replaced with a new list.
	/// </summary>
	private static IFS Read(IFS iFS, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (iFS==null) {
					IFS x = new IFS();
					ProtoReader.NoteObject(x, protoReader);
					iFS = x;
				}
				List<Transformation> x1 = iFS.transformations;
				var newOrExisting1 = x1 ?? new List<Transformation>();
				var num1 = protoReader.FieldNumber;
				do {
					// Starting each element from null makes the Transformation reader create a new
					// object per entry, so list items never share an instance.
					Transformation x2 = null;
					SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
					x2 = IFSSerializer.Read(x2, protoReader);
					ProtoReader.EndSubItem(token1, protoReader);
					newOrExisting1.Add(x2);
				} while (protoReader.TryReadFieldHeader(num1));
				var res1 = (x1==newOrExisting1) ? null : newOrExisting1;
				if (res1!=null) {
					iFS.transformations = res1;
				}
				break;
			}
			case 2: {
				if (iFS==null) {
					IFS x = new IFS();
					ProtoReader.NoteObject(x, protoReader);
					iFS = x;
				}
				// A stream without field 2 leaves maxLevels at the instance's value, while the
				// writer leaves it out when it is 0.
				iFS.maxLevels = protoReader.ReadInt32();
				break;
			}
			case 10: {
				if (iFS==null) {
					IFS x = new IFS();
					ProtoReader.NoteObject(x, protoReader);
					iFS = x;
				}
				// The string is assigned only when non-null, so an existing GenerationMethodPath
				// is replaced only by a value actually read.
				var x3 = protoReader.ReadString();
				if (x3!=null) {
					iFS.GenerationMethodPath = x3;
				}
				break;
			}
			default: {
				if (iFS==null) {
					IFS x = new IFS();
					ProtoReader.NoteObject(x, protoReader);
					iFS = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (iFS==null) {
			IFS x = new IFS();
			ProtoReader.NoteObject(x, protoReader);
			iFS = x;
		}
		return iFS;
	}
	
	/// <summary>
	/// Fields 1, 10 and 20 are read as nested Version, IFS and CameraSettings messages. Each is
	/// merged into the project's existing member when one is present, or created otherwise.
	/// </summary>
	private static IFSProject Read(IFSProject iFSProject, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (iFSProject==null) {
					IFSProject x = new IFSProject();
					ProtoReader.NoteObject(x, protoReader);
					iFSProject = x;
				}
				Version x1 = iFSProject.version;
				SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
				x1 = IFSSerializer.Read(x1, protoReader);
				ProtoReader.EndSubItem(token1, protoReader);
				if (x1!=null) {
					iFSProject.version = x1;
				}
				break;
			}
			case 10: {
				if (iFSProject==null) {
					IFSProject x = new IFSProject();
					ProtoReader.NoteObject(x, protoReader);
					iFSProject = x;
				}
				IFS x2 = iFSProject.ifs;
				SubItemToken token2 = ProtoReader.StartSubItem(protoReader);
				x2 = IFSSerializer.Read(x2, protoReader);
				ProtoReader.EndSubItem(token2, protoReader);
				if (x2!=null) {
					iFSProject.ifs = x2;
				}
				break;
			}
			case 20: {
				if (iFSProject==null) {
					IFSProject x = new IFSProject();
					ProtoReader.NoteObject(x, protoReader);
					iFSProject = x;
				}
				CameraSettings x3 = iFSProject.cameraSettings;
				SubItemToken token3 = ProtoReader.StartSubItem(protoReader);
				x3 = IFSSerializer.Read(x3, protoReader);
				ProtoReader.EndSubItem(token3, protoReader);
				if (x3!=null) {
					iFSProject.cameraSettings = x3;
				}
				break;
			}
			default: {
				if (iFSProject==null) {
					IFSProject x = new IFSProject();
					ProtoReader.NoteObject(x, protoReader);
					iFSProject = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (iFSProject==null) {
			IFSProject x = new IFSProject();
			ProtoReader.NoteObject(x, protoReader);
			iFSProject = x;
		}
		return iFSProject;
	}
	
	/// <summary>
	/// Reads someInt from field 1 and the two flags from fields 2 and 3. An absent field leaves the
	/// corresponding member as the instance already holds it.
	/// </summary>
	private static ProtoBufSamples Read(ProtoBufSamples protoBufSamples, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (protoBufSamples==null) {
					ProtoBufSamples x = new ProtoBufSamples();
					ProtoReader.NoteObject(x, protoReader);
					protoBufSamples = x;
				}
				// If field 1 is missing, someInt keeps the value of the new or passed instance. So
				// a written value of 5, which was left out, reads back as 5 only if that is what
				// the instance starts with.
				protoBufSamples.someInt = protoReader.ReadInt32();
				break;
			}
			case 2: {
				if (protoBufSamples==null) {
					ProtoBufSamples x = new ProtoBufSamples();
					ProtoReader.NoteObject(x, protoReader);
					protoBufSamples = x;
				}
				protoBufSamples.someBoolean = protoReader.ReadBoolean();
				break;
			}
			case 3: {
				if (protoBufSamples==null) {
					ProtoBufSamples x = new ProtoBufSamples();
					ProtoReader.NoteObject(x, protoReader);
					protoBufSamples = x;
				}
				protoBufSamples.someOtherBoolean = protoReader.ReadBoolean();
				break;
			}
			default: {
				if (protoBufSamples==null) {
					ProtoBufSamples x = new ProtoBufSamples();
					ProtoReader.NoteObject(x, protoReader);
					protoBufSamples = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (protoBufSamples==null) {
			ProtoBufSamples x = new ProtoBufSamples();
			ProtoReader.NoteObject(x, protoReader);
			protoBufSamples = x;
		}
		return protoBufSamples;
	}
	
	/// <summary>
	/// Each of fields 1 to 4 is a Fixed32 float assigned to x, y, z or w. Absent components keep
	/// their existing values, which pairs with the writer leaving out zeros only when the target
	/// starts at zero.
	/// </summary>
	private static QuaternionWrapper Read(QuaternionWrapper quaternionWrapper, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (quaternionWrapper==null) {
					QuaternionWrapper x = new QuaternionWrapper();
					ProtoReader.NoteObject(x, protoReader);
					quaternionWrapper = x;
				}
				quaternionWrapper.x = protoReader.ReadSingle();
				break;
			}
			case 2: {
				if (quaternionWrapper==null) {
					QuaternionWrapper x = new QuaternionWrapper();
					ProtoReader.NoteObject(x, protoReader);
					quaternionWrapper = x;
				}
				quaternionWrapper.y = protoReader.ReadSingle();
				break;
			}
			case 3: {
				if (quaternionWrapper==null) {
					QuaternionWrapper x = new QuaternionWrapper();
					ProtoReader.NoteObject(x, protoReader);
					quaternionWrapper = x;
				}
				quaternionWrapper.z = protoReader.ReadSingle();
				break;
			}
			case 4: {
				if (quaternionWrapper==null) {
					QuaternionWrapper x = new QuaternionWrapper();
					ProtoReader.NoteObject(x, protoReader);
					quaternionWrapper = x;
				}
				quaternionWrapper.w = protoReader.ReadSingle();
				break;
			}
			default: {
				if (quaternionWrapper==null) {
					QuaternionWrapper x = new QuaternionWrapper();
					ProtoReader.NoteObject(x, protoReader);
					quaternionWrapper = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (quaternionWrapper==null) {
			QuaternionWrapper x = new QuaternionWrapper();
			ProtoReader.NoteObject(x, protoReader);
			quaternionWrapper = x;
		}
		return quaternionWrapper;
	}
	
	/// <summary>
	/// Reads the six float coefficients from fields 1 to 6 and the boolean from field 10. Fields
	/// may arrive in any order, and a repeated field number overwrites the earlier value.
	/// </summary>
	private static Transformation Read(Transformation transformation, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.a = protoReader.ReadSingle();
				break;
			}
			case 2: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.b = protoReader.ReadSingle();
				break;
			}
			case 3: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.c = protoReader.ReadSingle();
				break;
			}
			case 4: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.d = protoReader.ReadSingle();
				break;
			}
			case 5: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.e = protoReader.ReadSingle();
				break;
			}
			case 6: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.f = protoReader.ReadSingle();
				break;
			}
			case 10: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				transformation.useStandardCalculation = protoReader.ReadBoolean();
				break;
			}
			default: {
				if (transformation==null) {
					Transformation x = new Transformation();
					ProtoReader.NoteObject(x, protoReader);
					transformation = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (transformation==null) {
			Transformation x = new Transformation();
			ProtoReader.NoteObject(x, protoReader);
			transformation = x;
		}
		return transformation;
	}
	
	/// <summary>
	/// Reads x, y and z from fields 1 to 3 as Fixed32 floats. An empty sub-message yields a new
	/// wrapper whose components are whatever its constructor sets.
	/// </summary>
	private static Vector3Wrapper Read(Vector3Wrapper vector3Wrapper, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (vector3Wrapper==null) {
					Vector3Wrapper x = new Vector3Wrapper();
					ProtoReader.NoteObject(x, protoReader);
					vector3Wrapper = x;
				}
				vector3Wrapper.x = protoReader.ReadSingle();
				break;
			}
			case 2: {
				if (vector3Wrapper==null) {
					Vector3Wrapper x = new Vector3Wrapper();
					ProtoReader.NoteObject(x, protoReader);
					vector3Wrapper = x;
				}
				vector3Wrapper.y = protoReader.ReadSingle();
				break;
			}
			case 3: {
				if (vector3Wrapper==null) {
					Vector3Wrapper x = new Vector3Wrapper();
					ProtoReader.NoteObject(x, protoReader);
					vector3Wrapper = x;
				}
				vector3Wrapper.z = protoReader.ReadSingle();
				break;
			}
			default: {
				if (vector3Wrapper==null) {
					Vector3Wrapper x = new Vector3Wrapper();
					ProtoReader.NoteObject(x, protoReader);
					vector3Wrapper = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (vector3Wrapper==null) {
			Vector3Wrapper x = new Vector3Wrapper();
			ProtoReader.NoteObject(x, protoReader);
			vector3Wrapper = x;
		}
		return vector3Wrapper;
	}
	
	/// <summary>
	/// System.Version has read-only components, so each field rebuilds the whole object rather than
	/// setting one member. A Version passed in is therefore never modified; the returned one is a
	/// new instance.
	/// </summary>
	private static Version Read(Version version, ProtoReader protoReader) {
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				if (version==null) {
					Version x = new Version(0, 0, 0, 0);
					ProtoReader.NoteObject(x, protoReader);
					version = x;
				}
				var x1 = protoReader.ReadInt32();
				// Build and Revision are clamped with Math.Max because System.Version reports an
				// undefined part as -1 and its four-argument constructor rejects negatives. For
				// example, a passed-in Version(1, 2), whose Build and Revision are -1, becomes
				// Version(x1, 2, 0, 0).
				version = new Version(x1, version.Minor, Math.Max(0, version.Build), Math.Max(0, version.Revision));
				break;
			}
			case 2: {
				if (version==null) {
					Version x = new Version(0, 0, 0, 0);
					ProtoReader.NoteObject(x, protoReader);
					version = x;
				}
				var x2 = protoReader.ReadInt32();
				version = new Version(version.Major, x2, Math.Max(0, version.Build), Math.Max(0, version.Revision));
				break;
			}
			case 3: {
				if (version==null) {
					Version x = new Version(0, 0, 0, 0);
					ProtoReader.NoteObject(x, protoReader);
					version = x;
				}
				// The value read from the stream goes to the constructor unclamped, so a negative
				// Build or Revision in the data makes the constructor throw
				// ArgumentOutOfRangeException.
				var x3 = protoReader.ReadInt32();
				version = new Version(version.Major, version.Minor, x3, Math.Max(0, version.Revision));
				break;
			}
			case 4: {
				if (version==null) {
					Version x = new Version(0, 0, 0, 0);
					ProtoReader.NoteObject(x, protoReader);
					version = x;
				}
				var x4 = protoReader.ReadInt32();
				version = new Version(version.Major, version.Minor, Math.Max(0, version.Build), x4);
				break;
			}
			default: {
				if (version==null) {
					Version x = new Version(0, 0, 0, 0);
					ProtoReader.NoteObject(x, protoReader);
					version = x;
				}
				protoReader.SkipField();
				break;
			}
			}
		}
		if (version==null) {
			Version x = new Version(0, 0, 0, 0);
			ProtoReader.NoteObject(x, protoReader);
			version = x;
		}
		return version;
	}
	#endregion

	#region Write methods for contract types
	/// <summary>
	/// Writes a dictionary entry as a two-field message: the key as a string in field 1 and the
	/// value as a nested ElementData message in field 2. Either one is left out when null.
	/// </summary>
	private static void Write(KeyValuePair<string, GalleryElement.ElementData> keyValuePair, ProtoWriter protoWriter) {
		var x1 = keyValuePair.Key;
		if (x1!=null) {
			ProtoWriter.WriteFieldHeader(1, WireType.String, protoWriter);
			ProtoWriter.WriteString(x1, protoWriter);
		}
		var x2 = keyValuePair.Value;
		if (x2!=null) {
			ProtoWriter.WriteFieldHeader(2, WireType.String, protoWriter);
			SubItemToken token1 = ProtoWriter.StartSubItem(x2, protoWriter);
			Write(x2, protoWriter);
			ProtoWriter.EndSubItem(token1, protoWriter);
		}
	}
	#endregion

	#region Read methods for contract types
	/// <summary>
	/// The pair is a struct, so fields are collected into locals and a new pair is returned.
	/// Nothing is set on the argument.
	/// </summary>
	private static KeyValuePair<string, GalleryElement.ElementData> Read(KeyValuePair<string, GalleryElement.ElementData> result, ProtoReader protoReader) {
		// The locals start from the incoming pair. When the gallery reader passes a default pair,
		// this means a null key and a null value until the matching fields are read.
		string x = result.Key;
		GalleryElement.ElementData x1 = result.Value;
		int num;
		while ((num = protoReader.ReadFieldHeader()) > 0) {
			switch (num) {
			case 1: {
				var x2 = protoReader.ReadString();
				if (x2!=null) {
					x = x2;
				}
				break;
			}
			case 2: {
				GalleryElement.ElementData x3 = x1;
				SubItemToken token1 = ProtoReader.StartSubItem(protoReader);
				x3 = IFSSerializer.Read(x3, protoReader);
				ProtoReader.EndSubItem(token1, protoReader);
				if (x3!=null) {
					x1 = x3;
				}
				break;
			}
			default: {
				protoReader.SkipField();
				break;
			}
			}
		}
		// If no field 2 was present, the returned value stays as it started, which is null for a
		// default pair.
		return new KeyValuePair<string, GalleryElement.ElementData>(x, x1);
	}
	#endregion

	#region Write methods for contract types
	/// <summary>
	/// Unlike the GenerationMethod writer, this writes field 1 even for Quad, so a standalone enum
	/// value always produces a header and a varint.
	/// </summary>
	private static void Write(GenerationMethodType generationMethodType, ProtoWriter writer) {
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
		switch (generationMethodType) {
		case GenerationMethodType.Quad: {
			ProtoWriter.WriteInt32((int)GenerationMethodType.Quad, writer);
			break;
		}
		case GenerationMethodType.Font: {
			ProtoWriter.WriteInt32((int)GenerationMethodType.Font, writer);
			break;
		}
		default: {
			ProtoWriter.ThrowEnumException(writer, generationMethodType);
			break;
		}
		}
	}
	#endregion

	#region Read methods for contract types
	/// <summary>
	/// Reads one integer and maps 0 to Quad and 1 to Font, throwing for any other value. The
	/// incoming argument is not used in the result.
	/// </summary>
	private static GenerationMethodType Read(GenerationMethodType generationMethodType, ProtoReader protoReader) {
		var x1 = protoReader.ReadInt32();
		// Quad is the starting value, so the only path that returns without assigning x2 is the
		// throwing default case.
		var x2 = GenerationMethodType.Quad;
		switch (x1) {
		case 0:
		{
			x2 = GenerationMethodType.Quad;
			break;
		}
		case 1:
		{
			x2 = GenerationMethodType.Font;
			break;
		}
		default: {
			protoReader.ThrowEnumException(typeof(GenerationMethodType), x1);
			break;
		}
		}
		return x2;
	}
	#endregion


	/// <summary>
	/// Array.IndexOf returns -1 for a type not listed in knownTypes, which the base class takes to
	/// mean this model does not handle that type.
	/// </summary>
	protected override int GetKeyImpl(Type value) {
		return Array.IndexOf(IFSSerializer.knownTypes, value);
	}

	/// <summary>
	/// The key is the index from GetKeyImpl, and the cast must match that index's entry in
	/// knownTypes. A key outside 0 to 12 writes nothing.
	/// </summary>
	protected override void Serialize(int num, object obj, ProtoWriter protoWriter) {
		switch (num) {
		case 0:
			IFSSerializer.Write((CameraSettings)obj, protoWriter);
			break;
		case 1:
			IFSSerializer.Write((GalleryElement.ElementData)obj, protoWriter);
			break;
		case 2:
			IFSSerializer.Write((GalleryLoader.GalleryDatabase)obj, protoWriter);
			break;
		case 3:
			IFSSerializer.Write((GenerationMethod)obj, protoWriter);
			break;
		case 4:
			IFSSerializer.Write((IFS)obj, protoWriter);
			break;
		case 5:
			IFSSerializer.Write((IFSProject)obj, protoWriter);
			break;
		case 6:
			IFSSerializer.Write((ProtoBufSamples)obj, protoWriter);
			break;
		case 7:
			IFSSerializer.Write((QuaternionWrapper)obj, protoWriter);
			break;
		case 8:
			IFSSerializer.Write((Transformation)obj, protoWriter);
			break;
		case 9:
			IFSSerializer.Write((Vector3Wrapper)obj, protoWriter);
			break;
		case 10:
			IFSSerializer.Write((Version)obj, protoWriter);
			break;
		case 11:
			IFSSerializer.Write((KeyValuePair<string, GalleryElement.ElementData>)obj, protoWriter);
			break;
		case 12:
			IFSSerializer.Write((GenerationMethodType)obj, protoWriter);
			break;
		}
	}

	/// <summary>
	/// Each case passes the existing object so the Read overload can merge into it. The Read
	/// overloads for the classes create an instance when obj is null.
	/// </summary>
	protected override object Deserialize(int num, object obj, ProtoReader protoReader) {
		switch (num) {
		case 0:
			return IFSSerializer.Read((CameraSettings)obj, protoReader);
		case 1:
			return IFSSerializer.Read((GalleryElement.ElementData)obj, protoReader);
		case 2:
			return IFSSerializer.Read((GalleryLoader.GalleryDatabase)obj, protoReader);
		case 3:
			return IFSSerializer.Read((GenerationMethod)obj, protoReader);
		case 4:
			return IFSSerializer.Read((IFS)obj, protoReader);
		case 5:
			return IFSSerializer.Read((IFSProject)obj, protoReader);
		case 6:
			return IFSSerializer.Read((ProtoBufSamples)obj, protoReader);
		case 7:
			return IFSSerializer.Read((QuaternionWrapper)obj, protoReader);
		case 8:
			return IFSSerializer.Read((Transformation)obj, protoReader);
		case 9:
			return IFSSerializer.Read((Vector3Wrapper)obj, protoReader);
		case 10:
			return IFSSerializer.Read((Version)obj, protoReader);
		case 11:
			// The two value types cannot be unboxed from null, so a null obj is replaced with the
			// type's default before reading: an empty pair here and Quad for the enum.
			return IFSSerializer.Read((obj!=null) ? (KeyValuePair<string, GalleryElement.ElementData>)obj : default(KeyValuePair<string, GalleryElement.ElementData>), protoReader);
		case 12:
			return IFSSerializer.Read((obj!=null) ? (GenerationMethodType)obj : GenerationMethodType.Quad, protoReader);
		}
		// Only a key outside 0 to 12 reaches this point, and it returns null without touching the
		// reader.
		return null;
	}
}
