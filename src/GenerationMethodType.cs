/// <summary>
/// The wire values 0 and 1 are fixed by IFSSerializer.
/// </summary>
public enum GenerationMethodType {
	Quad = 0,
	Font = 1
}
