/*
 * Owns the column tree for the statistics grid and keeps an ObservableCollection of DataGridColumn
 * in step with which leaves are checked. Generate builds the fixed tree. Assigning Columns
 * generates the tree if none exists and runs a full sync. After that, single check changes arrive
 * as CheckedChanged events bubbled up from the items, and each adds or removes one column.
 * SetIOColumnCount resizes the Input Data and Output Data groups, which Generate leaves empty, to
 * match the loaded data. The first entry of Columns survives every full sync regardless of the
 * tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

using AutoCorrelatorGUI.Properties;
using System.Configuration;

namespace AutoCorrelatorGUI.Model
{
	[SettingsSerializeAs(SettingsSerializeAs.Xml)]
	public class StatsColumnManager : ObservableObject
	{
		//Based on ColumnManager
		public static BindingList<StatsColumnItem> Generate()
		{
            // Builds a single expanded root, All, whose groups have blank bindings and so
            // contribute no columns themselves. Leaf bindings are property paths such as
            // Analysis.Trough1Hz or Input.Stats.Mean, formatted with G5, and every item starts
            // unchecked.
            BindingList<StatsColumnItem> ret = new BindingList<StatsColumnItem>();

            ret.Add(
            new StatsColumnItem("All", "", "")
            {
                Expanded = true,
                Children = 
                {
                    new StatsColumnItem("Input Data", "", ""),
                    new StatsColumnItem("Output Data", "", ""),
                    new StatsColumnItem("Peak/Trough Data", "", "")
                    {
                        Children = 
                        {
                            new StatsColumnItem("Zero Xs", "Analysis.ZeroCrossings", "G5", Properties.Resources.TT_Analysis_ZeroCrossings),

                            new StatsColumnItem("Max AMP", "Analysis.Peak0Val     ", "G5"),
                            new StatsColumnItem("Trough 1 Val", "Analysis.Trough1Val   ", "G5", Properties.Resources.TT_Analysis_TroughVal),
                            new StatsColumnItem("Trough 1 Hz", "Analysis.Trough1Hz    ", "G5", Properties.Resources.TT_Analysis_TroughHz),
                            new StatsColumnItem("Trough 2 Val", "Analysis.Trough2Val   ", "G5", Properties.Resources.TT_Analysis_TroughVal),
                            new StatsColumnItem("Trough 2 Hz", "Analysis.Trough2Hz    ", "G5", Properties.Resources.TT_Analysis_TroughHz),
                            new StatsColumnItem("Trough 3 Val", "Analysis.Trough3Val   ", "G5", Properties.Resources.TT_Analysis_TroughVal),
                            new StatsColumnItem("Trough 3 Hz", "Analysis.Trough3Hz    ", "G5", Properties.Resources.TT_Analysis_TroughHz),
                            new StatsColumnItem("Trough 4 Val", "Analysis.Trough4Val   ", "G5", Properties.Resources.TT_Analysis_TroughVal),
                            new StatsColumnItem("Trough 4 Hz", "Analysis.Trough4Hz    ", "G5", Properties.Resources.TT_Analysis_TroughHz),

                            new StatsColumnItem("Peak 1 Val", "Analysis.Peak1Val     ", "G5", Properties.Resources.TT_Analysis_PeakVal),
                            new StatsColumnItem("Peak 1 Hz", "Analysis.Peak1Hz      ", "G5", Properties.Resources.TT_Analysis_PeakHz),
                            new StatsColumnItem("Peak 2 Val", "Analysis.Peak2Val     ", "G5", Properties.Resources.TT_Analysis_PeakVal),
                            new StatsColumnItem("Peak 2 Hz", "Analysis.Peak2Hz      ", "G5", Properties.Resources.TT_Analysis_PeakHz),
                            new StatsColumnItem("Peak 3 Val", "Analysis.Peak3Val     ", "G5", Properties.Resources.TT_Analysis_PeakVal),
                            new StatsColumnItem("Peak 3 Hz", "Analysis.Peak3Hz      ", "G5", Properties.Resources.TT_Analysis_PeakHz),
                            new StatsColumnItem("Peak 4 Val", "Analysis.Peak4Val     ", "G5", Properties.Resources.TT_Analysis_PeakVal),
                            new StatsColumnItem("Peak 4 Hz", "Analysis.Peak4Hz      ", "G5", Properties.Resources.TT_Analysis_PeakHz)
                        }
                    }, 
                    new StatsColumnItem("Comparison Data", "", "")
                    {
                        Children = 
                        {
                            new StatsColumnItem("Output Correlation", "Comparison.OutputCorrelation     ", "G5", Properties.Resources.TT_Diff_Correlation),
                            new StatsColumnItem("Output RMS Total", "Comparison.OutputRMSTotal        ", "G5", Properties.Resources.TT_Diff_RMS),
                            new StatsColumnItem("Output Area", "Comparison.OutputArea            ", "G5", Properties.Resources.TT_Diff_Area),
                            new StatsColumnItem("Output Max Diff", "Comparison.OutputMaxDiff         ", "G5", Properties.Resources.TT_Diff_Max),

                            new StatsColumnItem("FFT Correlation", "Comparison.FFTCorrelation        ", "G5", Properties.Resources.TT_Diff_Correlation),
                            new StatsColumnItem("FFT RMS Total", "Comparison.FFTRMSTotal           ", "G5", Properties.Resources.TT_Diff_RMS),
                            new StatsColumnItem("FFT Area", "Comparison.FFTArea               ", "G5", Properties.Resources.TT_Diff_Area),
                            new StatsColumnItem("FFT Max Diff", "Comparison.FFTMaxDiff            ", "G5", Properties.Resources.TT_Diff_Max),

                            new StatsColumnItem("Wavelet Correlation", "Comparison.WaveletCorrelation    ", "G5", Properties.Resources.TT_Diff_Correlation),
                            new StatsColumnItem("Wavelet RMS Total", "Comparison.WaveletRMSTotal       ", "G5", Properties.Resources.TT_Diff_RMS),
                            new StatsColumnItem("Wavelet Area", "Comparison.WaveletArea           ", "G5", Properties.Resources.TT_Diff_Area),
                            new StatsColumnItem("Wavelet Max Diff", "Comparison.WaveletMaxDiff        ", "G5", Properties.Resources.TT_Diff_Max),

                        }
                    }, 
                    new StatsColumnItem("Input Data Stats", "", "")
                    {
                        Children = 
                        {
                            new StatsColumnItem("Input Mean", "Input.Stats.Mean", "G5"),
                            new StatsColumnItem("Input Standard Error", "Input.Stats.StdError", "G5"),
                            new StatsColumnItem("Input Median", "Input.Stats.Median", "G5"),
                            new StatsColumnItem("Input Mode", "Input.Stats.Mode", "G5"),
                            new StatsColumnItem("Input Standard Deviation", "Input.Stats.StdDev", "G5"),
                            new StatsColumnItem("Input Variance", "Input.Stats.Variance", "G5"),
                            new StatsColumnItem("Input Kurtosis", "Input.Stats.Kurtosis", "G5"),
                            new StatsColumnItem("Input Skewness", "Input.Stats.Skewness", "G5"),
                            new StatsColumnItem("Input Range", "Input.Stats.Range", "G5"),
                            new StatsColumnItem("Input Minimum ", "Input.Stats.Minimum", "G5"),
                            new StatsColumnItem("Input Maximum ", "Input.Stats.Maximum", "G5"),
                            new StatsColumnItem("Input Sum", "Input.Stats.Sum", "G5"),
                            new StatsColumnItem("Input Count", "Input.Stats.Count", "G5"),
                            new StatsColumnItem("Input Norm", "Input.Stats.Norm", "G5"),
                        }
                    }, 
                    new StatsColumnItem("Output Data Stats", "", "")
                    {
                        Children = 
                        {
                            new StatsColumnItem("Output Mean", "Output.Stats.Mean", "G5"),
                            new StatsColumnItem("Output Standard Error", "Output.Stats.StdError", "G5"),
                            new StatsColumnItem("Output Median", "Output.Stats.Median", "G5"),
                            new StatsColumnItem("Output Mode", "Output.Stats.Mode", "G5"),
                            new StatsColumnItem("Output Standard Deviation", "Output.Stats.StdDev", "G5"),
                            new StatsColumnItem("Output Variance", "Output.Stats.Variance", "G5"),
                            new StatsColumnItem("Output Kurtosis", "Output.Stats.Kurtosis", "G5"),
                            new StatsColumnItem("Output Skewness", "Output.Stats.Skewness", "G5"),
                            new StatsColumnItem("Output Range", "Output.Stats.Range", "G5"),
                            new StatsColumnItem("Output Minimum ", "Output.Stats.Minimum", "G5"),
                            new StatsColumnItem("Output Maximum ", "Output.Stats.Maximum", "G5"),
                            new StatsColumnItem("Output Sum", "Output.Stats.Sum", "G5"),
                            new StatsColumnItem("Output Count", "Output.Stats.Count", "G5"),
                            new StatsColumnItem("Output Norm", "Output.Stats.Norm", "G5"),
                        }
                    }, 
                }
            }
            );


            return ret;
		}

		public StatsColumnManager()
		{
		}

		BindingList<StatsColumnItem> _Items;
		/// <summary>
		/// Swapping the list moves CheckedChanged subscriptions from the old top-level items to the
		/// new ones. Only top-level items are subscribed here; deeper changes reach them by being
		/// re-raised through each parent.
		/// </summary>
		public BindingList<StatsColumnItem> Items
		{
			get
			{
				return _Items;
			}
			set
			{
				if (_Items != null)
				{
					_Items.ListChanged -= Items_ListChanged;
					foreach (var item in _Items)
					{
						item.CheckedChanged -= Items_CheckedChanged;
					}
				}

				_Items = value;

				if (_Items != null)
				{
					foreach (var item in value)
					{
						item.CheckedChanged += Items_CheckedChanged;
					}
					_Items.ListChanged += Items_ListChanged;
				}
			}
		}

		/// <summary>
		/// Handles additions and removals of top-level items only. A change inside a nested
		/// Children list is seen by that parent item, not here.
		/// </summary>
		void Items_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
				((BindingList<StatsColumnItem>)sender)[e.NewIndex].CheckedChanged += Items_CheckedChanged;
			else if (e.ListChangedType == ListChangedType.ItemDeleted && Columns != null)
				SyncColumns(); //The deleted item is already out of the list: drop its columns
		}

		public const string ColumnsPropertyName = "Columns";
		ObservableCollection<DataGridColumn> _Columns;
		/// <summary>
		/// Applies one item's new state. A checked item's cached column is added if absent, and an
		/// unchecked one is removed. A null state, or an item without a column such as a group
		/// header, changes nothing.
		/// </summary>
		void Items_CheckedChanged(object sender, EventArgs e)
		{
			StatsColumnItem item = sender as StatsColumnItem;
			if (item == null)
				return;

			if (item.IsChecked.HasValue && item.GetColumn() != null)
			{
				if (item.IsChecked.Value)
				{
					// The Contains test keeps a column from appearing twice when the same item
					// reports checked again.
					if (!Columns.Contains(item.GetColumn()))
						Columns.Add(item.GetColumn());
				}
				else
				{
					Columns.Remove(item.GetColumn());
				}
			}
		}

		/// <summary>
		/// Excluded from XML serialization, unlike Items.
		/// </summary>
		[XmlIgnore]
		public ObservableCollection<DataGridColumn> Columns
		{
			get
			{
				return _Columns;
			}
			set
			{
				// Reassigning the same collection returns early, so no sync runs.
				if (_Columns == value)
					return;

				_Columns = value;

				RaisePropertyChanged(ColumnsPropertyName);

                // The tree is created on the first Columns assignment, and it must exist before
                // SyncColumns, which walks _Items.
                if (_Items == null)
                    Items = Generate();

				SyncColumns();
			}
		}

		/// <summary>
		/// Searches depth-first in list order, checking each item before its descendants. Returns
		/// the first exact Header match, or null if none matches.
		/// </summary>
		StatsColumnItem FindItem(string name, BindingList<StatsColumnItem> list)
		{
			foreach (var item in list)
			{
				if (item.Header == name)
					return item;

				StatsColumnItem match = FindItem(name, item.Children);
				if (match != null)
					return match;
			}

			return null;
		}

		/// <summary>
		/// Expects the Input Data and Output Data groups from Generate to be present. Input
		/// children are trimmed or extended by index: inCount 3 with five existing removes Input[4]
		/// then Input[3], and with one existing adds Input[1] and Input[2]. Output children are
		/// rebuilt from outCountLow to outCountHigh inclusive, so 2 and 4 give Output[2], Output[3]
		/// and Output[4], and a low above high gives none.
		/// </summary>
		public void SetIOColumnCount(int inCount, int outCountLow, int outCountHigh)
		{
			var inputData = FindItem("Input Data", Items);

			//Remove extra rows
			while (inputData.Children.Count > inCount)
				inputData.Children.RemoveAt(inputData.Children.Count - 1);

			//Add new rows
			for (int i = inputData.Children.Count; i < inCount; i++)
				inputData.Children.Add(new StatsColumnItem("Input[" + i + "]", "Input.Data[" + i + "].Y", "G8"));



			//Remove all output
            var outputData = FindItem("Output Data", Items);
            // Clearing discards any checks on the old output items, and the new ones start
            // unchecked.
            outputData.Children.Clear();

            //Add new rows
            for (int i = outCountLow; i <= outCountHigh; i++)
                outputData.Children.Add(new StatsColumnItem("Output[" + i + "]", "Output.DataStore[" + i + "]", "G8"));
		}

        /// <summary>
        /// Clears all selected columns.  Performs no other operations.
        /// </summary>
        public void ClearChecks()
        {
            // Unchecking a top-level item cascades to all its descendants. Their bubbled events
            // then remove their columns from Columns through Items_CheckedChanged.
            foreach (StatsColumnItem item in Items)
                item.IsChecked = false;
        }

		/// <summary>
		/// Performs a full reconciliation. The wanted set is every checked column in the tree plus
		/// the current first column. Columns is edited in place rather than replaced, so each
		/// removal and addition raises its own collection change.
		/// </summary>
		void SyncColumns()
		{
			var existingColumns = new List<DataGridColumn>();
            foreach (var item in _Items)
            {
				existingColumns.AddRange(item.GetAllChildColumns());
            }

			// Columns must already hold at least one entry, and that first column is always kept.
			existingColumns.Add(Columns[0]);

			// Differences are queued first because Columns cannot be modified while it is being
			// enumerated. New columns are appended in tree order after the kept ones.
			List<DataGridColumn> removeQueue = new List<DataGridColumn>();
			List<DataGridColumn> addQueue = new List<DataGridColumn>();
			foreach (var column in Columns)
				if (!existingColumns.Contains(column))
					removeQueue.Add(column);
			foreach (var column in existingColumns)
				if (!Columns.Contains(column))
					addQueue.Add(column);

			foreach (var column in removeQueue)
				Columns.Remove(column);
			foreach (var column in addQueue)
				Columns.Add(column);
		}

	}
}
