/*
 * Shows a floating borderless window styled as a pop-over: a rounded panel inset by an 11-point
 * transparent margin, with a triangle arrow drawn in that margin towards the control it belongs
 * to. SetViewController must run before SetWindowSize, AddSubView or ShowWindow, because it builds
 * the container and panel views they use. ShowWindow places the window next to a control in screen
 * coordinates and, when EnableServiceTransactions is set, opens an undo transaction. CloseWindow,
 * which also runs when the window stops being key, commits that transaction and closes the window.
 */
using System;
using AppKit;
using CoreGraphics;
using CoreAnimation;

using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    public class DYMOPopOver 
    {
        private PopOverWindow window;
        private NSWindowController windowController;
        private TriangleView arrowView;
        /// <summary>
        /// The arrow is 15 wide and 11 tall, matching the 11-point padding, so a vertical arrow
        /// exactly fills the margin above or below the panel.
        /// </summary>
        private float arrowWidth = 15, arrowHeight = 11;
        private float padding = 11;

        private NSView backgroundSubView;
        private NSView mainSubView;
        private float viewWidth, viewHeight;
        protected ITransaction Transaction { get; set; }
        private IUndoService _undoService = null;
        /// <summary>
        /// The service is resolved from the service locator on first use and then cached, so it is
        /// only looked up once a transaction is actually started.
        /// </summary>
        private IUndoService UndoService { get { return _undoService ?? (_undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value); } }

        public event EventHandler OnResignPopOver;

        public bool Showing { get; set; }
        public bool EnableServiceTransactions { get; set; }

        public DYMOPopOver(float width, float height, bool enableServiceTrans)
        {
            EnableServiceTransactions = enableServiceTrans;
            InitializeWindow(width, height);
        }

        private void InitializeWindow(float width, float height)
        {
            viewWidth = width;
            viewHeight = height;
            window = new PopOverWindow(new CGRect(0, 0, width + padding * 2, height + padding * 2), NSWindowStyle.Titled, NSBackingStore.Buffered, false);
            window.BackgroundColor = UIColors.Transparent;
            // Clearing the style mask removes the title bar and frame. With the transparent
            // background, only the panel and the arrow remain visible.
            window.StyleMask = 0;
            window.Level = NSWindowLevel.Floating;
            windowController = new NSWindowController(window);
            window.DidResignKey += WindowDidResignKey;
        }

        void WindowDidResignKey(object sender, EventArgs e)
        {
            if (OnResignPopOver != null)
            {
                OnResignPopOver(this, EventArgs.Empty);
            }
            CloseWindow();
        }


        public void SetWindowSize(float width, float height)
        {
            var size = new CGSize(width + padding * 2, height + padding * 2);
            mainSubView.SetFrameSize(new CGSize(size.Width, size.Height));
            backgroundSubView.SetFrameSize(new CGSize(width, height));
            window.SetContentSize(new CGSize(width + padding * 2, height + padding * 2));
            viewWidth = width;
            viewHeight = height;
        }

        public void SetViewController(NSViewController vc)
        {
            // The container spans the whole window, margin included, and becomes the view
            // controller's view. The panel inside it is inset by the padding and filled in the
            // same colour as the arrow.
            var size = new CGSize(viewWidth + padding * 2, viewHeight + padding * 2);
            windowController.ContentViewController = vc;
            mainSubView = new NSView(new CGRect(0, 0, size.Width, size.Height));
            mainSubView.WantsLayer = true;
            mainSubView.Layer.BackgroundColor = UIColors.Transparent.CGColor;

            vc.View = mainSubView;
            backgroundSubView = new NSView(new CGRect(padding, padding, viewWidth, viewHeight));
            backgroundSubView.WantsLayer = true;
            backgroundSubView.Layer.BackgroundColor = UIColors.UIMain.CGColor;
            backgroundSubView.Layer.CornerRadius = 3;

            mainSubView.AddSubview(backgroundSubView);
        }

        public void AddSubView(NSView view)
        {
            backgroundSubView.AddSubview(view);
        }


        public void ShowWindow(NSView controlRelative, EPopOverPlacement placement, float sVerticalOffset = 0, float sHorizontalOffset = 0)
        {
            // PopOverWindow lets this borderless window become key, so DidResignKey can close it
            // later when focus moves away.
            window.MakeKeyWindow();
            SetWindowPosition(controlRelative, placement, sVerticalOffset, sHorizontalOffset);
            Showing = true;
            if (EnableServiceTransactions)
            {
                StartTransaction();
            }
            windowController.ShowWindow(window);
        }

        public void CloseWindow()
        {
            Showing = false;
            if (EnableServiceTransactions)
            {
                EndTransaction();
            }
            windowController.Window.Close();
        }

        private void SetWindowPosition(NSView control, EPopOverPlacement placement, float offsetY, float offsetX)
        {
            // The bounds origin is converted to window coordinates, and adding that window's frame
            // origin below turns it into a screen point. A control that is not in any window falls
            // back to the application's main window.
            var selfPoint = control.ConvertPointToView(control.Bounds.Location, null);
            var windowPoint = new CGPoint(selfPoint.X, selfPoint.Y);

            var nswindow = control.Window != null ? control.Window : NSApplication.SharedApplication.MainWindow;

            switch (placement)
            {
                case EPopOverPlacement.BottomLeft:
                    // Shifting left by the padding lines up the panel, not the transparent margin,
                    // with the control. Subtracting the pop-over height puts it below the control
                    // in AppKit's bottom-up coordinates.
                    windowPoint.X += nswindow.Frame.X - padding;
                    windowPoint.Y += nswindow.Frame.Y - window.Frame.Height;                 
                    break;
                case EPopOverPlacement.BottomRight:
                    // With a 222-wide window and a 100-wide control, widthDiff is 122 and X moves
                    // by 11 - 122 = -111. The window then ends 11 points past the control's right
                    // edge, so the panel's right edge meets it.
                    var widthDiff = (float)(window.Frame.Width - control.Frame.Width);
                    windowPoint.X += nswindow.Frame.X + padding - widthDiff;
                    windowPoint.Y += nswindow.Frame.Y - window.Frame.Height; 
                    break;
                case EPopOverPlacement.BottomCentered:
                    windowPoint.X += nswindow.Frame.X + control.Frame.Width / 2 - window.Frame.Width / 2;
                    windowPoint.Y += nswindow.Frame.Y - window.Frame.Height;
                    break;
                case EPopOverPlacement.AboveCentered:
                    windowPoint.X += nswindow.Frame.X + control.Frame.Width / 2 - window.Frame.Width / 2;
                    windowPoint.Y += nswindow.Frame.Y + control.Frame.Height;
                    break;
                case EPopOverPlacement.RightCentered:
                    windowPoint.X += nswindow.Frame.X + control.Frame.Width;
                    windowPoint.Y += nswindow.Frame.Y - window.Frame.Height / 2 + control.Frame.Height / 2;
                    break;
            }

            SetArrowPosition(placement);
            // Caller offsets are applied last and move the whole window, arrow included.
            windowPoint.Y += (nfloat)offsetY; 
            windowPoint.X += (nfloat)offsetX;


            window.SetFrameOrigin(windowPoint);
        }

        /// <summary>
        /// Computes the arrow frame inside the container, using the same padded coordinates as the
        /// panel. For a 200 by 100 panel, BottomCentered gives x = 100 - 7.5 + 11 = 103.5 and y =
        /// 111, filling the top margin. AboveCentered uses y = 1 in the bottom margin and does not
        /// add the padding to x. RightCentered puts a left-pointing arrow at x = 1.
        /// </summary>
        private void SetArrowPosition(EPopOverPlacement popOverPlacement)
        {
            var orientation = EArrowOrientation.VerticalUp;
            float x = 0, y = 0;
            var offset = 40;

            switch (popOverPlacement)
            {
                case EPopOverPlacement.BottomCentered:
                    x = (float)(viewWidth / 2) - arrowWidth / 2 + padding;
                    y = (float)viewHeight + padding;
                    orientation = EArrowOrientation.VerticalUp;
                    break;
                case EPopOverPlacement.BottomLeft:
                    x = offset + padding;
                    y = (float)viewHeight + padding;
                    orientation = EArrowOrientation.VerticalUp;
                    break;
                case EPopOverPlacement.BottomRight:
                    x = (float)viewWidth - arrowWidth - offset - padding;
                    y = (float)viewHeight + padding;
                    orientation = EArrowOrientation.VerticalUp;
                    break;
                case EPopOverPlacement.AboveCentered:
                    x = (float)(viewWidth / 2) - arrowWidth / 2;
                    y = 1;
                    orientation = EArrowOrientation.VerticalDown;
                    break;
                case EPopOverPlacement.RightCentered:
                    x = 1;
                    y = (float)(viewHeight / 2) + arrowHeight / 2;
                    orientation = EArrowOrientation.HorizontalLeft;
                    break;
            }
            // The arrow view is created only when none exists yet. It is added to the container so
            // it can draw in the margin outside the panel.
            if (arrowView == null)
            {
                arrowView = new TriangleView(new CGRect(x, y, arrowWidth, arrowHeight), orientation);
                mainSubView.AddSubview(arrowView);
            }

        }

        protected void StartTransaction()
        {
            // An open transaction left from an earlier showing is rolled back before a new one
            // replaces it.
            if (Transaction != null && Transaction.State == ETransactionState.Open)
            {
                Transaction.Rollback();
            }

            Transaction = UndoService.CreateTransaction(true);
        }

        protected void EndTransaction()
        {
            // Only an open transaction is committed, disposed and cleared, so a second call or a
            // call with no transaction does nothing.
            if (Transaction != null && Transaction.State == ETransactionState.Open)
            {
                Transaction.Commit();
                ((IDisposable)Transaction).Dispose();
                Transaction = null;
            }
        }
    }

    



}
