/*
 * Shows a clip-art item or a user image in a collection view, with a star that toggles favorite
 * state. Setting Wrapper loads the picture. Recent-image wrappers are first unwrapped to their
 * underlying wrapper. Clip art comes from a resource embedded in the assembly of
 * ImageLabelObjectViewModel, and user images come from a file path when that file exists. Each
 * instance subscribes to both favorite-change events at construction, so its star follows changes
 * made elsewhere. Selection is shown by the box border.
 */
using System;
using System.IO;
using System.Reflection;
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Wrappers;
using DYMO.DCDesktop.Mac.Delegates;
using DYMO.DCDesktop.Mac.Helpers;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register("ClipartCollectionViewItem")]
	public class ClipartCollectionViewItem : NSCollectionViewItem
	{
		private BaseFavoriteWrapper _wrapper;

		#region Public properties

		public override bool Selected
		{
			get { return base.Selected; }
			set
			{
				base.Selected = value;
				// A selected item gets the DYMO-coloured border; an unselected one gets a
				// transparent border.
				_mainBox.BorderColor = Selected ? UIColors.DYMOColor : UIColors.Transparent;
			}
		}

		public BaseFavoriteWrapper Wrapper
		{
			get { return _wrapper; }
			set
			{
				_wrapper = value;
				UpdateViews();
			}
		}

		#endregion

		#region Constructors

		public ClipartCollectionViewItem(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public ClipartCollectionViewItem(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		private void Initialize()
		{
			// Both the clip-art and the image change events go to the same handler, which only
			// rereads Wrapper.IsFavorite.
			ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value
			              .GetEvent<FavoriteClipArtChangedEvent>().Subscribe(OnFavoritesChanged);
			ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value
			              .GetEvent<FavoriteImagesChangedEvent>().Subscribe(OnFavoritesChanged);
		}

		#endregion

		#region Public methods

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			_mainBox.BorderColor = UIColors.Transparent;
			_favoriteImageView.AddGestureRecognizer(new NSClickGestureRecognizer(OnFavoriteClick));
		}

		#endregion

		#region Private methods

		private void UpdateViews()
		{
			// Clip-art Item values are manifest resource names inside this assembly.
			var assembly = typeof(ImageLabelObjectViewModel).Assembly;
			var wrapper = Wrapper;
			var recentWrapper = Wrapper as RecentImageWrapper;
			if (recentWrapper != null)
			{
				// The picture comes from the underlying wrapper, but the star below still reads
				// IsFavorite from the outer Wrapper.
				wrapper = recentWrapper.UnderlyingWrapper;
			}

			var favoriteClipArt = wrapper as FavoriteClipArtWrapper;
			if (favoriteClipArt != null)
			{
				using (Stream stream = assembly.GetManifestResourceStream(favoriteClipArt.Item))
				{
					_imageView.Image = NSImage.FromStream(stream);
				}
			}
			else
			{
				var favoriteImage = wrapper as FavoriteImageWrapper;
				if (favoriteImage != null)
				{
					// If the file is missing, the image view keeps whatever image it had.
					if (File.Exists(favoriteImage.Item))
					{
						_imageView.Image = new NSImage(favoriteImage.Item);
					}
				}
			}

			UpdateFavoriteIconImage(Wrapper.IsFavorite);
		}

		private void OnFavoriteClick()
		{
			var wrapper = Wrapper;
			// The new value is written to the wrapper, and the star is redrawn directly rather
			// than waiting for a change event.
			wrapper.IsFavorite = !wrapper.IsFavorite;

			UpdateFavoriteIconImage(wrapper.IsFavorite);
		}

		private void OnFavoritesChanged(object obj)
		{
			// The event payload is ignored. Wrapper must already be set when an event arrives.
			var wrapper = Wrapper;
			UpdateFavoriteIconImage(wrapper.IsFavorite);
		}

		private void UpdateFavoriteIconImage(bool isFavorite)
		{
			// Chooses the filled star asset for favorites and the outline asset otherwise.
			_favoriteImageView.Image = NSImage.ImageNamed(isFavorite ? "favorite-filled-14" : "favorite-14");
		}

		#endregion

		#region Outlets

		[Outlet]
		private NSImageView _favoriteImageView { get; set; }

		[Outlet]
		private NSImageView _imageView { get; set; }

		[Outlet]
		private NSBox _mainBox { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_imageView != null)
			{
				_imageView.Dispose();
				_imageView = null;
			}

			if (_mainBox != null)
			{
				_mainBox.Dispose();
				_mainBox = null;
			}

			if (_favoriteImageView != null)
			{
				_favoriteImageView.Dispose();
				_favoriteImageView = null;
			}
		}

		#endregion
	}
}
