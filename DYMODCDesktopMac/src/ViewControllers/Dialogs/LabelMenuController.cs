/*
 * Builds the edit menu's content: a row of five transparent text buttons for cut, copy, paste,
 * delete and select, split by two vertical lines. SetControlProperties styles the buttons. It also
 * hooks every button's Activated event to close the Popover, and sizes the view from the buttons'
 * natural widths. InitializeBindings ties each button to a command. Four come from the shared
 * ApplicationCommands instance, and the select button uses the view model's SelectCommand. Popover
 * must be assigned by whoever presents this menu, or button presses will not dismiss it.
 */
using AppKit;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Commands;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.ViewModels;
using Foundation;
using System;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    [Register("LabelMenuController")]
    public class LabelMenuController : BaseVMViewController<LabelMenuViewModel>
    {
		/// <summary>
		/// Assigned by the code that presents this menu. While it is null, button presses still run
		/// their commands but nothing closes.
		/// </summary>
		public NSPopover Popover { get; set; }

		public LabelMenuController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public LabelMenuController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public LabelMenuController()
            : base("LabelMenu", NSBundle.MainBundle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void SetControlProperties()
		{
			View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

			_cutButton.Text = MainWindowLoc.Cut;
			_cutButton.Style = DYMOButton.EDYMOButtonStyle.Transparent;
			_cutButton.Activated += buttonActivated;

			_copyButton.Text = MainWindowLoc.Copy;
			_copyButton.Style = DYMOButton.EDYMOButtonStyle.Transparent;
			_copyButton.Activated += buttonActivated;

			_pasteButton.Text = MainWindowLoc.Paste;
			_pasteButton.Style = DYMOButton.EDYMOButtonStyle.Transparent;
			_pasteButton.Activated += buttonActivated;

			_deleteButton.Text = MainWindowLoc.Delete;
			_deleteButton.Style = DYMOButton.EDYMOButtonStyle.Transparent;
			_deleteButton.Activated += buttonActivated;

			// Appends " >" to the localized word, so those two characters also count toward the
			// select button's intrinsic width and the menu width computed below.
			_selectButton.Text = $"{MainWindowLoc.Select} >";
			_selectButton.Style = DYMOButton.EDYMOButtonStyle.Transparent;
			_selectButton.Activated += buttonActivated;

            _verticalLine1.FillColor = UIColors.BorderBrush;
            _verticalLine2.FillColor = UIColors.BorderBrush;

            // Width is a fixed 80 points plus each button's intrinsic width, so longer
            // translations widen the menu. For example, five buttons of 50 points give 80 + 250 =
            // 330, with the height fixed at 46.
            nfloat width = 80;
            width += _cutButton.IntrinsicContentSize.Width;
            width += _copyButton.IntrinsicContentSize.Width;
            width += _pasteButton.IntrinsicContentSize.Width;
            width += _deleteButton.IntrinsicContentSize.Width;
            width += _selectButton.IntrinsicContentSize.Width;

            // PreferredContentSize is the size AppKit reads when presenting this controller's
            // view, for example inside a popover.
            PreferredContentSize = new CoreGraphics.CGSize(width, 46);
        }

		protected override void InitializeBindings()
		{
			// These four commands come from the application-wide ApplicationCommands singleton,
			// not from this controller's view model. Only the select button below goes through
			// ViewModel.
			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_cutButton)
				.Execute(ApplicationCommands.Instance.CutCommand)
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_copyButton)
				.Execute(ApplicationCommands.Instance.CopyCommand)
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_pasteButton)
				.Execute(ApplicationCommands.Instance.PasteCommand)
				.Bind());

			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_deleteButton)
				.Execute(ApplicationCommands.Instance.DeleteCommand)
				.Bind());
			
			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_selectButton)
				.Execute(ViewModel.SelectCommand)
				.Bind());
		}


		/// <summary>
		/// One handler serves all five buttons and ignores sender. It only closes the popover, and
		/// the ?. makes it do nothing when Popover is null.
		/// </summary>
		void buttonActivated(object sender, EventArgs e)
		{
			Popover?.Close();
		}

		[Outlet]
		private DYMOButton _copyButton { get; set; }

		[Outlet]
		private DYMOButton _cutButton { get; set; }

		[Outlet]
		private DYMOButton _deleteButton { get; set; }

		[Outlet]
		private DYMOButton _pasteButton { get; set; }

		[Outlet]
		private DYMOButton _selectButton { get; set; }

		[Outlet]
		private NSBox _verticalLine1 { get; set; }

		[Outlet]
		private NSBox _verticalLine2 { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_verticalLine1 != null)
			{
				_verticalLine1.Dispose();
				_verticalLine1 = null;
			}

			if (_verticalLine2 != null)
			{
				_verticalLine2.Dispose();
				_verticalLine2 = null;
			}

			if (_cutButton != null)
			{
				_cutButton.Dispose();
				_cutButton = null;
			}

			if (_copyButton != null)
			{
				_copyButton.Dispose();
				_copyButton = null;
			}

			if (_deleteButton != null)
			{
				_deleteButton.Dispose();
				_deleteButton = null;
			}

			if (_pasteButton != null)
			{
				_pasteButton.Dispose();
				_pasteButton = null;
			}

			if (_selectButton != null)
			{
				_selectButton.Dispose();
				_selectButton = null;
			}
		}
	}
}
