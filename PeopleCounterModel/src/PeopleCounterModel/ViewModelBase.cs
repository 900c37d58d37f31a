/*
 * Base for view models that hold a PeopleCounterModelMain and raise PropertyChanged; by default,
 * any model update refreshes every bound property.
 */
using System;
using System.ComponentModel;
namespace PeopleCounterModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public PeopleCounterModelMain Model { get; set; }

        public ViewModelBase()
        {
        }

        public virtual void ModelUpdated(PeopleCounterModelMain.MODEL_UPDATE_TYPE updateType)
        {
            // A null property name tells bindings that all properties changed.
            NotifyPropertyChanged(null);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        
    }
}
