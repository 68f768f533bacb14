/*
 * Wraps a TcpClient that connects to a fixed address and port and raises OnmessageEvent for each
 * chunk read from the server. Connect must succeed before SendMessage, because it creates the
 * client and starts ReceiveMessage on the thread pool.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;


namespace SocketUtil
{
    public class SocketClient
    {
        public delegate void DelegateMessage(byte[] bytes);

        public event DelegateMessage OnmessageEvent;

        private string _ip;

        private int _port;

        private TcpClient _tcpClient;

        public string msg;

        public SocketClient(string remoteIp, int remotePort)
        {
            _ip = remoteIp;
            _port = remotePort;
        }

        /// <summary>
        /// 连接指定IP地址和端口号的Socket服务器
        /// </summary>
        /// <returns>成功返回true 失败返回false</returns>
        public  bool Connect()
        {
            _tcpClient = new TcpClient();
            try
            {
                _tcpClient.Connect(IPAddress.Parse(_ip), _port);
                // The receive loop runs on the thread pool, so Connect returns without waiting for
                // data.
                Task.Run(ReceiveMessage);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Errors are logged and rethrown, so true is the only value ever returned.
                throw;
            }

            return true;
            
        }

        /// <summary>
        /// 发送字节数据到Socket服务器
        /// </summary>
        /// <param name="bytes">需要发送的信息</param>
        public void SendMessage(byte[] bytes)
        {
            var stream = _tcpClient.GetStream();
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 不断接收Socket服务器发送过来的消息
        /// </summary>
        public void ReceiveMessage()
        {
            // A local copy makes the close below act on this connection even if a later Connect
            // replaces the field.
            var tcpClient = _tcpClient;
            var stream = tcpClient.GetStream();
            int i;
            while (true)
            {
                // Reads at most 8 bytes and trims the array to the count read; for example, 5
                // bytes gives a 5-byte array.
                byte[] bytes = new byte[8];
                i = stream.Read(bytes, 0, bytes.Length);
                if (i == 0)
                    break;
                Array.Resize(ref bytes, i);
                OnmessageEvent?.Invoke(bytes);
            }
            //服务器已关闭连接: 关闭本次连接的客户端与其流
            tcpClient.Close();
        }

        /// <summary>
        /// 测试方法
        /// </summary>
        public void ReceiveMessage_test()
        {
            var n = 1;
            while (true)
            {
                Thread.Sleep(1000);
                byte[] bytes = new byte[8];
                // The int becomes 4 bytes in machine byte order, so n = 1 on a little-endian
                // machine gives 01 00 00 00.
                bytes = BitConverter.GetBytes(n);
                // msg receives the array's type name, not its contents.
                msg = bytes.ToString();
                OnmessageEvent?.Invoke(bytes);
                n++;
            }
        }
    }
}
