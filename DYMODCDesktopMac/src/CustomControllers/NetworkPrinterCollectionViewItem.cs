/*
 * A collection view cell that shows a discovered network printer's display name. It marks
 * selection by changing the background color of a layer-backed main view.
 */
using System;
using AppKit;
using Foundation;

using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	[Register("NetworkPrinterCollectionViewItem")]
	public class NetworkPrinterCollectionViewItem : NSCollectionViewItem
	{
		private DiscoveredPrinter _printer;

		public DiscoveredPrinter Printer
		{
			get
			{
				return _printer;
			}
			set
			{
				_printer = value;
				// The text field is written directly, so the view must be loaded and the printer
				// non-null.
				_textField.StringValue = _printer.DisplayName;
			}
		}
		
		public override bool Selected
		{
			get
			{
				return base.Selected;
			}
			set
			{
				base.Selected = value;

				// This relies on the backing layer that AwakeFromNib enables through WantsLayer. A
				// view without a layer has a null Layer.
				_mainView.Layer.BackgroundColor = value == true ? UIColors.UIDetailColor.CGColor : UIColors.UIMain.CGColor;
			}
		}
		
		public NetworkPrinterCollectionViewItem(IntPtr handle)
			: base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public NetworkPrinterCollectionViewItem(NSCoder coder)
			: base(coder)
		{
			Initialize();
		}
		
		private void Initialize()
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			_textField.SetLabelStyle(NSTextFieldExtension.EStyles.Body);

			// Without this, Selected would have no layer to color.
			_mainView.WantsLayer = true;
		}

		[Outlet]
		private NSView _mainView { get; set; }

		[Outlet]
		private NSTextField _textField { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_textField != null)
			{
				_textField.Dispose();
				_textField = null;
			}

			if (_mainView != null)
			{
				_mainView.Dispose();
				_mainView = null;
			}
		}
	}
}
