/*
 * A collection view cell that shows one favorite label: its name, a scaled preview, and a star
 * button. Assigning FavoriteLabelWrapper or toggling IsFavorite refreshes the outlets through
 * InitFromWrapper. InitFromWrapper waits until the view has loaded, and AwakeFromNib calls it once
 * more to catch a wrapper assigned earlier. The zoom button and a double click both publish the
 * wrapper through the event service located by ServiceLocator.
 */
using System;

using CoreGraphics;
using Foundation;
using AppKit;

using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.LabelAPI;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.CustomControls;
using System.Runtime.CompilerServices;

namespace DYMO.DCDesktop.Mac.CustomControllers
{
	[Register("FavoriteLabelCollectionViewItem")]
	public class FavoriteLabelCollectionViewItem : NSCollectionViewItem
	{
		/// <summary>
		/// One static helper is shared by every cell. It opens the wrapper's Item into the label
		/// object the viewer draws.
		/// </summary>
		private static LabelHelper _labelHelper = new LabelHelper();
		private FavoriteLabelWrapper _favoriteLabelWrapper;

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
				// the same detail color used for the fill, so the border blends in.
				_labelItemBox.BorderColor = value == true ? UIColors.DYMOColor : UIColors.UIDetailColor;
			}
		}

		public FavoriteLabelWrapper FavoriteLabelWrapper
		{
			get
			{
				return _favoriteLabelWrapper;
			}
			set
			{
				_favoriteLabelWrapper = value;
				// This refreshes on every assignment, so a reused cell can be bound again. Before
				// the view loads, the refresh is skipped and AwakeFromNib repeats it.
				InitFromWrapper();
			}
		}

		public bool IsFavorite
		{
			get
			{
				return FavoriteLabelWrapper.IsFavorite;
			}
			set
			{
				// The flag is written onto the wrapper object itself, then the star image is
				// redrawn from it.
				FavoriteLabelWrapper.IsFavorite = value;
				InitFromWrapper();
			}
		}

		public FavoriteLabelCollectionViewItem(IntPtr handle)
			: base(handle)
		{
		}
		
		[Export("initWithCoder:")]
		public FavoriteLabelCollectionViewItem(NSCoder coder)
			: base(coder)
		{
		}

		/// <summary>
		/// Loads the nib of the same name from the main bundle, which connects the outlets used
		/// below.
		/// </summary>
		public FavoriteLabelCollectionViewItem()
			: base("FavoriteLabelCollectionViewItem", NSBundle.MainBundle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			
			_labelItemBox.FillColor = UIColors.UIDetailColor;
			_labelItemBox.BorderColor = UIColors.UIDetailColor;
			_labelNameTextField.TextColor = UIColors.TextColor;
			_labelNameTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody, UIColors.Transparent);

			_labelViewerControl.ScaleToFit = true;
			_zoomButton.Activated += _zoomButton_Activated;
			
			NSClickGestureRecognizer doubleClickGestureRecognizer = new NSClickGestureRecognizer(OnDoubleClicked)
			{
				NumberOfClicksRequired = 2,
			};
			// With the delay turned off, single clicks that drive selection are not held back
			// while the recognizer waits for a second click.
			doubleClickGestureRecognizer.DelaysPrimaryMouseButtonEvents = false;
			_labelItemBox.AddGestureRecognizer(doubleClickGestureRecognizer);
			
			InitFromWrapper();
		}
		
		private void _zoomButton_Activated(object sender, EventArgs e)
		{
			ServiceLocator.Instance
				.CreateServiceFromInterface<IDYMOEventService>()
				.Value.GetEvent<PreviewFavoriteLabelEvent>().Publish(FavoriteLabelWrapper);
		}

		private void OnDoubleClicked()
		{
			var eventDataAggrigator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
			eventDataAggrigator.GetEvent<DYMOEvents.FavoriteLabelDoubleClickedEvent>().Publish(FavoriteLabelWrapper);
		}

		private void InitFromWrapper()
		{
			// Both checks are needed: outlets are null until the view loads, and a new cell has no
			// wrapper yet.
			if (ViewLoaded && FavoriteLabelWrapper != null)
			{
				_labelNameTextField.StringValue = FavoriteLabelWrapper.DisplayName;
				_labelViewerControl.Label =	_labelHelper.OpenLabel(FavoriteLabelWrapper.Item);
				// The filled star marks a favorite; otherwise the outline image is used.
				_favoriteButton.Image = FavoriteLabelWrapper.IsFavorite == true ? NSImage.ImageNamed("favorite-filled-14") : NSImage.ImageNamed("favorite-14");
			}
		}

		[Outlet]
		private NSButton _favoriteButton { get; set; }

		[Outlet]
		private NSBox _labelItemBox { get; set; }

		[Outlet]
		private NSTextField _labelNameTextField { get; set; }

		[Outlet]
		private LabelViewerControl _labelViewerControl { get; set; }

		[Outlet]
		private NSButton _zoomButton { get; set; }

		[Action("FavoriteButtonClicked:")]
		private void FavoriteButtonClicked(NSObject sender)
		{
			// Goes through IsFavorite so the star image updates right after the toggle.
			IsFavorite = !IsFavorite;
		}

		private void ReleaseDesignerOutlets()
		{
			if (_labelItemBox != null)
			{
				_labelItemBox.Dispose();
				_labelItemBox = null;
			}

			if (_favoriteButton != null)
			{
				_favoriteButton.Dispose();
				_favoriteButton = null;
			}

			if (_zoomButton != null)
			{
				_zoomButton.Dispose();
				_zoomButton = null;
			}

			if (_labelViewerControl != null)
			{
				_labelViewerControl.Dispose();
				_labelViewerControl = null;
			}

			if (_labelNameTextField != null)
			{
				_labelNameTextField.Dispose();
				_labelNameTextField = null;
			}
		}
	}
}
