/*
 * Text label drawn on a Canvas as a WPF Label whose margin places it around Position according to
 * its vertical and horizontal alignment. Font size is divided by Zoom, so text keeps a constant
 * logical size as the view zooms. Mouse handlers let an unfixed label be dragged with the pointer
 * and report the total displacement through OnMoved when it is released. Relink, RelinkBottom and
 * Unlink add the label to the parent canvas's children, move it to the back or remove it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using Point = System.Windows.Point;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    public class TextEntity : FreeEntity
    {
        private Color? _alternativeFillColor;
        private Label _label = new Label();
        private HorizontalAlignment _horizontalAlignment = HorizontalAlignment.Center;
        private Point _puntofin;
        private Point _puntoini;
        private Point _referencePoint;
        private readonly RotateTransform _rotateLabel = new RotateTransform();
        private bool _shape;
        private double _size;
        private VerticalAlignment _verticalAlignment = VerticalAlignment.Center;

        /// <summary>
        /// Every constructor ends in Initialize, so each label gets the same setup whatever the
        /// base constructor was.
        /// </summary>
        public TextEntity(OpacityAndColors opacityAndColors, string text, FontFamily fontFamily, double fontSize)
            : base(opacityAndColors)
        {
            Initialize(fontFamily, fontSize, text);
        }

        public TextEntity(string text, FontFamily fontFamily, double fontSize)
        {
            Initialize(fontFamily, fontSize, text);
        }

        public TextEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors, string text, FontFamily fontFamily, double fontSize)
            : base(inkCanvasParent, opacityAndColors)
        {
            Initialize(fontFamily, fontSize, text);
        }

        public TextEntity(Canvas inkCanvasParent, string text, FontFamily fontFamily, double fontSize)
            : base(inkCanvasParent)
        {
            Initialize(fontFamily, fontSize, text);
        }

        /// <summary>
        /// Returns the alternative color when one is set and otherwise DefaultFillColor.
        /// </summary>
        public virtual Color FillColor
        {
            get
            {
                Color color;


                if (!AlternativeFillColor.HasValue)
                {
                    color = DefaultFillColor;
                }
                else
                {
                    color = AlternativeFillColor.Value;
                }

                return color;
            }
        }

        public Color? AlternativeFillColor
        {
            get { return _alternativeFillColor; }
            // Pushes a new brush at once. Setting null reverts the label to DefaultFillColor.
            set
            {
                _alternativeFillColor = value;
                Color color = FillColor;
                _label.Foreground = new SolidColorBrush(color);
            }
        }

        public FontFamily Font
        {
            get { return _label.FontFamily; }
            set { _label.FontFamily = value; }
        }

        public string Text
        {
            get { return (string) _label.Content; }
            set { _label.Content = value; }
        }

        public override Point Position
        {
            get { return base.Position; }
            // Repositions only when a coordinate actually changes. In Initialize, a base position
            // already at (0,0) therefore skips Reposition, and the first SizeChanged places the
            // label instead.
            set
            {
                if (Position.X != value.X || Position.Y != value.Y)
                {
                    base.Position = value;
                    Reposition();
                }
            }
        }

        public double Size
        {
            get { return _size; }
            // Size holds the logical size and the label gets Size/Zoom. Example: Size 12 at Zoom 2
            // gives a 6-point font.
            set
            {
                _size = value;
                _label.FontSize = Size/Zoom;
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                _verticalAlignment = value;
                Reposition();
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set
            {
                _horizontalAlignment = value;
                Reposition();
            }
        }

        public override bool IsVisible
        {
            get { return base.IsVisible; }
            // Visibility is shown through the label's opacity: hidden sets it to 0, and showing
            // restores the entity's Opacity.
            set
            {
                base.IsVisible = value;

                if (IsVisible)
                {
                    _label.Opacity = Opacity;
                }
                else
                {
                    _label.Opacity = 0.0;
                }
            }
        }

        public override string ToolTip
        {
            get { return base.ToolTip; }
            set
            {
                base.ToolTip = value;
                _label.ToolTip = ToolTip;
            }
        }

        public override double Zoom
        {
            get { return base.Zoom; }
            // Reassigning Size reapplies the Size/Zoom division for the new zoom.
            set
            {
                base.Zoom = value;
                Size = Size;
            }
        }

        /// <summary>
        /// The SizeChanged handler is attached after the content and font are set, so every later
        /// measurement recenters the label. Relink then adds the label to the canvas.
        /// </summary>
        private void Initialize(FontFamily fontFamily, double fontSize, string text)
        {
            _label.FontFamily = fontFamily;
            _label.RenderTransform = _rotateLabel;
            _label.Margin = new Thickness(0);
            _label.Padding = new Thickness(0);
            _label.Content = text;
            _label.HorizontalAlignment = HorizontalAlignment.Stretch;
            _label.VerticalAlignment = VerticalAlignment.Stretch;
            _label.Foreground = new SolidColorBrush(DefaultFillColor);
            Size = fontSize;
            Position = new Point(0, 0);
            _label.SizeChanged += LabelSizeChanged;
            Relink();
        }

        /// <summary>
        /// Sets the margin so that Position sits at the chosen anchor of the label's measured size.
        /// Example: Position (100,50) and a 40x20 label with Center/Center give a left margin of 80
        /// and a top margin of 40. Before layout, ActualWidth and ActualHeight are 0, so the label
        /// starts at Position itself.
        /// </summary>
        private void Reposition()
        {
            double posX = 0;
            double posY = 0;

            if (_label != null)
            {
                if (VerticalAlignment == VerticalAlignment.Center || VerticalAlignment == VerticalAlignment.Stretch)
                {
                    posY = Position.Y - _label.ActualHeight/2;
                }
                else
                    if (VerticalAlignment == VerticalAlignment.Top)
                    {
                        posY = Position.Y;
                    }
                    else
                    {
                        posY = Position.Y - _label.ActualHeight;
                    }

                if (HorizontalAlignment == HorizontalAlignment.Center || HorizontalAlignment == HorizontalAlignment.Stretch)
                {
                    posX = Position.X - _label.ActualWidth/2;
                }
                else
                    if(HorizontalAlignment == HorizontalAlignment.Left)
                    {
                        posX = Position.X;
                    }
                    else
                    {
                        posX = Position.X - _label.ActualWidth;
                    }

                _label.Margin = new Thickness(posX, posY, _label.ActualWidth, _label.ActualHeight);
            }
        }

        private void LabelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Reposition();
        }

        /// <summary>
        /// The press point is kept in _referencePoint so that the release can report the whole
        /// drag. Capturing the mouse keeps moves flowing to the label when the pointer leaves it.
        /// Fixed labels leave the event unhandled so it reaches elements below.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                _referencePoint = Mouse.GetPosition(InkCanvasParent);
                _puntoini = Mouse.GetPosition(InkCanvasParent);
                Mouse.Capture(_label);
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Each move sets Position to the pointer, so the label's anchor jumps to the pointer
        /// instead of keeping the offset from where it was grabbed.
        /// </summary>
        private void Label_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    _puntofin = Mouse.GetPosition(InkCanvasParent);
                    Position = _puntofin;
                    _puntoini.X = _puntofin.X;
                    _puntoini.Y = _puntofin.Y;
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The reported change is the start point minus the end point, the opposite sign of the
        /// movement. Example: dragging from (10,10) to (30,15) reports (-20,-5).
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            if (!IsFix)
            {
                Mouse.Capture(null);

                var changedPoints = new Point();
                _puntofin = Mouse.GetPosition(InkCanvasParent);
                Position = _puntofin;
                changedPoints.X = _referencePoint.X - _puntofin.X;
                changedPoints.Y = _referencePoint.Y - _puntofin.Y;

                OnMoved(this, changedPoints);
            }
            else
            {
                e.Handled = false;
            }
        }

        public override void Unlink()
        {
            base.Unlink();

            if (InkCanvasParent != null && InkCanvasParent.Children.Contains(_label))
            {
                InkCanvasParent.Children.Remove(_label);
            }
        }

        /// <summary>
        /// Adds the label only when it is missing, which avoids a duplicate-child exception. Add
        /// puts it last, on top of the other children.
        /// </summary>
        public override void Relink()
        {
            base.Relink();

            if (InkCanvasParent != null)
            {
                if (InkCanvasParent != null && !InkCanvasParent.Children.Contains(_label))
                {
                    InkCanvasParent.Children.Add(_label);
                }
            }
        }

        /// <summary>
        /// Index 0 is drawn first, so the label ends up behind every other child; an existing entry
        /// is removed before it is inserted again.
        /// </summary>
        public void RelinkBottom()
        {
            if (InkCanvasParent != null)
            {
                if (!InkCanvasParent.Children.Contains(_label))
                {
                    InkCanvasParent.Children.Insert(0, _label);
                }
                else
                {
                    InkCanvasParent.Children.Remove(_label);
                    InkCanvasParent.Children.Insert(0, _label);
                }
            }
        }

        /// <summary>
        /// Unlink must run before _label is cleared, because it needs the label to remove it from
        /// the canvas.
        /// </summary>
        public override void Dispose()
        {
            Unlink();
            _label = null;
            base.Dispose();
        }
    }
}
