// Stand-in for SuperSocket.ClientEngine and SuperSocket.ProtoBase: an EasyClient over a real TCP
// socket that cuts what arrives at its filter's terminator and hands each message, terminator
// stripped, to the filter and then to the handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SuperSocket.ProtoBase;

namespace SuperSocket.ProtoBase
{
    public interface IBufferStream
    {
        byte[] Buffers { get; }
    }

    public abstract class TerminatorReceiveFilter<TPackageInfo>
    {
        protected TerminatorReceiveFilter(byte[] terminator) => Terminator = terminator;

        internal byte[] Terminator { get; }

        public abstract TPackageInfo ResolvePackage(IBufferStream bufferStream);
    }

    public class StringPackageInfo
    {
        public StringPackageInfo(string key, string body, string[] parameters)
        {
            Key = key;
            Body = body;
            Parameters = parameters;
        }

        public string Key { get; }
        public string Body { get; }
        public string[] Parameters { get; }
    }
}

namespace SuperSocket.ClientEngine
{
    public class EasyClient
    {
        Socket socket;
        byte[] terminator;
        Action<byte[]> handle;

        public bool IsConnected => socket?.Connected == true;

        public void Initialize<TPackageInfo>(TerminatorReceiveFilter<TPackageInfo> receiveFilter, Action<TPackageInfo> handler)
        {
            terminator = receiveFilter.Terminator;
            handle = message => handler(receiveFilter.ResolvePackage(new BufferStream(message)));
        }

        public async Task<bool> ConnectAsync(EndPoint remoteEndPoint)
        {
            var s = new Socket(remoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            await s.ConnectAsync(remoteEndPoint);
            socket?.Dispose();
            socket = s;
            _ = Task.Run(() => Receive(s));
            return true;
        }

        async Task Receive(Socket s)
        {
            var pending = new List<byte>();
            var buffer = new byte[4096];
            try
            {
                int n, end;
                while ((n = await s.ReceiveAsync(buffer, SocketFlags.None)) > 0)
                {
                    pending.AddRange(buffer.Take(n));
                    while ((end = CollectionsMarshal.AsSpan(pending).IndexOf(terminator)) >= 0)
                    {
                        var message = pending.GetRange(0, end).ToArray();
                        pending.RemoveRange(0, end + terminator.Length);
                        try
                        {
                            handle(message);
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("EasyClient: " + e);
                        }
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
            // When the peer closes or the socket fails, the socket is only disposed here. No
            // Closed event is raised, unlike SuperSocket's EasyClient, which raises one.
            s.Dispose();
        }

        public void Send(byte[] data) => socket.Send(data);

        public Task<bool> Close()
        {
            socket?.Dispose();
            return Task.FromResult(true);
        }

        class BufferStream : IBufferStream
        {
            public BufferStream(byte[] buffers) => Buffers = buffers;

            public byte[] Buffers { get; }
        }
    }
}
