// Stand-in for ALib's TcpClient class: ALib is not in this repository. It sends the shared key and
// the message as length-prefixed strings and reads one reply string.
using System.IO;
using System.Net.Sockets;

namespace ALib.Net.Remoting.Tcp
{
    public class TcpClient
    {
        private readonly string _ip;
        private readonly int _port;
        private readonly string _sharedKey;

        public TcpClient(string ip, int port, string sharedKey)
        {
            _ip = ip;
            _port = port;
            _sharedKey = sharedKey;
        }

        public string Request(string message)
        {
            using (System.Net.Sockets.TcpClient client = new System.Net.Sockets.TcpClient(_ip, _port))
            using (NetworkStream stream = client.GetStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                writer.Write(_sharedKey);
                writer.Write(message);
                writer.Flush();
                return reader.ReadString();
            }
        }
    }
}
