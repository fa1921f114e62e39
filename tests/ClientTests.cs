/*
 * Drives the client by invoking its assembly's entry point with host, port and command words while
 * the console is redirected, then checks the printed replies against the listener's per-client
 * queues. Run returns everything the client printed, and Reply keeps only the text after the first
 * "<<" marker, so the assertions depend on the client printing the server's answer after that
 * marker.
 */
using System;
using System.IO;
using System.Linq;
using TradingPlatform.MessageClient;
using TradingPlatform.MessageServer;
using Xunit;

namespace TradingPlatform.MessageClient.Tests
{
    /// <summary>
    /// Runs the client through its entry point, as its users do, against a fresh message server
    /// stand-in on loopback for each test.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, and Start returns the one chosen; the listener
        /// refuses any request whose key differs from this string.
        /// </summary>
        private readonly string _port = new MessageListener(0, "YOUR_SHARED_KEY").Start().ToString();

        private string Run(params string[] commandArgs)
        {
            using (StringWriter output = new StringWriter())
            {
                Console.SetOut(output);
                // An empty reader means any read from standard input sees end of input at once
                // instead of waiting for a user.
                Console.SetIn(new StringReader(""));
                // The order the entry point expects is host, port, then the command and its
                // arguments.
                string[] args = new string[] { "127.0.0.1", _port }.Concat(commandArgs).ToArray();
                typeof(KeyWords).Assembly.EntryPoint.Invoke(null, new object[] { args });
                return output.ToString();
            }
        }

        private string Reply(params string[] commandArgs)
        {
            string output = Run(commandArgs);
            // If "<<" is absent, IndexOf gives -1 and the output from its second character is
            // returned; TrimEnd drops only trailing whitespace, such as the final newline.
            return output.Substring(output.IndexOf("<<") + 2).TrimEnd();
        }

        [Fact]
        public void ErrorPathsPrintAndSendNothing()
        {
            Assert.Contains("No such command type:bogus", Run("bogus", "alice"));
            Assert.Contains("GoodValue assertion failed", Run("getmessage"));
            Assert.Contains("GoodValue assertion failed", Run("sendmessage", "alice", "a" + KeyWords.MessageItemSplitter + "b"));
            // Alice's queue is still empty after the three failed runs, which shows that none of
            // them reached the server.
            Assert.Equal(KeyWords.MessageNull, Reply("getmessage", "alice"));
        }

        [Fact]
        public void SendMessageThenGetMessageComesBackInOrder()
        {
            // The send reply is the queue length after enqueueing: 1, then 2.
            Assert.Equal("1", Reply("sendmessage", "alice", "first"));
            Assert.Equal("2", Reply("sendmessage", "alice", "second"));
            Assert.Equal("first", Reply("getmessage", "alice"));
            Assert.Equal("second", Reply("getmessage", "alice"));
            Assert.Equal(KeyWords.MessageNull, Reply("getmessage", "alice"));
        }

        [Fact]
        public void ClearClearAllAndStatus()
        {
            Reply("sendmessage", "alice", "a");
            Reply("sendmessage", "bob", "b1");
            Reply("sendmessage", "bob", "b2");
            // Clear answers with the count removed, but alice keeps her entry, so status still
            // lists her with 0.
            Assert.Equal("1", Reply("clear", "alice"));
            Assert.Equal("alice: 0" + Environment.NewLine + "bob: 2", Reply("status"));
            // The result is 2: alice's 0 plus bob's 2.
            Assert.Equal("2", Reply("clearall"));
            Assert.Equal("alice: 0" + Environment.NewLine + "bob: 0", Reply("status"));
        }

        [Fact]
        public void SendFileThenGetFileRoundTripsBytes()
        {
            // The bytes include zero, 255 and a CR LF pair, so a text or line-ending change on the
            // way would fail the comparison.
            byte[] bytes = new byte[] { 0, 255, 13, 10, 60, 42, 1 };
            string source = Path.GetTempFileName();
            string target = Path.GetTempFileName();
            File.WriteAllBytes(source, bytes);
            Reply("sendfile", "alice", source);
            Reply("getfile", "alice", target);
            Assert.Equal(bytes, File.ReadAllBytes(target));
            // With the queue empty, getfile answers MessageNull and leaves the target file as it
            // was.
            Assert.Equal(KeyWords.MessageNull, Reply("getfile", "alice", target));
            Assert.Equal(bytes, File.ReadAllBytes(target));
        }
    }
}
