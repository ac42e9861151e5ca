using DYMO.Controls.AllPlatforms.LabelEditing;
using DYMO.Controls.AllPlatforms.LabelEditing.Behaviors;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.LabelAPI;
using Xunit;

namespace DYMO.Framework.Tests
{
	/// <summary>DYMO's layout behaviors on labels whose printable area runs from (0.1, 0.1) to (3.1, 1.1) inches.</summary>
	public class LayoutBehaviorTests
	{
		static DYMOLabel Label (LayoutManager manager, ELabelOrientation orientation = ELabelOrientation.Landscape)
		{
			var label = new DYMOLabel (manager, null) { LayoutBounds = new DYMORect (0.1f, 0.1f, 3f, 1f) };
			label.Orientation = orientation;
			return label;
		}

		[Fact]
		public void DynamicLabelKeepsAMovedObjectInsideThePrintableArea ()
		{
			var behavior = LayoutBehaviorFactory.Instance.Create (Label (new DynamicLayoutManager ()));
			Assert.IsType<DynamicLayoutBehavior> (behavior);

			var moved = behavior.MoveRequest (new DYMORect (2.8f, -0.2f, 0.5f, 0.4f), null, null);
			Assert.Equal (2.6f, moved.Left, 4);
			Assert.Equal (0.1f, moved.Top, 4);
			Assert.Equal (0.5f, moved.Size.Width, 4);

			var inside = new DYMORect (1f, 0.5f, 0.5f, 0.4f);
			Assert.Equal (1f, behavior.MoveRequest (inside, null, null).Left, 4);
		}

		[Fact]
		public void DynamicLabelTrimsAResizeAtTheEdge ()
		{
			var behavior = LayoutBehaviorFactory.Instance.Create (Label (new DynamicLayoutManager ()));
			var thumb = new ThumbData (EThumbLocation.RightCenter) { OffsetInches = new DYMOPoint (0.5f, 0) };

			var offset = behavior.ResizeRequest (new DYMORect (2.9f, 0.2f, 0.5f, 0.4f), thumb);
			Assert.Equal (0.2f, offset.X, 4);
			Assert.Equal (0f, offset.Y, 4);
		}

		[Fact]
		public void GrowingLandscapeLabelLetsTheRightEdgeGrowButNotTheBottom ()
		{
			var behavior = LayoutBehaviorFactory.Instance.Create (Label (new GrowingDynamicLayoutManager ()));
			Assert.IsType<GrowingDynamicLayoutBehavior> (behavior);

			var moved = behavior.MoveRequest (new DYMORect (3.5f, 0.9f, 0.5f, 0.4f), null, null);
			Assert.Equal (3.5f, moved.Left, 4);
			Assert.Equal (0.7f, moved.Top, 4);
		}

		[Fact]
		public void GrowingPortraitLabelKeepsTheHeightOfAResizeOfAFrameWiderThanTheBounds ()
		{
			var behavior = LayoutBehaviorFactory.Instance.Create (Label (new GrowingDynamicLayoutManager (), ELabelOrientation.Portrait));
			var thumb = new ThumbData (EThumbLocation.BottomCenter) { OffsetInches = new DYMOPoint (0, 0.5f) };

			var offset = behavior.ResizeRequest (new DYMORect (-0.1f, 0.5f, 3.4f, 0.4f), thumb);
			Assert.Equal (0f, offset.X, 4);
			Assert.Equal (0.5f, offset.Y, 4);
		}

		[Fact]
		public void ContinuousLabelObjectsStayWhereTheLayoutPutsThem ()
		{
			var label = Label (new ContinuousLayoutManager ());
			var text = new TextObject ("Text");
			text.Layout.Location = new DYMOPoint (0.2f, 0.2f);
			text.Layout.Size = new DYMOSize (1f, 0.5f);
			var behavior = LayoutBehaviorFactory.Instance.Create (label);

			Assert.False (behavior.CanObjectBeMoved (text));
			Assert.False (behavior.SupportsSnapLines);
			var moved = behavior.MoveRequest (new DYMORect (2f, 0.6f, 1f, 0.5f), new LabelObjectFrameViewModel (text), null);
			Assert.Equal (0.2f, moved.Left, 4);
		}
	}
}
