using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using AppKit;
using CoreGraphics;
using DYMO.Controls.AllPlatforms.LabelEditing;
using DYMO.Controls.AllPlatforms.LabelEditing.Behaviors;
using DYMO.Controls.AllPlatforms.LabelEditing.Interfaces;
using DYMO.Controls.AllPlatforms.LabelEditing.ViewModels;
using DYMO.Controls.AllPlatforms.SnapLines;
using DYMO.Application.Mac.Styles;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.DCDesktop.Mac.ViewControllers.Dialogs;
using Foundation;

namespace DYMO.DCDesktop.Mac.CustomControls.LabelEditControl
{
	/// <summary>
	/// The label editor of the design page: the label (a SkiaLabelFrame) at ScaleFactor with one SkiaLabelObject per
	/// object. A mouse down on an object selects it through the label service, a drag moves it, a drag of a handle of
	/// the selected object resizes it, both through the label's layout behavior; each drag is one undo step. Its
	/// origin counts from the top, as the label's inches do. The one made last is CurrentLabelEditControl.
	/// </summary>
	[Register("LabelEditControl")]
	public partial class LabelEditControl : NSView
	{
		const float HandleSize = 6;
		static readonly DYMOSize MinSize = new DYMOSize(0.05f, 0.05f);

		private DYMOPoint _offsetPoint;
		ILabel<ILayoutManager> _label;
		float _scaleFactor = 1;
		ILayoutBehavior _behavior;
		SkiaLabelFrame _labelFrame;
		readonly EnumerableCollection<LabelObjectFrameViewModel> _frames = new EnumerableCollection<LabelObjectFrameViewModel>();
		readonly Dictionary<ILabelObject, SkiaLabelObject> _objectViews = new Dictionary<ILabelObject, SkiaLabelObject>();
		readonly Dictionary<ResizeHandle, EThumbLocation> _handles = new Dictionary<ResizeHandle, EThumbLocation>();
		readonly List<NSBox> _outlines = new List<NSBox>();
		ILabelObject _dragged;
		DYMORect _dragStart;
		DYMOPoint _mouseStart;
		ThumbData _thumb;
		ITransaction _transaction;

		public LabelEditControl()
		{
			CurrentLabelEditControl = this;
			LabelService.SelectionChanged += OnSelectionChanged;
			DataService.CurrentRowChanged += OnCurrentRowChanged;
		}

		public LabelEditControl(IntPtr handle) : base(handle)
		{
			CurrentLabelEditControl = this;
			LabelService.SelectionChanged += OnSelectionChanged;
			DataService.CurrentRowChanged += OnCurrentRowChanged;
		}

		public static LabelEditControl CurrentLabelEditControl { get; private set; }

		static ILabelService LabelService => ServiceLocator.Instance.CreateTypeFromInterface<ILabelService>();

		public override bool IsFlipped => true;

		public ILabel<ILayoutManager> Label
		{
			get { return _label; }
			set
			{
				if (_label?.LayoutManager.LabelObjects is INotifyCollectionChanged old)
					old.CollectionChanged -= OnObjectsChanged;
				if (_label != null)
					_label.LabelChanged -= OnLabelChanged;
				_label = value;
				_behavior = value == null ? null : LayoutBehaviorFactory.Instance.Create(value);
				_behavior?.Initialize();
				if (_label?.LayoutManager.LabelObjects is INotifyCollectionChanged objects)
					objects.CollectionChanged += OnObjectsChanged;
				if (_label != null)
					_label.LabelChanged += OnLabelChanged;
				Rebuild();
			}
		}

		public float ScaleFactor
		{
			get { return _scaleFactor; }
			set
			{
				_scaleFactor = value;
				Rebuild();
			}
		}

