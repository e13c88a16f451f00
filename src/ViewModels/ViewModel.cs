using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ResXer.ViewModels {
    /// <summary>
    /// Basis der ViewModels.
    /// </summary>
    internal abstract class ViewModel : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Meldet die Änderung der Eigenschaft, deren Name aus dem Ausdruck gelesen wird.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property) {
            var propertyName = ((MemberExpression)property.Body).Member.Name;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
