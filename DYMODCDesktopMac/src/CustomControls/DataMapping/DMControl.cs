using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls.DataMapping
{
	/// <summary>
	/// The content of a data mapping popover: a header and a list of check boxes. By default the list is the
	/// imported data's columns, each checked where it is mapped into the label object; with
	/// CreateListFromSpecialItems it is SpecialListItems. Checking or unchecking an item raises OnListItemSelected
	/// with the item (a DataMappingListItem) as sender.
	/// </summary>
	public class DMControl : NSView
	{
		public const float ItemHeight = 22, ListWidth = 220;

		readonly ILabelObject _labelObject;
		readonly NSTextField _headerTextField;

		public DMControl(ILabelObject labelObject) : base(new CGRect(0, 0, ListWidth, ItemHeight))
		{
			_labelObject = labelObject;
			_headerTextField = new NSTextField();
			_headerTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);
			AddSubview(_headerTextField);
		}

		public string HeaderString
		{
			get { return _headerTextField.StringValue; }
			set { _headerTextField.StringValue = value; }
		}

		public bool CreateListFromSpecialItems { get; set; }

		public List<CheckeableMappingItem> SpecialListItems { get; set; } = new List<CheckeableMappingItem>();

		public event EventHandler OnListItemSelected;

		/// <summary>Lists the items anew, as they are now.</summary>
		public void RefreshControls()
		{
			foreach (DataMappingListItem old in Subviews.OfType<DataMappingListItem>().ToList())
				old.RemoveFromSuperview();
			List<CheckeableMappingItem> items = CreateListFromSpecialItems ? SpecialListItems : ColumnItems();
			SetFrameSize(new CGSize(ListWidth, ItemHeight * (items.Count + 1)));
			_headerTextField.Frame = new CGRect(0, Frame.Height - ItemHeight, ListWidth, ItemHeight);
			for (int i = 0; i < items.Count; i++)
			{
				var listItem = new DataMappingListItem(items[i], new CGRect(0, Frame.Height - ItemHeight * (i + 2), ListWidth, ItemHeight));
				listItem.CheckedChanged += (s, e) => OnListItemSelected?.Invoke(s, EventArgs.Empty);
				AddSubview(listItem);
			}
		}

		List<CheckeableMappingItem> ColumnItems()
		{
			IDataService dataService = ServiceLocator.Instance.CreateTypeFromInterface<IDataService>();
			IList<string> mapped = dataService.MappedColumns(_labelObject);
			return (dataService.CurrentDataTable?.Columns ?? new List<string>())
				.Select(c => new CheckeableMappingItem { ItemID = c, ItemTextDisplay = c, IsSelected = mapped.Contains(c) })
				.ToList();
		}
	}
}