		/// <summary>Where the label's top left corner sits in the editor; the rulers follow it.</summary>
		public DYMOPoint OffsetPoint
		{
			get { return _offsetPoint; }
			set
			{
				_offsetPoint = value;
				OffsetPointChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler OffsetPointChanged;

		/// <summary>While the layout is locked, a drag selects but neither moves nor resizes.</summary>
		public bool LayoutLocked { get; set; }

		public ScrollContentView ScrollContentView { get; set; }

		public NSLayoutConstraint ScrollViewWidthConstraint { get; set; }

		public NSScrollView ScrollMainView { get; set; }

		/// <summary>Points per inch at the current scale (the label renders at 96 per inch).</summary>
		float PointsPerInch => new Resolution().DPI * _scaleFactor;

		CGRect ToView(DYMORect inches) => new CGRect(
			(inches.Left - _label.LayoutBounds.Left) * PointsPerInch + _offsetPoint.X,
			(inches.Top - _label.LayoutBounds.Top) * PointsPerInch + _offsetPoint.Y,
			inches.Size.Width * PointsPerInch, inches.Size.Height * PointsPerInch);

		DYMOPoint ToInches(NSEvent theEvent)
		{
			CGPoint p = ConvertPointFromView(theEvent.LocationInWindow, null);
			return new DYMOPoint((float)p.X / PointsPerInch, (float)p.Y / PointsPerInch);
		}

		/// <summary>The topmost object whose view holds the point, or null.</summary>
		ILabelObject ObjectAt(CGPoint p) => _label.LayoutManager.LabelObjects.LastOrDefault(o => _objectViews.TryGetValue(o, out SkiaLabelObject v) && v.Frame.Contains(p));

		void OnObjectsChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

		/// <summary>An object moved or resized (by a drag, align, a pane) is placed where its layout now is.</summary>
		void OnLabelChanged(object sender, EventArgs e)
		{
			foreach (ILabelObject labelObject in _objectViews.Keys.Where(o => _objectViews[o].Frame != ToView(o.Layout.Rect)).ToList())
				PlaceObject(labelObject);
		}

		/// <summary>By how much the scale must be multiplied for the label, with the margin of its offset around it,
		/// to fill the scroll view that shows the editor; 1 while nothing is shown.</summary>
		public double GetZoomToFitDelta()
		{
			CGSize view = ScrollMainView?.Frame.Size ?? CGSize.Empty;
			if (_label == null || view.Width <= 0 || view.Height <= 0)
				return 1;
			CGRect label = ToView(_label.LayoutBounds);
			return Math.Min((view.Width - 2 * _offsetPoint.X) / label.Width, (view.Height - 2 * _offsetPoint.Y) / label.Height);
		}

		void Rebuild()
		{
			foreach (NSView view in Subviews.ToArray())
				view.RemoveFromSuperview();
			_objectViews.Clear();
			_frames.Clear();
			_handles.Clear();
			if (_label == null)
				return;
			_labelFrame = new SkiaLabelFrame(ToView(_label.LayoutBounds)) { Label = _label, ScaleFactor = _scaleFactor };
			AddSubview(_labelFrame);
			foreach (ILabelObject labelObject in _label.LayoutManager.LabelObjects)
			{
				var view = new SkiaLabelObject(ToView(labelObject.Layout.Rect)) { LabelObject = labelObject, ScaleFactor = _scaleFactor };
				_objectViews[labelObject] = view;
				_frames.Add(new LabelObjectFrameViewModel(labelObject));
				AddSubview(view);
			}
			ShowHandles();
			ShowDataMapping();
		}

		void OnSelectionChanged(object sender, EventArgs e) => ShowHandles();

		/// <summary>The eight handles around the one selected object that can be resized.</summary>
		void ShowHandles()
		{
			ShowSelectionOutlines();
			foreach (ResizeHandle handle in _handles.Keys)
				handle.RemoveFromSuperview();
			_handles.Clear();
			ILabelObject selected = LabelService.SelectedObjects.Count == 1 ? LabelService.SelectedObjects[0] : null;
			if (selected == null || !_objectViews.TryGetValue(selected, out SkiaLabelObject view) || !_behavior.CanObjectBeResized(selected))
				return;
			CGRect r = view.Frame;
			foreach (EThumbLocation location in Enum.GetValues(typeof(EThumbLocation)))
			{
				string name = location.ToString();
				nfloat x = name.StartsWith("Left") || name.EndsWith("Left") ? r.Left : name.StartsWith("Right") || name.EndsWith("Right") ? r.Right : r.Left + r.Width / 2;
				nfloat y = name.StartsWith("Top") ? r.Top : name.StartsWith("Bottom") ? r.Bottom : r.Top + r.Height / 2;
				var handle = new ResizeHandle();
				handle.Frame = new CGRect(x - HandleSize / 2, y - HandleSize / 2, HandleSize, HandleSize);
				_handles[handle] = location;
				AddSubview(handle);
			}
		}

		void PlaceObject(ILabelObject labelObject)
		{
			_objectViews[labelObject].Frame = ToView(labelObject.Layout.Rect);
			_labelFrame.Frame = ToView(_label.LayoutBounds);
			_labelFrame.NeedsDisplay = true;
			ShowHandles();
			PlaceMappingIcons();
		}

		public override void MouseDown(NSEvent theEvent)
		{
			if (_label == null)
				return;
			Window?.MakeFirstResponder(this);
			CGPoint p = ConvertPointFromView(theEvent.LocationInWindow, null);
			if (MouseDownForTextEditing(theEvent, p))
				return;
			_mouseStart = ToInches(theEvent);
			_thumb = null;
			_dragged = null;
			ResizeHandle handle = _handles.Keys.FirstOrDefault(h => h.Frame.Contains(p));
			if (handle != null)
			{
				_dragged = LabelService.SelectedObjects[0];
				_thumb = new ThumbData(_handles[handle]);
			}
			else
			{
				_dragged = ObjectAt(p);
				LabelService.SelectedObjects = _dragged == null ? new List<ILabelObject>() : new List<ILabelObject> { _dragged };
				if (_dragged != null && !_behavior.CanObjectBeMoved(_dragged))
					_dragged = null;
			}
			if (LayoutLocked)
				_dragged = null;
			if (_dragged == null)
				return;
			_dragStart = _dragged.Layout.Rect;
		}

		public override void MouseDragged(NSEvent theEvent)
		{
			if (_dragged == null)
				return;
			// The drag's undo step starts as it moves, so a click alone keeps the pane's step open.
			_transaction = _transaction ?? ServiceLocator.Instance.CreateTypeFromInterface<IUndoService>()?.CreateTransaction(true);
			DYMOPoint delta = ToInches(theEvent) - _mouseStart;
			if (_thumb == null)
			{
				DYMORect proposed = SnapToGuides(new DYMORect(_dragStart.Location + delta, _dragStart.Size));
				DYMORect allowed = _behavior.MoveRequest(proposed, _frames.FirstOrDefault(f => f.LabelObject == _dragged), _frames);
				_behavior.MoveOnLabel(_dragged, allowed.Location, _frames);
			}
			else
			{
				_thumb.OffsetInches = delta;
				_thumb.OffsetInches = _behavior.ResizeRequest(_thumb.ApplyOffset(_dragStart, MinSize), _thumb);
				_behavior.ResizeOnLabel(_dragged, _thumb.ApplyOffset(_dragStart, MinSize));
			}
		}

		/// <summary>The label menu shown last by a right click.</summary>
		public NSPopover LabelMenu { get; private set; }

		/// <summary>A right click on the label selects the object under it (unless it is one of those selected) and
		/// opens the label menu as a popover over the click.</summary>
		public override void RightMouseDown(NSEvent theEvent)
		{
			if (_label == null)
				return;
			CGPoint p = ConvertPointFromView(theEvent.LocationInWindow, null);
			ILabelObject clicked = ObjectAt(p);
			if (clicked == null || !LabelService.SelectedObjects.Contains(clicked))
				LabelService.SelectedObjects = clicked == null ? new List<ILabelObject>() : new List<ILabelObject> { clicked };
			var menu = (LabelMenuController)NSStoryboard.FromName("LabelMenu", null).InstantiateControllerWithIdentifier("LabelMenu");
			LabelMenu = new NSPopover { ContentViewController = menu, Behavior = NSPopoverBehavior.Transient };
			menu.Popover = LabelMenu;
			LabelMenu.Show(new CGRect(p, new CGSize(1, 1)), this, NSRectEdge.MaxYEdge);
		}

		/// <summary>Several selected objects each show an outline.</summary>
		void ShowSelectionOutlines()
		{
			foreach (NSBox outline in _outlines)
				outline.RemoveFromSuperview();
			_outlines.Clear();
			if (LabelService.SelectedObjects.Count < 2)
				return;
			foreach (ILabelObject selected in LabelService.SelectedObjects)
				if (_objectViews.TryGetValue(selected, out SkiaLabelObject view))
				{
					var outline = new NSBox { BoxType = NSBoxType.NSBoxCustom, TitlePosition = NSTitlePosition.NoTitle, BorderType = NSBorderType.LineBorder, BorderColor = UIColors.DYMOColor, BorderWidth = 1, Frame = view.Frame };
					_outlines.Add(outline);
					AddSubview(outline);
				}
		}

		/// <summary>While the guides are shown (the rulers and guides setting), a dragged object snaps to the label's
		/// and the other objects' edges and centres near it, and the snap lines show where.</summary>
		public bool ShowGuides { get; set; }

		/// <summary>The snap lines shown while an object is dragged.</summary>
		public SnapFrame SnapFrame { get; private set; }

		public void AddSnapLine(SnapLineViewModel vm)
		{
			SnapFrame.AddSnap(vm);
			SnapFrame.Refresh();
		}

		public void RemoveSnapLine(SnapLineViewModel vm)
		{
			SnapFrame.RemoveSnap(vm);
			SnapFrame.Refresh();
		}

		public void ClearAllSnapLines()
		{
			SnapFrame?.ClearSnap();
			SnapFrame?.Refresh();
		}

		/// <summary>The proposed rectangle moved, on each axis, by the least distance (within SnapDistance points) that
		/// lines one of its edges or its centre up with one of the label's or another object's; a snap line shows
		/// each match.</summary>
		DYMORect SnapToGuides(DYMORect proposed)
		{
			ClearAllSnapLines();
			if (!ShowGuides || !_behavior.SupportsSnapLines)
				return proposed;
			if (SnapFrame == null || SnapFrame.Superview != this)
			{
				SnapFrame = new SnapFrame(ToView(new DYMORect(0, 0, _label.LayoutBounds.Right, _label.LayoutBounds.Bottom)), _scaleFactor);
				AddSubview(SnapFrame);
			}
			var targets = new List<(DYMORect Rect, bool IsLabelEdge)> { (_label.LayoutBounds, true) };
			targets.AddRange(_label.LayoutManager.LabelObjects.Where(o => o != _dragged).Select(o => (o.Layout.Rect, false)));
			float dx = Snap(proposed, targets, true, out SnapLineViewModel lineX);
			float dy = Snap(proposed, targets, false, out SnapLineViewModel lineY);
			DYMORect snapped = new DYMORect(proposed.Left + dx, proposed.Top + dy, proposed.Size.Width, proposed.Size.Height);
			foreach (SnapLineViewModel line in new[] { lineX, lineY }.Where(l => l != null))
			{
				// The line runs along the snapped edge across both rectangles.
				bool vertical = line.Point1.X == line.Point2.X;
				line.Point1 = vertical ? new DYMOPoint(line.Point1.X, Math.Min(line.Point1.Y, snapped.Top)) : new DYMOPoint(Math.Min(line.Point1.X, snapped.Left), line.Point1.Y);
				line.Point2 = vertical ? new DYMOPoint(line.Point2.X, Math.Max(line.Point2.Y, snapped.Bottom)) : new DYMOPoint(Math.Max(line.Point2.X, snapped.Right), line.Point2.Y);
				AddSnapLine(line);
			}
			return snapped;
		}

		const float SnapDistance = 5;

		/// <summary>The shift along one axis (X when vertical lines are matched) to the nearest target line, 0 if none
		/// is near; line is the snap line of that match.</summary>
		float Snap(DYMORect rect, List<(DYMORect Rect, bool IsLabelEdge)> targets, bool alongX, out SnapLineViewModel line)
		{
			line = null;
			float best = SnapDistance / PointsPerInch;
			float shift = 0;
			ESnapLine[] kinds = alongX ? new[] { ESnapLine.Left, ESnapLine.CenterH, ESnapLine.Right } : new[] { ESnapLine.Top, ESnapLine.CenterV, ESnapLine.Bottom };
			for (int mine = 0; mine < 3; mine++)
				foreach (var target in targets)
					for (int theirs = 0; theirs < 3; theirs++)
					{
						float to = Edge(target.Rect, alongX, theirs);
						float distance = to - Edge(rect, alongX, mine);
						if (Math.Abs(distance) >= best)
							continue;
						best = Math.Abs(distance);
						shift = distance;
						ESnapLine kind = kinds[mine];
						if (!target.IsLabelEdge && mine == theirs && kind == ESnapLine.Top)
							kind = ESnapLine.TopToTop;
						else if (!target.IsLabelEdge && mine == theirs && kind == ESnapLine.Bottom)
							kind = ESnapLine.BottomToBottom;
						line = new SnapLineViewModel
						{
							Point1 = alongX ? new DYMOPoint(to, target.Rect.Top) : new DYMOPoint(target.Rect.Left, to),
							Point2 = alongX ? new DYMOPoint(to, target.Rect.Bottom) : new DYMOPoint(target.Rect.Right, to),
							Payload = new SnapLinePayload { ResponderSnapLine = kind, IsLabelEdge = target.IsLabelEdge }
						};
					}
			return shift;
		}

		/// <summary>The rectangle's left, centre or right (top, middle or bottom) edge.</summary>
		static float Edge(DYMORect rect, bool alongX, int which)
		{
			float start = alongX ? rect.Left : rect.Top;
			float size = alongX ? rect.Size.Width : rect.Size.Height;
			return start + size * which / 2;
		}

		public override void MouseUp(NSEvent theEvent)
		{
			ClearAllSnapLines();
			_dragged = null;
			// The drag's step ends; the undo service opens the next step itself.
			_transaction?.Commit();
			_transaction = null;
		}
	}
}
