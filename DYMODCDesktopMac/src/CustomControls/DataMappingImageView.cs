using System;
using AppKit;
using CoreGraphics;
using DYMO.Application.AllPlatforms.Resources.Localization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DCDesktop.Mac.CustomControls.DataMapping;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// The data mapping icon that the label editor shows by a label object while data is imported. A click opens
	/// (or closes) a popover listing the data's columns; checking one maps it into the object, unchecking removes
	/// it, one undo step while the popover is open.
	/// </summary>
	public class DataMappingImageView : NSImageView
	{
		string _iconImage;

		public DataMappingImageView(ILabelObject labelObj) : base(new CGRect(0, 0, 16, 16))
		{
			LabelObject = labelObj;
			IconImage = "data-mapping";
			ToolTip = HelpBubblesLoc.MappingLabelHeader;
			DMControl = new DMControl(labelObj) { HeaderString = HelpBubblesLoc.MappingLabelHeader };
			DMControl.OnListItemSelected += DMControl_OnListItemSelected;
			dymoPO = new DYMOPopOver(DMControl.ListWidth, DMControl.ItemHeight, true);
			dymoPO.SetViewController(new NSViewController());
			dymoPO.AddSubView(DMControl);
		}

		public DataMappingImageView(IntPtr handle) : base(handle)
		{
		}

		public DataMappingImageView(CGRect frameRect) : base(frameRect)
		{
		}

		public ILabelObject LabelObject { get; }

		/// <summary>The name of the icon's image.</summary>
		public string IconImage
		{
			get { return _iconImage; }
			set
			{
				_iconImage = value;
				Image = NSImage.ImageNamed(value);
			}
		}

		protected DMControl DMControl { get; }

		protected DYMOPopOver dymoPO;

		/// <summary>Set by a mouse down on the icon; the mouse up that follows opens or closes the popover.</summary>
		protected bool DataMapOpened { get; set; }

		public override void MouseDown(NSEvent theEvent)
		{
			DataMapOpened = true;
		}

		public override void MouseUp(NSEvent theEvent)
		{
			if (DataMapOpened && DMControl != null)
			{
				DataMapOpened = false;
				if (dymoPO.Showing)
				{
					dymoPO.CloseWindow();
				}
				else
				{
					DMControl.RefreshControls();
					dymoPO.SetWindowSize((float)DMControl.Frame.Width, (float)DMControl.Frame.Height);
					dymoPO.ShowWindow(this, EPopOverPlacement.BottomRight);
				}
			}
		}

		void DMControl_OnListItemSelected(object sender, EventArgs e)
		{
			if (!DMControl.CreateListFromSpecialItems && sender is DataMappingListItem listItem)
				ServiceLocator.Instance.CreateTypeFromInterface<IDataService>().SetMapping(LabelObject, listItem.ID, listItem.IsChecked);
		}
	}
}
