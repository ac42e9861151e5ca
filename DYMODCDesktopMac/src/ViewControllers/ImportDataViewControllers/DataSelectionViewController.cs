/*
 * Shows the rows of an imported data table so the user can pick which rows to import. The picked
 * row indices live in an observable collection, and its changes are pushed to the view model and
 * enable the import button. A click on a row's radio cell goes through the table view's selection,
 * and SelectionDidChange toggles each selected row in or out of the collection and updates the
 * select-all checkbox. The select-all checkbox and the first-row-as-header switch rebuild the
 * collection, and because replacing it raises no change event they call the change handler
 * themselves. The delegate methods make a radio cell for the column named "Radio" and a read-only
 * text field for every other column.
 */
using AppKit;
using Foundation;
using System.Linq;
using System;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.ViewModels;
using DYMO.DCDesktop.Mac.CustomControls;
using System.Collections.Specialized;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.DCDesktop.Mac.Styles;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.LabelAPI;

namespace DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers
{
	[Register("DataSelectionViewController")]
	public class DataSelectionViewController : BaseVMNoNewViewController<DataSelectionViewModel>, INSTableViewDelegate
	{
		/// <summary>
		/// Row indices currently picked for import. The select-all and header-switch handlers
		/// replace this collection as well as edit it.
		/// </summary>
		EnumerableCollection<int> _selectedIndexCollection;

		/// <summary>
		/// The setter moves the CollectionChanged subscription from the old collection to the new
		/// one, so only the current collection drives the view model. Assigning a new collection
		/// does not itself call the handler.
		/// </summary>
		EnumerableCollection<int> SelectedIndexCollection {
			get { return _selectedIndexCollection; }
			set
			{
				if (_selectedIndexCollection != null)
				{
					_selectedIndexCollection.CollectionChanged -= SelectedIndexes_CollectionChanged;
				}

				_selectedIndexCollection = value;

				if (_selectedIndexCollection != null)
				{
					_selectedIndexCollection.CollectionChanged += SelectedIndexes_CollectionChanged;
				}
			}
		}

		/// <summary>
		/// False only while SelectionDidChange sets the select-all checkbox. Unchecking the box
		/// from code then skips the clear in _selectAllCheckBox_IsCheckedChanged and keeps the rows
		/// the user picked.
		/// </summary>
		bool _resetIndexCollection = true;

		#region Constructors

