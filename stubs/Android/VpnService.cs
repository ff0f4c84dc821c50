// Stand-in for Android's VpnService and the proxy core that runs behind its tunnel. The tunnel is a
// device: this keeps what it is given and prints that it is up, with its values and node, or down.
// No packets, no proxy protocol.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Android.Net
{
    public class VpnService : Content.Context
    {
        /// <summary>The service whose tunnel is up; null while it is down.</summary>
        public static VpnService Running { get; private set; }

        public Builder Interface { get; private set; }
        /// <summary>The proxy core's configuration: the node and the routing mode.</summary>
        public string Config { get; private set; }

        public void Start(Builder builder, string config)
        {
            Interface = builder;
            Config = config;
            Running = this;
            Console.WriteLine("VPN up: " + JsonConvert.SerializeObject(builder) + " " + config);
        }

        public void Stop()
        {
            if (Running == this)
                Running = null;
            Console.WriteLine("VPN down");
        }

        public class Builder
        {
            public string Session { get; private set; }
            public int Mtu { get; private set; }
            public List<string> Addresses { get; } = new List<string>();
            public List<string> DnsServers { get; } = new List<string>();
            public List<string> Routes { get; } = new List<string>();
            public List<string> DisallowedApplications { get; } = new List<string>();

            public Builder(VpnService service)
            {
            }

            public Builder SetSession(string session) { Session = session; return this; }
            public Builder SetMtu(int mtu) { Mtu = mtu; return this; }
            public Builder AddAddress(string address, int prefixLength) { Addresses.Add(address + "/" + prefixLength); return this; }
            public Builder AddDnsServer(string address) { DnsServers.Add(address); return this; }
            public Builder AddRoute(string address, int prefixLength) { Routes.Add(address + "/" + prefixLength); return this; }
            public Builder AddDisallowedApplication(string packageName) { DisallowedApplications.Add(packageName); return this; }
        }
    }
}
