/*
 * Describes one selectable proxy mode with an id, name, status text, description, an enabled flag
 * and a height kept as a string, each settable through ViewModelBase.SetProperty.
 */
using BrivaFen.ViewModels;

namespace BrivaFen.Models
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to this assembly.
    /// </summary>
    class ProxyModeItem: ViewModelBase
    {
        public string name;
        public int id;
        public string status;
        public string describe;
        public bool enable;
        public string height;
        public string Name { get => name; set => SetProperty(ref name, value); }
        public int Id { get => id; set => SetProperty(ref id, value); }
        public string Status { get => status; set => SetProperty(ref status, value); }
        public string Describe { get => describe; set => SetProperty(ref describe, value); }
        public bool Enable { get => enable; set => SetProperty(ref enable, value); }
        public string Height { get => height; set => SetProperty(ref height, value); }
    }
}
