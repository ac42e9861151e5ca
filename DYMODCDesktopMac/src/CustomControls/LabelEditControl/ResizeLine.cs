/*
 * Draws a 2-point line between two resize handles and keeps it there. It is an NSBox with a
 * 1-point border. It observes frame-change notifications from both handles and recomputes its own
 * frame whenever either one moves. When the handles share an X coordinate, the line runs
 * vertically through the centre of the first handle's column and spans the gap between the
 * handles. Otherwise it runs horizontally across the first handle's row. Dispose unregisters both
 * observers.
 */
using System;
using CoreGraphics;
using DYMO.Application.Mac.Styles;
using AppKit;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	public class ResizeLine : NSBox, IDisposable
    {
        public ResizeLine(ResizeHandle handle1, ResizeHandle handle2)
        {
            Handle1 = handle1;
            Handle2 = handle2;
            Initialize();
        }

        private void Initialize()
        {
            BoxType = NSBoxType.NSBoxCustom;
            TitlePosition = NSTitlePosition.NoTitle;
            BorderType = NSBorderType.LineBorder;
            BorderColor = UIColors.DYMOColor;
            ContentViewMargins = new CGSize(0f, 0f);
            BorderWidth = 1f;

            var notification = new NSString("NSViewFrameDidChangeNotification");

            Token1 = NSNotificationCenter.DefaultCenter.AddObserver(notification, OnHandleChanged, Handle1);
            Token2 = NSNotificationCenter.DefaultCenter.AddObserver(notification, OnHandleChanged, Handle2);
            CreateFrame();
        }

        private void OnHandleChanged(NSNotification notification)
        {
            CreateFrame();
        }

        void CreateFrame()
        {
            // Vertical case, e.g. handles at (10,0,8,8) and (10,50,8,8): x = (10+18-2)/2 = 13, y =
            // min(8,58) = 8, endy = max(0,50) = 50, so the frame is (13,8,2,42). It fills only the
            // gap between the handles, whichever handle is passed first.
            if (Handle1.Frame.X == Handle2.Frame.X)
            {
                nfloat width = 2;
                var x = (Handle1.Frame.Left + Handle1.Frame.Right - width) / 2;
                var y = Math.Min(Handle1.Frame.Bottom, Handle2.Frame.Bottom);
                var endy = Math.Max(Handle1.Frame.Top, Handle2.Frame.Top);
                var height = endy - y;
                Frame = new CGRect(new CGPoint(x, y), new CGSize(width, height));
            }
            else
            {
                // The horizontal case takes its row from the first handle only. For example,
                // (0,10,8,8) and (40,10,8,8) give y = 13, x = min(8,48) = 8 and endx = 40, so the
                // frame is (8,13,32,2).
                nfloat height = 2;
                var y = (Handle1.Frame.Top + Handle1.Frame.Bottom - height) / 2;
                var x = Math.Min(Handle1.Frame.Right, Handle2.Frame.Right);
                var endx = Math.Max(Handle1.Frame.Left, Handle2.Frame.Left);
                var width = endx - x;
                Frame = new CGRect(new CGPoint(x, y), new CGSize(width, height));
            }
        }

        ResizeHandle Handle1 { get; set; }
        ResizeHandle Handle2 { get; set; }
        NSObject Token1 { get; set; }
        NSObject Token2 { get; set; }

		public void Dispose()
		{
            NSNotificationCenter.DefaultCenter.RemoveObserver(Token1);
            NSNotificationCenter.DefaultCenter.RemoveObserver(Token2);
		}
	}
}
