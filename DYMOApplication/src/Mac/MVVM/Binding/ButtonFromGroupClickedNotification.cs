/*
 * Extends the button notification so that clicks on any sibling button in the same superview also
 * raise OnCommandInitiated, still with the original button as sender.
 */
using System.Collections.Generic;
using System.Linq;
using AppKit;


namespace DYMO.Application.Mac.MVVM.Binding
{
    public class ButtonFromGroupClickedNotification : ButtonClickedNotification
    {
        protected IEnumerable<NSButton> GroupOfButtons { get; set; }

        public ButtonFromGroupClickedNotification(NSButton control) : base (control)
        {
            // The siblings are captured once with ToList, so buttons added to the superview later
            // are not watched. The control must already have a superview.
            GroupOfButtons = control.Superview.Subviews.OfType<NSButton>().Where(x => x != control).ToList();
            foreach (NSButton nsButton in GroupOfButtons)
            {
                nsButton.Activated += CheckedChanged;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (GroupOfButtons != null)
            {
                foreach (NSButton nsButton in GroupOfButtons)
                    nsButton.Activated -= CheckedChanged;
                GroupOfButtons = null;
            }
        }

    }
}
