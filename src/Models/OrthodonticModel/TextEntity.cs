/*
 * Places a text label on a canvas, scaled by zoom and RelativeScale and anchored to its position
 * by a chosen alignment. A dependency property and several setters push changes straight onto a
 * private Label. Each change of position, alignment or measured size reruns the placement. When
 * the entity is not fixed, mouse handlers let the user drag the label and raise moving and moved
 * notifications. Relink and RelinkTop put the label on the parent canvas either as plain text
 * behind its siblings or as a framed box above them. OpacityAndColors carries the default colours
 * and opacity given to an entity.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public class TextEntity : FreeEntity {
        /// <summary>
        /// Defaults to an empty string; the change callback copies every new value into the label's
        /// Content.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register ("Text", typeof (string), typeof (TextEntity), new PropertyMetadata ("", onChanged_Text));

        public string Text {
            get { return (string) GetValue (TextProperty); }
            set { SetValue (TextProperty, value); }
        }

        /// <summary>
        /// Fires only when the value really changes, so assigning the same text twice does not
        /// touch the label.
        /// </summary>
        public static void onChanged_Text (DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            ((TextEntity) sender)._label.Content = e.NewValue;
        }

        #region members

        /// <summary>
        /// Attached as the label's RenderTransform in Initialize.
        /// </summary>
        private readonly RotateTransform _rotateLabel = new RotateTransform ();
        /// <summary>
        /// When null, FillColor falls back to DefaultFillColor.
        /// </summary>
        private Color? _alternativeFillColor;
        private HorizontalAlignment _horizontalAlignment = HorizontalAlignment.Center;
        private TextBlock _labelTooltip = new TextBlock { MaxWidth = 500, TextWrapping = TextWrapping.Wrap };
        private Label _label = new Label { ToolTip = new ToolTip () };
        /// <summary>
        /// _puntoini and _puntofin hold canvas mouse positions between drag events; _referencePoint
        /// holds the press position for the whole drag.
        /// </summary>
        private Point _puntofin;
        private Point _puntoini;
        private Point _referencePoint;
        private bool _shape;
        private Thickness _frameThickness = new Thickness (0);
        private VerticalAlignment _verticalAlignment = VerticalAlignment.Center;
        #endregion

        #region constructors

        /// <summary>
        /// Every constructor ends in Initialize, so the label is set up the same way whichever base
        /// constructor runs.
        /// </summary>
        public TextEntity (OpacityAndColors opacityAndColors, string text, FontFamily fontFamily, double fontSize) : base (opacityAndColors) {
            Initialize (fontFamily, fontSize, text);
            
        }

        public TextEntity (string text, FontFamily fontFamily, double fontSize) : base () {
            Initialize (fontFamily, fontSize, text);
        }

        public TextEntity (Canvas inkCanvasParent, OpacityAndColors opacityAndColors, string text, FontFamily fontFamily, double fontSize) : base (inkCanvasParent, opacityAndColors) {
            Initialize (fontFamily, fontSize, text);
        }

        public TextEntity (Canvas inkCanvasParent, string text, FontFamily fontFamily, double fontSize) : base (inkCanvasParent) {
            Initialize (fontFamily, fontSize, text);
        }

        /// <summary>
        /// Gives the alternative colour when one is set and DefaultFillColor otherwise.
        /// </summary>
        public virtual Color FillColor {
            get {
                Color color;
                if (!AlternativeFillColor.HasValue)
                    color = DefaultFillColor;
                else
                    color = AlternativeFillColor.Value;
                return color;
            }
        }

        public Color? AlternativeFillColor {
            get { return _alternativeFillColor; }
            // Setting null reverts the label's foreground to DefaultFillColor through FillColor.
            set {
                _alternativeFillColor = value;
                var color = FillColor;
                _label.Foreground = new SolidColorBrush (color);
            }
        }

        public FontFamily Font {
            get { return _label.FontFamily; }
            set { _label.FontFamily = value; }
        }

        public override Point Position {
            get { return base.Position; }
            set {
                // An unchanged point returns early, which skips a needless Reposition.
                if (Position.X == value.X && Position.Y == value.Y)
                    return;
                base.Position = value;
                Reposition ();
            }
        }

        /// <summary>
        /// Used as the base font size: UpdateVisibility derives the label's FontSize from it and
        /// Zoom.
        /// </summary>
        public double Size { get; set; }

        /// <summary>
        /// Gives the label's font size in unscaled units, undoing RelativeScale.
        /// </summary>
        public double FontSize { 
            get {
                return _label.FontSize / RelativeScale;
            }
        }

        /// <summary>
        /// Each alignment setter reruns Reposition so the label moves to the new anchor at once.
        /// </summary>
        public VerticalAlignment VerticalAlignment {
            get { return _verticalAlignment; }
            set {
                _verticalAlignment = value;
                Reposition ();
            }
        }

        public HorizontalAlignment HorizontalAlignment {
            get { return _horizontalAlignment; }
            set {
                _horizontalAlignment = value;
                Reposition ();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Guards against a null _label because Dispose clears it.
        /// </summary>
        protected override void UpdateVisibility () {
            if (_label != null) {
                if (IsVisible)
						_label.Opacity = Opacity;
                else
						_label.Opacity = 0;


                // The font shrinks as Zoom grows, so text keeps a steady size on screen: Size 12
                // at Zoom 2 gives 12 * 5 / 2 = 30. The positive check skips results of zero or
                // below.
                var newFontSize = Size * 5 / Zoom;
                if (newFontSize > 0)
                    _label.FontSize = newFontSize;

                _labelTooltip.Text = ToolTip;

                var thickness = _frameThickness;
                _label.BorderThickness = new Thickness(
                    thickness.Left / Zoom,
                    thickness.Top / Zoom,
                    thickness.Right / Zoom,
                    thickness.Bottom / Zoom);
            }
        }

        /// <summary>
        /// The alignments set here are for the label's own layout; the entity's alignment fields
        /// keep their Center default and drive Reposition.
        /// </summary>
        private void Initialize(FontFamily fontFamily, double fontSize, string text) {
            _label.FontFamily = fontFamily;
            _label.RenderTransform = _rotateLabel;
            _label.Margin = new Thickness(0);
            _label.Padding = new Thickness(0);
            Text = text;
            _label.HorizontalAlignment = HorizontalAlignment.Left;
            _label.VerticalAlignment = VerticalAlignment.Top;
            _label.Foreground = new SolidColorBrush(DefaultFillColor);
            Size = fontSize;
            Position = new Point(0, 0);
            // ActualWidth and ActualHeight are zero until layout, so the SizeChanged hook reruns
            // Reposition once the label has been measured.
            _label.SizeChanged += LabelSizeChanged;
            _label.MouseLeftButtonDown += Label_MouseLeftButtonDown;
            _label.MouseMove += Label_MouseMove;
            _label.MouseLeftButtonUp += Label_MouseLeftButtonUp;
            ((ToolTip)_label.ToolTip).Content = _labelTooltip;
            Relink();
            // The label starts fixed, so the mouse handlers leave events unhandled until IsFix is
            // cleared.
            IsFix = true;
        }

        /// <summary>
        /// Converts Position to canvas pixels by RelativeScale and shifts it by the label's
        /// measured size for the alignment. Example: Position (100, 50), RelativeScale 2, label 40
        /// x 20, centred on both axes: Left = 200 - 20 = 180, Top = 100 - 10 = 90.
        /// </summary>
        private void Reposition() {
            double x = 0, y = 0;
            
            if (_label != null) {
                // Stretch is treated as Center; Bottom puts the label's lower edge on the point.
                if (VerticalAlignment == VerticalAlignment.Center || VerticalAlignment == VerticalAlignment.Stretch)
                    
						     	y = Position.Y * RelativeScale - _label.ActualHeight / 2;
                else if (VerticalAlignment == VerticalAlignment.Top)
                    
						y = Position.Y * RelativeScale;
					 else
                    
							y = Position.Y * RelativeScale - _label.ActualHeight;

                // Stretch is treated as Center; Right puts the label's right edge on the point.
                if (HorizontalAlignment == HorizontalAlignment.Center || HorizontalAlignment == HorizontalAlignment.Stretch)
                    
							x = Position.X * RelativeScale -_label.ActualWidth / 2; 
                else if (HorizontalAlignment == HorizontalAlignment.Left)
                    
							x = Position.X * RelativeScale;
					 else
                    
							x = Position.X * RelativeScale -_label.ActualWidth;

                Canvas.SetLeft(_label,x);
                Canvas.SetTop (_label, y);
            }
            
        }

        /// <summary>
        /// Keeps the anchor right when the text, font or zoom changes the label's size.
        /// </summary>
        private void LabelSizeChanged(object sender, SizeChangedEventArgs e) {
            Reposition();
        }

        /// <summary>
        /// Stores the press point twice: _puntoini advances with every move, while _referencePoint
        /// stays put for the total in the button-up handler. Capturing the mouse keeps move events
        /// coming when the pointer leaves the label.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseEventArgs e) {
					if (!IsFix) {
						_referencePoint = Mouse.GetPosition (InkCanvasParent);
						_puntoini = Mouse.GetPosition (InkCanvasParent);
						Mouse.Capture (_label);
						e.Handled = true;
					} else {
						e.Handled = false;//se lo paso para que pueda disparar el evento drop de la marca en el filmStrip
					}
				}

				private void Label_MouseMove(object sender, MouseEventArgs e) {
					if (!IsFix) {
						if (e.LeftButton == MouseButtonState.Pressed) {
							var v = new Point ();

							_puntofin = Mouse.GetPosition (InkCanvasParent);
							// Adds the mouse step since the last event to the scaled position, and
							// the two divisions bring it back to unscaled units. Example: Position
							// (10, 10), RelativeScale 2, mouse 6 px right: (6 + 20) / 2 = 13, so
							// the new Position is (13, 10).
							var _destination = new Point (-_puntoini.X + _puntofin.X + Position.X * RelativeScale, -_puntoini.Y + _puntofin.Y + Position.Y * RelativeScale);
							_destination.X /= RelativeScale;
							_destination.Y /= RelativeScale;
							v.X = _destination.X - Position.X;
							v.Y = _destination.Y - Position.Y;
							Position = _destination;
							// Moves the start point up to the current point so the next event
							// applies only the new step, not the whole drag again.
							_puntoini.X = _puntofin.X;
							_puntoini.Y = _puntofin.Y;
							OnMoving (this, Position);
						}
					} else {
				e.Handled = false; //se lo paso para que pueda disparar el evento drop de la marca en el filmStrip
			}
        }

        /// <summary>
        /// Releases capture first, then applies the last step as the move handler does.
        /// </summary>
        private void Label_MouseLeftButtonUp(object sender, MouseEventArgs e) {
					if (!IsFix) {
						Mouse.Capture (null);
						var v = new Point ();
						_puntofin = Mouse.GetPosition (InkCanvasParent);
						var _destination = new Point (-_puntoini.X + _puntofin.X + Position.X * RelativeScale, -_puntoini.Y + _puntofin.Y + Position.Y * RelativeScale);
						_destination.X /= RelativeScale;
						_destination.Y /= RelativeScale;

						Position = _destination;

						// The vector runs from the release point back to the press point, in
						// unscaled units. With a press at X 100, a release at X 120 and
						// RelativeScale 2, v.X = -10.
						v.X = (_referencePoint.X - _puntofin.X) / RelativeScale;
						v.Y = (_referencePoint.Y - _puntofin.Y) / RelativeScale;
						OnMoved (this, v);
					} else {
				e.Handled = false; //se lo paso para que pueda disparar el evento drop de la marca en el filmStrip
			}
		}

        #endregion

        #region internal methods

        /// <summary>
        /// Removes this entity from its InkCanvasParent. Does not dispose resources
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent) {
					// Removes the label only if this canvas holds it, so unlinking twice is
					// harmless.
					if (InkCanvasParent != null && InkCanvasParent.Children.Contains(_label))
                InkCanvasParent.Children.Remove(_label);
            
            base.Unlink(isClearedInkCanvasParent);
        }

        /// <summary>
        /// Moves the label off any other canvas and onto InkCanvasParent, then resets the framed
        /// look that RelinkTop sets.
        /// </summary>
        internal override void Relink() {
            base.Relink();
            if (_label != null && _label.Parent != null && _label.Parent != InkCanvasParent)
                ((Canvas)_label.Parent).Children.Remove(_label);

            if (InkCanvasParent != null && _label != null && _label.Parent == null) {
                InkCanvasParent.Children.Add(_label);
            }

            _frameThickness = new Thickness (0);
            _label.BorderThickness = new Thickness (0);
            _label.Padding = new Thickness (0);
            _label.BorderBrush = null;
            _label.Background = null;
            _label.Effect = null;

            // A z-index of -1 draws the label behind siblings left at the default of 0.
            Panel.SetZIndex(_label, -1);
        }
        
        /// <summary>
        /// Like Relink, but gives the label a red border and white background and draws it above
        /// other elements.
        /// </summary>
        internal void RelinkTop() {
            base.Relink();
            if (_label != null) {
                if (_label.Parent != null && _label.Parent != InkCanvasParent)
					 	((Canvas)_label.Parent).Children.Remove(_label);


                if (InkCanvasParent != null) {
							// Border and padding are multiplied by RelativeScale so the frame
							// keeps its proportion to the scaled text.
							_label.BorderThickness = new Thickness (0.25 * RelativeScale);
							_frameThickness = _label.BorderThickness;
							_label.BorderBrush = Brushes.Red;
							_label.Padding = new Thickness (0.5 * RelativeScale);
							_label.Background = Brushes.White;
							if (_label.Parent == null)
							InkCanvasParent.Children.Add (_label);

							// With z-index 7 the label sits above elements with lower indexes on
							// the same canvas.
							Panel.SetZIndex (_label, 7);
						}
            }
        }

        /// <summary>
        /// Removes this entity from its InkCanvasParent and Disposes all resources
        /// </summary>
        public override void Dispose() {
            // Unlinks and detaches the handlers before the label is cleared. After that only the
            // null-guarded UpdateVisibility and Reposition still run safely on this entity.
            Unlink(true);
            _label.SizeChanged -= LabelSizeChanged;
            _label.MouseLeftButtonDown -= Label_MouseLeftButtonDown;
            _label.MouseMove -= Label_MouseMove;
            _label.MouseLeftButtonUp -= Label_MouseLeftButtonUp;
            
            base.Dispose();
            _label = null;
        }

        #endregion
    }

    /// <summary>
    /// Groups the default outline and fill colours with a default opacity for a new entity.
    /// </summary>
    public struct OpacityAndColors {
        private const double CommonDefaultOpacity = 1;
        public Color DefaultFillColor;

        public double DefaultOpacity;
        public Color DefaultOutlineColor;

        public OpacityAndColors (Color defaultOutlineColor, Color defaultFillColor) {
            DefaultOutlineColor = defaultOutlineColor;
            DefaultFillColor = defaultFillColor;
            DefaultOpacity = CommonDefaultOpacity;
        }

        /// <summary>
        /// The constructors with one colour use it for both outline and fill; opacity is 1 unless
        /// one is given.
        /// </summary>
        public OpacityAndColors(Color defaultColor)
        {
            DefaultOutlineColor = defaultColor;
            DefaultFillColor = defaultColor;
            DefaultOpacity = CommonDefaultOpacity;
        }

        public OpacityAndColors (Color defaultColor, double defaultOpacity) {
            DefaultOutlineColor = defaultColor;
            DefaultFillColor = defaultColor;
            DefaultOpacity = defaultOpacity;
        }
        public OpacityAndColors(Color defaultOutlineColor, Color defaultFillColor, double defaultOpacity)
        {
            DefaultOutlineColor = defaultOutlineColor;
            DefaultOpacity = defaultOpacity;
            DefaultFillColor = defaultFillColor;
        }
    }
}
