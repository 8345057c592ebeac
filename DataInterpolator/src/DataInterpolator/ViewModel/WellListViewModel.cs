/*
 * Backs the well list panel without owning a list. A FullRefreshMessage, or the reply to the
 * RequestDataMessage sent on creation, hands it MainViewModel's view, whose source collection is
 * the shared list of wells. Visibility toggles made here change those shared wrappers, so
 * MainViewModel sees them through its own list handlers. Selection changes set each well's focus
 * level using the same rule MainViewModel uses.
 */
using Common.Utility;
using Common.ViewModel;
using DataInterpolator.ViewModel.Messages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace DataInterpolator.ViewModel {
    public class WellListViewModel : ViewModelBase {
        public WellListViewModel() {
            // Registers for future full refreshes first, then asks for the current view, so a
            // panel created after the last refresh still gets data.
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);

            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        #region Observed Properties
        private MultiSelectBindingList<WellVMO> _InternalWellData;
        public MultiSelectBindingList<WellVMO> InternalWellData {
            get { return _InternalWellData; }
            set {
                // Moves the handlers to the new list so that events from a replaced list are
                // ignored.
                if (_InternalWellData != null){
                    _InternalWellData.ListChanged -= _WellData_ListChanged;
                    _InternalWellData.SelectedItems.ListChanged -= _WellData_SelectedItems_ListChanged;
                }

                _InternalWellData = value;

                if (_InternalWellData != null){
                    _InternalWellData.ListChanged += _WellData_ListChanged;
                    _InternalWellData.SelectedItems.ListChanged += _WellData_SelectedItems_ListChanged;
                }

                RaisePropertyChanged(nameof(InternalWellData));
            }
        }

        private void _WellData_ListChanged(object sender, ListChangedEventArgs e) {
        }

        /// <summary>
        /// With more than one selected visible well, those wells are Focused and the rest
        /// Unfocused. Otherwise, a selected visible well is Highlighted and every other well is
        /// Focused.
        /// </summary>
        private void _WellData_SelectedItems_ListChanged(object sender, ListChangedEventArgs e) {
            if (e.ListChangedType != ListChangedType.Reset)
                return;

            // Focus only what is selected and visible.
            var senderWells = sender as BindingList<WellVMO>;
            int visibleCount = senderWells.Where(x => x.Visible).Count();

            bool focusSelected = visibleCount > 1;
            foreach (WellVMO vmo in InternalWellData) {
                if (vmo.Visible && senderWells.Contains(vmo))
                    vmo.Focus = (focusSelected ? FocusLevels.Focused : FocusLevels.Highlighted);
                else
                    vmo.Focus = (focusSelected ? FocusLevels.Unfocused : FocusLevels.Focused);
            }
        }

        private ListCollectionView _InternalWellDataView;
        public ListCollectionView InternalWellDataView {
            get { return _InternalWellDataView; }
            set {
                if (_InternalWellDataView == value)
                    return;

                _InternalWellDataView = value;
                RaisePropertyChanged(nameof(InternalWellDataView));
            }
        }
        #endregion Observed Properties

        #region Management
        private void OnFullRefresh(FullRefreshMessage message) {
            // If the view's source is not a MultiSelectBindingList, the cast yields null and no
            // list handlers are attached.
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVMO>;
            InternalWellDataView = message.DataView;
        }

        /// <summary>
        /// Shows or hides every selected well, then reruns the focus rule directly with a synthetic
        /// Reset, because visibility is part of that rule.
        /// </summary>
        public void GroupWellSelect(bool shouldSelect) {
            for (int i = 0; i < InternalWellData.SelectedItems.Count; i++)
                InternalWellData.SelectedItems[i].Visible = shouldSelect;

            _WellData_SelectedItems_ListChanged(InternalWellData.SelectedItems, new ListChangedEventArgs(ListChangedType.Reset, -1, -1));
        }

        #endregion

        #region UIActions
        private RelayCommand _SelectAllWellsCommand;
        /// <summary>
        /// Sets Visible on every well, so each well raises its own property change on the shared
        /// wrappers rather than one combined update.
        /// </summary>
        public RelayCommand SelectAllWellsCommand => _SelectAllWellsCommand ?? (_SelectAllWellsCommand = new RelayCommand(() => {
            foreach (WellVMO well in InternalWellData)
                well.Visible = true;
        }));

        private RelayCommand _DeSelectAllWellsCommand;
        public RelayCommand DeSelectAllWellsCommand => _DeSelectAllWellsCommand ?? (_DeSelectAllWellsCommand = new RelayCommand(() => {
            foreach (WellVMO well in InternalWellData)
                well.Visible = false;
        }));

        #endregion
    }
}
