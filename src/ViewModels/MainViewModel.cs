/*
 * Keeps one ResXViewModel per open document in ViewModels, with CurrentViewModel as the active
 * one, and exposes the main menu commands. Open reads a file through
 * ResourceFileHelper.ReadResourceFile into a new tab. Save and Save As validate the active tab
 * with CheckForErrors and write it with WriteResourceFile. Each successful open or save moves the
 * file to the front of the recent-files settings. Close, TryCloseTab and TryExit ask before
 * dropping a tab with changes and return whether closing may go on. The save methods always act on
 * CurrentViewModel, so TryCloseTab first makes the tab it handles current.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using ResXer.Entities;
using ResXer.Helpers;
using ResXer.Views;
using Xceed.Wpf.Toolkit;

namespace ResXer.ViewModels {
    internal class MainViewModel : ViewModel {
        /// <summary>
        /// OpenFileDialog.
        /// </summary>
        OpenFileDialog openFileDialog;
        /// <summary>
        /// Created on the first Save As and then reused, as openFileDialog is on the first Open.
        /// </summary>
        SaveFileDialog saveFileDialog;

        public MainViewModel() {
            ViewModels = new ObservableCollection<ResXViewModel>();
        }

        public ObservableCollection<ResXViewModel> ViewModels { get; set; }

        ResXViewModel currentViewModel;
        /// <summary>
        /// Gets or sets the CurrentViewModel.
        /// </summary>
        public ResXViewModel CurrentViewModel {
            get { return currentViewModel; }
            set {
                if (currentViewModel != value) {
                    currentViewModel = value;
                    OnPropertyChanged(() => CurrentViewModel);
                }
            }
        }

        // NewCommand
        ICommand newCommand;
        public ICommand NewCommand {
            get {
                if (newCommand == null) {
                    // Each command is built on first access and cached, so bindings always get the
                    // same instance; the second lambda is its CanExecute test.
                    newCommand = new RelayCommand((param) => newCommandExecute(), (param) => newCommandCanExecute);
                }
                return newCommand;
            }
        }

        private void newCommandExecute() {
            // "Resource.RESX" has no folder and normally does not exist on disk, so the first Save
            // of a new tab falls through to Save As. HasChanges is still false here, so Save stays
            // disabled until the list is edited.
            var viewModel = new ResXViewModel {
                FullFileName = "Resource.RESX"
            };
            ViewModels.Add(viewModel);
            CurrentViewModel = viewModel;
        }

        private bool newCommandCanExecute {
            get {
                return true;
            }
        }

        // OpenCommand
        ICommand openCommand;
        public ICommand OpenCommand {
            get {
                if (openCommand == null) {
                    openCommand = new RelayCommand((param) => openCommandExecute(param), (param) => openCommandCanExecute);
                }
                return openCommand;
            }
        }

        private void openCommandExecute(object param) {
            string fileName = null;

            // Datei angegeben ?
            if (param != null) {
                // A caller may pass a path as the command parameter, which skips the dialog.
                fileName = param.ToString();
            }
            // Datei auswählen
            else {
                if (openFileDialog == null) {
                    openFileDialog = new OpenFileDialog();
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.DefaultExt = "resx";
                    openFileDialog.Filter = "RESX-Dateien|*.resx";
                }
                var result = openFileDialog.ShowDialog();
                // ShowDialog returns bool?; cancel gives false and a dialog without a result gives
                // null, and both end the command without any change.
                if ((result ?? false) && !string.IsNullOrWhiteSpace(openFileDialog.FileName)) {
                    fileName = openFileDialog.FileName;
                }
                else {
                    return;
                }
            }

            // Datei existiert ?
            if (!File.Exists(fileName)) {
                // Mainly reached for a passed path, since the dialog only accepts existing files
                // through CheckFileExists.
                Xceed.Wpf.Toolkit.MessageBox.Show(Resources.FileNotFound, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Datei laden
            try {
                // The file is read before a tab is added, so a read error only shows its message
                // and leaves ViewModels unchanged.
                var resxItems = new ObservableCollection<ResXItem>(ResourceFileHelper.ReadResourceFile(fileName));
                var viewModel = new ResXViewModel(resxItems) {
                    FullFileName = fileName
                };
                ViewModels.Add(viewModel);
                CurrentViewModel = viewModel;
                setRecentFile(fileName);
            }
            catch (Exception ex) {
                Xceed.Wpf.Toolkit.MessageBox.Show(ex.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool openCommandCanExecute {
            get {
                return true;
            }
        }

        ICommand closeCommand;

        /// <summary>
        /// Schliesst aktuelle Seite
        /// </summary>
        public ICommand CloseCommand {
            get {
                if (closeCommand == null) {
                    closeCommand = new RelayCommand((param) => closeCommandExecute(), (param) => closeCommandCanExecute);
                }
                return closeCommand;
            }
        }

        void closeCommandExecute() {
            // The user is asked only when there are changes: Yes closes the tab only if the save
            // succeeded, so a failed or cancelled save keeps it, while No drops the changes.
            if (CurrentViewModel.HasChanges) {
                if (saveCommandCanExecute) {
                    var result = Xceed.Wpf.Toolkit.MessageBox.Show(Resources.SaveChanges, Resources.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if ((result == MessageBoxResult.Yes && saveCommandExecute()) || result == MessageBoxResult.No) {
                        ViewModels.Remove(CurrentViewModel);
                    }
                }
            }
            else {
                ViewModels.Remove(CurrentViewModel);
            }
        }

        bool closeCommandCanExecute {
            get {
                // Also guards closeCommandExecute, which dereferences CurrentViewModel without a
                // check.
                return CurrentViewModel != null;
            }
        }

        // SaveCommand
        ICommand saveCommand;
        public ICommand SaveCommand {
            get {
                if (saveCommand == null) {
                    saveCommand = new RelayCommand((param) => saveCommandExecute(), (param) => saveCommandCanExecute);
                }
                return saveCommand;
            }
        }

        private bool saveCommandExecute() {
            // A tab without a usable target goes to Save As instead, whose result becomes this
            // save's result: a blank name, a file that does not exist (such as a new
            // "Resource.RESX" tab) or a read-only file.
            if (string.IsNullOrWhiteSpace(CurrentViewModel.FullFileName) || !File.Exists(CurrentViewModel.FullFileName) || new FileInfo(CurrentViewModel.FullFileName).IsReadOnly) {
                if (saveAsCommandCanExecute) {
                    return saveAsCommandExecute();
                }
            }

            // Prüfen ...
            CurrentViewModel.CheckForErrors();
            // On a blank or duplicate key the message is shown, the offending row is selected and
            // false tells Close and TryCloseTab to keep the tab.
            if (CurrentViewModel.HasErrors) {
                Xceed.Wpf.Toolkit.MessageBox.Show(CurrentViewModel.Errors, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                CurrentViewModel.SelectedItem = CurrentViewModel.ErrorItem;
                return false;
            }

            // speichern ...
            try {
                // Any exception from writing is shown and turned into false, so callers keep the
                // tab open.
                ResourceFileHelper.WriteResourceFile(CurrentViewModel.Items, CurrentViewModel.FullFileName);
                setRecentFile(CurrentViewModel.FullFileName);
            }
            catch (Exception e) {
                Xceed.Wpf.Toolkit.MessageBox.Show(e.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        bool saveCommandCanExecute {
            get {
                // Needs an open tab with changes and either a file name or an available Save As.
                return CurrentViewModel != null && CurrentViewModel.HasChanges && ((!string.IsNullOrWhiteSpace(CurrentViewModel.FullFileName)) || SaveAsCommand.CanExecute(null));
            }
        }

        // SaveAsCommand
        ICommand saveAsCommand;
        public ICommand SaveAsCommand {
            get {
                if (saveAsCommand == null) {
                    saveAsCommand = new RelayCommand((param) => saveAsCommandExecute(), (param) => saveAsCommandCanExecute);
                }
                return saveAsCommand;
            }
        }

        private bool saveAsCommandExecute() {

            // Prüfen ...
            CurrentViewModel.CheckForErrors();
            if (CurrentViewModel.HasErrors) {
                Xceed.Wpf.Toolkit.MessageBox.Show(CurrentViewModel.Errors, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                CurrentViewModel.SelectedItem = CurrentViewModel.ErrorItem;
                return false;
            }

            // Save as...
            if (saveFileDialog == null) {
                saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = "resx";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "RESX-Dateien|*.resx";
            }
            // Prefills the dialog with the current path, such as "Resource.RESX" for a new tab.
            saveFileDialog.FileName = CurrentViewModel.FullFileName;

            try {
                var result = saveFileDialog.ShowDialog();
                if ((result ?? false) && !string.IsNullOrWhiteSpace(saveFileDialog.FileName)) {
                    // The tab takes the new name before writing, so after a failed write it still
                    // shows the chosen path.
                    CurrentViewModel.FullFileName = saveFileDialog.FileName;
                    ResourceFileHelper.WriteResourceFile(CurrentViewModel.Items, CurrentViewModel.FullFileName);
                    setRecentFile(CurrentViewModel.FullFileName);
                }
                else {
                    return false;
                }
            }
            catch (Exception e) {
                Xceed.Wpf.Toolkit.MessageBox.Show(e.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        bool saveAsCommandCanExecute {
            get {
                return CurrentViewModel != null;
            }
        }

        // ExitCommand
        ICommand exitCommand;
        public ICommand ExitCommand {
            get {
                if (exitCommand == null) {
                    exitCommand = new RelayCommand((param) => exitCommandExecute(), (param) => exitCommandCanExecute);
                }
                return exitCommand;
            }
        }

        private void exitCommandExecute() {
            // Only closes the main window; it calls neither TryExit nor TryCloseTab itself.
            Application.Current.MainWindow.Close();
        }

        public bool TryExit() {
            // ToList loops over a snapshot, because TryCloseTab removes saved tabs from
            // ViewModels, and changing an ObservableCollection inside its own foreach throws
            // InvalidOperationException. The first tab whose save fails or is cancelled stops the
            // loop with false.
            foreach (var viewModel in ViewModels.ToList()) {
                if (!TryCloseTab(viewModel)) {
                    return false; // cancel
                }
            }
            return true;
        }

        public bool TryCloseTab(ResXViewModel viewModel) {
            if (viewModel.HasChanges) {
                // Made current first, because saveCommandCanExecute and saveCommandExecute both
                // work on CurrentViewModel.
                CurrentViewModel = viewModel;
                if (saveCommandCanExecute) {
                    var result = Xceed.Wpf.Toolkit.MessageBox.Show(String.Format(Resources.SaveChangesToFile, viewModel.FileName), Resources.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    // Only a successful Yes removes the tab; No returns true and leaves the tab in
                    // the list, and tabs without changes are not removed here either.
                    if (result == MessageBoxResult.Yes) {
                        if (saveCommandExecute()) {
                            ViewModels.Remove(CurrentViewModel);
                        }
                        else {
                            return false; // cancel
                        }
                    }
                }
            }
            return true; // ok
        }

        bool exitCommandCanExecute {
            get {
                return true;
            }
        }

        // AddMissingItemsCommand
        /// <summary>
        /// Prüft mehrere ViewModels ob alle Items von jedem anderen Model übernommen wurden.
        /// Fehlende Einträge werden ergänzt.
        /// </summary>
        ICommand addMissingItemsCommand;
        public ICommand AddMissingItemsCommand {
            get {
                if (addMissingItemsCommand == null) {
                    addMissingItemsCommand = new RelayCommand((param) => addMissingItemsCommandExecute(), (param) => addMissingItemsCommandCanExecute);
                }
                return addMissingItemsCommand;
            }
        }

        private void addMissingItemsCommandExecute() {
            var result = Xceed.Wpf.Toolkit.MessageBox.Show(Resources.AddMissingItemsQuestion, Resources.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes) {
                // Every ordered pair of distinct tabs is visited, and keys missing from the target
                // are copied. Keys added earlier are passed on later: with A{k1}, B{k2} and C{k3},
                // the pass for A gives B and C k1, the pass for B gives A and C k2, and the pass
                // for C gives A and B k3, so all three end with k1, k2 and k3.
                foreach (var vm1 in ViewModels) {
                    foreach (var vm2 in ViewModels) {
                        if (vm2 != vm1) {
                            foreach (var item in vm1.Items) {
                                // The check runs against the target as it grows, so a key repeated
                                // in the source is added only once; keys are compared with
                                // case-sensitive string equality.
                                if (!vm2.Items.Any(x => x.Key == item.Key)) {
                                    if (item is ResXEmbeddedBitmapItem) {
                                        vm2.Items.Add(new ResXEmbeddedBitmapItem {
                                            Key = item.Key,
                                            Comment = item.Comment,
                                            Bitmap = (item as ResXEmbeddedBitmapItem).Bitmap
                                        });
                                    }
                                    else if (item is ResXReferencedBitmapItem) {
                                        vm2.Items.Add(new ResXReferencedBitmapItem {
                                            Key = item.Key,
                                            Value = item.Value,
                                            Comment = item.Comment
                                        });
                                    }
                                    else {
                                        vm2.Items.Add(new ResXItem {
                                            Key = item.Key,
                                            Value = item.Value,
                                            Comment = item.Comment,
                                            DataNode = item.DataNode
                                        });
                                    }
                                }
                            }
                        }
                    }
                    // The SelectedItem setter also raises ItemCount and WordCount, so the counts
                    // refresh after the added rows; nothing is raised if the last item was already
                    // selected.
                    if (vm1.Items.Any()) {
                        // setze Key auf letzter SelectedItem
                        vm1.SelectedItem = vm1.Items.Last();
                    }
                }
            }
        }

        bool addMissingItemsCommandCanExecute {
            get {
                // Needs at least two open tabs to compare.
                return ViewModels.Count > 1;
            }
        }

        // AboutCommand
        ICommand aboutCommand;
        public ICommand AboutCommand {
            get {
                if (aboutCommand == null) {
                    aboutCommand = new RelayCommand((param) => aboutCommandExecute(), (param) => aboutCommandCanExecute);
                }
                return aboutCommand;
            }
        }

        private void aboutCommandExecute() {
            // Öffnet about Dialog
            var window = new WindowAbout();
            window.ShowDialog();
        }

        bool aboutCommandCanExecute {
            get {
                return true;
            }
        }

        /// <summary>
        /// Speichert in einer Liste von FileNames.
        /// </summary>
        /// <param name="fileName"></param>
        private void setRecentFile(string fileName) {
            // Loads the five fixed setting slots RecentFiles0 to RecentFiles4 in order; the key
            // built below as "RecentFiles" + i must match these names.
            var recentFileNames = new System.Collections.Generic.List<string>();
            recentFileNames.Add(Properties.Settings.Default.RecentFiles0);
            recentFileNames.Add(Properties.Settings.Default.RecentFiles1);
            recentFileNames.Add(Properties.Settings.Default.RecentFiles2);
            recentFileNames.Add(Properties.Settings.Default.RecentFiles3);
            recentFileNames.Add(Properties.Settings.Default.RecentFiles4);

            // einfügen oder nach vorne holen
            if (recentFileNames.Contains(fileName)) {
                recentFileNames.Remove(fileName);
            }
            // After the insert the list holds six entries when the name was new, and only the
            // first five are written back: [a,b,c,d,e] plus f gives [f,a,b,c,d,e], so e drops out,
            // while reopening c gives [c,a,b,d,e].
            recentFileNames.Insert(0, fileName);

            // update
            for (int i = 0; i < Math.Min(recentFileNames.Count, 5); i++) {
                Properties.Settings.Default["RecentFiles" + i] = recentFileNames[i];
            }
            // Persists the slots so the list survives a restart.
            Properties.Settings.Default.Save();
        }
    }
}
