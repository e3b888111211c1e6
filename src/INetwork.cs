// INetwork.cs

public interface INetwork
{
	/// <summary>
	/// Transport contract for connecting, listening, sending and receiving raw bytes or golf.req
	/// messages, and closing the connection.
	/// </summary>
	void ConnectOnly(string ipAddress, int port);
	void ConnectAndListen(string ipAddress, int port);
	void StartListening(string ipAddress, int port);
	bool IsConnected();
	void Send(byte[] byteArray);
	void Send(golf.req r);
	void Receive(golf.req r);
	void Receive (byte[] byteArray);
	void CloseConnection();
}
