/*
 * Declares Objective-C-registered subclasses of GenericComboBox, each of which fixes the item type
 * to CultureInfo, string, DateTimeFormatItem, float, bool or AddressList. Each subclass only
 * passes its three constructor forms to the base class. DateTimeFormatItem is a small holder that
 * carries either a date format or a time format, depending on which constructor built it.
 * DYMOListsComboBox is the only subclass with behaviour of its own. After a refresh it recolours
 * its first two menu entries, and it refreshes the button view when nothing is selected.
 */
using System;
using Foundation;
using AppKit;
using System.Globalization;
using System.Linq;
using DYMO.AddressBook;
using DYMO.Application.Mac.Styles;
using DYMO.LabelAPI;
using DYMO.DCDesktop.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, so interface files
    /// can create it by that name.
    /// </summary>
    [Register("CultureInfoComboBox")]
    public class CultureInfoComboBox : GenericComboBox<CultureInfo>
    {
        public CultureInfoComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        /// <summary>
        /// The handle constructor is the one the Xamarin.Mac runtime uses to wrap an existing
        /// native instance.
        /// </summary>
        public CultureInfoComboBox(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Exported as initWithCoder:, which is the path taken when the control is loaded from a
        /// nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public CultureInfoComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("StringComboBox")]
    public class StringComboBox : GenericComboBox<string>
    {
        public StringComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public StringComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public StringComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("DateFormatComboBox")]
    public class DateFormatComboBox : GenericComboBox<DateTimeFormatItem>
    {
        public DateFormatComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public DateFormatComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DateFormatComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("TimeFormatComboBox")]
    public class TimeFormatComboBox : GenericComboBox<DateTimeFormatItem>
    {
        public TimeFormatComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public TimeFormatComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TimeFormatComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    /// <summary>
    /// One instance fills only one pair of properties. The other pair keeps its defaults: null
    /// strings, the default EDateFormat value, and false.
    /// </summary>
    public class DateTimeFormatItem
    {
        public string StringDateFormat { get; set; }

        public string StringTimeFormat { get; set; }

        public EDateFormat DateFormat { get; set; }

        public bool Is24Hrs { get; set; }

        /// <summary>
        /// Builds a date entry. StringTimeFormat stays null and Is24Hrs stays false.
        /// </summary>
        public DateTimeFormatItem(EDateFormat dateF, string dateStr)
        {
            DateFormat = dateF;
            StringDateFormat = dateStr;
        }

        /// <summary>
        /// Builds a time entry. StringDateFormat stays null and DateFormat keeps its default value.
        /// </summary>
        public DateTimeFormatItem(bool is24hrs, string timeStr)
        {
            Is24Hrs = is24hrs;
            StringTimeFormat = timeStr;
        }
    }

    [Register("ResolutionComboBox")]
    public class ResolutionComboBox : GenericComboBox<float>
    {
        public ResolutionComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public ResolutionComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ResolutionComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    /// <summary>
    /// The items are bool values, so the list offers at most the two choices true and false.
    /// </summary>
    [Register("IPAddressingModeComboBox")]
    public class IPAddressingModeComboBox : GenericComboBox<bool>
    {
        public IPAddressingModeComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public IPAddressingModeComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public IPAddressingModeComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("AddressListComboBox")]
    public class AddressListComboBox : GenericComboBox<AddressList>
    {
        public AddressListComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public AddressListComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public AddressListComboBox(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("DYMOListsComboBox")]
    public class DYMOListsComboBox : GenericComboBox<AddressList>
    {
        public DYMOListsComboBox(CoreGraphics.CGRect rect) : base(rect)
        {
        }

        public DYMOListsComboBox(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DYMOListsComboBox(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Reads entries 0 and 1 of _menuItemMappings, so the recolouring only runs when there are
        /// at least two. With zero or one entry it is skipped.
        /// </summary>
        public override void ApplyStyleAfterRefreshCombobox()
        {
            if (_menuItemMappings.Count > 1)
            {
                for (var i = 0; i < 2; i++)
                {
                    var menuitem = _menuItemMappings.ElementAt(i).Value;
                    // Relies on each menu item view nesting an NSTextField as the first subview of
                    // its first subview.
                    var comboMenuItem = menuitem.View.Subviews[0].Subviews[0] as NSTextField;
                    comboMenuItem.TextColor = UIColors.DYMOColor;
                }
            }

            // With no selection, the button's displayed view is rebuilt from the null item, so the
            // button shows whatever GenerateViewFromItem produces for no item.
            if (SelectedItem == null)
            {
                (ButtonView as ComboButtonView).SelectedItemView =
                    GenerateViewFromItem(SelectedItem);
            }
        }
    }
}
