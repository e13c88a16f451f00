/*
 * Holds one open resource file: its path, the editable item list, the selected row, simple counts,
 * validation results and a HasChanges flag. The list's add, remove and change events set
 * HasChanges, and the list-taking constructor clears it again after loading, so an opened file
 * starts unchanged. CheckForErrors fills HasErrors, Errors and ErrorItem for MainViewModel to read
 * before it saves. The item commands add blank rows, add linked or embedded images chosen in one
 * shared multi-select dialog, replace the image of the selected row, or remove that row.
 */
using System;
using System.Windows.Input;
using ResXer.Entities;
using ResXer.Helpers;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.Win32;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows;

namespace ResXer.ViewModels {
    internal class ResXViewModel : ViewModel {
        /// <summary>
        /// OpenFileDialog
        /// </summary>
        OpenFileDialog openFileDialog;

        /// <summary>
        /// Chains to the parameterless constructor first so Items and its handlers exist; each Add
        /// then raises ListChanged and sets HasChanges, which the last line clears.
        /// </summary>
        public ResXViewModel(IEnumerable<ResXItem> list)
            : this() {

            foreach (var i in list) {
                Items.Add(i);
            }
            HasChanges = false;
        }

        public ResXViewModel() {
            // One dialog serves both add-image commands and ChangeImageCommand, so
            // changeImageCommandExecute clears FileName after it has preselected a path.
            openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.Filter = "Jpeg Files|*.jpg|Portable Network Graphics|*.png|Windows Bitmaps|*.bmp";
            openFileDialog.FilterIndex = 0;
            openFileDialog.Multiselect = true;

            Items = new BindingListEx<ResXItem>();
            Items.AllowNew = true;
            Items.AllowRemove = true;
            Items.AllowEdit = true;
            // Supplies a plain ResXItem for each row the list creates itself and hooks its
            // PropertyChanged, so later edits of that row also set HasChanges.
            Items.AddingNew += (o, e) => {
                var item = new ResXItem();
                e.NewObject = item;
                item.PropertyChanged += (o2, e2) => {
                    HasChanges = true;
                };
                HasChanges = true;
            };
            Items.Removing += (o, e) => {
                HasChanges = true;
            };
            // jede Änderung, jedes Hinzufügen und Entfernen eines Eintrags
            Items.ListChanged += (o, e) => {
                HasChanges = true;
            };
            HasChanges = false;
        }

        string fullFileName;
        public string FullFileName {
            get { return fullFileName; }
            set {
                if (fullFileName != value) {
                    fullFileName = value;
                    OnPropertyChanged(() => FullFileName);
                    // FileName is derived from FullFileName, so both are announced;
                    // "C:\res\Strings.resx" gives "Strings.resx".
                    OnPropertyChanged(() => FileName);
                }
            }
        }

        public string FileName {
            get {
                if (FullFileName == null) {
                    return null;
                }
                return Path.GetFileName(FullFileName);
            }
        }

        /// <summary>
        /// Gets the Items for this Set of Resouces.
        /// </summary>
        public BindingListEx<ResXItem> Items { get; private set; }

        ResXItem selectedItem;
        /// <summary>
        /// Gets or sets the SelectedItem.
        /// </summary>
        public ResXItem SelectedItem {
            get { return selectedItem; }
            set {
                if (selectedItem != value) {
                    selectedItem = value;
                    OnPropertyChanged(() => SelectedItem);
                    // The counts raise no notifications of their own and are refreshed only when
                    // the selection changes.
                    OnPropertyChanged(() => ItemCount);
                    OnPropertyChanged(() => WordCount);
                }
            }
        }

        public int ItemCount {
            get {
                if (Items == null) {
                    return 0;
                }
                return Items.Count;
            }
        }

        public int WordCount {
            get {
                if (Items == null) {
                    return 0;
                }
                var wordCount = 0;
                string[] words;
                foreach (var item in Items) {
                    if (!(item is ResXEmbeddedBitmapItem) && !(item is ResXReferencedBitmapItem)) {
                        // Words are runs between plain spaces, so tabs and line breaks do not
                        // split and doubled spaces add nothing: "Save  the file" counts 3. Image
                        // rows are skipped.
                        words = item.Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (words != null) {
                            wordCount += words.Length;
                        }
                    }
                }
                return wordCount;
            }
        }

        // HasErrors
        /// <summary>
        /// Gets the HasErrors.
        /// </summary>
        public bool HasErrors { get; private set; }

        // Errors
        /// <summary>
        /// Gets the Errors.
        /// </summary>
        public string Errors { get; private set; }

        // ErrorItem
        /// <summary>
        /// Gets the ErrorItem.
        /// </summary>
        public ResXItem ErrorItem { get; set; }

        // HasChanges
        /// <summary>
        /// Gets the HasChanges.
        /// </summary>
        public bool HasChanges { get; private set; }

        /// <summary>
        /// Scans in list order and stops at the first problem, testing for a blank key before
        /// duplicates: keys "a", "b", "a" report the first "a". Keys are compared case-sensitively,
        /// so "Title" and "title" both pass. When no problem is found, only HasErrors is reset, and
        /// Errors and ErrorItem keep their old values.
        /// </summary>
        public void CheckForErrors() {
            foreach (var item in Items) {
                // Key missing ?
                if (string.IsNullOrWhiteSpace(item.Key)) {
                    HasErrors = true;
                    Errors = Resources.KeyMissing;
                    ErrorItem = item;
                    return;
                }

                // duplicte key ?
                if (Items.Count(x => x.Key == item.Key) > 1) {
                    HasErrors = true;
                    Errors = Resources.KeyDuplicate;
                    ErrorItem = item;
                    return;
                }
            }

            HasErrors = false;
        }

