/*
 * Defines a pop-up button for changing an object's stacking order, plus the icon view it shows.
 * The constructors run LocalInitialize, which sets the tooltip and button view, adds a static
 * header, then adds one text item per EObjectArrange value with MenuSelected as handler and the
 * enum value as payload. MenuSelected records the value in ObjectArrange before raising
 * ObjectArrangeChanged, so handlers read the new choice.
 */
using System;

using AppKit;
using Foundation;
using ObjCRuntime;

using DYMO.DCDesktop.Mac.Styles;
using DYMO.DCDesktop.Mac.ViewModels;
using CoreGraphics;

namespace DYMO.DCDesktop.Mac.CustomControls
{
	[Register ("ArrangeObjectButton")]
	public class ArrangeObjectButton : BasePopUpButton
	{
		public ArrangeObjectButton (IntPtr handle) : base (handle)
		{
			LocalInitialize();
		}

		[Export ("initWithCoder:")]
		public ArrangeObjectButton (NSCoder coder) : base (coder)
		{
			LocalInitialize();
		}

		void LocalInitialize()
		{
			ToolTip = Localization.ActionBarLoc.ArrangeObjects;
			ButtonView = new ArrangeObjectButtonView(Frame);

			AddMenuItem(new StaticMenuHeaderItem(Localization.ActionBarLoc.Arrange), null, null);

			// Items appear in ascending underlying-value order of EObjectArrange, as
			// Enum.GetValues returns them; a value with no case below gets an empty title.
			foreach (var val in Enum.GetValues(typeof(EObjectArrange))) {
				String title = "";

				if (val is EObjectArrange eObjectArrange) {
					switch (eObjectArrange) {
						case EObjectArrange.BringForward:
							title = Localization.ActionBarLoc.BringForward;
							break;
						case EObjectArrange.BringToFront:
							title = Localization.ActionBarLoc.BringToFront;
							break;
						case EObjectArrange.SendBackward:
							title = Localization.ActionBarLoc.SendBackward;
							break;
						case EObjectArrange.SendToBack:
							title = Localization.ActionBarLoc.SendToBack;
							break;
                    }
				}

				AddMenuItem(new HeaderMenuItem(title), MenuSelected, val);
			}
		}

		void MenuSelected(Object payload)
		{
			ObjectArrange = (EObjectArrange)payload;
			ObjectArrangeChanged?.Invoke(this, EventArgs.Empty);
		}

		public EObjectArrange ObjectArrange { get; set; }

		public event EventHandler ObjectArrangeChanged;
	}

	public class ArrangeObjectButtonView : BaseChevronButtonView, ISupportsEnabled
	{
		public ArrangeObjectButtonView(CGRect frame) : base(frame)
		{
		}

		protected override void InitializeLayout()
		{
			base.InitializeLayout();

			ImageView = new NSImageView(new CGRect(new CGPoint(5, 15), new CGSize(20, 20)));
			ImageView.Image = NSImage.ImageNamed("arrange-objects");
			// Starts disabled; ImageView has to be created first because the Enabled setter writes
			// to it.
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
