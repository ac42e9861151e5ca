/*
 * Defines a pop-up button for choosing how label objects align, plus the icon view it shows. Both
 * constructors run LocalInitialize, which sets the tooltip and button view. It then fills the menu
 * with a static header and one icon item per EAlignToLabel value, each registered with
 * MenuSelected and the enum value as payload. MenuSelected stores the chosen value in
 * LabelAlignment and then raises LabelObjectAlignmentChanged.
 */
using System;

using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewModels;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register ("AlignToObjectButton")]
	public class AlignToObjectButton : BasePopUpButton
	{
		public AlignToObjectButton (IntPtr handle) : base (handle)
		{
			LocalInitialize();
		}

		[Export ("initWithCoder:")]
		public AlignToObjectButton (NSCoder coder) : base (coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			ToolTip = Localization.ActionBarLoc.AlignObjects;
			ButtonView = new AlignToObjectButtonView(Frame);

			AddMenuItem(new StaticMenuHeaderItem(Localization.ActionBarLoc.AlignObjects), null, null);

			// Enum.GetValues returns values in ascending underlying-value order, so the menu order
			// and the divider's position follow the enum's numeric values, not the order of the
			// cases below.
			foreach (var val in Enum.GetValues(typeof(EAlignToLabel))) {
				String title = "";
				String icon = "";

				// A value with no matching case keeps an empty title and icon name.
				if (val is EAlignToLabel eAlignToLabel) {
					switch (eAlignToLabel) {
						case EAlignToLabel.Bottom:
							title = Localization.ActionBarLoc.Bottom;
							icon = "align-object-bottom";
							break;
						case EAlignToLabel.Center:
							title = Localization.ActionBarLoc.Center;
							icon = "align-object-center";
							break;
						case EAlignToLabel.Right:
							title = Localization.ActionBarLoc.Right;
							icon = "align-object-right";
							break;
						case EAlignToLabel.Left:
							title = Localization.ActionBarLoc.Left;
							icon = "align-object-left";
							break;
						case EAlignToLabel.Middle:
							title = Localization.ActionBarLoc.Middle;
							icon = "align-object-middle";
							break;
						case EAlignToLabel.Top:
							title = Localization.ActionBarLoc.Top;
							icon = "align-object-top";
							break;
                    }
				}

				AddMenuItem(new IconHeaderMenuItem(icon, title), MenuSelected, val);

				if ((EAlignToLabel)val == EAlignToLabel.Right) {
					AddMenuItem(new MenuDividerItem(), null, null);
				}
			}
		}

		void MenuSelected(Object payload)
		{
			// The property is set before the event fires, so handlers reading LabelAlignment see
			// the new choice.
			LabelAlignment = (EAlignToLabel)payload;
			LabelObjectAlignmentChanged?.Invoke(this, EventArgs.Empty);
		}

		public EAlignToLabel LabelAlignment { get; set; }

		public event EventHandler LabelObjectAlignmentChanged;
	}

	public class AlignToObjectButtonView : BaseChevronButtonView, ISupportsEnabled
	{
		public AlignToObjectButtonView(CGRect frame) : base(frame)
		{
		}

		protected override void InitializeLayout()
		{
			base.InitializeLayout();

			ImageView = new NSImageView(new CGRect(new CGPoint(5, 15), new CGSize(20, 20)));
			ImageView.Image = NSImage.ImageNamed("align-object");
			// Starts disabled; this must come after ImageView is created, because the Enabled
			// setter below writes to it.
			Enabled = false;
			AddSubview(ImageView);
		}

		public override bool Enabled {
			get => base.Enabled;
			set {
				base.Enabled = value;
				ImageView.Enabled = Enabled;
			}
		}

		NSImageView ImageView { get; set; }
	}
}
