/*
 * A zoom pop-up button that opens upward and lists zoom factors as checkable items, with a view
 * that shows the current factor as a percentage. Assigning ZoomValues adds one item per factor
 * with MenuSelected as handler. Picking an item sets CurrentZoom, which raises ZoomLevelChanged,
 * updates each item's check mark and then refreshes the header text.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;

using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls.MenuItems;
using ObjCRuntime;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register ("ZoomButton")]
	public class ZoomButton : BasePopUpButton
	{
		List<double> _zoomValues;
		double _currentZoom;

		public ZoomButton (IntPtr handle) : base (handle)
		{
			LocalInitialize();
		}

		[Export ("initWithCoder:")]
		public ZoomButton (NSCoder coder) : base (coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			ButtonView = new ZoomButtonView(Frame);
			PopUpLocation = EPopUpLocation.Top;
		}

		public List<double> ZoomValues {
			get {
				return _zoomValues;
			}
			set {
				// List.Equals is reference equality, so only a different list instance adds items,
				// even when its contents match the current list.
				if (!value.Equals(_zoomValues)) {
					_zoomValues = value;

					CoreGraphics.CGRect frame = new CoreGraphics.CGRect(new CoreGraphics.CGPoint(0, 0), new CoreGraphics.CGSize(90, 30));
					foreach (var val in _zoomValues) {
						string title = ZoomLevelToHeader(val);
						AddMenuItem(new CheckedHeaderMenuItem(title, frame), MenuSelected, val);
					}
				}
			}
		}

		public double CurrentZoom {
			get {
				return _currentZoom;
			}
			set {
				double error = 0.02;
				// Changes within 0.02 are ignored: from 1.0, setting 1.01 does nothing and raises
				// no event. The field starts at 0.
				if (Math.Abs(value - _currentZoom) > error) {
					_currentZoom = value;

					// The event fires before the check marks and header text are updated.
					if (ZoomLevelChanged != null) {
						ZoomLevelChanged(this, EventArgs.Empty);
					}
					foreach (var item in PayloadDictionary.Keys) {
						var zoomValue = (double)PayloadDictionary[item].MenuItemData;
						// Every item whose factor is within the same 0.02 of the new zoom is
						// checked, and the rest are unchecked.
						if (Math.Abs(_currentZoom - zoomValue) > error) {
							((CheckedHeaderMenuItemView)item.View).Checked = false;
						} else {
							((CheckedHeaderMenuItemView)item.View).Checked = true;
						}
					}

					((ZoomButtonView)ButtonView).HeaderString = ZoomLevelToHeader(CurrentZoom);
				}
			}
		}

		
		public event EventHandler ZoomLevelChanged;

		void MenuSelected(Object payload)
		{
			CurrentZoom = (double)payload;
		}

		string ZoomLevelToHeader(double zoom)
		{
			// A factor of 0.75 becomes "75%", formatted with the current culture.
			return $"{100 * zoom}%";
		}
	}

	public class ZoomButtonView : BaseChevronButtonView
	{
		public ZoomButtonView(CoreGraphics.CGRect frame) : base(frame)
		{
		}

		protected override void InitializeLayout()
		{
			base.InitializeLayout();

			// Texfield
			nfloat labelWidth = Frame.Width - 50;
			// The label is inset 25 points from each side of the frame width.
			TextField = new NSTextField(new CoreGraphics.CGRect(new CoreGraphics.CGPoint(25, 11), new CoreGraphics.CGSize(labelWidth, 18)));
			TextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.UIDetailColor);
			TextField.StringValue = HeaderString;
			AddSubview(TextField);
		}

		/// <summary>
		/// Shows chevron-up while the menu is closed and chevron-down while it is open.
		/// </summary>
		protected override NSImage ChevronNoPopup {
			get {
				return NSImage.ImageNamed("chevron-up");
			}
		}

		protected override NSImage ChevronPopup {
			get {
				return NSImage.ImageNamed("chevron-down");
			}
		}

		string _headerString = "Avery";
		public string HeaderString {
			get {
				return _headerString;
			}
			set {
				_headerString = value;
				TextField.StringValue = value;
			}
		}
		NSTextField TextField { get; set; }
	}
}
