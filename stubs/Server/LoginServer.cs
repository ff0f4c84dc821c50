// Stand-in for the service's login server, which can't be had: answers each line
// "LOGIN:email,password" with "LOGIN#success#<the account's JSON>" or "LOGIN#error#<reason>", the
// accounts coming from accounts.json beside it. It also accepts connections on the ports of the
// accounts' nodes that are on this machine, as their proxy servers would (plain TCP, no protocol).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public static class LoginServer
{
    static readonly string[] Local = { "127.0.0.1", "localhost", "::1" };

    /// <summary>Listens on loopback, IPv4 and IPv6, on the given port (0: a free one) and returns it.</summary>
    public static int Start(int port)
    {
        var accounts = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json"))).AsArray();
        var ipv4 = Listen(IPAddress.Loopback, port, Login);
        port = ((IPEndPoint)ipv4.LocalEndpoint).Port;
        Listen(IPAddress.IPv6Loopback, port, Login);

        var nodes = accounts.SelectMany(a => a["package"].AsArray()).SelectMany(p => p["nodes"].AsArray())
            .Select(n => n.GetValue<string>().Split('|')).Where(f => Local.Contains(f[1]));
        foreach (var nodePort in nodes.Select(f => int.Parse(f[2])).Distinct())
        {
            foreach (var address in new[] { IPAddress.Loopback, IPAddress.IPv6Loopback })
            {
                try
                {
                    Listen(address, nodePort, client => client.Dispose());
                }
                catch (SocketException e)
                {
                    Console.Error.WriteLine("node port " + nodePort + ": " + e.Message);
                }
            }
        }
        Console.WriteLine("Login server on port " + port);
        return port;

        async void Login(TcpClient client)
        {
            using (client)
            using (var reader = new StreamReader(client.GetStream()))
            {
                var stream = client.GetStream();
                string line;
                try
                {
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        if (!line.StartsWith("LOGIN:"))
                            continue;
                        var credentials = line.Substring("LOGIN:".Length).Split(',', 2);
                        var account = accounts.FirstOrDefault(a => (string)a["email"] == credentials[0]);
                        string answer;
                        if (account == null)
                            answer = "LOGIN#error#用户不存在";
                        else if (credentials.Length < 2 || (string)account["password"] != credentials[1])
                            answer = "LOGIN#error#密码错误";
                        else
                        {
                            var user = account.DeepClone().AsObject();
                            user.Remove("password");
                            answer = "LOGIN#success#" + user.ToJsonString();
                        }
                        var bytes = Encoding.UTF8.GetBytes(answer + "\r\n");
                        await stream.WriteAsync(bytes);
                    }
                }
                catch (IOException)
                {
                }
            }
        }
    }

    static TcpListener Listen(IPAddress address, int port, Action<TcpClient> accepted)
    {
        var listener = new TcpListener(address, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
                accepted(await listener.AcceptTcpClientAsync());
        });
        return listener;
    }
}
