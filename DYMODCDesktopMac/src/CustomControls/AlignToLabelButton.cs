using System;
using AppKit;
using CoreGraphics;
using DYMO.DCDesktop.Mac.ViewModels;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	/// <summary>
	/// Pop-up for aligning the selected objects to the label: one row per edge or centre line, in the enum's order.
	/// </summary>
	[Register("AlignToLabelButton")]
	public class AlignToLabelButton : BasePopUpButton
	{
		public AlignToLabelButton(IntPtr handle) : base(handle)
		{
			LocalInitialize();
		}

		[Export("initWithCoder:")]
		public AlignToLabelButton(NSCoder coder) : base(coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			ButtonView = new AlignToLabelButtonView(Frame);
			foreach (EAlignToLabel val in Enum.GetValues(typeof(EAlignToLabel)))
			{
				var title = Localization.ActionBarLoc.ResourceManager.GetString(val.ToString());
				AddMenuItem(new IconHeaderMenuItem("align-label-" + val.ToString().ToLowerInvariant(), title), MenuSelected, val);
			}
		}

		/// <summary>
		/// The property is set before the event, so handlers read the new value.
		/// </summary>
		void MenuSelected(object payload)
		{
			LabelAlignment = (EAlignToLabel)payload;
			LabelAlignmentChanged?.Invoke(this, EventArgs.Empty);
		}

		public EAlignToLabel LabelAlignment { get; set; }

		public event EventHandler LabelAlignmentChanged;
	}

	public class AlignToLabelButtonView : BaseChevronButtonView, ISupportsEnabled
	{
		private NSImageView _imageView;

		public AlignToLabelButtonView(CGRect frame) : base(frame)
		{
		}

		protected override void InitializeLayout()
		{
			base.InitializeLayout();
			_imageView = new NSImageView(new CGRect(new CGPoint(5, 15), new CGSize(20, 20))) { Image = NSImage.ImageNamed("align-label") };
			AddSubview(_imageView);
			Enabled = false;
		}

		public override bool Enabled
		{
			get => base.Enabled;
			set
			{
				base.Enabled = value;
				_imageView.Enabled = value;
			}
		}
	}
}
