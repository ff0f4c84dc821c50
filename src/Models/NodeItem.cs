/*
 * Describes one proxy server node within a group. It holds connection settings such as server,
 * port, uuid, network, path, host and alterId. It also holds display state for delay, connection
 * status and country. Each value is kept in a public field and exposed through a property whose
 * setter goes through ViewModelBase.SetProperty.
 */
using BrivaFen.ViewModels;
using System;

namespace BrivaFen.Models
{
    public class NodeItem: ViewModelBase
    {
        /// <summary>
        /// Assigning these fields directly bypasses SetProperty, so only writes through the
        /// matching properties pass through the base class's change handling.
        /// </summary>
        public int groupId;
        public string name;
        public string type;
        public string server;
        public string port;
        public string uuid;
        public string net;
        public string path;
        public string host;
        public string alterId;
        public string delay;
        public string isconnect;
        public string country;
        public int GroupId { get => groupId; set => SetProperty(ref groupId,value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
        public string Type { get => type; set => SetProperty(ref type, value); }
        public string Server { get => server; set => SetProperty(ref server, value); }
        public string Port { get => port; set => SetProperty(ref port, value); }
        public string Uuid { get => uuid; set => SetProperty(ref uuid, value); }
        public string Net { get => net; set => SetProperty(ref net, value); }
        public string Path { get => path; set => SetProperty(ref path, value); }
        public string Host { get => host; set => SetProperty(ref host, value); }
        public string AlterId { get => alterId; set => SetProperty(ref alterId, value); }
        public string Delay { get => delay; set => SetProperty(ref delay, value); }
        public string Isconnect { get => isconnect; set => SetProperty(ref isconnect, value); }
        public string Country { get => country; set => SetProperty(ref country, value); }
    }
}
