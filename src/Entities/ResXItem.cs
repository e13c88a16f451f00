using System.ComponentModel;
using System.Resources;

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
            set {
                // ein geänderter Wert wird als Text gespeichert
                if (this.value != value) {
                    DataNode = null;
                }
                setField(ref this.value, value, "Value");
            }
        }

        /// <summary>
        /// Gelesener Eintrag, der unverändert gespeichert wird, solange sich der Wert nicht ändert.
        /// </summary>
        public ResXDataNode DataNode { get; set; }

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
