/*
 * Shows one recent data file in a collection view: its display name, its timestamp and a fixed
 * icon. A single click selects the item and tints its background. A double click publishes
 * RecentDataFileDoubleClickedEvent with the item's wrapper through the event service.
 * InitFromWrapper runs both from the DataFileWrapper setter and from AwakeFromNib and is guarded
 * by ViewLoaded, so whichever of the two happens last fills the fields.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.DYMOEvents;
using DYMO.DCDesktop.Mac.Styles;
using Foundation;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register("RecentDataFileCollectionViewItem")]
	public class RecentDataFileCollectionViewItem : NSCollectionViewItem
	{
		private DataFileWrapper _dataFileWrapper;

		public DataFileWrapper DataFileWrapper
		{
			get { return _dataFileWrapper; }
			set
			{
				_dataFileWrapper = value;

				// Before the view has loaded this call does nothing, and AwakeFromNib fills the
				// fields later.
				InitFromWrapper();
			}
		}

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				base.Selected = value;
				// The content view is in the collection view's window, so it has a layer.
				_contentView.Layer.BackgroundColor = value ? UIColors.UIDetailColor.CGColor : UIColors.UIMain.CGColor;
			}
		}

		#region Constructors

		public RecentDataFileCollectionViewItem(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public RecentDataFileCollectionViewItem(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public RecentDataFileCollectionViewItem() : base("RecentDataFileCollectionViewItem", NSBundle.MainBundle)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		#endregion

		#region Public methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Fill and border share one colour, so the box shows no visible outline.
			_Contentbox.FillColor = UIColors.UIDetailColor;
			_Contentbox.BorderColor = UIColors.UIDetailColor;
			_filenameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent);
			_timestampTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBodyDisable, UIColors.Transparent);

			// Two separate recognisers on the same box, one for single and one for double clicks.
			// Neither delays mouse events.
			_Contentbox.AddGestureRecognizer(new NSClickGestureRecognizer(OnSingleClicked)
			{
				NumberOfClicksRequired = 1,
				DelaysPrimaryMouseButtonEvents = false
			});
			_Contentbox.AddGestureRecognizer(new NSClickGestureRecognizer(OnDoubleClicked)
			{
				NumberOfClicksRequired = 2,
				DelaysPrimaryMouseButtonEvents = false
			});

			InitFromWrapper();
		}

		#endregion

		#region Private methods

		private void OnSingleClicked()
		{
			// Gives the content view a backing layer before the Selected setter writes the layer's
			// background colour.
			_contentView.WantsLayer = true;
			this.Selected = true;
		}

		private void OnDoubleClicked()
		{
			var service = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
			// The current wrapper, which may be null, is the payload for whoever handles the
			// double click.
			service.GetEvent<RecentDataFileDoubleClickedEvent>().Publish(DataFileWrapper);
		}

		private void InitFromWrapper()
		{
			// Guards against setting text on outlets that are still null when the wrapper arrives
			// before the nib has loaded.
			if (this.ViewLoaded)
			{
				if (DataFileWrapper != null)
				{
					_filenameTextField.StringValue = DataFileWrapper.DisplayName;
					_timestampTextField.StringValue = DataFileWrapper.Timestamp;
					// The icon is the same asset for every file; only the name and timestamp vary.
					_iconImgView.Image = NSImage.ImageNamed("excel-file-copy");
				}
			}
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSBox _Contentbox { get; set; }

		[Outlet]
		private NSView _contentView { get; set; }

		[Outlet]
		private NSTextField _filenameTextField { get; set; }

		[Outlet]
		private NSImageView _iconImgView { get; set; }

		[Outlet]
		private NSTextField _timestampTextField { get; set; }

		/// <summary>
		/// Disposes and clears each outlet still set; the null checks make repeated calls harmless.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (_Contentbox != null)
			{
				_Contentbox.Dispose();
				_Contentbox = null;
			}

			if (_contentView != null)
			{
				_contentView.Dispose();
				_contentView = null;
			}

			if (_iconImgView != null)
			{
				_iconImgView.Dispose();
				_iconImgView = null;
			}

			if (_filenameTextField != null)
			{
				_filenameTextField.Dispose();
				_filenameTextField = null;
			}

			if (_timestampTextField != null)
			{
				_timestampTextField.Dispose();
				_timestampTextField = null;
			}
		}

		#endregion
	}
}
