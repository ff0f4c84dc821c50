/*
 * Describes one subscribed package with its server type, end date, uuid, usage and traffic, and
 * owns the collection of NodeItem entries belonging to it. The node count and row height are read
 * from that collection, not from their stored fields.
 */
using BrivaFen.ViewModels;
using System.Collections.ObjectModel;

namespace BrivaFen.Models
{
    public class PackageItem : ViewModelBase
    {
        public string package;
        public string servertype;
        public string enddate;
        public string uuid;
        public string usage;
        public string traffic;
        public bool is_visible;
        public int node_count;
        public int height_request;
        /// <summary>
        /// Starts as an empty collection, so Nodes.Count reads 0 before any node is added.
        /// </summary>
        public ObservableCollection<NodeItem> nodes = new ObservableCollection<NodeItem>();
        public ObservableCollection<NodeItem> Nodes { get => nodes; set => SetProperty(ref nodes, value); }
        public string Package { get => package; set => SetProperty(ref package, value); }
        public string Servertype { get => servertype; set => SetProperty(ref servertype, value); }
        public string Enddate { get => enddate; set => SetProperty(ref enddate, value); }
        public string Uuid { get => uuid; set => SetProperty(ref uuid, value); }
        public string Usage { get => usage; set => SetProperty(ref usage, value); }
        public string Traffic { get => traffic; set => SetProperty(ref traffic, value); }
        public bool Is_visible { get => is_visible; set => SetProperty(ref is_visible, value); }
        public int Node_count { get => Nodes.Count; set => SetProperty(ref node_count, value); }
        /// <summary>
        /// Works out to 30 per node: with 4 nodes, 4*50 - 4*20 = 120.
        /// </summary>
        public int Height_request { get => Nodes.Count * 50- Nodes.Count*20; set => SetProperty(ref height_request, value); }
    }
}
