using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

namespace SydaTia.Game
{
    public class MyServer : MonoBehaviour
    {
        private Socket socket;
        private byte[] buffer;

        private void Awake()
        {
            Application.runInBackground = true;
        }

        void Start ()
        {
            buffer = new byte[1024];

            StartServer();
        }

        private void OnDestroy()
        {
            //Closes the server, which frees its port
            if (socket != null)
                socket.Close();
        }

        /// <summary>
        /// 启动服务端
        /// </summary>
        public void StartServer()
        {
            if (socket != null)
                return;
            //创建服务器Socket
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            //绑定端口
            socket.Bind(new IPEndPoint(IPAddress.Any, 23456));

            //客户端连接的最大数
            socket.Listen(10);

            socket.BeginAccept(new AsyncCallback(ServerAccept), socket);
        }

        /// <summary>
        /// 连接客户端回调
        /// </summary>
        /// <param name="ar"></param>
        private void ServerAccept(IAsyncResult ar)
        {
            this.socket = ar.AsyncState as Socket;
            Socket client;
            try
            {
                client = this.socket.EndAccept(ar);
            }
            catch (Exception e) when (e is ObjectDisposedException || (e as SocketException)?.SocketErrorCode == SocketError.OperationAborted)
            {
                //The server was closed (OnDestroy): accept no more
                return;
            }

            //Each client reads into a buffer of its own, of the size set in Start
            byte[] data = new byte[buffer.Length];
            client.BeginReceive(data, 0, data.Length, SocketFlags.None, r => ServerRecive(r, data), client);

            try
            {
                ((Socket)ar.AsyncState).BeginAccept(new AsyncCallback(ServerAccept), ar.AsyncState);
            }
            catch (ObjectDisposedException)
            {
                //The server was closed (OnDestroy) while this client was being taken in
            }
        }

        /// <summary>
        /// 接收客户端消息回调
        /// </summary>
        /// <param name="ar"></param>
        /// <param name="buffer">the client's own buffer</param>
        private void ServerRecive(IAsyncResult ar, byte[] buffer)
        {
            Socket client = ar.AsyncState as Socket;
            SocketError error;
            int length = client.EndReceive(ar, out error);
            if (length == 0)
            {
                //The client has gone, or its connection has failed: close its socket
                client.Close();
                return;
            }

            string str = "";
            if (length > 0)
            {
                str = Encoding.UTF8.GetString(buffer, 0, length);
            }

            //取得消息类型; a message too short to hold it, or with no number there, is passed over
            short msgType;
            if (str.Length >= 4 && Int16.TryParse(str.Substring(0, 4), out msgType))
            {
                string msg = str.Substring(4);
                HandleMsg(client, (ClientMsgType)msgType, msg);

                Debug.LogError("ID:" + msgType + "MSG"+ msg);
                Debug.LogError("Send:" + str);
            }

            //继续接收客户端消息
            client.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, r => ServerRecive(r, buffer), client);
        }

        /// <summary>
        /// 向客户端发送信息
        /// </summary>
        /// <param name="client">the client's own socket, as HandleMsg gets it</param>
        /// <param name="msg"></param>
        void SendMessageToClient(Socket client, string msg)
        {
            byte[] bytes = Encoding.Default.GetBytes(msg);

            client.Send(bytes);
        }

        void SendMessageToClient(Socket client, ServerMsgType type, string msg)
        {
            SendMessageToClient(client, string.Format("{0}{1}", type, msg));
        }

        void HandleMsg(Socket client, ClientMsgType type,string msg)
        {
        }
    }
}
