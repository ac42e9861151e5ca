/*
 * Collection view cell that shows one LabelApplicationItem's name. Selection fills the box with
 * DYMOColor and switches the text to UIMain; deselection clears both. Disabled items show their
 * name in the disabled colour and ignore mouse-down, so a click cannot select them. AwakeFromNib
 * sets the base label style and a transparent box once the outlets are connected.
 */
using System;
using AppKit;
using DYMO.Application.AllPlatforms.Controls;
using Foundation;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Models;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register ("LabelApplicationCollectionViewItem")]
	public class LabelApplicationCollectionViewItem : NSCollectionViewItem
	{
		[Outlet]
		private NSBox _mainBox { get; set; }
		
		[Outlet]
		private NSTextField _textField { get; set; }

		private LabelApplicationItem _labelApplicationItem;

		public override bool Selected
		{
			get { return base.Selected; }
            set
            {
                base.Selected = value;
                // Selection colours replace the enabled or disabled text colour set by the
                // LabelApplicationItem setter.
                _mainBox.FillColor = value ? UIColors.DYMOColor : UIColors.Transparent;
                _textField.TextColor = value ? UIColors.UIMain : UIColors.TextColor;
            }
		}

		public LabelApplicationItem LabelApplicationItem
		{
			get
			{
				return _labelApplicationItem;
			}
			set
			{
				_labelApplicationItem = value;
				// The value must not be null, since its Name and IsEnabled are read right away.
				_textField.StringValue = value.Name;
			    _textField.TextColor = value.IsEnabled ? UIColors.TextColor : UIColors.Disabled;
            }
		}
		
		public override void MouseDown(NSEvent theEvent)
		{
		    // LabelApplicationItem must be assigned before the cell gets clicks, or this read
		    // throws; a disabled item swallows the event, so selection never reaches the base
		    // class.
		    if (LabelApplicationItem.IsEnabled)
		    {
		        base.MouseDown(theEvent);   
		    }
		}

		#region Constructors

		// Required, called when created from Objective-C
		public LabelApplicationCollectionViewItem (IntPtr handle) : base(handle)
		{
		}

		// Required, called when created from Objective-C
		[Export ("initWithCoder:")]
		public LabelApplicationCollectionViewItem (NSCoder coder) : base(coder)
		{
		}

		/// <summary>
		/// Loads the cell's view from the nib of the same name in the main bundle.
		/// </summary>
		public LabelApplicationCollectionViewItem () : base("LabelApplicationCollectionViewItem", NSBundle.MainBundle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// Outlets are connected only from here on, so styling cannot move into the
			// constructors.
			_textField.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.Transparent,UIColors.TextColor);
			_textField.LineBreakMode =NSLineBreakMode.TruncatingTail;
			_mainBox.FillColor = UIColors.Transparent;
		}
		
		#endregion

		void ReleaseDesignerOutlets()
		{
			if (_textField != null) {
				_textField.Dispose ();
				_textField = null;
			}
			if (_mainBox != null) {
				_mainBox.Dispose ();
				_mainBox = null;
			}
		}
	}
}
