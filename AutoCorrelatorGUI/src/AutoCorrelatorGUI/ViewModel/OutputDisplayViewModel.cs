/*
 * Builds the columns of a data grid that shows output data. The first column is a fixed ID column
 * bound to each well's Title. After it comes one column per integer X position, spanning the
 * output points of all wells. Unlike the input grid, each refresh drops every data column and
 * rebuilds them from the smallest to the largest rounded X, so the first column may be negative or
 * nonzero. The constructor registers for FullRefreshMessage and then sends a RequestDataMessage
 * with OnFullRefresh as its callback.
 */
using Common.Utility;
using GalaSoft.MvvmLight;
using AutoCorrelatorGUI.Utility;
using AutoCorrelatorGUI.ViewModel.Messages;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using OxyPlot;
using System.Windows;

namespace AutoCorrelatorGUI.ViewModel
{
    public class OutputDisplayViewModel : ViewModelBase
    {
        private MultiSelectBindingList<WellVM> _InternalWellData;
        private ListCollectionView _InternalWellDataView;

        public OutputDisplayViewModel()
        {
            Messenger.Default.Register<FullRefreshMessage>(this, OnFullRefresh);
            
            // The ID cells take their background from the row's Color property through
            // ColorToBrushConverter.
            Style style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.BackgroundProperty,
                new Binding("Color")
                {
                    Converter = new ColorToBrushConverter()
                }));

            OutputDataColumnCollection = new ObservableCollection<DataGridColumn>();

            OutputDataColumnCollection.Add(new DataGridTextColumn
            {
                Header = "ID",
                Binding = new Binding("Title"),
                ElementStyle = style

            });

            Messenger.Default.Send(new RequestDataMessage(OnFullRefresh));
        }

        private void OnFullRefresh(FullRefreshMessage message)
        {
            InternalWellData = message.DataView.SourceCollection as MultiSelectBindingList<WellVM>;
            InternalWellDataView = message.DataView;

            // These start values make the first X seen become both bounds. If no well has output
            // points, min stays above max and the column loop does not run.
            int minPoints = Int32.MaxValue;
            int maxPoints = Int32.MinValue;

            for (int i = 0; i < InternalWellData.Count; i++)
            {
                foreach (DataPoint dataPoint in InternalWellData[i].Output.Data)
                {
                    // X is rounded to the nearest integer, and Math.Round sends halves to the even
                    // value (2.5 gives 2). Example: X values -1.2, 0.4 and 3.6 give a min of -1
                    // and a max of 4, which makes six columns from -1 to 4.
                    int x = (int)Math.Round(dataPoint.X);
                    minPoints = Math.Min(minPoints, x);
                    maxPoints = Math.Max(maxPoints, x);
                }
            }

            // All data columns are removed, leaving only the ID column at index 0.
            while (OutputDataColumnCollection.Count > 1)
                OutputDataColumnCollection.RemoveAt(OutputDataColumnCollection.Count - 1);

            for (int i = minPoints; i <= maxPoints; i++)
            {
                // Each cell is indexed into Output.DataStore by its X value rather than by its
                // position in Output.Data, and the header shows that X. Sorting uses the same
                // path.
                DataGridTextColumn column = new DataGridTextColumn
                {
                    Header = i.ToString(),
                    Binding = new Binding("Output.DataStore[" + i.ToString() + "]")
                    {
                        StringFormat = "G8"
                    },
                    CanUserSort = true,
                    SortMemberPath = "Output.DataStore[" + i.ToString() + "]"
                };
                CustomSort.SetCustomSorter(column, new WellVMComparer());
                OutputDataColumnCollection.Add(column);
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

        public ObservableCollection<DataGridColumn> OutputDataColumnCollection { get; private set; }
    }
}
