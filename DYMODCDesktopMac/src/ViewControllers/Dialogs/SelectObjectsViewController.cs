/*
 * Shows a select-objects dialog that lists every object on the label as a checkbox with its icon
 * and name, plus a select-all checkbox and an OK button. InitializeBindings creates one checkbox
 * per entry in ViewModel.ObjectsOnLabel, adds it to the stack view and binds it two-way to that
 * entry's IsSelected. The select-all box is bound two-way to SelectAllChecked, and OK runs
 * OKCommand. ViewWillAppear makes the window transparent so only the rounded, layer-backed view
 * shows.
 */
using System;
using AppKit;
using DYMO.Application.Mac.Helpers;
using DYMO.Application.Mac.Styles;
using DYMO.Application.Mac.ViewControllers;
using DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings;
using DYMO.DCDesktop.Mac.CustomControls;
using DYMO.DCDesktop.Mac.Localization;
using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.ViewControllers.Dialogs
{
    [Register("SelectObjectsViewController")]
    public class SelectObjectsViewController : BaseVMViewController<SelectObjectsViewModel>
	{
		public SelectObjectsViewController()
			: base("SelectObjects", NSBundle.MainBundle)
		{
		}

		public SelectObjectsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public SelectObjectsViewController(NSCoder coder) : base(coder)
		{
		}

		public override void ViewWillAppear()
		{
			base.ViewWillAppear ();

			// View.Window is set only once the view sits in a window, which is why this runs in
			// ViewWillAppear. The transparency lets the 5-point rounded corners set in
			// SetControlProperties show through.
			View.Window.MakeTransparent();
		}

		protected override void SetControlProperties()
        {
	        // WantsLayer must be true before View.Layer is touched, because AppKit creates a
	        // backing layer only for layer-backed views.
	        View.WantsLayer = true;
	        View.Layer.CornerRadius = 5;
	        View.Layer.BackgroundColor = UIColors.UIMain.CGColor;

	        _selectObjectsTitle.StringValue = MainWindowLoc.SelectObjects;
	        _selectObjectsTitle.SetLabelStyle(NSTextFieldExtension.EStyles.HeadLine, UIColors.UIMain, UIColors.TextColor);

	        _selectAllCheckBox.Text = MainWindowLoc.SelectAll;

	        _okButton.Text = MainWindowLoc.OK;
	        _okButton.Style = DYMOButton.EDYMOButtonStyle.Primary;
        }

		protected override void InitializeBindings()
		{
			//OK button
			Bindings.Add(CommandBinding.Create()
				.WhenButtonPressed(_okButton)
				.Execute(ViewModel.OKCommand)
				.Bind());

			//Select all checkbox
			Bindings.Add(Binding<bool>.Create()
				.FromSource(ViewModel, "SelectAllChecked")
				.ToDestination(_selectAllCheckBox, "IsChecked")
				.OnDestinationEvent(_selectAllCheckBox, "IsCheckedChanged")
				.TwoWay()
				.Bind());

			//Objects on the label
			foreach (var labelObject in ViewModel.ObjectsOnLabel)
			{
				// ObjectsOnLabel is read once, here. Each entry gets a new checkbox fixed at 171
				// by 20, so objects added to the collection later get no row.
				var labelObjectCheckBox = new DYMOCheckBox();

				labelObjectCheckBox.WidthAnchor.ConstraintEqualToConstant(171).Active = true;
				labelObjectCheckBox.HeightAnchor.ConstraintEqualToConstant(20).Active = true;

				labelObjectCheckBox.Image = NSImage.ImageNamed(labelObject.IconName);
				labelObjectCheckBox.Text = labelObject.LabelObject.Name;

				_stackView.AddArrangedSubview(labelObjectCheckBox);

				// OnDestinationEvent names the checkbox event that carries a user's click back
				// into IsSelected. Changes to IsSelected update the checkbox in the other
				// direction.
				Bindings.Add(Binding<bool>.Create()
					.FromSource(labelObject, "IsSelected")
					.ToDestination(labelObjectCheckBox, "IsChecked")
					.OnDestinationEvent(labelObjectCheckBox, "IsCheckedChanged")
					.TwoWay()
					.Bind());
			}
		}

		[Outlet]
		private DYMOButton _okButton { get; set; }

		[Outlet]
		private DYMOCheckBox _selectAllCheckBox { get; set; }

		[Outlet]
		private NSTextField _selectObjectsTitle { get; set; }

		[Outlet]
		private NSStackView _stackView { get; set; }

		private void ReleaseDesignerOutlets()
		{
			if (_okButton != null)
			{
				_okButton.Dispose();
				_okButton = null;
			}

			if (_selectObjectsTitle != null)
			{
				_selectObjectsTitle.Dispose();
				_selectObjectsTitle = null;
			}

			if (_selectAllCheckBox != null)
			{
				_selectAllCheckBox.Dispose();
				_selectAllCheckBox = null;
			}

			if (_stackView != null)
			{
				_stackView.Dispose();
				_stackView = null;
			}
		}
    }
}
