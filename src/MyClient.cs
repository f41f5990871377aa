using System;
using System.Threading;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace SydaTia.Game
{
    public class MyClient
    {
        private TcpClient client;
        private NetworkStream outStream;
        private MemoryStream memStream;
        private BinaryReader br;
        private BinaryReader reader;
        private Thread thread;

        private string _ip;
        private int _port;
        private const int MAX_READ = 1024 * 10;
        private byte[] byteBuffer = new byte[MAX_READ];

        public static bool loggedIn = false;
        public netState socketClientState;

        private int _len;
        private int _cmdId = -1;

        public MyClient()
        {

        }

        public void Init(string ip,int port)
        {
            _ip = ip;
            _port = port;
            OnRegister();

            if (thread == null)
            {
                thread = new Thread(new ThreadStart(Start));
                thread.Start();
            }
        }

        void Start()
        {
            while (thread != null)
            {
                if (socketClientState == netState.None)
                    continue;

                if (socketClientState == netState.ToConnect)
                {
                    SendConnect();
                    Thread.Sleep(50);
                }                
                else if (socketClientState == netState.Connected)
                {
                    ReadMessage();
                }                
                else if (socketClientState == netState.ToDisconnect)
                {
                    OnRemove();
                    socketClientState = netState.DisConnected;
                    Thread.Sleep(50);
                }
            }
        }

        public void OnRegister()
        {
            memStream = new MemoryStream();
            reader = new BinaryReader(memStream);
        }

        public void OnRemove()
        {
            Close();
            reader.Close();
            memStream.Close();
        }

        void ConnectServer(string host, int port)
        {
            Close();
            client = new TcpClient();
            client.SendTimeout = 1000;
            client.ReceiveTimeout = 1000;
            client.NoDelay = true;
            socketClientState = netState.None;
            try
            {
                client.BeginConnect(host, port, OnConnect, client);
            }
            catch (Exception e)
            {
                Close();
                socketClientState = netState.None;
            }
        }

        void OnConnect(IAsyncResult asr)
        {
            TcpClient tcp = (TcpClient)asr.AsyncState;
            try
            {
                tcp.EndConnect(asr);
            }
            catch (Exception)
            {
                //The connect failed, or its client was closed meanwhile
            }
            //The connect of a client closed or replaced meanwhile leaves the state as it is
            if (tcp != client)
                return;
            if (tcp.Connected)
            {
                socketClientState = netState.Connected;
            }
            else
            {
                socketClientState = netState.None;
            }            
        }

        void WriteMessage(byte[] message)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Position = 0;
                BinaryWriter writer = new BinaryWriter(ms);
                writer.Write(message);
                writer.Flush();

                if (client != null && client.Connected)
                {
                    NetworkStream stream = client.GetStream();
                    byte[] payload = ms.ToArray();
                    stream.Write(payload, 0, payload.Length);//Write byte[] to the server  
                }
            }
        }

        void ReadMessage()
        {
            try
            {
                //Data, or the end of the connection (closed or reset), is waiting
                if (!client.Client.Poll(0, SelectMode.SelectRead))
                    return;
                int bytesRead = 0;
                lock (client.GetStream())
                {
                    bytesRead = client.GetStream().Read(byteBuffer, 0, MAX_READ);
                }
                if (bytesRead == 0)
                {
                    //The server has closed the connection
                    socketClientState = netState.ToDisconnect;
                    return;
                }
                string message = Encoding.Default.GetString(byteBuffer);
                Debug.LogError("ReadMessage:"+ message);
                OnReceive(byteBuffer, bytesRead);
                Array.Clear(byteBuffer, 0, bytesRead);

            }
            catch (Exception e)
            {
                //client closed, or a pack could not be read: say so, and let the loop close this side
                Debug.LogException(e);
                socketClientState = netState.ToDisconnect;
            }
        }

        void PrintBytes()
        {
            string returnString = string.Empty;
            for (int i = 0; i < byteBuffer.Length; i++)
            {
                returnString += byteBuffer[i].ToString("X2");
            }        
        }

        void OnWrite(IAsyncResult r)
        {
            try
            {
                outStream.EndWrite(r);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// 接收消息
        /// </summary>
        void OnReceive(byte[] bytes, int length)
        {
            memStream.Write(bytes, 0, length);
            //Reset to beginning
            memStream.Position = 0;
            //获取流剩余数量
            long remainingBytes = RemainingBytes();
            bool loop = remainingBytes >= 4;
            while (loop || (_cmdId >= 0) && remainingBytes >= (_len - 4))
            {
                loop = ReadAPack();
                remainingBytes = RemainingBytes();
                if (!loop)
                    break;
            }

            byte[] leftover = reader.ReadBytes((int)RemainingBytes());
            memStream.SetLength(0);
            //Move the position to start
            memStream.Position = 0;
            memStream.Write(leftover, 0, leftover.Length);
        }

        bool ReadAPack()
        {
            //Record the command Id if it has not been yet;

            if (_cmdId < 0)
            {
                _len = reader.ReadInt16();
                _cmdId = reader.ReadInt16();
            }
            //A pack can never be shorter than its 4-byte header; drop the buffered data and start over
            if (_len < 4)
            {
                _cmdId = -1;
                memStream.SetLength(0);
                memStream.Position = 0;
                return false;
            }
            //The pack data length should be greater than Pack Length-4(Because we must read out 4 bytes at the beginning,2 for the Pack- len int,2 for the cmdId int
            if (RemainingBytes() >= (_len - 4))
            {
                byte[] ba = reader.ReadBytes(_len - 4);
                OnReceivedMessage(ba, _cmdId);

                //回忆一个pack之后，要将cmdId值为-1
                _cmdId = -1;

                //如果还有数据在流中，并且数量大于4，返回true,以便继续调用
                if (RemainingBytes() >= 4)
                    return true;
                return false;
            }
            return false;
        }

        /// <summary>
        /// 剩余字节数
        /// </summary>
        long RemainingBytes()
        {
            return memStream.Length - memStream.Position;
        }

        void OnReceivedMessage(MemoryStream ms)
        {
        }

        void OnReceivedMessage(byte[] ba, int cmdId)
        {
            Debug.Log("OnReceivedMessage:"+cmdId);
        }

        void SessionSend(byte[] bytes)
        {
            WriteMessage(bytes);
        }

        public void Close()
        {
            if (client != null)
            {
                //Also closes a client whose connect failed or is still under way
                client.Close();
                client = null;
            }
            loggedIn = false;
        }

        public void SendConnect()
        {
            ConnectServer(_ip, _port);
        }

        public void OnDestory()
        {
            if(thread != null)
            {
                thread = null;
                //Closes the connection and the streams that Init opened
                OnRemove();
            }            
        }

        /// <summary>
        /// Returns false when the message was not sent: not connected, or the write failed.
        /// </summary>
        public bool SendMessage(string message)
        {
            try
            {
                NetworkStream clientStream;
                lock (client.GetStream())
                {
                    clientStream = client.GetStream();
                }

                byte[] buffer = Encoding.ASCII.GetBytes(message);

                clientStream.Write(buffer, 0, buffer.Length);
                clientStream.Flush();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

    }
}
