/*
 * Shows a preview tile for one color scheme in a collection view. The tile has an outer box that
 * draws the selection border, an inner box filled with the scheme's background color, a text field
 * in its foreground color, and an image view. AwakeFromNib sets the starting border and label
 * styles once the outlets are connected. After that, setting Wrapper repaints the inner views and
 * setting Selected switches the outer border on or off. Both setters use outlets directly, so they
 * depend on the nib having loaded.
 */
using System;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.CrossPlatform.Services.Wrappers;
using Foundation;
using AppKit;

namespace DYMO.DCDesktop.Mac.Views
{
    [Register("ColorSchemeCollectionViewItem")]
    public class ColorSchemeCollectionViewItem : NSCollectionViewItem
    {
        public ColorSchemeCollectionViewItem(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        
        [Export("initWithCoder:")]
        public ColorSchemeCollectionViewItem(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        private void Initialize()
        {
        }

        ColorSchemeWrapper _wrapper;
        
        public override bool Selected
        {
            get
            {
                return base.Selected;
            }
            set
            {
                base.Selected = value;
                // The getter returns the value just stored in the base class, so the border always
                // matches the latest selection.
                _mainBox.BorderColor = Selected ? UIColors.DYMOColor : UIColors.Transparent;
            }
        }

        public ColorSchemeWrapper Wrapper
        {
            get
            {
                return _wrapper;
            }
            set
            {
                _wrapper = value;
                // The views are repainted at once. UpdateViews reads Wrapper's members without a
                // null check, so the value assigned must not be null.
                UpdateViews();
            }
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            _mainBox.BorderColor = UIColors.Transparent;
            _foregroundTextField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent, UIColors.TextColor);
            _interiorBox.BorderColor = UIColors.UIDetailColor;
        }

        private void UpdateViews()
        {
            _interiorBox.FillColor = Wrapper.BackgroundColor.TONSColor();
            _foregroundTextField.TextColor = Wrapper.ForegroundColor.TONSColor();

            // A non-empty image name hides the text and shows the image view. A null or empty name
            // does the opposite.
            if (!string.IsNullOrEmpty(Wrapper.BackgroundImage))
            {
                _foregroundTextField.Hidden = true;
                _backgroundImageView.Hidden = false;
            }
            else
            {
                _foregroundTextField.Hidden = false;
                _backgroundImageView.Hidden = true;
            }

            // Any alpha below 1 counts as translucent and replaces the plain fill set above with a
            // tiled pattern scaled to 20 by 20 points. A color with alpha exactly 1 keeps its
            // plain fill.
            if (Wrapper.BackgroundColor.A < 1)
            {
                var image = NSImage.ImageNamed("transparent-pattern");
                image.Size = new CoreGraphics.CGSize(20, 20);
                _interiorBox.FillColor = NSColor.FromPatternImage(image);
            }
        }

        [Outlet]
        private NSImageView _backgroundImageView { get; set; }

        [Outlet]
        private NSTextField _foregroundTextField { get; set; }

        [Outlet]
        private NSBox _interiorBox { get; set; }

        [Outlet]
        private NSBox _mainBox { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null. Outlets that are already null are
        /// skipped, so calling this twice does no harm.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (_foregroundTextField != null)
            {
                _foregroundTextField.Dispose();
                _foregroundTextField = null;
            }

            if (_interiorBox != null)
            {
                _interiorBox.Dispose();
                _interiorBox = null;
            }

            if (_mainBox != null)
            {
                _mainBox.Dispose();
                _mainBox = null;
            }

            if (_backgroundImageView != null)
            {
                _backgroundImageView.Dispose();
                _backgroundImageView = null;
            }
        }
    }
}
