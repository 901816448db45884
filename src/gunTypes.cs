/// <summary>
/// The firing modes that the host puts in the gun's Modes, in this order.
/// </summary>
public enum gunTypes {
	single,
	auto,
	burst
}
