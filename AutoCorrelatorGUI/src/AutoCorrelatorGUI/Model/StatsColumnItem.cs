/*
 * Represents one node in a tree of selectable grid columns with a tri-state check box. Setting a
 * definite check on a node pushes it down to every descendant. A child's change bubbles up: the
 * parent recomputes its own state from its children, then re-raises CheckedChanged with the
 * original sender, so a listener at the root hears about the item that actually changed. A node
 * with a non-blank Binding also builds and caches one DataGridTextColumn, and a checked node
 * contributes that column when the tree is walked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using System.Configuration;

namespace AutoCorrelatorGUI.Model
{
	//Based on CheckableManagerColumnItem
	[SettingsSerializeAs(SettingsSerializeAs.Xml)]
	public class StatsColumnItem : ObservableObject
	{

		public event EventHandler CheckedChanged;

		//Once a child changes it's check, CheckedChanged is called and we don't call this
		bool _SettingChildren = false;

		/// <summary>
		/// Built once by GetColumn, so the same instance is returned every time and a collection
		/// can find or remove it by reference.
		/// </summary>
		DataGridColumn _Column;

		public bool? IsChecked
		{
			get
			{
				return _IsChecked;
			}
			set
			{
				SetIsChecked(value);
			}
		}

		[XmlIgnore]
		public bool IsInitiallySelected { get; private set; }
		[XmlAttribute()]
		public string Header { get; set; }
		[XmlAttribute()]
		public string Binding { get; set; }
		[XmlAttribute()]
		public string Format { get; set; }
		public string ToolTip { get; set; }

		public const string ExpandedPropertyName = "Expanded";
		bool _Expanded;
        [XmlAttribute()]
		public bool Expanded
		{
			get
			{
				return _Expanded;
			}
			set
			{
				if (_Expanded == value)
					return;


				_Expanded = value;

				RaisePropertyChanged(ExpandedPropertyName);
			}
		}

		BindingList<StatsColumnItem> _Children;
		public BindingList<StatsColumnItem> Children
		{
			get
			{
				return _Children;
			}
			set
			{
				if (_Children != null)
				{
					_Children.ListChanged -= Children_ListChanged;
				}

				_Children = value;

				if (_Children != null)
				{
					_Children.ListChanged += Children_ListChanged;
				}
			}
		}

		void OnCheckChanged()
		{
			if (CheckedChanged != null)
				CheckedChanged(this, new EventArgs());
		}

		/// <summary>
		/// Only additions subscribe. The object-initializer Children blocks in
		/// StatsColumnManager.Generate add through this list, so those children are wired as well.
		/// </summary>
		void Children_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (e.ListChangedType == ListChangedType.ItemAdded)
				((BindingList<StatsColumnItem>)sender)[e.NewIndex].CheckedChanged += Item_CheckedChanged;
		}

		void Item_CheckedChanged(object sender, EventArgs e)
		{
			if (!_SettingChildren)
			{
				bool? isChecked = null;
				// The result is the shared value when all children agree, else null. For example,
				// children true, true, false give null.
				for (int i = 0; i < Children.Count; i++)
				{
					var childCheck = Children[i].IsChecked;
					if (i == 0)
					{
						isChecked = childCheck;
					}
					else if (isChecked != childCheck)
					{
						isChecked = null;
						break;
					}
				}

				bool checkChanged = _IsChecked != isChecked;
				_IsChecked = isChecked;
				if (checkChanged)
					RaisePropertyChanged("IsChecked");
			}


			//Re-raise
			if (CheckedChanged != null)
				CheckedChanged(sender, e);
		}

		public StatsColumnItem()
		{
			Header = "";
			Children = new BindingList<StatsColumnItem>();
			Binding = "";
			Format = "";
			Expanded = false;
            ToolTip = "";
		}
		public StatsColumnItem(string header, string binding, string format, string tooltip = "")
		{
			Header = header;
			Children = new BindingList<StatsColumnItem>();
			Binding = binding;
			Format = format;
			Expanded = false;
			if (String.IsNullOrWhiteSpace(tooltip))
			{
				ToolTip = header;
			}
			else {
				ToolTip = tooltip;
			}
		}

		public DataGridColumn GetColumn()
		{
			// A node with a blank Binding, such as a group header, never gets a column and returns
			// null.
			if (_Column == null && !string.IsNullOrWhiteSpace(Binding))
			{
				System.Windows.Data.Binding b = new System.Windows.Data.Binding(Binding);
				b.StringFormat = Format;
				_Column = new DataGridTextColumn() { Header = Header, Binding = b, CanUserSort = false, MaxWidth = 100 };
				if (!string.IsNullOrWhiteSpace(ToolTip))
				{
					Style cellStyle = new Style(typeof(DataGridCell));
					cellStyle.Setters.Add(new Setter(DataGridCell.ToolTipProperty, ToolTip));
					_Column.CellStyle = cellStyle;
					Style headerStyle = new Style(typeof(DataGridColumnHeader));
					headerStyle.Setters.Add(new Setter(DataGridColumnHeader.ToolTipProperty, ToolTip));
					_Column.HeaderStyle = headerStyle;
				}
			}

            return _Column;
		}

		public List<DataGridColumn> GetAllChildColumns()
		{
			var ret = new List<DataGridColumn>();

			// Descendants are visited whatever this node's own state is, so a mixed parent still
			// yields its checked children.
			if (IsChecked.GetValueOrDefault(false) && !string.IsNullOrWhiteSpace(Binding))
			{
				ret.Add(GetColumn());
			}
			foreach (var c in Children)
			{
				ret.AddRange(c.GetAllChildColumns());
			}

			return ret;
		}

		private bool? _IsChecked = false;
		void SetIsChecked(bool? value)
		{
			if (value == _IsChecked)
				return;

			_IsChecked = value;

			// Children are set while the flag is true, so their bubbled events skip the recompute
			// here. A null value is not pushed down, which leaves the children in their mixed
			// states.
			_SettingChildren = true;
			if (_IsChecked.HasValue)
			{
				foreach (var child in Children)
				{
					child.SetIsChecked(_IsChecked);
				}
			}
			OnCheckChanged();
			_SettingChildren = false;

			RaisePropertyChanged("IsChecked");	
		}
	}
}
