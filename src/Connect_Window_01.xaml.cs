/*
 * Opens a TCP connection to the host and port held in application settings. Every five seconds it
 * builds a fixed-layout binary frame from the window's text boxes, sends it, and logs the bytes
 * into the info box. The constructor connects and then starts a background loop, which hands each
 * send to the UI thread. A SocketException during a send leads to a reconnect. All methods share
 * the static ClientSocket, which is closed when the window closes. Frames are built by chaining
 * merge over pieces made by StrToHexByte, normalizer and Padding.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace sollaria
{
    /// <summary>
    /// Connect_Window_01.xaml 的交互逻辑
    /// </summary>
    public partial class Connect_Window_01 : Window
    {
        /// <summary>
        /// These start from the saved settings. refresh_Click can replace them, but long_connect
        /// reads them only when it next builds a socket, for example on a reconnect.
        /// </summary>
        private string IP = Properties.Settings.Default.IP;
        private int port = Properties.Settings.Default.port;

        /// <summary>
        /// Static, so every instance of this window uses the same socket. long_connect closes the
        /// previous one before replacing it.
        /// </summary>
        public static Socket ClientSocket;

        private byte mode =1;
        public byte[] emp = new byte[] { 0x03, 0x00, 0x05, 0x06};
        /// <summary>
        /// Set by the OK checkbox handlers: 0 when checked, 1 otherwise.
        /// </summary>
        private byte qualification=1;

        public int[] data = new int[12];

        public byte[] G_num = new byte[3];
        public Connect_Window_01()
        {
            InitializeComponent();
            // Registered before connecting, so closing the window closes the socket whether or not
            // the connect below succeeded.
            this.Closing += end_connect;
            try
            {
                // Connect blocks until it connects or throws. If it throws, the catch below shows
                // the reason and the send loop is never started.
                long_connect();
                while (ClientSocket.Connected==false)
                {
                }
                auto_send();
            }
            catch (Exception ex)
            {
                state.Text = "连接失败:" + ex.Message;
            }
        }

        public void send_tcp()
        {
            // Parses title_code as hex and appends each byte in decimal with no separator. For
            // example, "0A 1F" gives bytes 10 and 31, shown as "1031".
            info.Text +="测试1:"+ To_String(StrToHexByte(title_code.Text));
        }

        /// <summary>
        /// The loop runs on a thread-pool task for as long as the socket reports connected. Each
        /// send goes through Dispatcher.Invoke because sent_msg reads and writes controls owned by
        /// the UI thread. After re_connect replaces ClientSocket, the next loop check reads the new
        /// socket. Other errors, such as bad hex text or an oversized text field, are only shown in
        /// the status box.
        /// </summary>
        private void auto_send()
        {
            var t = Task.Run(()=> { 
                while(ClientSocket.Connected)
                {

                    {

                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                sent_msg();
                            }
                            catch (SocketException)
                            {
                                re_connect();
                            }
                            catch (Exception ex)
                            {
                                state.Text = "发送失败:" + ex.Message;
                            }
                        });
                        // Sleeps on the pool thread rather than the UI thread, so the window stays
                        // responsive between sends.
                        Thread.Sleep(5000);



                    }
                }

                
            });
            
        }

        /// <summary>
        /// Connects a fresh socket and stores it in the shared field. It then sends the three bytes
        /// 55 00 00 (the header byte plus tcp_function(0)) and closes that socket.
        /// </summary>
        private async void init()
        {
            IPAddress ip = IPAddress.Parse(IP);
            ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endPoint = new IPEndPoint(ip, port);

            ClientSocket.Connect(endPoint);
            info.Text += "效验\n";
            byte[] message = merge(new byte[] { 0x55 }, tcp_function(0));
            ClientSocket.Send(message);
            // ASCII decoding shows 0x55 as 'U', and the zero bytes as control characters.
            info.Text += "发送消息为:" + Encoding.ASCII.GetString(message);

            ClientSocket.Close();
        }

        private string To_String(byte[] b)
        {
            // Each byte becomes its decimal digits, concatenated. For example, bytes 5 and 200
            // give "5200".
            string str="";
            foreach (byte b1 in b)
            {
                str += b1.ToString();
            }
            return str;
        }

        /// <summary>
        /// Any earlier socket is closed before the field is overwritten, so its handle is released.
        /// Connect throws SocketException on failure, and every caller shown wraps this method in a
        /// try.
        /// </summary>
        private void long_connect()
        {
            IPAddress ip = IPAddress.Parse(IP);
            ClientSocket?.Close();
            ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endPoint = new IPEndPoint(ip, port);

            ClientSocket.Connect(endPoint);
        }

        /// <summary>
        /// 重新连接, 失败时在状态栏显示原因
        /// </summary>
        private void re_connect()
        {
            try
            {
                // Called from send_Click and from the Invoke inside auto_send, so it runs on the
                // UI thread and blocks it until the connect finishes or fails.
                long_connect();
            }
            catch (Exception ex)
            {
                state.Text = "连接失败:" + ex.Message;
            }
        }

        private void end_connect(Object sender,System.ComponentModel.CancelEventArgs e)
        {
            // The null-conditional covers the case where the window closes before any socket was
            // created.
            ClientSocket?.Close();
            state.Text = "通讯完毕";
        }

        /// <summary>
        /// Frame layout: 0x55, then the hex fields func_code, W_num_code, W_pos_code and emp_box.
        /// Each of inputer1 and inputer2 follows as a two-digit decimal length in the default
        /// encoding ("ab" gives "02", bytes 30 32) and then its bytes zero-padded to 50. Then comes
        /// OK_code, then eleven data boxes of 3 bytes each and a last one of 2 bytes. The length
        /// digits count characters while Padding counts encoded bytes, so the two differ for
        /// multi-byte characters.
        /// </summary>
        private void sent_msg()
        {
            info.Text += "开始发送消息";
            // Each merge allocates a new array holding everything so far plus the next field.
            byte[] temp = merge(new byte[] { 0x55 }, StrToHexByte(func_code.Text));
            temp = merge(temp, StrToHexByte(W_num_code.Text));
            temp = merge(temp, StrToHexByte(W_pos_code.Text));
            temp = merge(temp, StrToHexByte(emp_box.Text));
            temp = merge(temp, Encoding.Default.GetBytes(inputer1.Text.Length.ToString("D2")));
            temp = merge(temp, Padding(50, Encoding.Default.GetBytes(inputer1.Text)));
            temp = merge(temp, Encoding.Default.GetBytes(inputer2.Text.Length.ToString("D2")));
            temp = merge(temp, Padding(50, Encoding.Default.GetBytes(inputer2.Text)));
            temp = merge(temp, StrToHexByte(OK_code.Text));
            // Each box is padded to 6 hex digits, giving 3 bytes. For example, "1A2" becomes
            // "0001A2", giving 00 01 A2. Longer text is not cut, so "1234567" yields 4 bytes and
            // shifts every later field.
            temp = merge(temp, normalizer(data1_box.Text));
            temp = merge(temp, normalizer(data2_box.Text));
            temp = merge(temp, normalizer(data3_box.Text));
            temp = merge(temp, normalizer(data4_box.Text));
            temp = merge(temp, normalizer(data5_box.Text));
            temp = merge(temp, normalizer(data6_box.Text));
            temp = merge(temp, normalizer(data7_box.Text));
            temp = merge(temp, normalizer(data8_box.Text));
            temp = merge(temp, normalizer(data9_box.Text));
            temp = merge(temp, normalizer(data10_box.Text));
            temp = merge(temp, normalizer(data11_box.Text));
            temp = merge(temp, normalizer(data12_box.Text,4));
            // Every parse or Padding exception is thrown while building, before this line, so no
            // partial frame is sent. A dropped connection makes Send throw SocketException, which
            // callers turn into a reconnect.
            ClientSocket.Send(temp);
            info.Text +="发送长度为:"+temp.Length.ToString();
            info.Text += "\n发送消息为:" + Encoding.ASCII.GetString(temp);
            // Each byte is logged as two hex digits on its own line. The info box keeps growing
            // until clear_Click empties it.
            foreach(byte bt in temp)
            {
                info.Text += "\n"+bt.ToString("x2");
            }

        }

        /// <summary>
        /// Posts one receive into a 1024-byte buffer. ReceiveAsync returns false when it finished
        /// synchronously; Completed is then not raised, so the await happens only on true. Take(4)
        /// reads the buffer itself, so fewer than four received bytes show trailing 00s.
        /// </summary>
        async Task Wait_ret()
        {
            state.Text = "等待回码";
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.SetBuffer(new byte[1024], 0, 1024);
            args.Completed += (_, __) => tcs.SetResult(true);
            if (ClientSocket.ReceiveAsync(args))
                await tcs.Task;
            info.Text += "接收消息为：" + Encoding.ASCII.GetString(args.Buffer, 0, args.BytesTransferred);
            foreach (byte bt in args.Buffer.Take(4))
            {
                info.Text += "\n" + bt.ToString("x2");
            }
        }

        /// <summary>
        /// 主运行程序
        /// </summary>
        /// <returns></returns>
        async Task MainAsync()
        {

            // A one-shot sequence: connect, send the same frame that sent_msg builds, wait for one
            // reply as Wait_ret does, then close the shared socket.
            IPAddress ip = IPAddress.Parse(IP);
            ClientSocket= new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endPoint = new IPEndPoint(ip, port);

            ClientSocket.Connect(endPoint);


            while (ClientSocket.Connected==false)
            {
                Task.Delay(1000);
            }

            info.Text += "开始发送消息";

            byte[] temp = merge(new byte[] { 0x55 }, StrToHexByte(func_code.Text));
            temp = merge(temp, StrToHexByte(W_num_code.Text));
            temp = merge(temp, StrToHexByte(W_pos_code.Text));
            temp = merge(temp, StrToHexByte(emp_box.Text));
            temp = merge(temp, Encoding.Default.GetBytes(inputer1.Text.Length.ToString("D2")));
            temp = merge(temp, Padding(50, Encoding.Default.GetBytes(inputer1.Text)));
            temp = merge(temp, Encoding.Default.GetBytes(inputer2.Text.Length.ToString("D2")));
            temp = merge(temp, Padding(50, Encoding.Default.GetBytes(inputer2.Text)));
            temp = merge(temp, StrToHexByte(OK_code.Text));
            temp = merge(temp, normalizer(data1_box.Text));
            temp = merge(temp, normalizer(data2_box.Text));
            temp = merge(temp, normalizer(data3_box.Text));
            temp = merge(temp, normalizer(data4_box.Text));
            temp = merge(temp, normalizer(data5_box.Text));
            temp = merge(temp, normalizer(data6_box.Text));
            temp = merge(temp, normalizer(data7_box.Text));
            temp = merge(temp, normalizer(data8_box.Text));
            temp = merge(temp, normalizer(data9_box.Text));
            temp = merge(temp, normalizer(data10_box.Text));
            temp = merge(temp, normalizer(data11_box.Text));
            temp = merge(temp, normalizer(data12_box.Text,4));
            ClientSocket.Send(temp);
            info.Text += "发送长度为:" + temp.Length.ToString();
            info.Text += "\n发送消息为:" + Encoding.ASCII.GetString(temp);
            foreach (byte bt in temp)
            {
                info.Text += "\n"+bt.ToString("x2");
            }



            state.Text = "等待回码";
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            SocketAsyncEventArgs args = new SocketAsyncEventArgs();
            args.SetBuffer(new byte[1024], 0, 1024);
            args.Completed += (_, __) => tcs.SetResult(true);
            if (ClientSocket.ReceiveAsync(args))
                await tcs.Task;
            info.Text += "接收消息为：" + Encoding.ASCII.GetString(args.Buffer, 0, args.BytesTransferred);
            foreach (byte bt in args.Buffer.Take(4))
            {
                info.Text += "\n" + bt.ToString("x2");
            }

            // Closes the static socket, which is the same one the send loop and the buttons use.
            ClientSocket.Close();
            state.Text = "通讯完毕";
            
        }

        private byte[] normalizer(string s,int padding=6)
        {
            // Left-pads with '0' to the given number of hex digits. The default of 6 gives 3
            // bytes; "5" becomes 00 00 05, and an empty box gives all zeros.
            return StrToHexByte(s.PadLeft(padding, '0'));
        }
        public static byte[] StrToHexByte(string hexString)
        {
            // Spaces are dropped and an odd length gets a leading '0'. For example, "A BC" becomes
            // "0ABC", giving 0A BC. A non-hex character makes Convert.ToByte throw
            // FormatException, and an empty string gives an empty array.
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)  
                hexString = "0" + hexString;
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        public static byte[] StrToHexByte(char c)
        {
            // A single hex character gives one byte; for example, 'F' becomes "0F", giving 0x0F. A
            // space is stripped to an empty string and gives an empty array.
            string hexString = c.ToString();
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)    
                hexString = "0" + hexString;
            byte[] returnBytes = new byte[hexString.Length / 2];   //返回长度
            for (int i = 0; i < returnBytes.Length; i++)      //输出为十六进制
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }


        private byte[] merge(byte[] a, byte[] b)
        {
            // Returns a new array holding a then b; neither input is changed.
            byte[] c = new byte[a.Length + b.Length];
            Array.Copy(a, c, a.Length);
            Array.Copy(b, 0, c, a.Length, b.Length);
            return c;
        }

        private byte[] tcp_head()
        {

            // The same 0x55 header byte that init and sent_msg write as a literal.
            return StrToHexByte("55");
        }

        private byte[] tcp_function(byte b)
        {
            // The second byte stays 0. The first is 00 for 0, 55 for 1 and FF for any other value,
            // matching the "00 00" and "55 00" texts set by the radio buttons.
            byte[] a = new byte[2];
            switch (b)
            {
                case 0:
                    a[0] = 0x00;
                    break;
                case 1:
                    a[0] = 0x55;
                    break;
                default:
                    a[0] = 0xff;
                    break;
            }
            return a;
        }

        /// <summary>
        /// 一次函数转码 将int转化为byte[] 
        /// </summary>
        /// <param name="i">要转化的int值</param>
        /// <returns></returns>
        private byte[] tcp_Int_To_Code(int i)
        {
            // Writes the decimal digits as text, not binary; for example, 42 becomes "42", giving
            // 0x34 0x32.
            return Encoding.Default.GetBytes($"{i}");
        }

        private byte[] tcp_String_To_Code(string s)
        {
            // Plain default-encoding bytes, with no length prefix or padding.
            return Encoding.Default.GetBytes(s);
        }

        private byte[] Padding(int i,byte[] b)
        {
            // Right-pads with zero bytes to exactly i. For example, 3 bytes padded to 50 get 47
            // zeros. Longer input throws, and the send callers show that message in the status
            // box.
            if (b.Length > i)
                throw new ArgumentException("文本超过" + i + "字节");
            return merge(b, new byte[i-b.Length]);
        }

        private void send_Click(object sender, RoutedEventArgs e)
        {
            // Manual send, with the same error handling as the automatic loop.
            try
            {
                sent_msg();
            }
            catch (SocketException)
            {
                re_connect();
            }
            catch (Exception ex)
            {
                state.Text = "发送失败:" + ex.Message;
            }


        }

        private void clear_Click(object sender, RoutedEventArgs e)
        {
            info.Text = "";
        }

        private void OK_Checked(object sender, RoutedEventArgs e)
        {
            // Mirrored in OK_Unchecked. OK_code is parsed as hex into the frame, so checked sends
            // 0x00 and unchecked sends 0x01.
            qualification = (byte)(OK.IsChecked.Value ? 0x00 : 1);
            OK_code.Text = OK.IsChecked.Value ? "00" : "01";
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Parsed into the frame's function bytes 00 00.
            func_code.Text = "00 00";
        }

        private void RadioButton_Checked_1(object sender, RoutedEventArgs e)
        {
            // Parsed into the frame's function bytes 55 00.
            func_code.Text = "55 00";
        }

        private void OK_Unchecked(object sender, RoutedEventArgs e)
        {
            qualification = (byte)(OK.IsChecked.Value ? 0x00 : 1);
            OK_code.Text = OK.IsChecked.Value ? "00" : "01";
        }

        private void clear_Click_1(object sender, RoutedEventArgs e)
        {

        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // Stores the values without reconnecting. The IP text is not parsed until long_connect
            // runs, and it is kept even when the port text is rejected.
            IP = ip_box.Text;
            if (int.TryParse(port_box.Text, out int new_port))
                port = new_port;
            else
                state.Text = "端口格式有误";
        }

        public void Not_null()
        {
            
        }
    }
}
