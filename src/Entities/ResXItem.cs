using System.ComponentModel;

namespace ResXer.Entities {
    /// <summary>
    /// Text-Eintrag einer RESX-Datei.
    /// </summary>
    internal class ResXItem : INotifyPropertyChanged {
        public event PropertyChangedEventHandler PropertyChanged;

        string key;
        public string Key {
            get { return key; }
            set { setField(ref key, value, "Key"); }
        }

        string value = "";
        public string Value {
            get { return value; }
            set { setField(ref this.value, value, "Value"); }
        }

        string comment;
        public string Comment {
            get { return comment; }
            set { setField(ref comment, value, "Comment"); }
        }

        private void setField(ref string field, string value, string propertyName) {
            if (field != value) {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
