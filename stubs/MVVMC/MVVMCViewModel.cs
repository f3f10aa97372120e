// Stand-in for MVVMC's MVVMCViewModel: the base of a page's view model.
using System.Collections.Generic;
using System.ComponentModel;

namespace MVVMC
{
    public abstract class MVVMCViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public object NavigationParameter { get; set; }
        public Dictionary<string, object> ViewBag { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void OnLoad()
        {
        }

        public virtual void OnLeave(LeavingPageEventArgs args)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
