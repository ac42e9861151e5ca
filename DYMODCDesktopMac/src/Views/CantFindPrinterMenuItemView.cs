/*
 * Provides the clickable row view for the can't-find-printer menu item. A click first runs the
 * base class's click handling. It then resolves a process helper from the service locator and asks
 * it to open a language-specific troubleshooting page.
 */
using System;
using DYMO.Application.AllPlatforms.Interfaces;
using DYMO.Application.Mac.Styles;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Misc;
using Foundation;
using AppKit;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.Views
{
	[Register ("CantFindPrinterMenuItemView")]
	public class CantFindPrinterMenuItemView : BaseSelectableMenuItemView
	{
		public CantFindPrinterMenuItemView (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithFrame:")]
		public CantFindPrinterMenuItemView (CGRect frameRect) : base (frameRect)
		{
		}

		/// <summary>
		/// Stored in the inherited MenuItem property.
		/// </summary>
		public void SetMenuItem(NSMenuItem item)
		{
			MenuItem = item;
		}

		/// <summary>
		/// Background colour used while the row is not highlighted.
		/// </summary>
		protected override NSColor NotSelectedColor
		{
			get
			{
				return UIColors.UIDetailColor;
			}
		}

		#region Mouseover and click events
		protected override void OnClicked()
		{
			base.OnClicked();

			var processHelper = CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<IProcessHelper>();
			// The template's {0} placeholder is filled in by the wrapper to build the
			// language-specific address.
			string url = PrinterUserGuideWrapper.GetLangSpecificURL("https://media.example/dls/DCDesktop/win/{0}/Content/Printing/PrinterTroubleshooting.htm", false, "");

			// The URL is passed as the process to start, so the helper opens the page rather than
			// running a program.
			processHelper.StartProcess(url, false);
		}

		#endregion
	}
}
