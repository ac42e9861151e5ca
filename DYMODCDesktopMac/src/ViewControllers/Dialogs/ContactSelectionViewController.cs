/*
 * Lists contacts in a table and lets the user pick rows by clicking rows, toggling radio cells or
 * using a select-all checkbox, then import or cancel. Bindings show a loading overlay while
 * IsLoading is true, rebuild the table data source from ViewModel.Contacts, and sync the search
 * text. Every selection path ends in a change to the table selection. SelectionDidChange then
 * copies the selected rows into ViewModel.SelectedIndices, redraws the affected radio cells and
 * syncs the checkbox. Text cells read their values straight from ViewModel.Contacts rows, keyed by
 * localized column names.
 */
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Converters;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
  [Register("ContactSelectionViewController")]
  public partial class ContactSelectionViewController : BaseVMNoNewViewController<ContactSelectionViewModel>, INSTableViewDelegate
  {
    /// <summary>
    /// These are the column identifiers. GetViewForItem uses CELL_RADIO to pick the radio cell, and
    /// GetTextView switches on the rest to choose the contact field.
    /// </summary>
    private const string CELL_RADIO = "Radio";
    private const string CELL_NAME = "Name";
    private const string CELL_EMAIL = "Email";
    private const string CELL_PHONE = "Phone";
    private const string CELL_ADDRESS = "Address";
    private const string CELL_FULL_ADDRESS = "Full Address";

    private string _searchText;

    /// <summary>
    /// A one-way binding sets this from ViewModel.SearchText. Each change clears the table
    /// selection, which through SelectionDidChange also empties ViewModel.SelectedIndices.
    /// </summary>
    public string SearchText
    {
      get
      {
        return _searchText;
      }
      set
      {
        _searchText = value;
        _tableView.DeselectAll(this);
      }
    }

    #region Constructors

    // Called when created from unmanaged code
    public ContactSelectionViewController(IntPtr handle) : base(handle)
    {
      Initialize();
    }

    // Called when created directly from a XIB file
    [Export("initWithCoder:")]
    public ContactSelectionViewController(NSCoder coder) : base(coder)
    {
      Initialize();
    }

    // Call to load from the XIB/NIB file
    public ContactSelectionViewController() : base("ContactSelection", NSBundle.MainBundle)
    {
      Initialize();
    }

    // Shared initialization code
    void Initialize()
    {
    }

    #endregion //Constructors

    #region Initialized Controls

    /// <summary>
    /// The column titles are set before the header cells are replaced, so each new
    /// DYMOTableHeaderCell copies the localized title.
    /// </summary>
    protected override void SetControlProperties()
    {
      _mainView.WantsLayer = true;
      _mainView.Layer.BackgroundColor = UIColors.UIMain.CGColor;
      _selectTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
      _selectTextField.StringValue = ContactSelectionLoc.SelectContacts;
      _searchTextField.PlaceholderString = ContactSelectionLoc.Search;
      _searchTextField.SetStyle(NSTextFieldExtension.EStyles.DYMOTextBox);
      _searchTextField.FocusRingType = NSFocusRingType.None;
      _searchTextField.Layer.CornerRadius = 3;
      _selectAllCheckBox.Text = ContactSelectionLoc.SelectAll;
      _cancelButton.Style = DYMOButton.EDYMOButtonStyle.Secondary;
      _cancelButton.Text = ContactSelectionLoc.Cancel;
      _importButton.Text = ContactSelectionLoc.Import;
      _gettingContactsView.WantsLayer = true;
      _gettingContactsView.Layer.BackgroundColor = UIColors.UIDetailColor.CGColor;
      _gettingsContactsTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIDetailColor, UIColors.TextColor);
      _gettingsContactsTextField.StringValue = ContactSelectionLoc.GettingContacts;
      _progressIndicator.UsesThreadedAnimation = true;
      // The spinner starts here; its container's visibility is driven by the IsLoading binding
      // rather than by stopping the animation.
      _progressIndicator.StartAnimation(this);

      _nameColumn.Title = ContactSelectionLoc.Name;
      _emailColumn.Title = ContactSelectionLoc.Email;
      _phoneColumn.Title = ContactSelectionLoc.Phone;
      _addressColumn.Title = ContactSelectionLoc.Address;
      _fullAddressColumn.Title = ContactSelectionLoc.FullAddress;

      // Making this controller the delegate routes the exported tableView callbacks below to it.
      _tableView.Delegate = this;
      var headerFrame = _tableView.HeaderView.Frame;
      // The stock header is replaced by a 34-point-high DYMO header that keeps the table's width.
      _tableView.HeaderView = new DYMOTableHeaderView(new CGRect(0, 0, headerFrame.Size.Width, 34));
      foreach (NSTableColumn column in _tableView.TableColumns())
      {
        var newCell = new DYMOTableHeaderCell(column.HeaderCell.Title);
        newCell.Title = column.HeaderCell.Title;
        column.HeaderCell = newCell;
      }
      // UpdateSelectAllCheckBox detaches this handler while it sets the box itself.
      _selectAllCheckBox.IsCheckedChanged += _selectAllCheckBox_IsCheckedChanged;
    }

    protected override void InitializeBindings()
    {
      // The converter inverts the value, so the overlay is visible only while IsLoading is true.
      Bindings.Add(Binding<bool>.Create()
        .FromSource(ViewModel, "IsLoading")
        .ToDestination(_gettingContactsView, "Hidden")
        .WithConverter(new InverseBoolConverter())
        .OneWay()
        .OnMainThread()
        .Bind());

      // Each change to Contacts gives the table a new data source through the converter.
      Bindings.Add(Binding<NSTableViewDataSource>.Create()
        .FromSource(ViewModel, "Contacts")
        .ToDestination(_tableView, "DataSource")
        .WithConverter(new DataTableToTableViewDataSourceConverter())
        .OneWay().OnMainThread().Bind());

      // This binding is not marked OneWay and maps null to an empty string for the search box. The
      // next binding pushes the same value into SearchText to reset the selection.
      Bindings.Add(Binding<string>.Create()
        .FromSource(ViewModel, "SearchText")
        .ToDestination(_searchTextField, "StringValue")
        .WithConverter(new NullToEmptyStringConverter())
        .OnMainThread().Bind());

      Bindings.Add(Binding<string>.Create()
        .FromSource(ViewModel, "SearchText")
        .ToDestination(this, "SearchText")
        .OnMainThread().OneWay().Bind());

      Bindings.Add(CommandBinding.Create()
        .When(_cancelButton)
        .Execute(ViewModel.CancelCommand)
        .Bind());

      Bindings.Add(CommandBinding.Create()
        .When(_importButton)
        .Execute(ViewModel.ImportCommand)
        .Bind());
    }

    public override void ViewWillAppear()
    {
      base.ViewWillAppear();
      this.View.Window.RemoveTitlebar();
    }

    #endregion //Intialized Controls

    #region NSTableViewDelegate Methods

    [Export("tableView:viewForTableColumn:row:")]
    public NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
    {
      if (tableColumn.Identifier == CELL_RADIO)
      {
        return GetRadioView(tableView, tableColumn, row);
      }
      else
      {
        return GetTextView(tableView, tableColumn, row);
      }
    }

    [Export("tableViewSelectionDidChange:")]
    public void SelectionDidChange(NSNotification notification)
    {
      // The old selection is kept so that rows which lost selection get their radio cell redrawn
      // too. For example, going from {1,2} to {2,3} reloads rows 1, 2, 2 and 3.
      List<int> oldIndices = ViewModel.SelectedIndices != null ? ViewModel.SelectedIndices.ToList() : new List<int>();
      List<int> newIndices = new List<int>();
      if (_tableView.SelectedRowCount > 0)
      {
        foreach (var res in _tableView.SelectedRows)
        {
          newIndices.Add((int)res);
        }
      }
      ViewModel.SelectedIndices = newIndices;
      // Command availability is re-evaluated because it may depend on the new selection.
      DYMOCommandManager.Instance.InvalidateRequerySuggested();
      oldIndices.AddRange(newIndices);
      foreach (var index in oldIndices)
      {
        // Only column index 0 of each affected row is reloaded.
        _tableView.ReloadData(new NSIndexSet(index), new NSIndexSet(0));
      }
      _tableView.SetNeedsDisplay();
      // This runs after SelectedIndices is replaced so the comparison uses the new count.
      UpdateSelectAllCheckBox();
    }

    #endregion //NSTableViewDelegate Methods

    #region Custom Control Cell Delegates

    private NSView GetRadioView(NSTableView tableView, NSTableColumn tableColumn, nint row)
    {
      // Cell views are reused, so the radio state is recomputed every time; a null SelectedIndices
      // means off.
      var cellView = (RadioButtonTableCellView)tableView.MakeView(tableColumn.Identifier, this);
      if (ViewModel.SelectedIndices == null)
      {
        cellView.State = NSCellStateValue.Off;
      }
      else
      {
        cellView.State = ViewModel.SelectedIndices.Contains((int)row) ? NSCellStateValue.On : NSCellStateValue.Off;
      }
      // The row is stored for Radio_Activated. Detaching before attaching keeps a reused cell from
      // collecting duplicate handlers.
      cellView.Row = (int)row;
      cellView.Activated -= Radio_Activated;
      cellView.Activated += Radio_Activated;
      return cellView;
    }

    private void Radio_Activated(object sender, EventArgs e)
    {
      var cell = sender as RadioButtonTableCellView;
      // The rows selected before the click are captured so their cells can be redrawn afterwards.
      var oldIndices = _tableView.SelectedRows;
      // In multiple mode the clicked row is toggled within the current set. For example, with
      // {0,2} selected, clicking row 2 gives {0} and clicking row 3 gives {0,2,3}. Passing false
      // to SelectRows replaces the selection instead of extending it.
      if (ViewModel.AllowMultipleSelection)
      {
        var selectIndexSet = new NSMutableIndexSet();
        var clickedRow = (nuint)cell.Row;
        var newIndices = new List<int>(ViewModel?.SelectedIndices ?? Enumerable.Empty<int>());

        if (!newIndices.Contains(cell.Row))
        {
          newIndices.Add(cell.Row);
        }
        else
        {
          newIndices.Remove(cell.Row);
        }
        newIndices.ForEach((int i) =>
        {
          selectIndexSet.Add((nuint)i);
        }
        );
        _tableView.SelectRows(selectIndexSet, false);
      }
      else
      {
        // In single mode the clicked row replaces the selection, and clicking an already selected
        // row keeps it selected.
        _tableView.SelectRow(cell.Row, false);
      }
      // Newly selected rows are redrawn by SelectionDidChange; this call covers the previously
      // selected ones.
      _tableView.ReloadData(oldIndices, new NSIndexSet(0));
    }

    #endregion //Custom Control Cell Delegates

    private NSView GetTextView(NSTableView tableView, NSTableColumn tableColumn, nint row)
    {
      var cellView = (NSTableCellView)tableView.MakeView(tableColumn.Identifier, this);
      // A reused cell view may already have its text field, so one is created and styled only when
      // missing.
      if (cellView.TextField == null)
      {
        cellView.TextField = new NSTextField();
        cellView.TextField.Identifier = tableColumn.Identifier;
        cellView.TextField.BackgroundColor = NSColor.Clear;
        cellView.TextField.Bordered = false;
        cellView.TextField.Selectable = false;
        cellView.TextField.Editable = false;
        cellView.TextField.SetLabelStyle(NSTextFieldExtension.EStyles.Body);
      }

      // The localized column names double as keys into the Contacts rows, so the data columns must
      // be named with the same strings. An unknown identifier leaves the text unchanged.
      switch (tableColumn.Identifier)
      {
        case CELL_NAME:
          cellView.TextField.StringValue = ViewModel.Contacts.Rows[(int)row][ContactSelectionLoc.Name];
          break;

        case CELL_EMAIL:
          cellView.TextField.StringValue = ViewModel.Contacts.Rows[(int)row][ContactSelectionLoc.Email];
          break;

        case CELL_PHONE:
          cellView.TextField.StringValue = ViewModel.Contacts.Rows[(int)row][ContactSelectionLoc.Phone];
          break;

        case CELL_ADDRESS:
          cellView.TextField.StringValue = ViewModel.Contacts.Rows[(int)row][ContactSelectionLoc.Address];
          break;

        case CELL_FULL_ADDRESS:
          cellView.TextField.StringValue = ViewModel.Contacts.Rows[(int)row][ContactSelectionLoc.FullAddress];
          break;
      }
      return cellView;
    }

    #region SelectAll CheckBox Delegate Methods

    /// <summary>
    /// Selecting or deselecting all rows triggers SelectionDidChange, which updates the view model.
    /// </summary>
    private void _selectAllCheckBox_IsCheckedChanged(object sender, EventArgs e)
    {
      if (_selectAllCheckBox.IsChecked)
      {
        _tableView.SelectAll(this);
      }
      else
      {
        _tableView.DeselectAll(this);
      }
    }

    private void UpdateSelectAllCheckBox()
    {
      // The box counts as checked when every row is selected. With no contacts and no selection, 0
      // == 0 makes it checked.
      var allChecked = ViewModel.SelectedIndices.Count() == ViewModel.Contacts.Rows.Count;
      if (_selectAllCheckBox.IsChecked == allChecked)
        return;

      // The handler is detached in case setting IsChecked raises IsCheckedChanged. Otherwise,
      // unchecking after one row was deselected from a full selection would clear the whole
      // selection.
      _selectAllCheckBox.IsCheckedChanged -= _selectAllCheckBox_IsCheckedChanged;
      _selectAllCheckBox.IsChecked = allChecked;
      _selectAllCheckBox.IsCheckedChanged += _selectAllCheckBox_IsCheckedChanged;
    }

    #endregion //SelectAll CheckBox Delegate Methods
  }
}
