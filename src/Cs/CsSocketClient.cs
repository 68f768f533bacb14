/*
 * Keeps one TCP connection to a server and pushes every received block to subscribers of
 * SendReceEnvent. SocketConnect opens an IPv4 socket and starts a BackgroundWorker, handing it
 * that socket. The worker reads until the peer closes the connection or an error occurs. It then
 * closes its socket and clears m_TcpClient only if the field still holds that socket. SocketBreak
 * and SocketSend each read the field once into a local, because the worker may null it at any
 * moment.
 */
using System;
using System.Net.Sockets;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace Cs
{
    class CsSocketClient
    {
        /// <summary>
        /// 接收服务器消息的回调函数
        /// </summary>
        public delegate void ReceServiceData(byte[] Buf, int nBufLenght);      
        /// <summary>
        /// 客户端连接服务器所需参数
        /// </summary>
        public struct SocketClientIP
        {
            public string strIpAddress;
            public int nPort;
        }
        /// <summary>
        /// 客户端Socket变量
        /// </summary>
        public Socket m_TcpClient = null;
        /// <summary>
        /// 线程接收服务器端数据
        /// </summary>
        private BackgroundWorker m_ReceServiceBuf_BackgroundWorker = null;
        /// <summary>
        /// 接收服务器端消息
        /// </summary>
        public event ReceServiceData SendReceEnvent;
        /// <summary>
        /// 开启线程接收服务器端数据
        /// </summary>
        private void ReceServiceDataClick(object sender, DoWorkEventArgs e)
        {
            //本线程只用启动它的线程对象与套接字: 重新连接后字段已换成新的
            BackgroundWorker worker = (BackgroundWorker)sender;
            Socket client = (Socket)e.Argument;
            try
            {
                while (!worker.CancellationPending)
                {
                    // A 10-microsecond Poll that reports the socket readable while Available is 0
                    // means the peer has closed the connection. Otherwise Receive blocks until
                    // data arrives.
                    if (client.Poll(10, SelectMode.SelectRead) && client.Available == 0)
                    {
                        worker.CancelAsync();
                        break;
                    }
                    // A new buffer is made for each read so handlers may keep the array. nLenght
                    // gives the valid byte count, at most 4096, and one server message may span
                    // several events.
                    byte[] ReceDataBuf = new byte[4096];
                    int nLenght = client.Receive(ReceDataBuf);
                    SendReceEnvent(ReceDataBuf, nLenght);
                }
                client.Shutdown(SocketShutdown.Both);
                client.Close();
                // CompareExchange clears the field only if it still holds this socket, so a socket
                // opened by a later SocketConnect is not wiped.
                Interlocked.CompareExchange(ref m_TcpClient, null, client);
            }
            catch (Exception c)
            {
                // Any socket error ends the worker; the socket is closed without a Shutdown.
                Debug.WriteLine(c.Message);
                client.Close();
                Interlocked.CompareExchange(ref m_TcpClient, null, client);
            }
        }
        /// <summary>
        /// 客户端连接服务器
        /// </summary>
        public bool SocketConnect(SocketClientIP ClientIP)
        {
            try
            {
                // A new connection is made only when there is no socket or the peer has closed the
                // current one. A live connection returns false and is left as it is.
                if (m_TcpClient == null || (m_TcpClient.Poll(10, SelectMode.SelectRead) && m_TcpClient.Available == 0))
                {
                    m_TcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    m_TcpClient.Connect(new IPEndPoint(IPAddress.Parse(ClientIP.strIpAddress), ClientIP.nPort));
                    m_ReceServiceBuf_BackgroundWorker = new BackgroundWorker();
                    m_ReceServiceBuf_BackgroundWorker.DoWork += new DoWorkEventHandler(ReceServiceDataClick);
                    m_ReceServiceBuf_BackgroundWorker.WorkerSupportsCancellation = true;
                    // The socket is passed as the worker argument, tying each worker to the
                    // connection that started it.
                    m_ReceServiceBuf_BackgroundWorker.RunWorkerAsync(m_TcpClient);
                    return true;
                }
                else
                    return false;
            }
            catch (Exception c)
            {
                Debug.WriteLine(c.Message);
                // A bad address string or a refused connection lands here; resetting the field
                // lets the next call try again.
                m_TcpClient = null;
                return false;
            }
        }
        /// <summary>
        /// 客户端断开与服务器的连接
        /// </summary>
        public bool SocketBreak() 
        {
            //接收线程可能随时把 m_TcpClient 置为null: 只读一次
            Socket client = m_TcpClient;
            try
            {
                if (client!=null && client.Connected)
                {
                    // Only shuts the socket down; closing it and clearing the field are left to
                    // the receive worker.
                    client.Shutdown(SocketShutdown.Both);
                    return true;
                }
                return false;
            }
            catch (Exception c)
            {
                Debug.WriteLine(c.Message);
                return false;
            }
        } 
        /// <summary>
        /// 客户端发送消息
        /// </summary>
        /// <returns>成功返回true 失败返回false</returns>
        public bool SocketSend(byte[] buf)
        {
            Socket client = m_TcpClient;
            try
            {
                // Connected reflects the last operation, so it can still be true after the peer
                // has gone; Send then throws and false is returned.
                if (client!=null && client.Connected)              
                {
                    client.Send(buf);
                    return true;
                }
                return false;
            }
            catch (Exception c)
            {
                Debug.WriteLine(c.Message);
                return false;
            }
        }
    }
}
