/*
 * Builds a menu item whose view is loaded from the "CantFindPrinterMenuItem" nib. Each constructor
 * runs the same setup: load the nib with this item as owner, make the view resize with the menu,
 * give the view a reference back to this item, then apply the localized no-printer text and the
 * label style. The text-field outlet is filled only by the nib load, so the text and style steps
 * must come after it.
 */
using System;
using System.CodeDom.Compiler;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Misc;
using Foundation;
using AppKit;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register ("CantFindPrinterMenuItem")]
	public class CantFindPrinterMenuItem : NSMenuItem
	{
		[Outlet]
		NSTextField _cantFindTextField { get; set; }

		#region Constructors

		public CantFindPrinterMenuItem () : base()
		{
			Initialize();
		}

		public CantFindPrinterMenuItem (IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public CantFindPrinterMenuItem (NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Shared initialization code
		void Initialize()
		{
			NSArray objects;
			
			// Passing this as owner connects _cantFindTextField and View; SetStrings and SetStyles
			// dereference the outlet, so they cannot run earlier.
			NSBundle.MainBundle.LoadNibNamed("CantFindPrinterMenuItem", this, out objects);
			View.AutoresizingMask = NSViewResizingMask.HeightSizable | NSViewResizingMask.WidthSizable;

			(View as CantFindPrinterMenuItemView).SetMenuItem(this);
			SetStrings();
			SetStyles();
		}

		private void SetStrings()
		{
			_cantFindTextField.StringValue = PrinterSelectionLoc.NoPrinter;
		}

		private void SetStyles()
		{
			_cantFindTextField.SetLabelStyle(NSTextFieldExtension.EStyles.SmallBody);
			_cantFindTextField.TextColor = UIColors.TextColor;
		}
		#endregion

		/// <summary>
		/// Each dispose is null-checked and the field is then cleared, so a second call does
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (_cantFindTextField != null) {
				_cantFindTextField.Dispose ();
				_cantFindTextField = null;
			}
		}
	}
}
