/*
 * Shows an icon that opens a popover of address lists for the address object it was built from,
 * each list with a check mark, and passes the list the user picks to a view model. The constructor
 * seeds the view model with the object's formatted text. It also rebuilds the checkable items
 * whenever the view model reports that its lists changed. A mouse-up closes the popover if it is
 * showing; otherwise it refreshes that text and opens the popover.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.CustomControls.DataMapping;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.ViewModels.AddressBookVMs;
using DYMO.LabelAPI.Interfaces;
namespace DYMO.DCDesktop.Mac.CustomControls.AddressBook
{
	public class AddressListMappingImageView : DataMappingImageView
	{
		AddressToContactListMappingViewModel addressToListVM;

		public AddressListMappingImageView(ILabelObject labelObj) : base(labelObj)
		{
			IconImage = "group-3";
            addressToListVM = new AddressToContactListMappingViewModel()
            {
                CurrentContactRowData = (labelObj as IAddressObject).FormattedText.ToString()
            };
			DMControl.HeaderString = AddToContactListLoc.Header;
			DMControl.CreateListFromSpecialItems = true;
			addressToListVM.OnAdressListChanged += (s,e) => GetCheckeableList();
			DMControl.OnListItemSelected += DMControl_OnListItemSelected;
            ToolTip = AddToContactListLoc.DisplayDialogTooltip;
		}

		public AddressListMappingImageView(IntPtr handle) : base(handle)
		{

		}
		
		public AddressListMappingImageView(CGRect frameRect) : base(frameRect)
		{

		}

		private void GetCheckeableList()
        {
			if (addressToListVM.AddressLists != null)
            {
				// Each item carries its list ID as a string, which the selection handler parses
				// back; a null Checked shows as unchecked.
				DMControl.SpecialListItems = addressToListVM
					.AddressLists
					.Select(s =>
					{
						return new CheckeableMappingItem()
						{
							ItemID = s.AddressList.ID.ToString(),
							ItemTextDisplay = s.AddressList.Name,
							IsSelected = s.Checked ?? false
						};
					})
					.ToList();
				
				DMControl.RefreshControls();
			}
			
		}

		private void DMControl_OnListItemSelected(object sender, EventArgs e)
		{
			var listItem = sender as DataMappingListItem;
			if (listItem != null)
			{
				// Int32.Parse throws FormatException if the item ID is not numeric.
				addressToListVM.SelectedCommand.Execute(Int32.Parse(listItem.ID));
			}
		}

		public void RefreshControl()
		{
			DMControl.RefreshControls();
		}

		public override void MouseUp(NSEvent theEvent)
		{
			if (DataMapOpened && DMControl != null)
			{
				DMControl.RefreshControls();
				DataMapOpened = false;
				if (dymoPO.Showing)
				{
					dymoPO.CloseWindow();
				}
				else
				{
					if (LabelObject is IAddressObject addressObject)
					{
						addressToListVM.CurrentContactRowData = addressObject.FormattedText.ToString();
					}
					dymoPO.ShowWindow(this, placement: EPopOverPlacement.BottomRight, sHorizontalOffset: 0f, sVerticalOffset: 62f);
				}
			}
		}
	}
}
