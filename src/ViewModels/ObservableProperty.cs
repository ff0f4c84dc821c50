/*
 * Minimal INotifyPropertyChanged base. OnPropertyChanged raises PropertyChanged with the calling
 * member's name, reading the handler only once so it cannot become null between the check and the
 * call.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrivaFen.ViewModels
{
    public  class ObservableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
