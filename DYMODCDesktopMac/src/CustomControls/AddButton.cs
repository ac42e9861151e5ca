using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// Pop-up of the object kinds that can be added to the label, one row per kind, in the order given.
	/// </summary>
	[Register("AddButton")]
	public class AddButton : BasePopUpButton
	{
		private IEnumerable<ILabelObjectCapabilities> _labelObjects;

		public AddButton(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public AddButton(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			ButtonView = new AddButtonView(Frame);
		}

		/// <summary>
		/// Setting the kinds rebuilds the menu.
		/// </summary>
		public IEnumerable<ILabelObjectCapabilities> LabelObjects
		{
			get => _labelObjects;
			set
			{
				_labelObjects = value;
				PopUpMenu.RemoveAllItems();
				PayloadDictionary.Clear();
				foreach (var labelObject in value ?? new ILabelObjectCapabilities[0])
				{
					AddMenuItem(new HeaderMenuItem(labelObject.DisplayName), MenuSelected, labelObject);
				}
			}
		}

		/// <summary>
		/// The kind chosen last; it is set before SelectedLabelObjectChanged is raised.
		/// </summary>
		public ILabelObjectCapabilities SelectedLabelObject { get; set; }

		public event EventHandler SelectedLabelObjectChanged;

		void MenuSelected(object payload)
		{
			SelectedLabelObject = (ILabelObjectCapabilities)payload;
			SelectedLabelObjectChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class AddButtonView : BaseChevronButtonView
	{
		public AddButtonView(CGRect frame) : base(frame)
		{
		}

		protected override void InitializeLayout()
		{
			base.InitializeLayout();
			AddSubview(new NSImageView(new CGRect(new CGPoint(5, 15), new CGSize(20, 20))) { Image = NSImage.ImageNamed("add") });
		}
	}
}
