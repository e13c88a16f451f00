using System;
using System.ComponentModel;

namespace ResXer.Helpers {
    /// <summary>
    /// BindingList, die vor dem Entfernen eines Eintrags Removing meldet.
    /// </summary>
    internal class BindingListEx<T> : BindingList<T> {
        public event EventHandler<T> Removing;

        protected override void RemoveItem(int index) {
            Removing?.Invoke(this, this[index]);
            base.RemoveItem(index);
        }
    }
}