		// Called when created from unmanaged code
		public DataSelectionViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public DataSelectionViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		// Call to load from the XIB/NIB file
		public DataSelectionViewController() : base ("DataSelectionView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		/// <summary>
		/// Every constructor runs this, so the collection and its handler exist before any view
		/// event arrives.
		/// </summary>
		void Initialize ()
		{
			SelectedIndexCollection = new EnumerableCollection<int> ();
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Sets texts and styles and makes this controller the table delegate, so the exported
		/// table methods below are called. It also hooks the checkbox and switch handlers.
		/// </summary>
		protected override void SetControlProperties()
		{
			// The view must be layer-backed before its layer background color can be set.
			_mainView.WantsLayer = true;
			_mainView.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_selectTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
			_selectTextField.StringValue = DataSelectionLoc.SelectRows;
			_cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
			_cancelButton.Text = DataSelectionLoc.Cancel;
			_importButton.Text = DataSelectionLoc.Import;
			_firstRowLabel.StringValue = DataSelectionLoc.UseFirstRow;

			_tableNameComboBox.Items = ViewModel.TableNames;
			_tableNameComboBox.RefreshComboBox();

			_tableView.Delegate = this;
			// The stock header is replaced by a custom one with the same width and a height of 34
			// points.
			CGRect rect = _tableView.HeaderView.Frame;
			_tableView.HeaderView = new DYMOTableHeaderView(new CGRect(0, 0, rect.Size.Width, 34));
			_tableView.RowSizeStyle = NSTableViewRowSizeStyle.Medium;

			_selectAllCheckBox.Text = DataSelectionLoc.SelectAll;

			_selectAllCheckBox.IsCheckedChanged += _selectAllCheckBox_IsCheckedChanged;
			_firstRowHeaderSwitch.OnValueChanged += _firstRowHeaderSwitch_OnValueChanged;
		}

		protected override void InitializeBindings()
		{
			// The table's data source is rebuilt through the converter whenever DataTable changes,
			// one way and on the main thread because it assigns to the table view.
			Bindings.Add(Binding<string>.Create().FromSource(ViewModel, nameof(ViewModel.SelectedTable)).ToDestination(_tableNameComboBox, nameof(_tableNameComboBox.SelectedItem)).Bind());
			Bindings.Add(Binding<bool>.Create().FromSource(ViewModel, nameof(ViewModel.UseFirstRowAsHeaders)).ToDestination(_firstRowHeaderSwitch, nameof(_firstRowHeaderSwitch.Checked)).Bind());
			Bindings.Add(Binding<NSTableViewDataSource>.Create().FromSource(ViewModel, nameof(ViewModel.DataTable))
						 .ToDestination(_tableView, nameof(_tableView.DataSource))
						 .WithConverter(new ImportDataTableToTableViewDataSourceConverter(_tableView, true))
						 .OneWay()
						 .OnMainThread()
						 .Bind());

			Bindings.Add(CommandBinding.Create()
						.When(_cancelButton)
						.Execute(ViewModel.CancelCommand)
						.Bind());
			Bindings.Add(CommandBinding.Create()
						.When(_importButton)
						.Execute(ViewModel.ImportCommand)
						.Bind());
		}

		/// <summary>
		/// Copies the current indices into ViewModel.SelectedIndices and enables Import only when
		/// at least one row is picked. It is also called directly, with null args, after the
		/// collection is replaced.
		/// </summary>
		void SelectedIndexes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ViewModel.SelectedIndices = SelectedIndexCollection.ToList();
			_importButton.Enabled = SelectedIndexCollection.Count > 0;
		}
		#endregion

		#region Event handlers

		void _selectAllCheckBox_IsCheckedChanged(object sender, EventArgs e)
		{
			if (_selectAllCheckBox.IsChecked && ViewModel.DataTable != null)
			{
				// Picks every row: with 5 rows the collection becomes 0,1,2,3,4. This is skipped
				// while DataTable is null.
				SelectedIndexCollection = new EnumerableCollection<int>(Enumerable.Range(0, ViewModel.DataTable.Rows.Count));
				SelectedIndexes_CollectionChanged(this, null);
			}
			else if (_resetIndexCollection)
			{
				// Reached when the box is unchecked, or checked while DataTable is null, except
				// while SelectionDidChange is setting it.
				SelectedIndexCollection.Clear();			
			}
			// The table selection follows the checkbox, then the table is reloaded so the radio
			// cells redraw from the collection.
			if (_selectAllCheckBox.IsChecked)
			{		
				_tableView.SelectAll(this);			
			}
			else {
				_tableView.DeselectAll(this);
			}

			_tableView.ReloadData();
		}

		void _firstRowHeaderSwitch_OnValueChanged(object sender, EventArgs e)
		{
			// Turning the switch on makes the first row a header, so data rows move up by one and
			// each stored index drops by one; turning it off moves them back. Picked {0,2,3} with
			// the switch turned on gives {-1,1,2}, and the filter below removes -1, leaving {1,2}.
			// Turning it off then gives {2,3}.
			int addValue = _firstRowHeaderSwitch.Checked ? -1 : 1;
			for (int i = 0; i < SelectedIndexCollection.Count; i++)
			{
				SelectedIndexCollection[i] += addValue;
			}
			// Drops indices below zero and installs the result as a new collection, then calls the
			// handler because the swap raises no event.
			SelectedIndexCollection = new EnumerableCollection<int>(SelectedIndexCollection.Where(w => w > -1));
			SelectedIndexes_CollectionChanged(this, null);
		}
		#endregion

		#region INSTableViewDelegate

		[Export("tableView:viewForTableColumn:row:")]
		public NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// Cells in the column named "Radio" are radio buttons; every other column shows text.
			if (tableColumn.Identifier == "Radio")
			{
				return GetRadioView(tableView, tableColumn, row);
			}
			else {
				return GetTextView(tableView, tableColumn, row);
			}
		}

		NSView GetRadioView(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// Reuses a cell by column identifier and casts it to RadioButtonTableCellView. The
			// radio is on only when its row is in the collection, and off for every row while the
			// view model has no SelectedIndices.
			RadioButtonTableCellView radioView = (RadioButtonTableCellView)tableView.MakeView(tableColumn.Identifier, this);
			if (ViewModel.SelectedIndices == null)
			{
				radioView.State = NSCellStateValue.Off;
			}
			else {
				radioView.State = SelectedIndexCollection.Contains((int)row) ? NSCellStateValue.On : NSCellStateValue.Off;
			}
			radioView.Row = (int)row;
			// Removing the handler before adding it keeps a reused cell from holding it twice.
			radioView.Activated -= Radio_Activated;
			radioView.Activated += Radio_Activated;
			return radioView;
		}

