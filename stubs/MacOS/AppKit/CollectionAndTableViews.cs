// Stand-in for the AppKit collection and table views of the macOS SDK that the desktop app's UI uses. ReloadData asks
// the data source for its sections and items (a table: its rows and, through the delegate, each cell's view) and keeps
// them; a new data source's items load when first asked for (a table's when it is set); selection is kept. The host's input side (UserSelect) selects as a click does and tells the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSCollectionView : NSView
	{
		readonly Dictionary<string, NSNib> _nibs = new Dictionary<string, NSNib> ();
		readonly Dictionary<string, Type> _supplementaryClasses = new Dictionary<string, Type> ();
		readonly Dictionary<NSIndexPath, NSCollectionViewItem> _items = new Dictionary<NSIndexPath, NSCollectionViewItem> ();
		readonly List<NSIndexPath> _selection = new List<NSIndexPath> ();
		readonly List<NSView> _headers = new List<NSView> ();
		NSCollectionViewLayout _layout;

		/// <summary>A collection view has a flow layout unless its nib names another.</summary>
		public NSCollectionView () { CollectionViewLayout = new NSCollectionViewFlowLayout (); }
		public NSCollectionView (IntPtr handle) : base (handle) { CollectionViewLayout = new NSCollectionViewFlowLayout (); }

		INSCollectionViewDataSource _dataSource;
		bool _loaded;

		/// <summary>As on the host, a new data source's items are loaded when they are first needed (or by ReloadData),
		/// and the selection is dropped.</summary>
		public virtual INSCollectionViewDataSource DataSource {
			get => _dataSource;
			set {
				_dataSource = value;
				_loaded = false;
				_selection.Clear ();
			}
		}

		public virtual INSCollectionViewDelegate Delegate { get; set; }

		public virtual NSCollectionViewLayout CollectionViewLayout {
			get => _layout;
			set {
				_layout = value;
				if (value != null)
					value.CollectionView = this;
			}
		}

		public void RegisterNib (NSNib nib, string identifier) => _nibs [identifier] = nib;

		public void RegisterClassForSupplementaryView (Type itemClass, NSString kind, string identifier) => _supplementaryClasses [identifier] = itemClass;

		/// <summary>Makes the item registered for the identifier, its view loaded.</summary>
		public NSCollectionViewItem MakeItem (string identifier, NSIndexPath indexPath)
		{
			var item = (NSCollectionViewItem)_nibs [identifier].Instantiate ();
			_ = item.View;
			return item;
		}

		public NSView MakeSupplementaryView (NSString elementKind, string identifier, NSIndexPath indexPath) =>
			(NSView)RegisteredTypes.Create (_supplementaryClasses [identifier]);

		NSCollectionViewDataSource Source => DataSource as NSCollectionViewDataSource;

		public nint GetNumberOfSections () => Source?.GetNumberOfSections (this) ?? 0;

		public nint GetNumberOfItems (nint section) => Source?.GetNumberofItems (this, section) ?? 0;

		/// <summary>Asks the data source for every item (and each section's header) and keeps them; as on the host,
		/// the selection is dropped.</summary>
		public virtual void ReloadData ()
		{
			_selection.Clear ();
			Load ();
		}

		void Load ()
		{
			foreach (var view in _items.Values.Select (i => i.View).Concat (_headers))
				view.RemoveFromSuperview ();
			_items.Clear ();
			_headers.Clear ();
			var source = Source;
			if (source == null)
				return;
			_loaded = true;
			CollectionViewLayout?.PrepareLayout ();
			for (nint section = 0; section < source.GetNumberOfSections (this); section++) {
				var header = source.GetView (this, NSCollectionElementKind.SectionHeader, NSIndexPath.Create (section, 0));
				if (header != null) {
					_headers.Add (header);
					AddSubview (header);
				}
				for (nint index = 0; index < source.GetNumberofItems (this, section); index++) {
					var indexPath = NSIndexPath.Create (section, index);
					var item = source.GetItem (this, indexPath);
					if (item == null)
						continue;
					_items [indexPath] = item;
					// A new item is unselected; only a selected one is told.
					if (_selection.Contains (indexPath))
						item.Selected = true;
					AddSubview (item.View);
				}
			}
		}

		public NSCollectionViewItem GetItem (NSIndexPath indexPath)
		{
			if (!_loaded)
				Load ();
			return _items.TryGetValue (indexPath, out var item) ? item : null;
		}

		public NSCollectionViewItem ItemAtIndex (nint index) => GetItem (NSIndexPath.Create (0, index));

		public virtual NSSet SelectionIndexPaths {
			get => new NSSet (_selection.ToArray ());
			set {
				_selection.Clear ();
				_selection.AddRange (value.Cast<NSIndexPath> ());
				foreach (var pair in _items)
					pair.Value.Selected = _selection.Contains (pair.Key);
			}
		}

		public virtual NSIndexSet SelectionIndexes {
			get => new NSIndexSet (_selection.Where (p => p.Section == 0).Select (p => (nuint)p.Item));
			set => SelectionIndexPaths = new NSSet (value.Select (i => (NSObject)NSIndexPath.Create (0, (nint)i)).ToArray ());
		}

		public void DeselectAll (NSObject sender) => SelectionIndexPaths = new NSSet ();

		public void ScrollPoint (CGPoint aPoint) { }

		/// <summary>The host's input side: a click on the item selects it alone and tells the delegate.</summary>
		public void UserSelect (NSIndexPath indexPath)
		{
			var old = SelectionIndexPaths;
			SelectionIndexPaths = new NSSet (indexPath);
			var flow = Delegate as NSCollectionViewDelegate;
			if (old.Count > 0)
				flow?.ItemsDeselected (this, old);
			flow?.ItemsSelected (this, SelectionIndexPaths);
		}
	}

	public partial interface INSCollectionViewDataSource
	{
	}

	public partial class NSCollectionViewDataSource : NSObject, INSCollectionViewDataSource
	{
		public NSCollectionViewDataSource () { }
		public NSCollectionViewDataSource (IntPtr handle) : base (handle) { }

		public virtual nint GetNumberOfSections (NSCollectionView collectionView) => 1;
		public virtual nint GetNumberofItems (NSCollectionView collectionView, nint section) => 0;
		public virtual NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath) => null;
		public virtual NSView GetView (NSCollectionView collectionView, NSString kind, NSIndexPath indexPath) => null;
	}

	public partial interface INSCollectionViewDelegate
	{
	}

	public partial class NSCollectionViewDelegate : NSObject, INSCollectionViewDelegate
	{
		public virtual void ItemsSelected (NSCollectionView collectionView, NSSet indexPaths) { }
		public virtual void ItemsDeselected (NSCollectionView collectionView, NSSet indexPaths) { }
	}

	public partial class NSCollectionViewDelegateFlowLayout : NSCollectionViewDelegate
	{
		public virtual CGSize ReferenceSizeForHeader (NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, nint section) => CGSize.Empty;
	}

	public partial class NSCollectionViewLayout : NSObject
	{
		public NSCollectionViewLayout () { }
		public NSCollectionViewLayout (IntPtr handle) : base (handle) { }

		public NSCollectionView CollectionView { get; internal set; }

		public virtual void PrepareLayout () { }
		public virtual CGSize CollectionViewContentSize => CGSize.Empty;
		public virtual NSCollectionViewLayoutAttributes [] GetLayoutAttributesForElements (CGRect rect) => new NSCollectionViewLayoutAttributes [0];
		public virtual NSCollectionViewLayoutAttributes GetLayoutAttributesForItem (NSIndexPath indexPath) => null;
	}

	public partial class NSCollectionViewFlowLayout : NSCollectionViewLayout
	{
		public NSCollectionViewFlowLayout () { }
		public NSCollectionViewFlowLayout (IntPtr handle) : base (handle) { }

		public virtual CGSize ItemSize { get; set; } = new CGSize (50, 50);
		public virtual nfloat MinimumInteritemSpacing { get; set; } = 10;
		public virtual nfloat MinimumLineSpacing { get; set; } = 10;
		public virtual NSEdgeInsets SectionInset { get; set; }
	}

	public partial class NSCollectionViewLayoutAttributes : NSObject
	{
		public static NSCollectionViewLayoutAttributes CreateForItem (NSIndexPath indexPath) => new NSCollectionViewLayoutAttributes { IndexPath = indexPath };

		public NSIndexPath IndexPath { get; private set; }

		public virtual CGRect Frame { get; set; }
	}

	public partial class NSTableView : NSControl
	{
		readonly SortedSet<nuint> _selectedRows = new SortedSet<nuint> ();
		readonly List<NSTableColumn> _columns = new List<NSTableColumn> ();
		readonly Dictionary<(NSTableColumn, nint), NSView> _cells = new Dictionary<(NSTableColumn, nint), NSView> ();

		public NSTableView () { }
		public NSTableView (IntPtr handle) : base (handle) { }

		INSTableViewDataSource _dataSource;

		/// <summary>As on the host, a new data source's rows are loaded.</summary>
		public virtual INSTableViewDataSource DataSource {
			get => _dataSource;
			set { _dataSource = value; ReloadData (); }
		}

		public virtual INSTableViewDelegate Delegate { get; set; }

		public virtual NSTableHeaderView HeaderView { get; set; } = new NSTableHeaderView ();

		public virtual NSTableViewRowSizeStyle RowSizeStyle { get; set; }

		public NSTableColumn [] TableColumns () => _columns.ToArray ();

		public void AddColumn (NSTableColumn tableColumn) => _columns.Add (tableColumn);

		public void RemoveColumn (NSTableColumn tableColumn) => _columns.Remove (tableColumn);

		/// <summary>The rows the data source reports, after the last ReloadData.</summary>
		nint RowCount { get; set; }

		/// <summary>A cell view for the identifier: the class registered by that name, else a plain cell with a text field.</summary>
		public NSView MakeView (string identifier, NSObject owner)
		{
			var type = identifier == null ? null : RegisteredTypes.Find (CellClasses.TryGetValue (identifier, out var cellClass) ? cellClass : identifier);
			var view = type != null && typeof (NSView).IsAssignableFrom (type) ? (NSView)RegisteredTypes.Create (type) : new NSTableCellView ();
			NibLoader.Connect (view, view, null);
			view.AwakeFromNib ();
			return view;
		}

		/// <summary>Asks the data source for the rows and the delegate for each cell's view.</summary>
		public virtual void ReloadData ()
		{
			RowCount = DataSource == null ? 0 : Call<nint> (DataSource, "numberOfRowsInTableView:", this);
			foreach (var cell in _cells.Values)
				cell.RemoveFromSuperview ();
			_cells.Clear ();
			for (nint row = 0; row < RowCount; row++)
				foreach (var column in _columns)
					ReloadCell (column, row);
		}

		public void ReloadData (NSIndexSet rowIndexes, NSIndexSet columnIndexes)
		{
			foreach (var row in rowIndexes)
				foreach (var column in columnIndexes)
					if ((int)column < _columns.Count && (nint)row < RowCount)
						ReloadCell (_columns [(int)column], (nint)row);
		}

		void ReloadCell (NSTableColumn column, nint row)
		{
			if (_cells.TryGetValue ((column, row), out var old))
				old.RemoveFromSuperview ();
			var view = Delegate == null ? null : Call<NSView> (Delegate, "tableView:viewForTableColumn:row:", this, column, row);
			if (view == null)
				return;
			_cells [(column, row)] = view;
			AddSubview (view);
		}

		public NSIndexSet SelectedRows => new NSIndexSet (_selectedRows);

		public nint SelectedRowCount => _selectedRows.Count;

		public void SelectRow (nint row, bool byExtendingSelection) => SelectRows (new NSIndexSet (row), byExtendingSelection);

		/// <summary>Off by default, as on the host: one row at a time, and SelectAll selects nothing.</summary>
		public virtual bool AllowsMultipleSelection { get; set; }

		public void SelectRows (NSIndexSet indexes, bool byExtendingSelection)
		{
			var rows = new SortedSet<nuint> (AllowsMultipleSelection ? indexes : indexes.Take (1));
			if (byExtendingSelection && AllowsMultipleSelection)
				rows.UnionWith (_selectedRows);
			SelectionDidChange (rows);
		}

		public void SelectAll (NSObject sender)
		{
			if (AllowsMultipleSelection)
				SelectionDidChange (new SortedSet<nuint> (Enumerable.Range (0, (int)RowCount).Select (r => (nuint)r)));
		}

		public void DeselectAll (NSObject sender) => SelectionDidChange (new SortedSet<nuint> ());

		/// <summary>As on the host, the delegate hears of a selection only where it changes.</summary>
		void SelectionDidChange (SortedSet<nuint> rows)
		{
			if (rows.SetEquals (_selectedRows))
				return;
			_selectedRows.Clear ();
			_selectedRows.UnionWith (rows);
			if (Delegate != null)
				Call<object> (Delegate, "tableViewSelectionDidChange:", new NSNotification ("NSTableViewSelectionDidChangeNotification", this));
		}

		/// <summary>Calls the protocol method that the object exports under the selector, if it has one.</summary>
		static T Call<T> (object target, string selector, params object [] args)
		{
			for (var type = target.GetType (); type != null; type = type.BaseType) {
				var method = type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.GetCustomAttribute<ExportAttribute> ()?.Selector == selector);
				if (method != null)
					return (T)method.Invoke (target, args);
			}
			if (selector == "numberOfRowsInTableView:" && target is NSTableViewDataSource source)
				return (T)(object)source.GetRowCount ((NSTableView)args [0]);
			return default (T);
		}
	}

	public partial class NSTableColumn : NSObject
	{
		public NSTableColumn () { }
		public NSTableColumn (string identifier) { Identifier = identifier; }

		public virtual string Identifier { get; set; }

		public virtual string Title { get => HeaderCell.Title; set => HeaderCell.Title = value; }

		public virtual NSTableHeaderCell HeaderCell { get; set; } = new NSTableHeaderCell ();
	}

	public partial class NSTableHeaderView : NSView
	{
		public NSTableHeaderView () { }
		public NSTableHeaderView (IntPtr handle) : base (handle) { }
		public NSTableHeaderView (CGRect frameRect) : base (frameRect) { }
		public NSTableHeaderView (NSCoder coder) : base (coder) { }
	}

	public partial class NSTableCellView : NSView
	{
		public NSTableCellView () { }
		public NSTableCellView (IntPtr handle) : base (handle) { }
		public NSTableCellView (CGRect frameRect) : base (frameRect) { }
		public NSTableCellView (NSCoder coder) : base (coder) { }

		NSTextField _textField;
		public virtual NSTextField TextField {
			get {
				if (_textField == null)
					AddSubview (_textField = new NSTextField ());
				return _textField;
			}
			set => _textField = value;
		}
	}

	public partial interface INSTableViewDataSource
	{
	}

	public partial class NSTableViewDataSource : NSObject, INSTableViewDataSource
	{
		public virtual nint GetRowCount (NSTableView tableView) => 0;
	}

	public partial interface INSTableViewDelegate
	{
	}

	public partial class NSTableViewDelegate : NSObject, INSTableViewDelegate
	{
	}
}
