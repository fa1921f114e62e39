/*
 * Command-line client that builds one request from its arguments, sends it over a TCP remoting
 * connection and prints both what was sent and what came back, each with a timestamp. The
 * arguments are ip, port and command, then, depending on the command, a client name and a message
 * or file path. Request items are joined with the splitter from KeyWords. Files travel as MIME
 * text, and a fetched reply is written to a file unless it equals the null marker. Any exception,
 * including missing arguments or a non-numeric port, is caught and printed.
 */
using ALib;
using ALib.Data.IO.Convertion;
using ALib.Net.Remoting.Tcp;
using System;
using System.IO;

namespace TradingPlatform.MessageClient
{
    class Program
    {
        /// <summary>
        /// Connection used for the single request of this run.
        /// </summary>
        static TcpClient _remotingClientDataProvider;
        static void Main(string[] args)
        {
            try
            {
                string ip = args[0];
                string port = args[1];
                string sentCommand = args[2];
                // int.Parse throws on a non-numeric port, and that exception lands in the catch
                // below.
                _remotingClientDataProvider = new TcpClient(ip, int.Parse(port), "YOUR_SHARED_KEY");
                // Both start empty so the log lines below still work when the command is unknown.
                string sentMessage = "";
                string receivedMessage = "";
                if (sentCommand == "sendfile")
                {
                    GoodValue.Assert(args.Length == 5);
                    string client = args[3];
                    FileInfo file = new FileInfo(args[4]);
                    GoodValue.Assert(file.Exists);
                    string fileMime = MimeConvertor.FileToMime(file.FullName);
                    // The MIME text is one item of the joined request, so it must not hold the
                    // splitter or it would add extra items.
                    GoodValue.Assert(!fileMime.Contains(KeyWords.MessageItemSplitter));
                    // For client "c1" this gives the command keyword, "<M*I*S>", "c1", "<M*I*S>",
                    // then the MIME text.
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { KeyWords.ClientToServerCmdSendMessage, client, fileMime });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else if (sentCommand == "getfile")
                {
                    GoodValue.Assert(args.Length == 5);
                    string client = args[3];
                    FileInfo file = new FileInfo(args[4]);
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { KeyWords.ClientToServerCmdGetMessage, client });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                    // A reply equal to the null marker means there is nothing to fetch, so no file
                    // is written or overwritten.
                    if (receivedMessage != KeyWords.MessageNull)
                    {
                        MimeConvertor.MimeToFile(receivedMessage, file.FullName);
                    }
                }
                else if (sentCommand == "sendmessage")
                {
                    GoodValue.Assert(args.Length == 5);
                    string client = args[3];
                    string message = args[4];
                    GoodValue.Assert(!message.Contains(KeyWords.MessageItemSplitter));
                    // With client "c1" and message "hi" the request is
                    // "sendmessage<M*I*S>c1<M*I*S>hi".
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { KeyWords.ClientToServerCmdSendMessage, client, message });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else if (sentCommand == "getmessage")
                {
                    GoodValue.Assert(args.Length == 4);
                    string client = args[3];
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { KeyWords.ClientToServerCmdGetMessage, client });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else if (sentCommand == KeyWords.ClientToServerCmdClear)
                {
                    GoodValue.Assert(args.Length == 4);
                    string client = args[3];
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { sentCommand, client });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else if (sentCommand == KeyWords.ClientToServerCmdClearAll)
                {
                    GoodValue.Assert(args.Length == 3);
                    // Joining a single item adds no splitter, so the request is just the keyword.
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { sentCommand });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else if (sentCommand == KeyWords.ClientToServerCmdStatus)
                {
                    GoodValue.Assert(args.Length == 3);
                    sentMessage = string.Join(KeyWords.MessageItemSplitter, new string[] { sentCommand });
                    receivedMessage = _remotingClientDataProvider.Request(sentMessage);
                }
                else
                {
                    Console.WriteLine("No such command type:" + sentCommand);
                    // Waits for Enter so the error stays visible. No request was sent, so both log
                    // lines below show an empty message.
                    Console.ReadLine();
                }
                // Only the first 1024 characters are logged, which keeps large MIME payloads off
                // the console.
                Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFF") + ">>" + sentMessage.Substring(0, Math.Min(1024, sentMessage.Length)));
                if (sentCommand == KeyWords.ClientToServerCmdStatus)
                {
                    // Status replies are printed whole, unlike every other reply.
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFF") + "<<" + receivedMessage);
                }
                else
                {
                    Console.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.FFF") + "<<" + receivedMessage.Substring(0, Math.Min(1024, receivedMessage.Length)));
                }
            }
            catch (Exception ex)
            {
                // Prints the exception's type, message and stack trace.
                Console.WriteLine(ex.ToString());
            }
        }
    }

    /// <summary>
    /// Command keywords matched against the third argument, plus the markers that separate request
    /// items and signal an empty reply.
    /// </summary>
    public class KeyWords
    {
        public const string ClientToServerCmdSendFile = "sendfile";
        public const string ClientToServerCmdGetFile = "getfile";
        public const string ClientToServerCmdSendMessage = "sendmessage";
        public const string ClientToServerCmdGetMessage = "getmessage";
        public const string ClientToServerCmdClear = "clear";
        public const string ClientToServerCmdClearAll = "clearall";
        public const string ClientToServerCmdStatus = "status";

        /// <summary>
        /// Placed between request items when they are joined.
        /// </summary>
        public const string MessageItemSplitter = "<M*I*S>";                // Message Item Splitter
        public const string MessageNull = "<NULL>";
    }
}
