/*
 * Tests the socket server, the socket client, the message handler registry and the entity loop,
 * using real loopback TCP and the game loop. Log messages are the main probe: the constructor
 * subscribes OnLog, so every line the server or client logs is stored, and tests poll Count
 * through Until for up to 5 s. WithServer and WithClient set up each side against a real peer and
 * tear it down in finally, so a failed assertion still frees the port and stops the client. The
 * last tests call MessageData directly and tick entities through EntityMgr in a started game.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using Xunit;

namespace SydaTia.Tests
{
    public class NetTests : IDisposable
    {
        /// <summary>
        /// Log lines captured since this instance was constructed. A lock guards the list because
        /// tests read it while the handler appends to it.
        /// </summary>
        readonly List<string> m_Logs = new List<string>();

        public NetTests() { Application.logMessageReceived += OnLog; }
        public void Dispose() { Application.logMessageReceived -= OnLog; }
        void OnLog(string text, string stack, LogType type) { lock (m_Logs) m_Logs.Add(text); }
        /// <summary>
        /// Counts lines that start with the text, so "ID:1" also matches "ID:1MSGhello".
        /// </summary>
        int Count(string text) { lock (m_Logs) return m_Logs.Count(l => l.StartsWith(text)); }

        /// <summary>
        /// Polls every 10 ms. After 5 s it returns false instead of throwing, so the caller's
        /// Assert reports the failed wait.
        /// </summary>
        static bool Until(Func<bool> done)
        {
            var sw = Stopwatch.StartNew();
            while (!done()) { if (sw.ElapsedMilliseconds > 5000) return false; Thread.Sleep(10); }
            return true;
        }

        static byte[] Pack(short cmd, string payload)
        {
            var body = Encoding.ASCII.GetBytes(payload);
            // The header is a 2-byte total length that includes the 4 header bytes, then a 2-byte
            // command, then the ASCII body, all in BitConverter's machine byte order. For example,
            // Pack(7, "seven") has a length field of 9.
            return BitConverter.GetBytes((short)(body.Length + 4)).Concat(BitConverter.GetBytes(cmd)).Concat(body).ToArray();
        }

        /// <summary>A MyServer on its port, destroyed at the end.</summary>
        static void WithServer(Action use)
        {
            var server = new GameObject("Server");
            server.AddComponent<MyServer>();
            // One engine step lets the server start; the step after Destroy lets it release the
            // port.
            Engine.Step(0.02f);
            try { use(); }
            finally { UnityEngine.Object.Destroy(server); Engine.Step(0.02f); }
        }

        static TcpClient Connect()
        {
            var c = new TcpClient();
            // The server is expected on the fixed loopback port 23456.
            c.Connect(IPAddress.Loopback, 23456);
            return c;
        }

        [Fact]
        public void ServerReadsTypeAndMessageAndGoesOnReceiving()
        {
            WithServer(() =>
            {
                using (var c = Connect())
                {
                    var s = c.GetStream();
                    // The first four characters are the type and the rest is the message, logged
                    // as "ID:1MSGhello". A second write on the same connection must also be read,
                    // and so must a new client's write.
                    s.Write(Encoding.ASCII.GetBytes("0001hello"));
                    Assert.True(Until(() => Count("ID:1MSGhello") == 1));
                    s.Write(Encoding.ASCII.GetBytes("0002again"));
                    Assert.True(Until(() => Count("ID:2MSGagain") == 1));
                }
                using (var c = Connect())
                {
                    c.GetStream().Write(Encoding.ASCII.GetBytes("0003next"));
                    Assert.True(Until(() => Count("ID:3MSGnext") == 1));
                }
            });
        }

        [Fact]
        public void ServerGoesOnReceivingFromTwoClientsWhenOnesMessageComesWhileTheOthersIsHandled()
        {
            // Holds the handling of message 1 until message 2 has been handled.
            Application.LogCallback hold = (text, stack, type) => { if (text.StartsWith("ID:1")) Until(() => Count("ID:2") == 1); };
            WithServer(() =>
            {
                using (TcpClient a = Connect(), b = Connect())
                {
                    a.GetStream().Write(Encoding.ASCII.GetBytes("0000a"));
                    b.GetStream().Write(Encoding.ASCII.GetBytes("0000b"));
                    Assert.True(Until(() => Count("ID:0") == 2));
                    // Subscribed only now, so the two initial "0000" messages are not held.
                    Application.logMessageReceived += hold;
                    try
                    {
                        a.GetStream().Write(Encoding.ASCII.GetBytes("0001one"));
                        Assert.True(Until(() => Count("ID:1") == 1));
                        b.GetStream().Write(Encoding.ASCII.GetBytes("0002two"));
                        // "Send:0001one" appears once message 1's handling has finished. The hold
                        // allows that only after message 2 was handled, so the server read from b
                        // while a's message was still being handled.
                        Assert.True(Until(() => Count("Send:0001one") == 1));
                    }
                    finally { Application.logMessageReceived -= hold; }
                    a.GetStream().Write(Encoding.ASCII.GetBytes("0003three"));
                    b.GetStream().Write(Encoding.ASCII.GetBytes("0004four"));
                    // Both clients are still read afterwards.
                    Assert.True(Until(() => Count("ID:3MSGthree") == 1 && Count("ID:4MSGfour") == 1));
                }
            });
        }

        [Fact]
        public void ServerPassesOverAMessageTooShortForItsTypeAndClosesAClientThatHasFinished()
        {
            WithServer(() =>
            {
                using (var c = Connect())
                {
                    var s = c.GetStream();
                    // Two bytes are shorter than the 4-character type, so the server passes over
                    // them. Once the client half-closes, the server closes the connection and Read
                    // returns 0.
                    s.Write(Encoding.ASCII.GetBytes("12"));
                    c.Client.Shutdown(SocketShutdown.Send);
                    s.ReadTimeout = 5000;
                    Assert.Equal(0, s.Read(new byte[1], 0, 1));
                }
            });
        }

        [Fact]
        public void ServerFreesItsPortWhenDestroyed()
        {
            WithServer(() => { });
            // Once the server is destroyed nothing listens on the port, so connecting is refused.
            Assert.Throws<SocketException>(() => Connect());
        }

        /// <summary>A MyClient connected to a listener of ours on a free loopback port.</summary>
        void WithClient(Action<MyClient, NetworkStream> use)
        {
            // Port 0 lets the system choose a free port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The client is put in ToConnect before Init, and the test then waits for it to reach
            // Connected.
            var client = new MyClient { socketClientState = netState.ToConnect };
            try
            {
                client.Init("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
                var accept = listener.AcceptTcpClientAsync();
                Assert.True(accept.Wait(5000));
                Assert.True(Until(() => client.socketClientState == netState.Connected));
                // The receive timeout keeps a read on the peer from blocking the test forever.
                using (var peer = accept.Result) { peer.ReceiveTimeout = 5000; use(client, peer.GetStream()); }
            }
            finally { Stop(client, listener); }
        }

        [Fact]
        public void ClientConnectsSendsAsciiAndReadsAPack()
        {
            WithClient((client, peer) =>
            {
                client.SendMessage("0001hi");
                var got = new byte[6];
                int n = 0;
                while (n < 6) n += peer.Read(got, n, 6 - n);
                Assert.Equal("0001hi", Encoding.ASCII.GetString(got));
                peer.Write(Pack(7, "seven"));
                // The client logs each decoded pack with its command number.
                Assert.True(Until(() => Count("OnReceivedMessage:7") == 1));
            });
        }

        [Fact]
        public void ClientNotConnectedFailsToSend()
        {
            // A client that was never initialised returns false from SendMessage.
            Assert.False(new MyClient().SendMessage("0001hi"));
        }

        [Fact]
        public void ClientClosedWhileConnectedGoesOnToDisconnected()
        {
            WithClient((client, peer) =>
            {
                client.Close();
                Assert.True(Until(() => client.socketClientState == netState.DisConnected));
            });
        }

        [Fact]
        public void ClientDisconnectsWhenItsServerResetsOrClosesTheConnection()
        {
            WithClient((client, peer) =>
            {
                // Linger on with a zero timeout makes Close reset the connection, while the second
                // case closes normally. Both must end in DisConnected.
                peer.Socket.LingerState = new LingerOption(true, 0);
                peer.Close();
                Assert.True(Until(() => client.socketClientState == netState.DisConnected));
            });
            WithClient((client, peer) =>
            {
                peer.Close();
                Assert.True(Until(() => client.socketClientState == netState.DisConnected));
            });
        }

        [Fact]
        public void PacksSplitAcrossReadsArriveWholeAndAPackShorterThanItsHeaderIsDropped()
        {
            WithClient((client, peer) =>
            {
                // Write one part, then wait for the client to read it before writing the next.
                void Send(byte[] bytes)
                {
                    int reads = Count("ReadMessage:");
                    peer.Write(bytes);
                    Assert.True(Until(() => Count("ReadMessage:") > reads));
                }
                var a = Pack(11, "eleven");
                var b = Pack(12, "twelve!");
                // Six bytes are the 4-byte header and 2 body bytes, not yet a full pack, so
                // nothing is delivered.
                Send(a.Take(6).ToArray());
                Assert.Equal(0, Count("OnReceivedMessage:"));
                // The rest of pack 11 completes it. b's first 3 bytes are short of a header, so
                // they wait for more data.
                Send(a.Skip(6).Concat(b.Take(3)).ToArray());
                Assert.Equal(1, Count("OnReceivedMessage:11"));
                // Completes pack 12, and an empty-body pack 13 and a one-byte pack 14 arrive in
                // the same read.
                Send(b.Skip(3).Concat(Pack(13, "")).Concat(Pack(14, "x")).ToArray());
                // A header declaring length 2, less than the 4 header bytes, is dropped, and pack
                // 16 after it still arrives.
                Send(new byte[] { 2, 0, 15, 0 });
                Send(Pack(16, "sixteen"));
                // Substring(18) strips "OnReceivedMessage:" and leaves the command numbers in
                // arrival order.
                Assert.Equal(new[] { "11", "12", "13", "14", "16" },
                    m_Logs.Where(l => l.StartsWith("OnReceivedMessage:")).Select(l => l.Substring(18)).ToArray());
            });
        }

        static void Stop(MyClient client, TcpListener listener)
        {
            // Requests a disconnect and waits for DisConnected, then calls OnDestory and stops the
            // listener. The wait's result is ignored, so cleanup goes on even after a timeout.
            client.socketClientState = netState.ToDisconnect;
            Until(() => client.socketClientState == netState.DisConnected);
            client.OnDestory();
            listener.Stop();
        }

        /// <summary>A MyClient connecting to a listener of ours whose one-place queue is taken: the kernel drops
        /// the connect and sends it again a second later, until the queued connection is accepted.</summary>
        void WithWaitingConnect(Action<MyClient, TcpListener> use)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Sets the listener's backlog to 0.
            listener.Start(0);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var client = new MyClient { socketClientState = netState.ToConnect };
            try
            {
                // The plain TcpClient takes the single queued place first, so the MyClient connect
                // started by Init has to wait.
                using (new TcpClient("127.0.0.1", port)) { client.Init("127.0.0.1", port); use(client, listener); }
            }
            finally { Stop(client, listener); }
        }

        [Fact]
        public void ClientWhoseConnectTakesLongConnectsOnce()
        {
            WithWaitingConnect((client, listener) =>
            {
                var sw = Stopwatch.StartNew();
                Thread.Sleep(200);
                // Accepting the queued connection frees the place for the waiting connect.
                listener.AcceptTcpClient().Dispose();
                // Takes every connection that comes, until the client is connected and 1.5 s have passed
                // (a connect dropped within the first 200 ms is sent again by then).
                var connections = new List<TcpClient>();
                Assert.True(Until(() =>
                {
                    if (listener.Pending()) connections.Add(listener.AcceptTcpClient());
                    return client.socketClientState == netState.Connected && sw.ElapsedMilliseconds > 1500;
                }));
                // Exactly one further connection shows that the resent connects ended in a single
                // connection, not several.
                Assert.Single(connections);
                connections[0].Dispose();
            });
        }

        [Fact]
        public void ClientClosedWhileItsConnectWaitsStaysDisconnected()
        {
            WithWaitingConnect((client, listener) =>
            {
                // While its connect waits, the client reports None.
                Assert.True(Until(() => client.socketClientState == netState.None));
                client.socketClientState = netState.ToDisconnect;
                Assert.True(Until(() => client.socketClientState == netState.DisConnected));
                listener.AcceptTcpClient().Dispose();
                Thread.Sleep(1500);
                // Freeing the queue afterwards and waiting 1.5 s must not bring the client back to
                // Connected.
                Assert.Equal(netState.DisConnected, client.socketClientState);
            });
        }

        public class Msg
        {
            public string text;
            /// <summary>
            /// Decodes the raw bytes as ASCII text.
            /// </summary>
            public static Msg Deserialize(byte[] data) { return new Msg { text = Encoding.ASCII.GetString(data) }; }
        }

        [Fact]
        public void MessageHandlersByNumberDeserializeAsTheFirstTypeAndRunTheirCallbacks()
        {
            var data = new MessageData();
            var got = new List<string>();
            data.RegisterHandler<Msg>(3, m => got.Add("ok " + m.text), e => got.Add("err " + e));
            data.RegisterHandler<Msg>(3, m => got.Add("two " + m.text));
            var method = data.GetMsg(3);
            method.ExecSuccess(method.Deserialize(Encoding.ASCII.GetBytes("abc")));
            method.ExecError("bad");
            // Both success callbacks run in registration order, followed by the error callback.
            Assert.Equal(new[] { "ok abc", "two abc", "err bad" }, got);
            data.RegisterHandler<string>(3, s => { });
            // Registering another type for id 3 does not change deserialization, which still
            // yields Msg.
            Assert.IsType<Msg>(data.GetMsg(3).Deserialize(new byte[0]));
            // An unregistered id gives null.
            Assert.Null(data.GetMsg(4));
        }

        [Fact]
        public void OnceHandlersLeaveByRemoveAllOnceAndCallbacksByTheirSuccessOrErrorDelegate()
        {
            var data = new MessageData();
            var got = new List<string>();
            GameMsgFunc<Msg> keep = m => got.Add("keep");
            GameMsgFunc<object> err = e => got.Add("err");
            data.RegisterHandler<Msg>(1, m => got.Add("once1"), null, true);
            data.RegisterHandler<Msg>(1, m => got.Add("once2"), null, true);
            data.RegisterHandler(1, keep, err);
            data.RegisterHandler<Msg>(1, m => got.Add("once3"), null, true);
            data.GetMsg(1).ExecSuccess(new Msg());
            // Once-only and lasting handlers run in registration order.
            Assert.Equal(new[] { "once1", "once2", "keep", "once3" }, got);
            data.UnRegisterAllOnce(1);
            got.Clear();
            data.GetMsg(1).ExecSuccess(new Msg());
            // UnRegisterAllOnce removes only the once-only handlers.
            Assert.Equal(new[] { "keep" }, got);
            data.RegisterHandler(1, keep, err);
            got.Clear();
            data.GetMsg(1).ExecSuccess(new Msg());
            // Registering the same delegates again does not make keep run twice.
            Assert.Equal(new[] { "keep" }, got);
            data.GetMsg(1).RemoveCallBack(err);
            got.Clear();
            data.GetMsg(1).ExecSuccess(new Msg());
            data.GetMsg(1).ExecError(null);
            // Removing by the error delegate also removes keep, registered with it, so neither
            // callback runs.
            Assert.Empty(got);
        }

        public class Counting : FSMState<EntityBase>
        {
            /// <summary>
            /// A static total of dt across Execute calls; the test resets it before registering the
            /// entity.
            /// </summary>
            public static float time;
            public override void Execute(EntityBase owner, float dt) { time += dt; }
        }

        class Part : BaseComponent
        {
            public int ticks, destroyed;
            public override void Tick(float deltaTime) { ticks++; }
            public override void OnDestory() { destroyed++; }
        }

        [Fact]
        public void EntitiesAreTickedByTheGameplayLoopAndDisposedOnUnregister()
        {
            Game.Start();
            var entity = new EntityBase();
            var fsm = new EntityFSMCompo();
            var part = new Part();
            entity.AddComponent(fsm);
            entity.AddComponent(part);
            // State id 1 is mapped to Counting and made current before the entity is registered.
            fsm.fsmMachine.stateFactory.RegisterState(1, typeof(Counting));
            fsm.fsmMachine.SetCurrentStateByID(1);
            Counting.time = 0;
            EntityMgr.S.RegisterEntity(entity);
            Game.Run(0.5f);
            // Over 0.5 s the state receives about 0.5 s of dt, and the component ticks 28 to 32
            // times.
            Assert.InRange(Counting.time, 0.45f, 0.55f);
            Assert.InRange(part.ticks, 28, 32);
            EntityMgr.S.UnRegisterEntity(entity);
            Game.Run(0.1f);
            Assert.Equal(1, part.destroyed);
            // After unregistering, OnDestory runs once and ticking stops.
            Assert.InRange(part.ticks, 28, 32);
        }

        [Fact]
        public void EntityIdsGrowAndAreNotReused()
        {
            var mgr = EntityMgr.S;
            EntityBase a = new EntityBase(), b = new EntityBase(), c = new EntityBase();
            mgr.RegisterEntity(a);
            mgr.RegisterEntity(b);
            mgr.UnRegisterEntity(b);
            mgr.RegisterEntity(c);
            Assert.Equal(a.EntityID + 1, b.EntityID);
            // Ids follow registration order, and the id freed by b is not given to c.
            Assert.Equal(b.EntityID + 1, c.EntityID);
        }
    }
}
