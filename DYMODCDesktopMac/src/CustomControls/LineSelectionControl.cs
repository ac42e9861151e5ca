/*
 * Lays out one clickable image tile per line type in a grid of three per row and tracks which type
 * is selected, marking it with a 2-point coloured border. A click selects the clicked tile's type
 * and raises SelectedLineTypeChanged when the type differs from the current one. A double click
 * raises DoubleClickLine with the control as sender.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using CoreGraphics;

using DYMO.LabelAPI;
using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("LineSelectionControl")]
    public class LineSelectionControl : NSControl
    {
        public event EventHandler SelectedLineTypeChanged;

        private ELineType _selectedLineType;
        private Dictionary<ELineType, NSView> LinesDictionary { get; set; }

        public LineSelectionControl()
        {
            LocalInitialize();
        }

        public LineSelectionControl(IntPtr handle)
            : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public LineSelectionControl(NSCoder coder)
            : base(coder)
        {
            LocalInitialize();
        }

        /// <summary>
        /// Tiles are 65 by 65 with 10 points between them and are placed from the top of the
        /// current frame downwards. The first row starts at y = Height - 75; after every third
        /// tile, x resets to 1 and y drops by 75. In a 300-high frame, tiles 0 to 2 sit at x = 1,
        /// 76 and 151 with y = 225, and tile 3 sits at (1, 150).
        /// </summary>
        private void LocalInitialize()
        {
            var numItemsInRow = 0;
            nfloat currentX = 1, currentY = Frame.Height - 75,
            borderWidth = 65, height = 65, spacing = 10;
            
            // The null check keeps the tiles from being created a second time if initialization
            // runs again.
            if (LinesDictionary == null)
            {
                LinesDictionary = new Dictionary<ELineType, NSView>();

                foreach (var lineType in (ELineType[]) Enum.GetValues(typeof(ELineType)))
                {
                    var rect = new CGRect(new CGPoint(currentX, currentY), new CGSize(borderWidth, height));
                    var imageView = new LineImageView(lineType, rect);

                    imageView.Clicked += ImgVWClicked;
                    imageView.DoubleClicked += ImgVWDoubleClicked;
                    AddSubview(imageView);
                    LinesDictionary.Add(lineType, imageView);

                    currentX += borderWidth + spacing;
                    numItemsInRow++;
                    if ( numItemsInRow % 3 == 0)
                    {
                        currentX = 1;
                        currentY -= height + spacing;
                    }
                }
            }
        }

        private void ImgVWClicked(object sender, EventArgs e)
        {
            var imgVw = sender as LineImageView;
            // The sender's own line type becomes the selection.
            SelectedLineType = imgVw.LineTypeofView;            
        }

        void ImgVWDoubleClicked(object sender, EventArgs e)
        {
            if (DoubleClickLine != null)
            {
                DoubleClickLine(this, EventArgs.Empty);
            }
        }

        private void UpdateLineSelected()
        {
            foreach (var kvp in LinesDictionary)
            {
                if (kvp.Key == SelectedLineType)
                {
                    kvp.Value.Layer.BorderColor = UIColors.DYMOColor.CGColor;
                    kvp.Value.Layer.BorderWidth = 2;
                }
                else
                {
                    kvp.Value.Layer.BorderWidth = 0;
                }
            }
        }

        public ELineType SelectedLineType
        {
            get { return _selectedLineType; }
            set 
            { 
                if (!value.Equals(_selectedLineType))
                {
                    _selectedLineType = value;
                    if (SelectedLineTypeChanged != null)
                    {
                        SelectedLineTypeChanged(this, EventArgs.Empty);
                    }
                }
                // Borders are refreshed on every assignment, even an unchanged one. Initialization
                // never does this, so no tile is highlighted until SelectedLineType is first set.
                UpdateLineSelected();
            }
        }


        public event EventHandler DoubleClickLine;
    }
}
