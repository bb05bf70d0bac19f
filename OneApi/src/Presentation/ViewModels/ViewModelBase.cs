using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OneApi.Presentation.ViewModels
{
    /// <summary>
    /// Tells the bound views when a property of a view model changes. The values are kept by
    /// property name, so no field names a WPF type and the view models load where WPF is missing
    /// (the tests under Mono).
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property's value; its type's default until it is set.
        /// </summary>
        protected T Get<T>([CallerMemberName] string propertyName = null)
        {
            lock (values)
            {
                return values.TryGetValue(propertyName, out var value) ? (T)value : default(T);
            }
        }

        protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
        {
            lock (values)
            {
                values[propertyName] = value;
            }
            OnPropertyChanged(propertyName);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
