/*
 * This mirrors INetwork, but it sends strings instead of byte arrays and has no byte Receive.
 */
using golf;

public interface INetworkInterface
{
	void ConnectOnly(string ipAddress, int port);
	void ConnectAndListen(string ipAddress, int port);
	void StartListening(string ipAddress, int port);
	bool IsConnected();
	void Send(string message);
	void Send(req r);
	void Receive(req r);
	void CloseConnection();
}