        // AddItemCommand
        ICommand addItemCommand;
        public ICommand AddItemCommand {
            get {
                if (addItemCommand == null) {
                    addItemCommand = new RelayCommand((param) => addItemCommandExecute(), (param) => addItemCommandCanExecute);
                }
                return addItemCommand;
            }
        }

        private void addItemCommandExecute() {
            // The row must get a non-blank, unique key before the file can be saved, since
            // CheckForErrors rejects anything else.
            Items.Add(new ResXItem());
        }

        private bool addItemCommandCanExecute {
            get {
                return true;
            }
        }

        // AddImageAsReferenceCommand
        ICommand addImageAsReferenceCommand;
        public ICommand AddImageAsReferenceCommand {
            get {
                if (addImageAsReferenceCommand == null) {
                    addImageAsReferenceCommand = new RelayCommand((param) => addImageAsReferenceCommandExecute(), (param) => addImageAsReferenceCommandCanExecute);
                }
                return addImageAsReferenceCommand;
            }
        }

        private void addImageAsReferenceCommandExecute() {
            var result = openFileDialog.ShowDialog();
            if (result ?? false) {
                foreach (var fileName in openFileDialog.FileNames) {
                    // The key is the file name without its extension, so "C:\img\logo.png" gives
                    // "logo", while Value keeps the full path that WriteResourceFile stores as the
                    // file reference. Picking logo.png and logo.jpg together gives a duplicate key
                    // that CheckForErrors reports.
                    Items.Add(new ResXReferencedBitmapItem {
                        Key = Path.GetFileNameWithoutExtension(fileName),
                        Value = fileName
                    });
                }
            }
        }

        private bool addImageAsReferenceCommandCanExecute {
            get {
                return true;
            }
        }

        // AddImageEmbeddedCommand
        ICommand addImageEmbeddedCommand;

        /// <summary>
        /// <para>Fügt eingebettete Grafiken hinzu.</para>
        /// <para>Erzeugt bei eingebetteten Bitmaps eine höhere Abhängigkeit zu den referenzierten Assemblies:</para>
        /// <para>System.Drawing, mscorlib, System.Windows.Forms</para>
        /// <para>Erstellt Key aus dem FileName.</para>
        /// </summary>
        public ICommand AddImageEmbeddedCommand {
            get {
                if (addImageEmbeddedCommand == null) {
                    addImageEmbeddedCommand = new RelayCommand((param) => addImageEmbeddedCommandExecute(), (param) => addImageEmbeddedCommandCanExecute);
                }
                return addImageEmbeddedCommand;
            }
        }

        private void addImageEmbeddedCommandExecute() {
            var result = openFileDialog.ShowDialog();
            if (result ?? false) {
                foreach (var fileName in openFileDialog.FileNames) {
                    // Value holds only the file-name stem, such as "logo"; the image loaded here
                    // is what WriteResourceFile embeds.
                    Items.Add(new ResXEmbeddedBitmapItem {
                        Key = Path.GetFileNameWithoutExtension(fileName),
                        Value = Path.GetFileNameWithoutExtension(fileName),
                        Bitmap = Image.FromFile(fileName)
                    });
                }
            }
        }

        private bool addImageEmbeddedCommandCanExecute {
            get {
                return true;
            }
        }

        // ChangeImageCommand
        ICommand changeImageCommand;
        public ICommand ChangeImageCommand {
            get {
                if (changeImageCommand == null) {
                    changeImageCommand = new RelayCommand((param) => changeImageCommandExecute(), (param) => changeImageCommandCanExecute);
                }
                return changeImageCommand;
            }
        }

        private void changeImageCommandExecute() {

            if (SelectedItem is ResXReferencedBitmapItem) {
                // A linked image opens the dialog at its current file; an embedded one has no path
                // to offer.
                openFileDialog.FileName = (SelectedItem as ResXReferencedBitmapItem).Value;
            }

            var result = openFileDialog.ShowDialog();
            // With Multiselect on, FileName is the first chosen file. The key is kept; an embedded
            // row gets the new stem and image, and any other row gets the new full path.
            if (result ?? false) {
                if (SelectedItem is ResXEmbeddedBitmapItem) {
                    SelectedItem.Value = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    (SelectedItem as ResXEmbeddedBitmapItem).Bitmap = Image.FromFile(openFileDialog.FileName);
                }
                else {
                    // reference
                    SelectedItem.Value = openFileDialog.FileName;
                }
            }
            // Cleared so the add-image commands do not start with this path preselected.
            openFileDialog.FileName = null;
        }

        private bool changeImageCommandCanExecute {
            get {
                // Limited to image rows, because for any other row the else branch above would put
                // a file path into its value.
                return SelectedItem != null && (SelectedItem is ResXEmbeddedBitmapItem || SelectedItem is ResXReferencedBitmapItem);
            }
        }

        // RemoveItemCommand
        ICommand removeItemCommand;
        public ICommand RemoveItemCommand {
            get {
                if (removeItemCommand == null) {
                    removeItemCommand = new RelayCommand((param) => removeItemCommandExecute(), (param) => removeItemCommandCanExecute);
                }
                return removeItemCommand;
            }
        }

        private void removeItemCommandExecute() {
            Items.Remove(SelectedItem);
        }

        /// <summary>
        /// Enabled only while a row is selected, so Remove always gets an item.
        /// </summary>
        private bool removeItemCommandCanExecute {
            get {
                return SelectedItem != null;
            }
        }
    }
}
