/*
 * Draws a line segment as a custom Shape whose geometry is rebuilt from four endpoint coordinates
 * and two flags each time WPF asks for it. With IsArrowed, a filled arrow head sits at each end
 * and the shaft runs between their tips. Otherwise, with IsDirected, a single head marks the start
 * point; with neither flag the geometry is a plain line. Every setter invalidates the visual so
 * the next render calls DefiningGeometry again.
 */
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Shapes;	

	public class LineWithArrowCaps:Shape
	{
		double _x1=0, _y1=0, _x2=0, _y2=0;
		bool _isArrowed=false;
		bool _isDirected=false;		

		public LineWithArrowCaps() { }
		#region override DefiningGeometry
		override protected Geometry DefiningGeometry
		{
			get
			{
				StreamGeometry geo = new StreamGeometry();

				using (StreamGeometryContext ct = geo.Open())
				{
					Point p1 = new Point(X1, Y1);
					Point p2 = new Point(X2, Y2);

					// IsArrowed takes precedence over IsDirected. With thickness t, each head's
					// tip sits 1.5t inside its endpoint, its notch 7.5t in, and its wings 10.5t in
					// and 3t to each side; for t = 2 that is 3, 15 and 21 units in and 6 to the
					// side.
					if (_isArrowed)
					{
						Vector direction = (p2 - p1);
						direction.Normalize();
						double thickness = StrokeThickness;
						Vector slide = -(direction * thickness * 1.5);
						Vector perpendiculary = (new Vector(direction.Y, -direction.X) * thickness * 3);
						ct.BeginFigure(p1 - slide, true, true);
						ct.LineTo(p1 + direction * thickness * 9 + perpendiculary - slide, true, false);
						ct.LineTo(p1 + direction * thickness * 6 - slide, true, false);
						ct.LineTo(p1 + direction * thickness * 9 - perpendiculary - slide, true, false);
						ct.LineTo(p1 - slide, true, false);
						
						direction.Negate();
						slide = -(direction * thickness * 1.5);
						perpendiculary = (new Vector(direction.Y, -direction.X) * thickness * 3);
						ct.BeginFigure(p2 - slide, true, true);
						ct.LineTo(p2 + direction * thickness * 9 + perpendiculary - slide, true, false);
						ct.LineTo(p2 + direction * thickness * 6 - slide, true, false);
						ct.LineTo(p2 + direction * thickness * 9 - perpendiculary - slide, true, false);
						ct.LineTo(p2 - slide, true, false);
						
						StrokeEndLineCap = PenLineCap.Flat;
						StrokeStartLineCap = PenLineCap.Flat;

						// The two Negate calls swap the inset between ends, so the shaft runs from
						// one tip to the other, 1.5t inside each endpoint.
						slide.Negate();
						ct.BeginFigure(p1 - slide, true, false);
						slide.Negate();
						ct.LineTo(p2 - slide, true, true);
					}
					else if (_isDirected)
					{
						Vector direction = (p2 - p1);
						// The head length factor is 9 for lines longer than 5 units and shrinks in
						// proportion below that, e.g. length 2.5 gives 4.5.
						double arrowLongLineal = direction.Length / 5 > 1 ? 9 : 9 * (direction.Length / 5);
						direction.Normalize();
						double thickness = StrokeThickness;
						Vector slide = -(direction * thickness * 0.5);
						Vector perpendiculary = (new Vector(direction.Y, -direction.X) * thickness * (arrowLongLineal / 3));
						
						ct.BeginFigure(p1 - slide , true, true);
						ct.LineTo(p1 + direction * thickness * arrowLongLineal + perpendiculary - slide, true, false);
						ct.LineTo(p1 + direction * thickness * (arrowLongLineal * 2 / 3) - slide, true, false);
						ct.LineTo(p1 + direction * thickness * arrowLongLineal - perpendiculary - slide, true, false);
						ct.LineTo(p1, true, false);

						StrokeLineJoin = PenLineJoin.Bevel;
						StrokeEndLineCap = PenLineCap.Triangle;
						StrokeStartLineCap = PenLineCap.Flat;


						slide.Negate();
						ct.BeginFigure(p1, true, false);
						slide.Negate();
						ct.LineTo(p2, true, true);
					}
					else
					{
						ct.BeginFigure(p1, true, false);
						ct.LineTo(p2, true, true);
					};
					// Filling with the stroke brush makes the closed head figures solid in the
					// line's colour.
					this.Fill = this.Stroke;
				}
				geo.Freeze();
				return geo;
			}
		}
		#endregion

		public double X1
		{
			get { return _x1; }
			set
			{
				this.InvalidateVisual();
				_x1 = value;
			}
		}
		public double Y1
		{
			get { return _y1; }
			set
			{
				this.InvalidateVisual();
				_y1 = value;
			}
		}
		public double X2
		{
			get { return _x2; }
			set
			{
				this.InvalidateVisual();
				_x2 = value;
			}
		}
		public double Y2
		{
			get { return _y2; }
			set
			{
				this.InvalidateVisual();
				_y2 = value;
			}
		}
		public bool IsArrowed
		{
			get { return _isArrowed; }
			set
			{
				_isArrowed = value;
				this.InvalidateVisual();
			}
		}
		public bool IsDirected
		{
			get { return _isDirected; }
			set
			{
				_isDirected = value;
				this.InvalidateVisual();
			}
		}
	};
}
