/*
 * A collection view cell that previews one label object in a scaled viewer. Assigning Label pushes
 * it into the viewer once the view has loaded, and AwakeFromNib repeats that step for a label set
 * earlier. The zoom button publishes a preview event and a double click publishes a double-click
 * event, both carrying the label, through the event service from ServiceLocator.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;
using DYMO.LabelAPI.Interfaces;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers.NewLabelViewControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	[Register("LabelCollectionViewItem")]
	public class LabelCollectionViewItem : NSCollectionViewItem
	{
		private ILabel<ILayoutManager> _label;
		
		public override bool Selected
		{
			get
			{
				return base.Selected;
			}
			set
			{
				base.Selected = value;
				// Selection shows only on the box border: the brand color when selected, otherwise
				// the fill's detail color.
				_labelItemBox.BorderColor = value == true ? UIColors.DYMOColor : UIColors.UIDetailColor;
			}
		}

		public ILabel<ILayoutManager> Label
		{
			get
			{
				return _label;
			}
			set
			{
				_label = value;
				// Setting Label before the view loads only stores it; Init copies it into the
				// viewer later.
				Init();
			}
		} 
		
		public LabelCollectionViewItem(IntPtr handle)
			: base(handle)
		{
		}
		
		[Export("initWithCoder:")]
		public LabelCollectionViewItem(NSCoder coder)
			: base(coder)
		{
		}

		public LabelCollectionViewItem()
			: base("LabelCollectionViewItem", NSBundle.MainBundle)
		{
		}
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			_labelItemBox.FillColor = UIColors.UIDetailColor;
			_labelItemBox.BorderColor = UIColors.UIDetailColor;
			
			_labelViewerControl.ScaleToFit = true;
			// The handler is attached once, when the nib wakes, so each press publishes one
			// preview event.
			_zoomButton.Activated += _zoomButton_Activated;
			
			NSClickGestureRecognizer doubleClickGestureRecognizer = new NSClickGestureRecognizer(OnDoubleClick)
			{
				NumberOfClicksRequired = 2,
			};
			// This keeps single clicks, which select the cell, from waiting on the double-click
			// check.
			doubleClickGestureRecognizer.DelaysPrimaryMouseButtonEvents = false;
			_labelItemBox.AddGestureRecognizer(doubleClickGestureRecognizer);

			Init();
		}
		
		private void _zoomButton_Activated(object sender, EventArgs e)
		{
			ServiceLocator.Instance
				.CreateServiceFromInterface<IDYMOEventService>()
				.Value.GetEvent<PreviewLabelEvent>().Publish(Label);
		}
		
		private void OnDoubleClick()
		{
			var eventDataAggrigator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
			eventDataAggrigator.GetEvent<DYMOEvents.LabelDoubleClickedEvent>().Publish(Label);
		}

		private void Init()
		{
			// The viewer outlet is null before the view loads, so the label is only copied across
			// once ViewLoaded is true.
			if (ViewLoaded)
			{
				_labelViewerControl.Label = Label;
			}
		}

		[Outlet]
		private NSBox _labelItemBox { get; set; }

		[Outlet]
		private LabelViewerControl _labelViewerControl { get; set; }

		[Outlet]
		private NSButton _zoomButton { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_labelItemBox != null)
			{
				_labelItemBox.Dispose();
				_labelItemBox = null;
			}

			if (_labelViewerControl != null)
			{
				_labelViewerControl.Dispose();
				_labelViewerControl = null;
			}

			if (_zoomButton != null)
			{
				_zoomButton.Dispose();
				_zoomButton = null;
			}
		}
	}
}
