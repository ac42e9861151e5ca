using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using DYMO.LabelAPI;
using CoreGraphics;

using DYMO.Application.Mac.Styles;

namespace DYMO.DCDesktop.Mac.CustomControls
{
    [Register("ShapeSelectionControl")]
    public class ShapeSelectionControl : NSControl
    {
		private EShapeType _selectedShapeType;

        private Dictionary<EShapeType, NSView> ShapesDictionary { get; set; }

        public ShapeSelectionControl()
        {
            LocalInitialize();
        }

        public ShapeSelectionControl(IntPtr handle) : base(handle)
        {
            LocalInitialize();
        }

        [Export("initWithCoder:")]
        public ShapeSelectionControl(NSCoder coder) : base(coder)
        {
            LocalInitialize();
        }

        void LocalInitialize()
        {
            int cont = 0;
            nfloat x = 1;
            nfloat y = Frame.Height - 75;
            nfloat heigth = 65;
            nfloat width = 65;
            nfloat separator = 10;


            if (ShapesDictionary == null)
            {
                ShapesDictionary = new Dictionary<EShapeType, NSView>();

                foreach (EShapeType shapeKey in Enum.GetValues(typeof(EShapeType)))
                {
                    var imgV = new ShapeImageView(shapeKey, new CGRect(new CGPoint(x, y), new CGSize(width, heigth)));
                    imgV.Clicked += ImgVWClicked;
                    imgV.DoubleClicked += ImgVWDoubleClicked;
                    this.AddSubview(imgV);                    
                    ShapesDictionary.Add(shapeKey, imgV);
                    x = x + width + separator;

                    cont++;
                    if (cont % 3 == 0)
                    {
                        x = 1;
                        y = y - heigth - separator;
                    }

                }
            }
        }


        void ImgVWClicked(object sender, EventArgs e)
        {
            var imgVW = sender as ShapeImageView;
            SelectedShapeType = imgVW.ShapeTypeofView;
        }

        void ImgVWDoubleClicked(object sender, EventArgs e)
        {
            DoubleClickShape?.Invoke(this,EventArgs.Empty);
        }

        void UpdateShapeSelected()
        {
            foreach (var kvp in ShapesDictionary)
            {
				if (kvp.Key == SelectedShapeType)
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

		public event EventHandler SelectedShapeTypeChanged;

        public EShapeType SelectedShapeType
        {
            get { return _selectedShapeType; }
            set
            {
				if (!value.Equals(_selectedShapeType))
				{
					_selectedShapeType = value;
					SelectedShapeTypeChanged?.Invoke(this, EventArgs.Empty);
				}
				UpdateShapeSelected();
            }
        }

        public event EventHandler DoubleClickShape;
    }
}
