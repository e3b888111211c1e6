/// <summary>
/// Connection lifecycle states: initializing, connecting, connected, closing and not connected.
/// </summary>
public enum NetStatus
{
	Initializing,
	Connecting,
	Connected,
	ClosingConnection,
	NotConnected
}
