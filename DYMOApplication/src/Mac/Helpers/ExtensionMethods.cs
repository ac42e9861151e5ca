/*
 * Extension helpers for AppKit windows and views, and for building view controllers from view
 * models. MakeTransparent relies on RemoveTitlebar to turn a window into a see-through surface
 * with no chrome that cannot be moved. GetViewController reads a StoryboardAttribute from a model,
 * instantiates that controller and injects the model by reflection. SetAnchorPoint moves a layer's
 * anchor without moving the layer on screen.
 */
using System;
using System.Linq;
using AppKit;
using CoreAnimation;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.LabelAPI;

namespace DYMO.Application.Mac.Helpers
{
	public static class ExtensionMethods
	{
		public static void MakeTransparent(this NSWindow window)
		{
            window.IsOpaque = false;
            window.BackgroundColor = UIColors.Transparent;
            window.Title = "";
            window.RemoveTitlebar();
        }

        public static void RemoveTitlebar(this NSWindow window)
        {
            window.TitlebarAppearsTransparent = true;

            if (window.StandardWindowButton(NSWindowButton.CloseButton) != null)
                window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
            if (window.StandardWindowButton(NSWindowButton.MiniaturizeButton) != null)
                window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
            if (window.StandardWindowButton(NSWindowButton.ZoomButton) != null)
                window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            window.IsMovable = false;
            // Assigning Borderless replaces the whole style mask rather than adding a flag, so
            // titled, closable or resizable bits set earlier are dropped.
            window.StyleMask = NSWindowStyle.Borderless;
        }

		public static NSViewController GetViewController(this object obj)
		{
			// Only attributes declared on the object's own runtime type count (inherit is false),
			// so a subclass of an attributed view model needs its own attribute.
			StoryboardAttribute att = obj.GetType().GetCustomAttributes(typeof(StoryboardAttribute), false).FirstOrDefault() as StoryboardAttribute;
			if (att == null)
				throw new InvalidOperationException("StoryboardAttribute must be specified on the view model");

			var returnBoard = NSStoryboard.FromName(att.StoryboardName, null);
			var returnController = (NSViewController)returnBoard.InstantiateControllerWithIdentifier(att.StoryboardID);

			// The controller must expose a public ViewModel property with a setter. The model is
			// set only after instantiation, so it is not there while the controller is being
			// constructed.
			returnController.GetType().GetProperty("ViewModel").SetMethod.Invoke(returnController, new[] { obj });
			return returnController;
		}

        public static NSColor TONSColor(this DYMOColor color)
        {
            return NSColor.FromCalibratedRgba(color.R, color.G, color.B, color.A);
        }

        public static void SetAnchorPoint(this NSView view, CGPoint anchorPoint)
        {
            if (view.Layer != null)
            {
                CALayer layer = view.Layer;
                // Both anchors go from unit coordinates to points in the bounds, then through the
                // layer transform. For example, with bounds 100x50, an old anchor (0.5,0.5) gives
                // (50,25) and a new anchor (0,0) gives (0,0). With an identity transform, a
                // position of (200,100) becomes (150,75).
                CGPoint newPoint = new CGPoint(view.Bounds.Size.Width * anchorPoint.X, view.Bounds.Size.Height * anchorPoint.Y);
                CGPoint oldPoint = new CGPoint(view.Bounds.Size.Width * layer.AnchorPoint.X, view.Bounds.Size.Height * layer.AnchorPoint.Y);

                newPoint = layer.AffineTransform.TransformPoint(newPoint);
                oldPoint = layer.AffineTransform.TransformPoint(oldPoint);

                CGPoint position = layer.Position;

                position.X -= oldPoint.X;
                position.X += newPoint.X;

                position.Y -= oldPoint.Y;
                position.Y += newPoint.Y;

                layer.AnchorPoint = anchorPoint;
                layer.Position = position;
            }
        }
	}
}
