/*
 * Builds the columns of a data grid that shows input data. The first column is a fixed ID column
 * bound to each well's Title. After it comes one numeric column per input point index, and the
 * count matches the longest Input.Data among the wells. The constructor registers for
 * FullRefreshMessage first and then sends a RequestDataMessage that carries OnFullRefresh as its
 * callback, so data can arrive by either route. Each refresh replaces the well list and its view
 * from the message, then trims or extends the column list so that the data columns match the
 * largest point count.
 */
using Common.Utility;
using GalaSoft.MvvmLight;
using AutoCorrelatorGUI.Utility;
using AutoCorrelatorGUI.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace AutoCorrelatorGUI.ViewModel
{
    public class InputDisplayViewModel : ViewModelBase
    {
        private MultiSelectBindingList<WellVM> _InternalWellData;
        private ListCollectionView _InternalWellDataView;

        public InputDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);

            // The ID column uses this style, which takes each cell's background from the row's
            // Color property through ColorToBrushConverter.
            Style style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.BackgroundProperty,
                new Binding("Color")
                {
                    Converter = new ColorToBrushConverter()
                }));

            InputDataColumnCollection = new ObservableCollection<DataGridColumn>();

            // The ID column sits at index 0 and OnFullRefresh never removes it, so data column i
            // always sits at collection index i + 1.
            InputDataColumnCollection.Add(new DataGridTextColumn
            {
                Header = "ID",
                Binding = new Binding("Title"),
                ElementStyle = style

            });

            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            // The loop below reads Count, so the view's source must be a
            // MultiSelectBindingList<WellVM>, because "as" gives null for any other type.
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            InternalWellDataView = message.DataView;

            // maxPoints is the longest Input.Data over all wells. With no wells it stays 0, which
            // leaves only the ID column.
            int maxPoints = 0;

            for (int i = 0; i < InternalWellData.Count; i++)
                maxPoints = Math.Max(maxPoints, InternalWellData[i].Input.Data.Count);

            // Count - 1 leaves out the ID column. Example: ID plus 5 data columns with maxPoints 3
            // removes two columns from the end and keeps indexes 0 to 2.
            while (InputDataColumnCollection.Count - 1 > maxPoints)
                InputDataColumnCollection.RemoveAt(InputDataColumnCollection.Count - 1);

            // Starting at Count - 1 keeps the columns already there and appends only the missing
            // indexes. Example: ID plus 2 columns with maxPoints 4 adds columns 2 and 3.
            for (int i = (InputDataColumnCollection.Count - 1); i < maxPoints; i++)
            {
                // The header is the point index. The cell and SortMemberPath both use the same
                // indexed path into Input.Data, and "G8" prints Y with up to eight significant
                // digits.
                DataGridTextColumn column = new DataGridTextColumn
                {
                    Header = i.ToString(),
                    Binding = new Binding("Input.Data[" + i.ToString() + "].Y")
                    {
                        StringFormat = "G8"
                    },
                    CanUserSort = true,
                    SortMemberPath = "Input.Data[" + i.ToString() + "].Y"

                };
                CustomSort.SetCustomSorter(column, new WellVMComparer());
                InputDataColumnCollection.Add(column);
            }
        }

        public MultiSelectBindingList<WellVM> InternalWellData
        {
            get
            {
                return _InternalWellData;
            }

            set
            {
                // PropertyChanged is raised only when a different reference is assigned.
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

        public ObservableCollection<DataGridColumn> InputDataColumnCollection { get; private set; }
    }
}
