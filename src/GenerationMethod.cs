/*
 * Holds a serializable generation method type and calls OnChange, if a listener is attached, each
 * time Type is assigned, even to the same value.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class GenerationMethod {
	public delegate void ChangeHandler(GenerationMethod method);
	public ChangeHandler OnChange;

	GenerationMethodType type;
	[ProtoMember(1)]
	public GenerationMethodType Type {
		get {return type;}
		set {type = value;
			if (OnChange != null)
				OnChange(this);
		}
	}
}
