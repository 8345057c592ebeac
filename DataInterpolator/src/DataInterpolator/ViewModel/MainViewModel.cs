/*
 * Main window state: holds the well list that other panels bind to, the zero reference and window
 * choices, and the menu commands. The data service is the source of truth. Its WellDataUpdated
 * event either rebuilds the list of WellVMO wrappers with palette colors and a fresh
 * ListCollectionView, broadcast as a FullRefreshMessage, or refreshes the view and forwards a
 * PartialUpdateMessage. Edits to wrappers flow back the other way and are copied onto model wells
 * by reflection. Visible wells decide which formations are offered as zero reference and window
 * bounds, and a chosen value persists in Settings only when the data service accepts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using DataInterpolator.Model;
using DataInterpolator.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using DataInterpolator.View;
using System.Windows.Data;
using DataInterpolator.ViewModel.Messages;
using Common.Utility;

using Common.ViewModel;
using OxyPlot;

namespace DataInterpolator.ViewModel {
    public class MainViewModel : ViewModelBase {
        /// <summary>
        /// Supplied by the IoC container; every setting change and well edit made here is passed
        /// through it.
        /// </summary>
        private readonly IDataService _DataService;

        /// <summary>
        /// Shared with other view models, which receive it as the source collection of the view in
        /// FullRefreshMessage; replace it only through WellData so the handlers move with it.
        /// </summary>
        private MultiSelectBindingList<WellVMO> _WellData;

        private ListCollectionView _WellDataView;
        public MultiSelectBindingList<WellVMO> WellData {
            get { return _WellData; }
            set {
                // Unhooks the old list before hooking the new one, so a replaced list no longer
                // triggers formation refreshes or write-backs. Each non-null assignment also
                // builds a new view, which is why a full update must resend the view to listeners.
                if (_WellData != null) {
                    _WellData.SelectedItems.ListChanged -= _WellData_SelectedItems_ListChanged;
                    _WellData.ListChanged -= OnItemChanged;
                }

                _WellData = value;

                if (_WellData != null) {
                    _WellData.SelectedItems.ListChanged += _WellData_SelectedItems_ListChanged;
                    _WellData.ListChanged += OnItemChanged;

                    _WellDataView = new ListCollectionView(_WellData);
                    _WellDataView.CurrentChanging += _WellDataView_CurrentChanging;
                }
            }
        }

        public ListCollectionView WellDataView => _WellDataView;

        private List<InterpPairVMO> _InterpPairs = new List<InterpPairVMO>();

        public const string ZeroReferenceChoicePropertyName = "ZeroReferenceChoice";
        public string ZeroReferenceChoice {
            get { return Settings.Default.ZeroReference; }
            set {
                if (Settings.Default.ZeroReference == value)
                    return;

                // Backed by Settings rather than a field, so the choice survives restarts. The new
                // value is stored only if SetZeroRef accepts it, but the change is raised either
                // way, so a refused choice makes the bound combo box read the old setting back.
                if (_DataService.SetZeroRef(value))
                    Settings.Default.ZeroReference = value;

                RaisePropertyChanged(ZeroReferenceChoicePropertyName);
            }
        }

        public const string ZeroReferenceOptionsPropertyName = "ZeroReferenceOptions";
        private BindingList<string> _ZeroReferenceOptions = new BindingList<string>();
        /// <summary>
        /// Gets/sets the options available in the zero reference combo box.
        /// </summary>
        public BindingList<string> ZeroReferenceOptions {
            get { return _ZeroReferenceOptions; }
            set {
                if (_ZeroReferenceOptions == value)
                    return;

                _ZeroReferenceOptions = value;
                RaisePropertyChanged(ZeroReferenceOptionsPropertyName);
            }
        }

        public const string WindowOptionsPropertyName = "WindowOptions";
        private BindingList<string> _WindowOptions = new BindingList<string>();
        /// <summary>
        /// Gets/sets the formation options in the window combo boxes.
        /// </summary>
        public BindingList<string> WindowOptions {
            get { return _WindowOptions; }
            set {
                if (_WindowOptions == value)
                    return;

                _WindowOptions = value;
                RaisePropertyChanged(WindowOptionsPropertyName);
            }
        }

        public const string WindowStartChoicePropertyName = "WindowStartChoice";
        private string _WindowStartChoice = "KB";
        /// <summary>
        /// Gets/sets the name of the formation which serves as the start of the window.
        /// </summary>
        public string WindowStartChoice {
            get { return _WindowStartChoice; }
            set {
                if (_WindowStartChoice == value)
                    return;

                _WindowStartChoice = value;
                RaisePropertyChanged(WindowStartChoicePropertyName);
                // Only "Custom" unlocks the start text boxes; any named reference locks them
                // again.
                WindowStartEnabled = _WindowStartChoice == "Custom";
            }
        }

        public const string WindowStartEnabledPropertyName = "WindowStartEnabled";
        private bool _WindowStartEnabled = true;
        /// <summary>
        /// Gets/sets whether the user can change the text boxes for window start by hand.
        /// </summary>
        public bool WindowStartEnabled {
            get { return _WindowStartEnabled; }
            set {
                if (_WindowStartEnabled == value)
                    return;

                _WindowStartEnabled = value;
                RaisePropertyChanged(WindowStartEnabledPropertyName);
            }
        }

        public const string WindowStartPropertyName = "WindowStart";
        public double WindowStart {
            get { return Settings.Default.WindowStart; }
            set {
                if (Settings.Default.WindowStart == value)
                    return;

                // The data service always gets the whole window, pairing the new start with the
                // stored end; if it refuses, Settings keep the old start and the raised change
                // makes the binding show it again.
                if (_DataService.SetWindow(value, Settings.Default.WindowEnd))
                    Settings.Default.WindowStart = value;

                RaisePropertyChanged(WindowStartPropertyName);
            }
        }

        public const string WindowEndChoicePropertyName = "WindowEndChoice";
        /// <summary>
        /// An empty end choice is not among the fixed options, so the first RefreshFormationOptions
        /// replaces it with "Custom".
        /// </summary>
        private string _WindowEndChoice = "";
        /// <summary>
        /// Gets/sets the name of the formation which serves as the end of the window.
        /// </summary>
        public string WindowEndChoice {
            get { return _WindowEndChoice; }
            set {
                if (_WindowEndChoice == value)
                    return;

                _WindowEndChoice = value;
                RaisePropertyChanged(WindowEndChoicePropertyName);
                WindowEndEnabled = _WindowEndChoice == "Custom";
            }
        }

        public const string WindowEndEnabledPropertyName = "WindowEndEnabled";
        private bool _WindowEndEnabled = true;
        /// <summary>
        /// Gets/sets whether the user can change the text boxes for window end by hand.
        /// </summary>
        public bool WindowEndEnabled {
            get { return _WindowEndEnabled; }
            set {
                if (_WindowEndEnabled == value)
                    return;

                _WindowEndEnabled = value;
                RaisePropertyChanged(WindowEndEnabledPropertyName);
            }
        }

        public const string WindowEndPropertyName = "WindowEnd";
        public double WindowEnd {
            get { return Settings.Default.WindowEnd; }
            set {
                if (Settings.Default.WindowEnd == value)
                    return;

                // Mirror of WindowStart: the new end is paired with the stored start, and Settings
                // change only on acceptance.
                if (_DataService.SetWindow(Settings.Default.WindowStart, value))
                    Settings.Default.WindowEnd = value;

                RaisePropertyChanged(WindowEndPropertyName);
            }
        }

        public const string XAxisStartPropertyName = "XAxisStart";
        /// <summary>
        /// Gets/sets the time (in milliseconds) to be shown on the left edge of the screen.
        /// </summary>
        public double XAxisStart {
            get { return Settings.Default.XAxisStart; }
            set {
                if (Settings.Default.XAxisStart == value)
                    return;

                // Axis limits only affect display, so they go straight to Settings without
                // consulting the data service.
                Settings.Default.XAxisStart = value;
                RaisePropertyChanged(XAxisStartPropertyName);
            }
        }

        public const string XAxisEndPropertyName = "XAxisEnd";
        /// <summary>
        /// Gets/sets the time (in milliseconds) to be shown on the right edge of the screen.
        /// </summary>
        public double XAxisEnd {
            get { return Settings.Default.XAxisEnd; }
            set {
                if (Settings.Default.XAxisEnd == value)
                    return;

                Settings.Default.XAxisEnd = value;
                RaisePropertyChanged(XAxisEndPropertyName);
            }
        }

        public MainViewModel(IDataService dataService) {
            _DataService = dataService;
            // Saved settings reach the data service before the previous database is loaded below,
            // so that load already uses them.
            _DataService.SetZeroRef(Settings.Default.ZeroReference);
            _DataService.SetTopFormation(Settings.Default.TopFormationTitle);
            _DataService.SetBotFormation(Settings.Default.BotFormationTitle);
            _DataService.SetWindow(Settings.Default.WindowStart, Settings.Default.WindowEnd);

            // The panels hold a list, and partial updates refresh its view, before a database loads
            WellData = new MultiSelectBindingList<WellVMO>();
            Messenger.Default.Register<RequestDataMessage>(this, ComponentRequestData);

            _DataService.WellDataUpdated += _DataService_WellDataUpdated;
            // Status text from the data service is shown in a modal message box.
            _DataService.StatusMessage += message => MessageBox.Show(message);

            if (!string.IsNullOrEmpty(Settings.Default.PrevDatabaseFile))
                _DataService.LoadDatabaseFile(Settings.Default.PrevDatabaseFile);

            // The flag is cleared first because the command opens the database window only while
            // it is false, so a window that was open at the last exit is opened again.
            if (Settings.Default.DatabaseWindowVisible) {
                Settings.Default.DatabaseWindowVisible = false;
                ShowDatabaseViewerCommand.Execute(null);
            }
        }

        /// <summary>
        /// A full update replaces the whole list. Any other update keeps the wrappers, refreshes
        /// the view so its sorting and filtering are applied again, and tells listeners which part
        /// changed.
        /// </summary>
        private void _DataService_WellDataUpdated(PartialUpdateTypes updateType) {
            if (updateType == PartialUpdateTypes.Full) {
                WellsFullUpdate();
                return;
            }

            WellDataView.Refresh();
            Messenger.Default.Send(new PartialUpdateMessage(updateType));
        }

        private void WellsFullUpdate() {
            // The new list is built separately and assigned at the end, so the handlers stay on
            // the old list while wrappers are created.
            MultiSelectBindingList<WellVMO> newList = new MultiSelectBindingList<WellVMO>();

            _DataService.GetWellData(w => {
                // A null list from the data service leaves the new list empty.
                if (w == null)
                    return;

                for (int i = 0; i < w.Count; i++) {
                    // Colors cycle through the palette by index: with 8 palette colors, the well
                    // at index 10 gets color 2. The OxyColor channels are copied into a WPF Color.
                    OxyColor c = DefaultPalettes.Color[i % DefaultPalettes.Color.Count];
                    newList.Add(new WellVMO(w[i]) {
                        Color = Color.FromArgb(c.A, c.R, c.G, c.B)
                    });
                }
            });

            // Assigning through WellData hooks the handlers and builds the new view before the
            // options are recomputed and the view is broadcast.
            WellData = newList;
            WellDataView.Refresh();

            RefreshFormationOptions();

            // Listeners get the new view; the view they held belongs to the replaced list.
            Messenger.Default.Send(new FullRefreshMessage(WellDataView));
        }

        /// <summary>
        /// Lets a view model that registers after the last full refresh get the current view
        /// through its callback.
        /// </summary>
        private void ComponentRequestData(RequestDataMessage request) {
            if (WellDataView == null)
                return;

            request.RequestData(new FullRefreshMessage(WellDataView));
        }

        private void OnItemChanged(object sender, ListChangedEventArgs e) {
            // A visibility change alters which formations all visible wells share, so the option
            // lists are rebuilt.
            if (e.PropertyDescriptor.Name == "Visible")
                RefreshFormationOptions();

            if (e.ListChangedType == ListChangedType.ItemChanged) {
                // Writes the edit back: the model Well property with the same name and type as the
                // changed wrapper property gets the wrapper's value. The updater returns false
                // when Well has no such property.
                _DataService.UpdateWell(WellData[e.OldIndex].ID, (w) => {
                    PropertyInfo pi = typeof(Well).GetProperty(e.PropertyDescriptor.Name, e.PropertyDescriptor.PropertyType);

                    if (pi != null) {
                        pi.SetValue(w, e.PropertyDescriptor.GetValue(WellData[e.OldIndex]));
                        return true;
                    }

                    return false;
                });
            }
        }

        private void _WellData_SelectedItems_ListChanged(object sender, ListChangedEventArgs e) {
            // Only a Reset of the selection recomputes focus.
            if (e.ListChangedType != ListChangedType.Reset)
                return;

            // Focus only what is selected and visible.
            BindingList<WellVMO> senderWells = sender as BindingList<WellVMO>;
            int visibleCount = 0;
            foreach (WellVMO vmo in senderWells)
                if (vmo.Visible)
                    visibleCount++;

            // Example: three selected wells with two visible give visibleCount 2, so those two
            // become Focused and every other well Unfocused. With one selected visible well, it is
            // Highlighted and all others stay Focused. Selected but hidden wells are treated like
            // unselected ones.
            bool focusSelected = visibleCount > 1;
            foreach (WellVMO vmo in WellData) {
                if (vmo.Visible && senderWells.Contains(vmo))
                    vmo.Focus = (focusSelected ? FocusLevels.Focused : FocusLevels.Highlighted);
                else
                    vmo.Focus = (focusSelected ? FocusLevels.Unfocused : FocusLevels.Focused);
            }

            if (e.ListChangedType == ListChangedType.ItemChanged && e.PropertyDescriptor.Name == "Visible")
                RefreshFormationOptions();
        }

        /// <summary>
        /// A formation is offered only if every visible well has it. Example: visible wells with
        /// tops {A, B} and {B, C} give candidates A, B and C, and only B is added. Hidden wells
        /// neither add formations nor rule them out.
        /// </summary>
        private void RefreshFormationOptions() {
            // Find the list of formations in the visible wells
            List<string> formationNames = new List<string>();
            foreach (WellVMO vmo in _WellData) {
                if (!vmo.Visible)
                    continue;

                foreach (Well_Formation f in vmo.TopsData.Formations) {
                    if (!formationNames.Contains(f.Name))
                        formationNames.Add(f.Name);
                }
            }

            // The fixed choices come first in a set order, and the fallbacks below index into that
            // order.
            List<string> zeroNames = new List<string>();
            zeroNames.Add("SeismicDatum");
            zeroNames.Add("KB");
            zeroNames.Add("LogStart");

            List<string> windowNames = new List<string>();
            windowNames.Add("Custom");
            windowNames.Add("MinValue");
            windowNames.Add("SeismicDatum");
            windowNames.Add("KB");
            windowNames.Add("LogStart");

            for (int i = 0; i < formationNames.Count; i++) {
                bool missingInAWell = false;

                // If any well does not have this formation, then skip
                foreach (WellVMO vmo in _WellData) {
                    if (vmo.Visible && !vmo.TopsData.Contains(formationNames[i])) {
                        missingInAWell = true;
                        break;
                    }
                }

                if (!missingInAWell) {
                    zeroNames.Add(formationNames[i]);
                    windowNames.Add(formationNames[i]);
                }
            }
            // MaxValue always closes the window list, after the shared formations.
            windowNames.Add("MaxValue");

            // Save everything
            string zeroChoice = ZeroReferenceChoice;
            ZeroReferenceOptions = new BindingList<string>(zeroNames);
            if (!ZeroReferenceOptions.Contains(zeroChoice))
                ZeroReferenceChoice = ZeroReferenceOptions[2];

            string windowStart = WindowStartChoice;
            string windowEnd = WindowEndChoice;
            WindowOptions = new BindingList<string>(windowNames);
            if (!WindowOptions.Contains(windowStart))
                WindowStartChoice = WindowOptions[0];
            if (!WindowOptions.Contains(windowEnd))
                WindowEndChoice = WindowOptions[0];
        }

        /// <summary>
        /// Cancels every cancelable move of the view's current item, so the shared view's current
        /// position stays where it is.
        /// </summary>
        private void _WellDataView_CurrentChanging(object sender, CurrentChangingEventArgs e) {
            if (e.IsCancelable)
                e.Cancel = true;
        }

        private RelayCommand _ShowDatabaseViewerCommand;
        /// <summary>
        /// Each command is created on first access and cached in its backing field.
        /// </summary>
        public RelayCommand ShowDatabaseViewerCommand => _ShowDatabaseViewerCommand ?? (_ShowDatabaseViewerCommand = new RelayCommand(() => {
            // Opens a new database window only while the setting says none is visible.
            if (Settings.Default.DatabaseWindowVisible == false) {
                DatabaseWindow dw = new DatabaseWindow();
                dw.Show();
            }
        }));

        private RelayCommand _ShowExportInterpolationCommand;
        public RelayCommand ShowExportInterpolationCommand => _ShowExportInterpolationCommand ?? (_ShowExportInterpolationCommand = new RelayCommand(() => {
            // The message goes out after the window is constructed and before ShowDialog blocks
            // until the window closes.
            ExportInterpolationWindow eiw = new ExportInterpolationWindow();
            Messenger.Default.Send(new ExportInterpolationMessage());
            eiw.ShowDialog();
        }));

        private RelayCommand _ExitCommand;
        public RelayCommand ExitCommand => _ExitCommand ?? (_ExitCommand = new RelayCommand(() => Exit()));

        /// <summary>
        /// Offers to save unsaved changes, then shuts the program down.
        /// </summary>
        /// <returns>False when the user cancels.</returns>
        private bool Exit() {
            // Yes saves and then exits, No exits without saving, and Cancel returns false without
            // shutting down.
            if (_DataService.UnsavedChanges()) {
                MessageBoxResult result = MessageBox.Show("You have unsaved changes in the database. Would you like to save the database before exiting?",
                    "Unsaved Changes", MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Yes)
                    _DataService.SaveDatabaseFile(false);
                else if (result == MessageBoxResult.Cancel)
                    return false;
            }

            Application.Current.Shutdown();
            return true;
        }

        private RelayCommand<CancelEventArgs> _ClosingCommand;
        /// <summary>
        /// When the window is closing, a cancelled Exit sets Cancel so the window stays open.
        /// </summary>
        public RelayCommand<CancelEventArgs> ClosingCommand => _ClosingCommand ?? (_ClosingCommand = new RelayCommand<CancelEventArgs>(args => args.Cancel = !Exit()));


        private RelayCommand _RefreshPlotCommand;
        /// <summary>
        /// Menu actions only broadcast a MenuCommandMessage, and the view models registered for it
        /// carry them out.
        /// </summary>
        public RelayCommand RefreshPlotCommand => _RefreshPlotCommand ?? (_RefreshPlotCommand = new RelayCommand(() => Messenger.Default.Send(new MenuCommandMessage(MenuCommandTypes.RefreshPlot))));

        private RelayCommand _UndoCommand;
        public RelayCommand UndoCommand => _UndoCommand ?? (_UndoCommand = new RelayCommand(() => Messenger.Default.Send(new MenuCommandMessage(MenuCommandTypes.Undo))));

        private RelayCommand _RedoCommand;
        public RelayCommand RedoCommand => _RedoCommand ?? (_RedoCommand = new RelayCommand(() => Messenger.Default.Send(new MenuCommandMessage(MenuCommandTypes.Redo))));
    }
}