		NSView GetTextView(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// A new borderless, read-only field is made for each text cell. Its value is the
			// DataTable cell at this row under the column identifier, and rows at or past the
			// table's row count stay empty.
			NSTextField field = new NSTextField();
			field.Cell = new VerticallyCenteredTextFieldCell();
			field.Identifier = tableColumn.Identifier;
			field.BackgroundColor = NSColor.Clear;
			field.Bordered = false;
			field.Selectable = false;
			field.Editable = false;
			field.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
			if (row < ViewModel.DataTable.Rows.Count)
			{
				field.StringValue = ViewModel.DataTable.Rows[(int)row][tableColumn.Identifier];
			}
			return field;
		}

		/// <summary>
		/// Routes a radio click into the table selection. When the radio ends up off, the row is
		/// selected while extending the current selection; otherwise that row replaces the
		/// selection. SelectionDidChange then updates the collection.
		/// </summary>
		void Radio_Activated(object sender, EventArgs e)
		{
			RadioButtonTableCellView radio = sender as RadioButtonTableCellView;		
			_tableView.SelectRow(radio.Row, radio.State == NSCellStateValue.Off);
		}

		[Export("tableViewSelectionDidChange:")]
		public void SelectionDidChange(NSNotification notification)
		{
			if (_tableView.SelectedRowCount > 0)
			{
				foreach (int index in _tableView.SelectedRows)
				{
					if (!SelectedIndexCollection.Contains(index))
					{
						SelectedIndexCollection.Add(index);
					}
					else {
						SelectedIndexCollection.Remove(index);
					}
				}
			}

			_resetIndexCollection = false;
			_selectAllCheckBox.IsChecked = SelectedIndexCollection.Count == ViewModel.DataTable.Rows.Count;
			_resetIndexCollection = true;

			DYMOCommandManager.Instance.InvalidateRequerySuggested();
			_tableView.ReloadData();

			_tableView.SetNeedsDisplay();
		}
		#endregion

		#region Outlets

		[Outlet]
		DYMOButton _cancelButton { get; set; }
		[Outlet]
		ToggleSwitch _firstRowHeaderSwitch { get; set; }
		[Outlet]
		NSTextField _firstRowLabel { get; set; }
		[Outlet]
		DYMOButton _importButton { get; set; }
		[Outlet]
		NSView _mainView { get; set; }
		[Outlet]
		DYMOCheckBox _selectAllCheckBox { get; set; }
		[Outlet]
		NSTextField _selectTextField { get; set; }
		[Outlet]
		NSTableHeaderView _tableHeaderView { get; set; }
		[Outlet]
		StringComboBox _tableNameComboBox { get; set; }
		[Outlet]
		NSTableView _tableView { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and nulls it afterwards.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (_cancelButton != null)
			{
				_cancelButton.Dispose();
				_cancelButton = null;
			}
			if (_firstRowHeaderSwitch != null)
			{
				_firstRowHeaderSwitch.Dispose();
				_firstRowHeaderSwitch = null;
			}
			if (_firstRowLabel != null)
			{
				_firstRowLabel.Dispose();
				_firstRowLabel = null;
			}
			if (_importButton != null)
			{
				_importButton.Dispose();
				_importButton = null;
			}
			if (_mainView != null)
			{
				_mainView.Dispose();
				_mainView = null;
			}
			if (_selectTextField != null)
			{
				_selectTextField.Dispose();
				_selectTextField = null;
			}
			if (_tableHeaderView != null)
			{
				_tableHeaderView.Dispose();
				_tableHeaderView = null;
			}
			if (_tableNameComboBox != null)
			{
				_tableNameComboBox.Dispose();
				_tableNameComboBox = null;
			}
			if (_tableView != null)
			{
				_tableView.Dispose();
				_tableView = null;
			}
			if (_selectAllCheckBox != null)
			{
				_selectAllCheckBox.Dispose();
				_selectAllCheckBox = null;
			}
		}
		#endregion
	}
}
