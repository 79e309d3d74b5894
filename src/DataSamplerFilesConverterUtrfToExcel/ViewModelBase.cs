/*
 * Base for view models that raise PropertyChanged through a hand-written event whose add accessor
 * ignores a handler that is already in the invocation list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DataSamplerFilesConverterUtrfToExcel
{
    [Serializable]
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Not serialized, so subscribers are not carried along when a view model is serialized.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChangedHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (_propertyChangedHandler == null ||
                   !_propertyChangedHandler.GetInvocationList().Contains(value))
                {
                    _propertyChangedHandler += value;
                }
            }
            remove
            {
                _propertyChangedHandler -= value;
            }
        }

        public void RefreshAll()
        {
            // An empty property name tells WPF bindings that all properties changed.
            OnPropertyChanged("");
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copied to a local so an unsubscribe on another thread between the null check and the
            // call cannot leave it null.
            PropertyChangedEventHandler handler = _propertyChangedHandler;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// This method clears all records from the PropertyChanged Invocation List.
        /// </summary>
        public void ClearPropertyChangeInvocationList()
        {
            if (_propertyChangedHandler != null)
            {
                foreach (var item in _propertyChangedHandler.GetInvocationList())
                {
                    // Handlers owned by WPF's PropertyChangedEventManager, which serves weak-event
                    // bindings, are kept so bindings keep updating.
                    if (!(item.Target is PropertyChangedEventManager))
                        _propertyChangedHandler -= (PropertyChangedEventHandler)item;
                }
            }
        }

        /// <summary>
        /// Empty hooks for derived classes; MainViewModel overrides neither.
        /// </summary>
        public virtual void SyncWithModel()
        {
        }

        public virtual void BeforeModelSet()
        {
        }
    }
}
