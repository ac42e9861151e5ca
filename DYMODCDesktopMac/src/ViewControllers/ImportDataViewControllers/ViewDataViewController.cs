/*
 * Shows imported data in a table whose data source comes from the view model's DataTable through a
 * one-way binding and a converter, while this controller, as the table's delegate, builds the view
 * for every cell. SetControlProperties styles the title, description and background, sends
 * close-button clicks to the view model's CloseCommand and swaps in a custom header view. Both
 * InitializeBindings and ViewWillAppear reload the table so its cells follow the current
 * DataTable. Each cell's text is read from DataTable by row index and by the column's identifier.
 */
using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.Converters;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.Views;
using DYMO.DCDesktop.Resources.Localization;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.ImportDataViewControllers
{
    public partial class ViewDataViewController : BaseVMNoNewViewController<ViewDataViewModel>, INSTableViewDelegate
    {
        public ViewDataViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ViewDataViewController(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ViewDataViewController() : base("ViewDataView", Foundation.NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void SetControlProperties()
        {
            // Layer stays null until WantsLayer is turned on, so this must come before the
            // background color is set on the next line.
            _mainView.WantsLayer = true;
            _mainView.Layer.BackgroundColor = UIColors.UIMain.CGColor;
            
            _viewDataTitle.StringValue = ViewImportedDataLoc.ViewData;
            _viewDataTitle.SetStyle(NSTextFieldExtension.EStyles.HeadLine);
            
            _viewImportedDataDescription.StringValue = ViewImportedDataLoc.ImportedData;
            _viewImportedDataDescription.SetStyle(NSTextFieldExtension.EStyles.Body);

            _closeButton.Activated += (o, a) =>
            {
                ViewModel.CloseCommand.Execute(null);
            };

            _tableView.Delegate = this;
            // The replacement header takes the width of the header it replaces and a fixed height
            // of 34, so the existing header must still be in place when this line reads it.
            _tableView.HeaderView = new DYMOTableHeaderView(new CGRect(0, 0, _tableView.HeaderView.Frame.Size.Width, 34));
            _tableView.RowSizeStyle = NSTableViewRowSizeStyle.Medium;
        }

        protected override void InitializeBindings()
        {
            // The converter is handed the table view itself, and the binding is marked for the
            // main thread because AppKit views are only to be updated there.
            Bindings.Add(Binding<NSTableViewDataSource>.Create().FromSource(ViewModel, "DataTable")
                                                   .ToDestination(_tableView, "DataSource")
                                                   .WithConverter(new ImportDataTableToTableViewDataSourceConverter(_tableView))
                                                   .OneWay()
                                                   .OnMainThread()
                                                   .Bind());

            _tableView.ReloadData();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // Runs on every appearance and needs the view to be in a window by now.
            View.Window.RemoveTitlebar();
            _tableView.ReloadData();
        }

        /// <summary>
        /// The export name makes AppKit call this method for each cell it needs to show, once this
        /// controller is the table's delegate.
        /// </summary>
        [Export("tableView:viewForTableColumn:row:")]
        public NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            return GetTextView(tableView, tableColumn, row);
        }

        private NSView GetTextView(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            // A new read-only, borderless field is made on every call, and it carries the column's
            // identifier, which is also the key for the cell's value.
            NSTextField view = new NSTextField()
            {
                Cell = new VerticallyCenteredTextFieldCell(),
                Identifier = tableColumn.Identifier,
                BackgroundColor = NSColor.Clear,
                Bordered = false,
                Selectable = false,
                Editable = false,
            };
            
            view.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);


            // Any row at or past DataTable.Rows.Count gets an empty field rather than an
            // out-of-range index.
            if (row < ViewModel.DataTable.Rows.Count)
            {
                // The nint row is narrowed to int for the indexer, and a null value becomes an
                // empty string.
                view.StringValue = ViewModel.DataTable.Rows[(int) row][tableColumn.Identifier] ?? string.Empty;
            }


            return view;
        }
    }
}
