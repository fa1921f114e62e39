// Stand-in for the message server, which is not part of this repository: it keeps a first-in
// first-out queue of messages for each client, in memory, and answers one request at a time on
// 127.0.0.1. Usage: MessageServer PORT [SHARED_KEY]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TradingPlatform.MessageClient;

namespace TradingPlatform.MessageServer
{
    public class MessageListener
    {
        private readonly TcpListener _listener;
        private readonly string _sharedKey;
        private readonly Dictionary<string, Queue<string>> _queues = new Dictionary<string, Queue<string>>();

        static void Main(string[] args)
        {
            MessageListener listener = new MessageListener(int.Parse(args[0]), args.Length > 1 ? args[1] : "YOUR_SHARED_KEY");
            Console.WriteLine("Listening on 127.0.0.1:" + listener.Start());
            Thread.Sleep(Timeout.Infinite);
        }

        public MessageListener(int port, string sharedKey)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _sharedKey = sharedKey;
        }

        /// <summary>
        /// Starts serving on a background thread and returns the port it listens on.
        /// </summary>
        public int Start()
        {
            _listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        private void Serve()
        {
            while (true)
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                using (BinaryReader reader = new BinaryReader(stream))
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    string sharedKey = reader.ReadString();
                    string message = reader.ReadString();
                    writer.Write(sharedKey == _sharedKey ? Answer(message.Split(KeyWords.MessageItemSplitter)) : "Refused: wrong shared key");
                }
            }
        }

        private string Answer(string[] items)
        {
            string command = items[0];
            if (command == KeyWords.ClientToServerCmdSendMessage)
            {
                Queue<string> queue = QueueOf(items[1]);
                queue.Enqueue(items[2]);
                return queue.Count.ToString();
            }
            if (command == KeyWords.ClientToServerCmdGetMessage)
            {
                Queue<string> queue = QueueOf(items[1]);
                return queue.Count > 0 ? queue.Dequeue() : KeyWords.MessageNull;
            }
            if (command == KeyWords.ClientToServerCmdClear)
            {
                return Clear(QueueOf(items[1])).ToString();
            }
            if (command == KeyWords.ClientToServerCmdClearAll)
            {
                int removed = 0;
                foreach (Queue<string> queue in _queues.Values)
                {
                    removed += Clear(queue);
                }
                return removed.ToString();
            }
            if (command == KeyWords.ClientToServerCmdStatus)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, Queue<string>> pair in _queues)
                {
                    lines.Add(pair.Key + ": " + pair.Value.Count);
                }
                return string.Join(Environment.NewLine, lines);
            }
            return "Unknown command: " + command;
        }

        private Queue<string> QueueOf(string client)
        {
            if (!_queues.ContainsKey(client))
            {
                _queues[client] = new Queue<string>();
            }
            return _queues[client];
        }

        private static int Clear(Queue<string> queue)
        {
            int removed = queue.Count;
            queue.Clear();
            return removed;
        }
    }
}
