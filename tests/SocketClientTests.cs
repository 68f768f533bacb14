using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace sollaria.Tests
{
    /// <summary>
    /// 两个TCP客户端对本机 127.0.0.1 上的监听者的测试
    /// </summary>
    public class SocketClientTests
    {
        /// <summary>
        /// Bounds every accept, read and event wait, so a missing message ends the test with a
        /// timeout instead of a hang.
        /// </summary>
        static readonly TimeSpan timeout = TimeSpan.FromSeconds(5);

        static int Closed_port()
        {
            // Port 0 lets the system choose a free port; once the listener stops, nothing listens
            // there unless another process takes the port in the meantime.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Loops because ReadAsync can return fewer bytes than asked for, and stops early on 0,
        /// which means the peer shut down its sending side. The result can therefore be shorter
        /// than length: after a close, Read(stream, 1) gives an empty array, and the tests check
        /// for that.
        /// </summary>
        static async Task<byte[]> Read(NetworkStream stream, int length)
        {
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = await stream.ReadAsync(buffer, read, length - read).WaitAsync(timeout);
                if (n == 0)
                {
                    break;
                }
                read += n;
            }
            return buffer.Take(read).ToArray();
        }

        [Fact]
        public async Task SocketClient_sends_and_raises_the_servers_message()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var client = new SocketUtil.SocketClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                // Lets the test thread wait for bytes that the event hands over from the client's
                // receive thread.
                var received = new BlockingCollection<byte[]>();
                client.OnmessageEvent += bytes => received.Add(bytes);

                // Connect can succeed before the accept because the listener queues the pending
                // connection.
                Assert.True(client.Connect());
                using TcpClient server = await listener.AcceptTcpClientAsync().WaitAsync(timeout);
                NetworkStream stream = server.GetStream();

                client.SendMessage(new byte[] { 0x55, 0x00, 0x01 });
                Assert.Equal(new byte[] { 0x55, 0x00, 0x01 }, await Read(stream, 3));

                byte[] message = { 1, 2, 3, 4, 5, 6, 7, 8 };
                stream.Write(message, 0, message.Length);
                // TryTake returns false if the event has not fired within the timeout.
                Assert.True(received.TryTake(out byte[] bytes, timeout));
                Assert.Equal(message, bytes);

                //少于8字节的消息只交出收到的字节
                stream.Write(message, 0, 3);
                Assert.True(received.TryTake(out bytes, timeout));
                Assert.Equal(new byte[] { 1, 2, 3 }, bytes);

                //服务器关闭连接后, 客户端也关闭它的一端
                server.Client.Shutdown(SocketShutdown.Send);
                // The empty result shows that the client closed its side in answer to the server's
                // shutdown.
                Assert.Empty(await Read(stream, 1));
            }
            finally
            {
                // Stops the listener even when an assertion throws.
                listener.Stop();
            }
        }

        [Fact]
        public void SocketClient_connect_to_a_closed_port_throws()
        {
            var client = new SocketUtil.SocketClient("127.0.0.1", Closed_port());
            // ThrowsAny also accepts types derived from SocketException.
            Assert.ThrowsAny<SocketException>(() => client.Connect());
        }

        [Fact]
        public async Task CsSocketClient_sends_receives_a_message_sent_on_accept_and_breaks()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                //服务器一接受连接就发送: 消息大于一次接收的4096字节, 其余部分在下一次检查时仍未读
                byte[] message = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
                // The write runs on its own task right after the accept, so the data can arrive
                // before the test reaches any later step.
                Task<TcpClient> accepted = Task.Run(async () =>
                {
                    TcpClient accepted_client = await listener.AcceptTcpClientAsync();
                    accepted_client.GetStream().Write(message, 0, message.Length);
                    return accepted_client;
                });

                var client = new Cs.CsSocketClient();
                var lengths = new List<int>();
                var all_received = new TaskCompletionSource<bool>();
                // The lengths list is locked because the handler runs on the client's receive
                // thread. The task completes once the chunks add up to at least 5000 bytes.
                client.SendReceEnvent += (buf, length) =>
                {
                    lock (lengths)
                    {
                        lengths.Add(length);
                        if (lengths.Sum() >= message.Length)
                        {
                            all_received.TrySetResult(true);
                        }
                    }
                };

                Assert.True(client.SocketConnect(new Cs.CsSocketClient.SocketClientIP { strIpAddress = "127.0.0.1", nPort = ((IPEndPoint)listener.LocalEndpoint).Port }));
                using TcpClient server = await accepted.WaitAsync(timeout);
                // WhenAny is used so that missing bytes fail the sum check below instead of
                // hanging the test.
                await Task.WhenAny(all_received.Task, Task.Delay(timeout));
                Assert.Equal(message.Length, lengths.Sum());

                NetworkStream stream = server.GetStream();
                Assert.True(client.SocketSend(new byte[] { 0x55, 0xff }));
                Assert.Equal(new byte[] { 0x55, 0xff }, await Read(stream, 2));

                Assert.True(client.SocketBreak());
                Assert.Empty(await Read(stream, 1));
                // Once SocketBreak has run, a send reports failure instead of throwing.
                Assert.False(client.SocketSend(new byte[] { 0x55 }));
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public async Task CsSocketClient_connect_again_while_data_waits_keeps_the_connection()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var client = new Cs.CsSocketClient();
                var in_callback = new TaskCompletionSource<bool>();
                // Holds the receive thread inside the handler until release is set, for at most
                // the timeout.
                var release = new ManualResetEventSlim();
                client.SendReceEnvent += (buf, length) =>
                {
                    in_callback.TrySetResult(true);
                    release.Wait(timeout);
                };
                var ip = new Cs.CsSocketClient.SocketClientIP { strIpAddress = "127.0.0.1", nPort = ((IPEndPoint)listener.LocalEndpoint).Port };
                Assert.True(client.SocketConnect(ip));
                using TcpClient server = await listener.AcceptTcpClientAsync().WaitAsync(timeout);

                //接收线程停在回调中时, 第二条消息留在套接字中未读
                server.GetStream().Write(new byte[] { 1 }, 0, 1);
                await in_callback.Task.WaitAsync(timeout);
                server.GetStream().Write(new byte[] { 2 }, 0, 1);
                // Polls the client's own TcpClient until the second byte is waiting, unread, in
                // the socket buffer.
                Assert.True(SpinWait.SpinUntil(() => client.m_TcpClient.Available > 0, timeout));

                // A connect call while the connection holds unread data returns false, and the
                // existing connection is kept.
                Assert.False(client.SocketConnect(ip));
                // Lets the blocked handler return, so the receive thread is not left waiting after
                // the test.
                release.Set();
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void CsSocketClient_connect_to_a_closed_port_returns_false()
        {
            var client = new Cs.CsSocketClient();
            // Unlike SocketClient.Connect, a refused connection here gives false instead of an
            // exception.
            Assert.False(client.SocketConnect(new Cs.CsSocketClient.SocketClientIP { strIpAddress = "127.0.0.1", nPort = Closed_port() }));
        }
    }
}
