public class NetStats
{
    public string address;
    public int port;
    public int rtt;
}
