/*
 * Backs the well database window. It keeps the well list delivered by full-refresh messages,
 * tracks which well is selected, and exposes commands that hand database and log work to the
 * IDataService. The constructor subscribes to FullRefreshMessage and also sends a
 * RequestDataMessage that carries OnFullRefresh as its callback, so both routes run the same
 * handler. Each refresh swaps in the new list, moves the ListChanged subscription onto it and
 * restores the selection by title. The load, save and import commands record the last database
 * file and log folder in application settings, and the next file dialog starts from them.
 */
namespace DataInterpolator.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using Common.Utility;
    using GalaSoft.MvvmLight;
    using System.Collections.Generic;
    using DataInterpolator.ViewModel.Messages;
    using DataInterpolator.Model;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Microsoft.Win32;
    using System.IO;

    public class DatabaseViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// The new, load, save, save-as, import and remove commands all forward their work here;
        /// the use-for-all and close commands do not use it.
        /// </summary>
        private readonly IDataService _DataService;

        #endregion
        #region Properties

        /// <summary>
        /// Passed to RaisePropertyChanged by the SelectedWell setter; it must match the property
        /// name or bindings to SelectedWell will not update.
        /// </summary>
        public const string SelectedWellPropertyName = "SelectedWell";

        /// <summary>
        /// Stays null until a refresh finds at least one well, and becomes null again when a
        /// refresh delivers an empty list or no list.
        /// </summary>
        private WellVMO _SelectedWell = null;

        /// <summary>
        /// Assigned only through InternalWellData so the ListChanged handler always follows the
        /// current list. It holds the SourceCollection of the refresh message's view, or null when
        /// that collection is not a MultiSelectBindingList&lt;WellVMO&gt;.
        /// </summary>
        private MultiSelectBindingList<WellVMO> _InternalWellData;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DatabaseViewModel class.
        /// </summary>
        public DatabaseViewModel(IDataService dataService)
        {
            _DataService = dataService;
            // Registration comes before the request so that any FullRefreshMessage sent from then
            // on reaches OnFullRefresh; the request also hands OnFullRefresh over directly as its
            // callback.
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));

            // Built eagerly here, unlike the other commands, which are created lazily in their
            // getters.
            CloseWindowCommand = new RelayCommand<Window>(CloseWindow);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Rebuilds the state from a refresh. The new list replaces the old one through the
        /// property setter, then the previous selection is restored by matching Title, falling back
        /// to the first well. Example: with well A selected and a new list [B, A], A is selected
        /// again; with [B, C], B is selected; with an empty or null list, nothing is selected.
        /// </summary>
        private void OnFullRefresh(FullRefreshMessage message)
        {
            // The as cast yields null when the source collection is any other type, which leaves
            // no list and no selection.
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVMO>;

            string oldWellName = null;
            if (SelectedWell != null)
            {
                // Only the title is kept because the new list is searched by Title, not by
                // reference. Clearing first raises a change to null, so bindings see the selection
                // reset even when the same well is picked again.
                oldWellName = SelectedWell.Title;
                SelectedWell = null;
            }

            if (_InternalWellData != null && _InternalWellData .Count > 0)
            {
                foreach (WellVMO well in _InternalWellData)
                {
                    // The first well whose Title equals the saved one wins. When nothing was
                    // selected, oldWellName is null, so only a well whose Title is null can match
                    // here.
                    if (well.Title == oldWellName)
                    {
                        SelectedWell = well;
                        break;
                    }
                }

                // With no title match, or no prior selection, the first well is selected.
                if (SelectedWell == null)
                {
                    SelectedWell = _InternalWellData[0];
                }
            }
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the SelectedWell property
        /// </summary>
        public WellVMO SelectedWell
        {
            get { return _SelectedWell;  }
            set
            {
                // Returns early on an unchanged value, so repeat assignments such as OnItemChanged
                // reselecting the same well raise no PropertyChanged.
                if (_SelectedWell == value) return;
                _SelectedWell = value;
                RaisePropertyChanged(SelectedWellPropertyName);
            }
        }

        public MultiSelectBindingList<WellVMO> InternalWellData
        {
            get { return _InternalWellData; }
            set
            {
                // The handler is detached from the outgoing list first so that changes in a list
                // no longer shown cannot alter the selection, and the old list no longer keeps
                // this view model subscribed.
                if (_InternalWellData != null)
                {
                    _InternalWellData.ListChanged -= OnItemChanged;
                }

                _InternalWellData = value;

                if (_InternalWellData != null)
                {
                    // Attaching here rather than in OnFullRefresh keeps the subscription correct
                    // for any assignment of the property.
                    _InternalWellData.ListChanged += OnItemChanged;
                }

                RaisePropertyChanged("InternalWellData");
            }
        }

        /// <summary>
        /// Runs on every ListChanged of the current list, whatever the change type, and selects
        /// each well whose Focus is Edit. The loop does not stop at the first match, so the last
        /// such well in list order ends up selected. If no well is in Edit, the selection is left
        /// as it is.
        /// </summary>
        private void OnItemChanged(object sender, ListChangedEventArgs e)
        {
            foreach (WellVMO well in _InternalWellData)
            {
                if (well.Focus == Common.ViewModel.FocusLevels.Edit)
                {
                    SelectedWell = well;
                }
            }
        }

        #endregion
        #region Commands

        private RelayCommand _NewDatabaseCommand;
        /// <summary>
        /// Gets the NewDatabaseCommand.
        /// </summary>
        public RelayCommand NewDatabaseCommand
        {
            // Created on first access and cached in the backing field so every binding gets the
            // same command instance; the other commands below follow the same pattern.
            get { return _NewDatabaseCommand ?? (_NewDatabaseCommand = new RelayCommand(() => _DataService.NewDatabase())); }
        }

        private RelayCommand _LoadDatabaseCommand;
        /// <summary>
        /// Gets the LoadDatabaseCommand.
        /// </summary>
        public RelayCommand LoadDatabaseCommand
        {
            get
            {
                return _LoadDatabaseCommand ?? (_LoadDatabaseCommand = new RelayCommand(() =>
                                                                                            {
                                                                                                // The dialog starts in the folder of the database
                                                                                                // file last recorded by a successful load or a save,
                                                                                                // and gets an empty InitialDirectory when no file is
                                                                                                // recorded.
                                                                                                var dialog = new OpenFileDialog()
                                                                                                                 {
                                                                                                                     InitialDirectory = string.IsNullOrEmpty(Properties.Settings.Default.PrevDatabaseFile) ? "" : Path.GetDirectoryName(Properties.Settings.Default.PrevDatabaseFile),
                                                                                                                     Multiselect = false
                                                                                                                 };

                                                                                                // A cancelled or closed dialog returns false or
                                                                                                // null, and both end the command here.
                                                                                                if (!dialog.ShowDialog().GetValueOrDefault(false))
                                                                                                    return;

                                                                                                // A null name is replaced by an empty string so
                                                                                                // LoadDatabaseFile never receives null.
                                                                                                if (dialog.FileName == null) dialog.FileName = string.Empty;
                                                                                                // The file is recorded only when LoadDatabaseFile
                                                                                                // reports success, so a failed load does not change
                                                                                                // where the next dialog starts.
                                                                                                if (_DataService.LoadDatabaseFile(dialog.FileName))
                                                                                                {
                                                                                                    Properties.Settings.Default.PrevDatabaseFile = dialog.FileName;
                                                                                                }
                                                                                            }));
            }
        }

        private RelayCommand _SaveDatabaseCommand;
        /// <summary>
        /// Gets the SaveDatabaseCommand.
        /// </summary>
        public RelayCommand SaveDatabaseCommand
        {
            get
            {
                return _SaveDatabaseCommand ?? (_SaveDatabaseCommand = new RelayCommand(() =>
                                                                                            {
                                                                                                // Only a non-null result from SaveDatabaseFile
                                                                                                // replaces the recorded database file that the load
                                                                                                // dialog uses as its starting folder.
                                                                                                var filename = _DataService.SaveDatabaseFile(false);
                                                                                                if (filename != null)
                                                                                                {
                                                                                                    Properties.Settings.Default.PrevDatabaseFile = filename;
                                                                                                }
                                                                                            }));
            }
        }

        private RelayCommand _SaveDatabaseAsCommand;
        /// <summary>
        /// Gets the SaveDatabaseAsCommand.
        /// </summary>
        public RelayCommand SaveDatabaseAsCommand
        {
            get
            {
                return _SaveDatabaseAsCommand ?? (_SaveDatabaseAsCommand = new RelayCommand(() =>
                                                                                                {
                                                                                                    // Same as SaveDatabaseCommand except that it passes
                                                                                                    // true to SaveDatabaseFile.
                                                                                                    var filename = _DataService.SaveDatabaseFile(true);
                                                                                                    if (filename != null)
                                                                                                    {
                                                                                                        Properties.Settings.Default.PrevDatabaseFile = filename;
                                                                                                    }
                                                                                                }));
            }
        }

        private RelayCommand _ImportLogsCommand;
        /// <summary>
        /// Gets the ImportLogsCommand.
        /// </summary>
        public RelayCommand ImportLogsCommand
        {
            get
            {
                return _ImportLogsCommand ?? (_ImportLogsCommand = new RelayCommand(() =>
                                                                                        {
                                                                                            // Several files can be chosen at once, and the
                                                                                            // dialog opens in the folder recorded by the
                                                                                            // previous import.
                                                                                            var dialog = new OpenFileDialog()
                                                                                                             {
                                                                                                                 InitialDirectory = Properties.Settings.Default.PrevLogFolder,
                                                                                                                 Multiselect = true,
                                                                                                                 Title = "Select Log Files To Load"
                                                                                                             };

                                                                                            if (!dialog.ShowDialog().GetValueOrDefault(false))
                                                                                                return;
                                                                                            if (dialog.FileNames == null)
                                                                                                return;

                                                                                            // Only the first chosen file's folder is recorded
                                                                                            // for the next import dialog.
                                                                                            if( dialog.FileNames.Length > 0 )
                                                                                            {
                                                                                                Properties.Settings.Default.PrevLogFolder = Path.GetDirectoryName(dialog.FileNames[0]);
                                                                                            }

                                                                                            _DataService.ImportLogFiles(dialog.FileNames);
                                                                                        }));
            }
        }

        private RelayCommand _RemoveLogsCommand;
        /// <summary>
        /// Gets the RemoveLogsCommand.
        /// </summary>
        public RelayCommand RemoveLogsCommand
        {
            get
            {
                return _RemoveLogsCommand ?? (_RemoveLogsCommand = new RelayCommand(() =>
                                                                                        {
                                                                                            // Collects the IDs of every well selected in the
                                                                                            // list's SelectedItems, not just SelectedWell, and
                                                                                            // removes them through one call to the data service.
                                                                                            // The command needs a list to have been received
                                                                                            // first.
                                                                                            var dataIDs = new List<Guid>();
                                                                                            foreach (var well in _InternalWellData.SelectedItems)
                                                                                            {
                                                                                                dataIDs.Add(well.ID);
                                                                                            }
                                                                                            _DataService.RemoveWells(dataIDs);
                                                                                        }));
            }
        }

        private RelayCommand<string> _UseForAllCommand;
        /// <summary>
        /// Gets the UseForAllCommand.
        /// </summary>
        public RelayCommand<string> UseForAllCommand
        {
            get
            {
                return _UseForAllCommand ?? (_UseForAllCommand = new RelayCommand<string>(
                                                                p =>
                                                                    {
                                                                        // The parameter decides which field is copied. DATUM
                                                                        // copies SeismicDatum, VELOCITY copies
                                                                        // SeismicVelocity, and any other value, including
                                                                        // null, returns without changing anything.
                                                                        var datum = false;
                                                                        switch (p)
                                                                        {
                                                                            case "DATUM":
                                                                                datum = true;
                                                                                break;
                                                                            case "VELOCITY":
                                                                                datum = false;
                                                                                break;
                                                                            default:
                                                                                return;
                                                                        }

                                                                        // Every well except the selected one takes the
                                                                        // selected well's value, so SelectedWell must be set
                                                                        // when the command runs. Example: with DATUM and a
                                                                        // selected datum of 120, each other well's
                                                                        // SeismicDatum becomes 120.
                                                                        foreach (WellVMO well in InternalWellData)
                                                                        {
                                                                            if (well == SelectedWell)
                                                                                continue;
                                                                            if (datum)
                                                                                well.SeismicDatum = SelectedWell.SeismicDatum;
                                                                            else
                                                                                well.SeismicVelocity = SelectedWell.SeismicVelocity;
                                                                        }
                                                                    }));
            }
        }

        public RelayCommand<Window> CloseWindowCommand { get; private set; }

        /// <summary>
        /// Closes the window that the view passes as the command parameter; a null parameter is
        /// ignored.
        /// </summary>
        private void CloseWindow(Window window)
        {
            if (window != null)
                window.Close();
        }

        #endregion
    }
}
