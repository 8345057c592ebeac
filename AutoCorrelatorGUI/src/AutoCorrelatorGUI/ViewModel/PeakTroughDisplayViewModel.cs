/*
 * Holds the shared well list and its collection view for binding, and does no processing of its
 * own. The constructor registers for FullRefreshMessage and then sends a RequestDataMessage whose
 * callback is OnFullRefresh, so data can arrive by either route. Each refresh replaces both
 * properties from the message.
 */
using Common.Utility;
using GalaSoft.MvvmLight;
using OxyPlot;
using OxyPlot.Axes;
using AutoCorrelatorGUI.Model;
using AutoCorrelatorGUI.Properties;
using AutoCorrelatorGUI.Utility;
using WaveletStudio;
using AutoCorrelatorGUI.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Data;

namespace AutoCorrelatorGUI.ViewModel
{
    public class PeakTroughDisplayViewModel : ViewModelBase
    {
        private MultiSelectBindingList<WellVM> _InternalWellData;
        private ListCollectionView _InternalWellDataView;

        public PeakTroughDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            // This is null if the view's source is not a MultiSelectBindingList<WellVM>. Nothing
            // here reads it, and the view is stored either way.
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            InternalWellDataView = message.DataView;
        }

        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get
            {
                return _InternalWellData;
            }

            set
            {
                // Both setters raise PropertyChanged only when a different reference is assigned.
                if (_InternalWellData == value)
                    return;

                _InternalWellData = value;
                RaisePropertyChanged("InternalWellData");
            }
        }

        public ListCollectionView InternalWellDataView
        {
            get
            {
                return _InternalWellDataView;
            }

            set
            {
                if (_InternalWellDataView == value)
                    return;

                _InternalWellDataView = value;
                RaisePropertyChanged("InternalWellDataView");
            }
        }

    }
}
