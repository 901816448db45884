/// <summary>
/// Kinds of charge; the host builds one launcher charge of each, plus two variants.
/// </summary>
public enum nadeType {
	frag,
	smoke,
	proxMine,
	remoteMine,
	Impact
}
