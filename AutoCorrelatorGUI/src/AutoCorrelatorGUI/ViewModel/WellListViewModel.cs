/*
 * Exposes the shared well list and its view for a list UI and sets each well's focus level from
 * the current selection. A full refresh binds both the list and the view. A reset of the selection
 * list reassigns focus, and GroupWellSelect raises that reset itself after changing the visibility
 * of the selected wells. The select-all and deselect-all commands change only visibility.
 */
using Common.Utility;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Utility;
using AutoCorrelatorGUI.ViewModel.Messages;
using System;
using System.Linq;
using System.Windows.Data;
using System.ComponentModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace AutoCorrelatorGUI.ViewModel
{
    public class WellListViewModel : ViewModelBase
    {
        public WellListViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            // The request carries OnFullRefresh as its callback, so whatever answers it can hand
            // the current data straight to this instance.
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }                

        /// <summary>
        /// The setter moves handlers for both the list and its SelectedItems collection from the
        /// old list to the new one.
        /// </summary>
        private MultiSelectBindingList<WellVM> _InternalWellData;
        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get { return _InternalWellData; }
            set
            {
                if (_InternalWellData != null)
                {
                    _InternalWellData.ListChanged -= _WellData_ListChanged;
                    _InternalWellData.SelectedItems.ListChanged -= _WellData_SelectedItems_ListChanged;
                }
                _InternalWellData = value;
                if (_InternalWellData != null)
                {
                    _InternalWellData.ListChanged += _WellData_ListChanged;
                    _InternalWellData.SelectedItems.ListChanged += _WellData_SelectedItems_ListChanged;
                }
                RaisePropertyChanged("InternalWellData");
            }
        }

        /// <summary>
        /// The view arrives in the same refresh message as the list; the equality check skips
        /// notification when it is unchanged.
        /// </summary>
        private ListCollectionView _InternalWellDataView;
        public ListCollectionView InternalWellDataView
        {
            get { return _InternalWellDataView; }
            set
            {
                if (_InternalWellDataView == value)
                {
                    return;
                }
                _InternalWellDataView = value;
                RaisePropertyChanged("InternalWellDataView");
            }
        }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            InternalWellDataView = message.DataView;
        }

        private void _WellData_ListChanged(object sender, ListChangedEventArgs e)
        {
        }

        private void _WellData_SelectedItems_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only Reset notifications recompute focus; other kinds of selection change leave
            // focus as it is.
            if (e.ListChangedType != ListChangedType.Reset)
            {
                return;
            }
            var selectedItems = sender as BindingList<WellVM>;
            int visibleCount = 0;
            foreach (var item in selectedItems)
            {
                if (item.Visible)
                {
                    visibleCount++;
                }
            }
            // Narrowing applies when more than one visible well is selected; a selected but hidden
            // well counts as unselected.
            bool shouldNarrow = visibleCount > 1;
            // With 3 of 5 wells selected and visible, those 3 get Normal and the other 2 get Low.
            // With exactly one, it gets High and the rest get Normal. With none, every well gets
            // Normal.
            foreach (var item in InternalWellData)
            {
                if (item.Visible && selectedItems.Contains(item))
                {
                    if (shouldNarrow)
                    {
                        item.Focus = WellVM.FocusLevels.Normal;
                    }
                    else
                    {
                        item.Focus = WellVM.FocusLevels.High;
                    }
                }
                else
                {
                    if (shouldNarrow)
                    {
                        item.Focus = WellVM.FocusLevels.Low;
                    }
                    else
                    {
                        item.Focus = WellVM.FocusLevels.Normal;
                    }
                }
            }
        }

        // Sets the visibility of the selected wells to the specified value
        public void GroupWellSelect(bool shouldSelect)
        {
            // Changing visibility alone does not recompute focus, so the handler is called
            // afterwards with a Reset event.
            for (int i = 0; i < InternalWellData.SelectedItems.Count; i++)
            {
                InternalWellData.SelectedItems[i].Visible = shouldSelect;
            }
            // Fake the event to update focus
            _WellData_SelectedItems_ListChanged(InternalWellData.SelectedItems, new ListChangedEventArgs(ListChangedType.Reset, -1, -1));
        }

        private RelayCommand _SelectAllWellsCommand;
        public RelayCommand SelectAllWellsCommand
        {
            get
            {
                return _SelectAllWellsCommand
                    ?? (_SelectAllWellsCommand = new RelayCommand(
                    () =>
                    {
                        // Only visibility changes here; focus levels stay as they were until the
                        // next selection reset.
                        foreach (var well in InternalWellData)
                        {
                            well.Visible = true;
                        }
                    }));
            }
        }

        private RelayCommand _DeSelectAllWellsCommand;
        public RelayCommand DeSelectAllWellsCommand
        {
            get
            {
                return _DeSelectAllWellsCommand
                    ?? (_DeSelectAllWellsCommand = new RelayCommand(
                    () =>
                    {
                        foreach (var well in InternalWellData)
                        {
                            well.Visible = false;
                        }
                    }));
            }
        }

    }
}
