/*
 * Draws one cephalometric guideline as two LineEntity objects: a solid segment between the
 * landmark points from TaxonomyExtends.GetLine, and a thin dotted line built by
 * CalculateInfiniteLine. PointA and PointB are dependency properties set only inside this class,
 * and their callbacks feed the segment. The Color property feeds both lines. Recalculate rebuilds
 * the geometry, straight away when _isDbo is set and otherwise as one queued dispatcher call at
 * Background priority that replaces any earlier pending call. The queued work makes the dotted
 * line the first time it runs and then applies visibility, zoom, thickness, colour and highlight
 * from the ReferenceLineDraw.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Models.Treatment;
		using Preferences.EasyPreferences;
		using NewTaxonomy;
    using System.Windows.Threading;

    public class GuidelineEntity : BoundEntity
    {
			/// <summary>
			/// When true, UpdateVisibility hides the solid segment unless highlighted and shows the
			/// dotted line regardless of the other flags.
			/// </summary>
			public bool OnlyVisibleInfito = false;
			const double DefaultOpacity = 1d;
			public static readonly DependencyProperty ColorProperty;
			public static readonly DependencyProperty PointAProperty;
			public static readonly DependencyProperty PointBProperty;

			/// <summary>
			/// Registers the dependency properties in code so each one gets its change callback.
			/// </summary>
			static GuidelineEntity()
			{
				ColorProperty = DependencyProperty.Register("Color", typeof(Color?), typeof(GuidelineEntity), new PropertyMetadata(null, onChanged_ColorProperty));
				PointAProperty = DependencyProperty.Register("PointA", typeof(Point), typeof(GuidelineEntity), new PropertyMetadata(new Point(), onChanged_PointAProperty));
				PointBProperty = DependencyProperty.Register("PointB", typeof(Point), typeof(GuidelineEntity), new PropertyMetadata(new Point(), onChanged_PointBProperty));
			}

			public Color? Color
			{
				get { return (Color?)GetValue(ColorProperty); }
				set
				{
					SetValue(ColorProperty, value);
				}
			}
			/// <summary>
			/// Sends the colour to both lines; the dotted line may not exist yet, hence the null
			/// check.
			/// </summary>
			public static void onChanged_ColorProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
			{
				var newValue = (Color?)e.NewValue;
				((GuidelineEntity)sender)._lineEntity.AlternativeOutlineColor = newValue;
				if (((GuidelineEntity)sender)._lineEntityInfinito != null)
					((GuidelineEntity)sender)._lineEntityInfinito.AlternativeOutlineColor = newValue;
			}

			/// <summary>
			/// Read-only to callers; Initialize and RecalculateAsync set it through SetValue, and
			/// the callback moves the segment's PointA.
			/// </summary>
			public Point PointA
			{
				get { return (Point)GetValue(PointAProperty); }
			}
			public static void onChanged_PointAProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
			{
				var newValue = (Point)e.NewValue;
				((GuidelineEntity)sender)._lineEntity.PointA = newValue;
			}

			public Point PointB
			{
				get { return (Point)GetValue(PointBProperty); }
			}
			public static void onChanged_PointBProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
			{
				var newValue = (Point)e.NewValue;
				((GuidelineEntity)sender)._lineEntity.PointB = newValue;
			}


        

        #region Members
        /// <summary>
        /// These defaults are read from the guideline settings once, when the type is first used.
        /// </summary>
        private static OpacityAndColors DefaulOpacityAndColorsGuideline = new OpacityAndColors(Models.Preferences.EasyPreferences.Settings.GuidelinesSettings.Color);
        private static double DefaultThickness = Settings.GuidelinesSettings.Grosor / 10;
        private Color? _alternativeColor;
        private LineEntity _lineEntity;
        private LineEntity _lineEntityInfinito;
        private ReferenceLineDraw _newGuideLine;
        private Boolean _isHihglighted;
        public delegate void VoidHandler();
        /// <summary>
        /// Holds the pending background recalculation so a newer request or Dispose can abort it.
        /// </summary>
        DispatcherOperation _redrawGL;
        #endregion

        #region constructors

        public GuidelineEntity(ReferenceLineDraw guideline, Cephalometry cephalometry)
            : base(guideline, cephalometry)
        {

            Initialize(guideline);
        }

        public GuidelineEntity(Canvas inkCanvas, ReferenceLineDraw guideline, Cephalometry cephalometry) : base(inkCanvas,guideline, cephalometry)
        {
            Initialize(guideline);
        }

        #endregion

        #region Properties

        public double? AlternativeThickness { get; set; }

        /// <summary>
        /// Applies only to the solid segment; the dotted line follows Color instead.
        /// </summary>
        public Color? AlternativeOutlineColor
        {
            get { return _alternativeColor; }
            set
            {
                _alternativeColor = value;
                _lineEntity.AlternativeOutlineColor = _alternativeColor;
            }
        }

        /// <summary>
        /// Passes the new canvas to the dotted line as well; the segment gets its canvas in
        /// Initialize.
        /// </summary>
        public override Canvas InkCanvasParent
        {
            get { return base.InkCanvasParent; }
            set
            {
                base.InkCanvasParent = value;
                if (_lineEntityInfinito != null)
                    _lineEntityInfinito.InkCanvasParent = value;
            }
        }

        /// <summary>
        /// The second entry is null until the first recalculation has created the dotted line.
        /// </summary>
        public System.Collections.Generic.List<LineEntity> LineEntities {
            get {
                var result = new System.Collections.Generic.List<LineEntity>();
                result.Add(_lineEntity);
                result.Add(_lineEntityInfinito);
                return result;
            }
        }

        #endregion
        #region initialize
        /// <summary>
        /// The segment takes the guideline's own colour when set and the settings defaults
        /// otherwise.
        /// </summary>
        private void Initialize(ReferenceLineDraw guideline)
        {
            _newGuideLine = guideline;
            var staticLine = TaxonomyExtends.GetLine(guideline.GuideLine, _cepahlometry);
            // An existing segment is reused and relinked to the current canvas rather than built
            // again.
            if (_lineEntity == null)
            {
                OpacityAndColors opacityAndColors;
                if (guideline.Color != null)
                    opacityAndColors = new OpacityAndColors(guideline.Color.Value);
                else
                    opacityAndColors = DefaulOpacityAndColorsGuideline;
                _lineEntity = new LineEntity(InkCanvasParent, staticLine, opacityAndColors);
            }
            else
            {
                _lineEntity.InkCanvasParent = InkCanvasParent;
                _lineEntity.Relink();
            }


			// For any guideline but VV whose PointB comes from a PuntoRectaBisectriz operation,
			// PointA is moved by the line vector reversed: a vector of (4, 3) moves PointA by (-4,
			// -3). RecalculateAsync repeats the same step.
			if (guideline.GuideLine != NewGuideLine.VV &&
			    guideline.GuideLine.PointB.Calculus != null &&
			    guideline.GuideLine.PointB.Calculus.Operation == Operation.PuntoRectaBisectriz) {
				var v = staticLine.GetVector ();
				v.Negate ();
				staticLine.PointA += v;
			}

			// These SetValue calls reach the segment through the PointA and PointB callbacks.
			SetValue(PointAProperty, staticLine.PointA);
            SetValue(PointBProperty, staticLine.PointB);

            _lineEntity.IsFix = true;
            _boundFreeEntity = _lineEntity;
            // A null guideline thickness counts as 1; with DefaultThickness 2 and a guideline
            // thickness of 1.5 the segment is 3 thick.
            _lineEntity.Thickness = DefaultThickness * (guideline.Thickness ?? 1);
            _lineEntity.PenStyle = guideline.PenStyle ?? 0;
            _lineEntity.IsArrowed = guideline.IsArrowed;
            Opacity = DefaultOpacity;
            
            Recalculate();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Outside _isDbo the work runs on the dispatcher at Background priority, so it happens
        /// after this call returns. Any earlier pending request is aborted first, so a burst of
        /// calls leaves only the last one.
        /// </summary>
        public void Recalculate()
        {
            if (_isDbo)
            {
                RecalculateAsync();
            }
            else
            {


                if (_redrawGL != null && _redrawGL.Status != DispatcherOperationStatus.Completed)
                {
                    _redrawGL.Abort();
                }
                _redrawGL = Dispatcher.BeginInvoke(new VoidHandler(RecalculateAsync), System.Windows.Threading.DispatcherPriority.Background, null);
            }
        }
        private void RecalculateAsync()
        {
            // Queued work can run after Dispose, so it stops here once the entity is disposed.
            if (this.IsDiposed)
                return;
            var ReferenceLineDrawGuideLine = _newGuideLine;
            var staticLine = TaxonomyExtends.GetLine(_newGuideLine.GuideLine, _cepahlometry);
				if (_newGuideLine.GuideLine != NewGuideLine.VV &&
				    _newGuideLine.GuideLine.PointB.Calculus != null &&
				    _newGuideLine.GuideLine.PointB.Calculus.Operation == Operation.PuntoRectaBisectriz) {
					var v = staticLine.GetVector ();
					v.Negate ();
					staticLine.PointA += v;
				}

				SetValue (PointAProperty, staticLine.PointA);
            SetValue(PointBProperty, staticLine.PointB);
            // The dotted line is built from the adjusted segment, so it includes the bisector
            // shift above.
            var instanteLine = CalculateInfiniteLine(staticLine);
            if (_lineEntityInfinito != null)
            {
                _lineEntityInfinito.PointA = instanteLine.PointA;
                _lineEntityInfinito.PointB = instanteLine.PointB;
            }
            else
            {
                OpacityAndColors opacityAndColors;
                if (ReferenceLineDrawGuideLine.Color != null)
                    opacityAndColors = new OpacityAndColors(ReferenceLineDrawGuideLine.Color.Value);
                else
                    opacityAndColors = DefaulOpacityAndColorsGuideline;
                _lineEntityInfinito = new LineEntity(InkCanvasParent, instanteLine, opacityAndColors);
                // Made only once, a quarter of the default thickness and dotted; later runs only
                // move its ends.
                _lineEntityInfinito.Thickness = DefaultThickness/4;
                _lineEntityInfinito.PenStyle = NewTaxonomy.PenStyle.Point;
            }
            UpdateVisibility();
        }
        #endregion


        /// <summary>
        /// Relinks the base first, then the dotted line, then the segment.
        /// </summary>
        internal override void Relink()
        {
            base.Relink();
            if (_lineEntityInfinito != null)
                _lineEntityInfinito.Relink();

            _lineEntity.Relink();
        }

        /// <summary>
        /// Goes through Recalculate, so outside _isDbo the redraw happens later on the dispatcher.
        /// </summary>
        public override void Redraw()
        {
            Recalculate();
        }

        /// <summary>
        /// Always throws: the geometry comes only from the cephalometry landmarks through
        /// Recalculate.
        /// </summary>
        public override void Transform(GeneralTransform transform)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the dotted line is unlinked here before the base unlink.
        /// </summary>
        internal override void Unlink(bool isClearedInkCanvasParent)
        {
            if (_lineEntityInfinito != null)
                _lineEntityInfinito.Unlink(isClearedInkCanvasParent);

            base.Unlink(isClearedInkCanvasParent);
        }

				/// <summary>
				/// Called at the end of every recalculation and by Highlight, so flag changes on
				/// the ReferenceLineDraw show up on the next redraw or highlight.
				/// </summary>
				protected override void UpdateVisibility() {
					base.UpdateVisibility();
					ToolTip = _newGuideLine.GuideLine.Name;
					if (_lineEntity != null) {
						_lineEntity.IsArrowed = _newGuideLine.IsArrowed;
						_lineEntity.Zoom = Zoom;
						_lineEntity.Thickness = DefaultThickness * (_newGuideLine.Thickness ?? 1);
						// && binds tighter than ||: a highlighted segment is always shown, and
						// otherwise it needs the entity and the guideline both visible and
						// OnlyVisibleInfito false.
						_lineEntity.IsVisible = _isHihglighted || IsVisible && _newGuideLine.IsVisible && !OnlyVisibleInfito;
						_lineEntity.PenStyle = _newGuideLine.PenStyle ?? 0;
						// A highlighted segment is drawn red and is given 90 % of the current
						// zoom.
						if (_isHihglighted) {
							_lineEntity.AlternativeOutlineColor = Colors.Red;
							_lineEntity.Zoom = Zoom * 0.9;
						} else {
							// Clears the red and assigns Color, whose callback puts the colour on
							// both lines. That callback fires only when Color changes, so it does
							// not undo the red when the colour is the same as before.
							_lineEntity.AlternativeOutlineColor = null; var c = _newGuideLine.Color != null ? _newGuideLine.Color.Value : DefaulOpacityAndColorsGuideline.DefaultOutlineColor;
							Color = c;
							// Setting DefaultOutlineColor to the same colour makes the segment
							// show it even when the Color callback did not fire.
							var c2 = _newGuideLine.Color != null ? _newGuideLine.Color.Value : DefaulOpacityAndColorsGuideline.DefaultOutlineColor;
							_lineEntity.DefaultOutlineColor = c2;
						}
					}
					if (_lineEntityInfinito != null) {
						_lineEntityInfinito.Zoom = Zoom;
						// Shows the dotted line when OnlyVisibleInfito is set, or when the entity
						// and the guideline are visible and the guideline's measure reference is
						// visible.
						_lineEntityInfinito.IsVisible = OnlyVisibleInfito || IsVisible && _newGuideLine.IsMeasureReferenceVisible && _newGuideLine.IsVisible;
					}
				}


        /// <summary>
        /// Removes this entity from its InkCanvasParent and Disposes all resources
        /// </summary>
        public override void Dispose()
        {
            // Aborts any queued recalculation first so it does not run against lines that are
            // about to be disposed.
            if (_redrawGL != null && _redrawGL.Status != DispatcherOperationStatus.Completed)
            {
                _redrawGL.Abort();
            }

            Unlink(true);
            // Both lines are disposed before they are set to null; the dotted line may not have
            // been created yet.
            _lineEntity.Dispose();
            if (_lineEntityInfinito != null)
                _lineEntityInfinito.Dispose();
            base.Dispose();
            _lineEntity = null;
            _lineEntityInfinito = null;

            // Clears the bindings on the three properties, then every other binding on this
            // object.
            System.Windows.Data.BindingOperations.ClearBinding(this, PointAProperty);
            System.Windows.Data.BindingOperations.ClearBinding(this, PointBProperty);
            System.Windows.Data.BindingOperations.ClearBinding(this, ColorProperty);

            System.Windows.Data.BindingOperations.ClearAllBindings(this);


        }

				/// <summary>
				/// Stores the flag and reapplies visibility and colour at once, without recomputing
				/// the geometry.
				/// </summary>
				public void Highlight(bool isHighlighted) {
					this._isHihglighted = isHighlighted;
					UpdateVisibility();

				}

			}
}
