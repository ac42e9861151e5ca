/*
 * Shows a borderless dialog naming the first available update, with Learn More, Remind Me and
 * Update buttons that forward to view-model commands. InitializeBindings first styles the controls
 * and then attaches the button handlers, and both steps read ViewModel.AvailableUpdates.
 * ViewWillAppear strips the title bar from the hosting window.
 */
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;
using System;
using System.Linq;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    [Register("AvailableUpdatesViewController")]
    public partial class AvailableUpdatesViewController : BaseVMNoNewViewController<AvailableUpdatesViewModel>
    {
        #region Constructors

        // Called when created from unmanaged code
        public AvailableUpdatesViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public AvailableUpdatesViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        // Call to load from the XIB/NIB file
        public AvailableUpdatesViewController() : base("AvailableUpdates", NSBundle.MainBundle)
        {
            Initialize();
        }
        // Shared initialization code
        void Initialize()
        {
        }

        #endregion //Constructors

        /// <summary>
        /// Styling runs before the handlers are attached. The update list is read here, at bind
        /// time, rather than when the view appears, so later changes to it do not reach the label.
        /// </summary>
        protected override void InitializeBindings()
        {
            InitializeControlSettings();
            InitializeCommandActions();
        }

        /// <summary>
        /// Sets initial property values for the controls
        /// </summary>
        private void InitializeControlSettings()
        {
            // An AppKit view has no backing layer until WantsLayer is set, so the background
            // colour on the next line depends on this line.
            this.View.WantsLayer = true;
            this.View.Layer.BackgroundColor = NSColor.White.CGColor;

            _titleLabel.StringValue = UpdateLoc.UpdatesAvailable;
            _titleLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Title);

            _remindLaterButton.Text = UpdateLoc.RemindMe;
            _remindLaterButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Secondary;
            // Sizing after the text is set lets the button width follow the localized string.
            _remindLaterButton.SizeToFit();

            _updateButton.Text = UpdateLoc.Update;
            _updateButton.Style = CustomControls.DYMOButton.EDYMOButtonStyle.Primary;
            _updateButton.SizeToFit();

            // Only the first update's name is shown, even when several updates are available.
            _versionLabel.StringValue = ViewModel.AvailableUpdates.FirstOrDefault().UpdateName;
            _versionLabel.SetLabelStyle(NSTextFieldExtension.EStyles.Body);

            _learnmoreButton.WantsLayer = true;
            _learnmoreButton.Layer.BackgroundColor = UIColors.Transparent.CGColor;
            _learnmoreButton.Title = UpdateLoc.LearnMore;
            // The title is rebuilt as an attributed string so that the DYMO colour and dialog
            // button font apply to the whole text. The range runs from 0 to the string's length,
            // and the attributed title takes over the display from the plain Title set above.
            var lernMoreString = new NSMutableAttributedString(UpdateLoc.LearnMore);
            var lernMoreRange = new NSRange(0, UpdateLoc.LearnMore.Length);
            // BeginEditing and EndEditing group the two attribute changes into one edit.
            lernMoreString.BeginEditing();
            lernMoreString.AddAttribute(NSStringAttributeKey.ForegroundColor, UIColors.DYMOColor, lernMoreRange);
            lernMoreString.AddAttribute(NSStringAttributeKey.Font, UIFonts.UIFont(EFontStyle.DialogButton), lernMoreRange);
            lernMoreString.EndEditing();
            _learnmoreButton.AttributedTitle = lernMoreString;
        }

        /// <summary>
        /// Assigns Actions to the buttons
        /// </summary>
        private void InitializeCommandActions()
        {
            _learnmoreButton.Activated += (object o, EventArgs a) =>
            {
                // Learn More passes the first update as the command parameter; the other two
                // commands are executed with null.
                ViewModel.LearnMoreCommand.Execute(ViewModel.AvailableUpdates.First());
            };

            _remindLaterButton.Activated += (object o, EventArgs a) =>
            {
                ViewModel.RemindMeLaterCommand.Execute(null);
            };

            _updateButton.Activated += (object o, EventArgs a) =>
            {
                ViewModel.UpdateAllCommand.Execute(null);
            };
        }
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // The title bar is removed here because the view must already belong to a window for
            // View.Window to be usable.
            this.View.Window.RemoveTitlebar();
        }
    }
}
