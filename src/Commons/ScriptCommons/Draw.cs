/*
 * Builds cubic Bezier point paths and answers geometric and statistical questions for measurement
 * scripts. The instance draw methods for lines, arcs, circles and partial ellipses share the
 * ListPointResult list. The first call on a null list seeds a start point, and every call then
 * appends groups of two control points and an end point, so successive calls chain from the
 * previous end. The static wrappers pass point collections to StaticBezier and copy the Point it
 * returns into a PuntoBoo, while the angle helpers work on the direction vectors of Recta values.
 * The nested Recta struct solves intersections, perpendiculars, parallels, reflections and signed
 * distances on lines through two points, and ComplexMeasure applies sign, rounding and limits to
 * one value per measure before summing, averaging or finding the mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    public class Draw
    {
        /// <summary>
        /// Shared output path of every instance draw method. Its layout is one start point followed
        /// by triples of control 1, control 2 and end point, one triple per cubic segment. Null
        /// means there is no path yet: the next draw call creates the list and seeds its own start
        /// point, so setting it back to null starts a new path.
        /// </summary>
        public List<Point> ListPointResult;

        /// <summary>
        /// Appends a straight cubic segment whose controls sit on its two ends. On a null list the
        /// result is [p1, p1, p2, p2]: start p1, then controls p1 and p2 and end p2. On an existing
        /// list the segment starts at the previous end, so it is straight only when that end equals
        /// p1.
        /// </summary>
        public void DrawLine(PuntoBoo p1Boo, PuntoBoo p2Boo)
        {
            var p1 = new Point(p1Boo.PuntoX, p1Boo.PuntoY);
            var p2 = new Point(p2Boo.PuntoX, p2Boo.PuntoY);

            if (ListPointResult == null)
            {
                ListPointResult = new List<Point>
                {
                    p1
                };
            }

            ListPointResult.Add(p1);
            ListPointResult.Add(p2);
            ListPointResult.Add(p2);
        }

        /// <summary>
        /// Appends one cubic segment with p2 and p3 as controls and p4 as its end. p1 is used only
        /// to seed the start of an empty path; otherwise the segment starts at whatever end point
        /// the list already holds.
        /// </summary>
        public void DrawArc(PuntoBoo p1Boo, PuntoBoo p2Boo, PuntoBoo p3Boo, PuntoBoo p4Boo)
        {
            var p1 = new Point(p1Boo.PuntoX, p1Boo.PuntoY);
            var p2 = new Point(p2Boo.PuntoX, p2Boo.PuntoY);
            var p3 = new Point(p3Boo.PuntoX, p3Boo.PuntoY);
            var p4 = new Point(p4Boo.PuntoX, p4Boo.PuntoY);

            if(ListPointResult == null)
            {
                ListPointResult = new List<Point>
                {
                    p1
                };
            }

            ListPointResult.Add(p2);
            ListPointResult.Add(p3);
            ListPointResult.Add(p4);
        }

        /// <summary>
        /// Returns the first point of the collection as a PuntoBoo; LINQ First() throws
        /// InvalidOperationException when the collection is empty.
        /// </summary>
        public static PuntoBoo Inicial(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point aB = pointCollection.GetPoints.First();

            ctrlpCoordenadasBoo.PuntoX = aB.X;
            ctrlpCoordenadasBoo.PuntoY = aB.Y;

            return ctrlpCoordenadasBoo;
        }

        /// <summary>
        /// Returns the last point as a PuntoBoo; Last() throws InvalidOperationException when the
        /// collection is empty.
        /// </summary>
        public static PuntoBoo Final(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point lB = pointCollection.GetPoints.Last();

            ctrlpCoordenadasBoo.PuntoX = lB.X;
            ctrlpCoordenadasBoo.PuntoY = lB.Y;

            return ctrlpCoordenadasBoo;
        }

        /// <summary>
        /// Copies the Point returned by StaticBezier into a new PuntoBoo through the property
        /// setters, so no 10-decimal rounding is applied; only the two-argument PuntoBoo
        /// constructor rounds. The other locator wrappers below follow the same pattern.
        /// </summary>
        public static PuntoBoo Inferior(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.Inferior(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }

        public static PuntoBoo Superior(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.Superior(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }

        public static PuntoBoo MasDerecha(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MasDerecha(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }


        /// <summary>
        /// posicion is passed unchanged to StaticBezier; the one-argument overload above takes no
        /// position.
        /// </summary>
        public static PuntoBoo MasDerecha(PointCollection pointCollection, double posicion)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MasDerecha(pointCollection, posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }

        public static PuntoBoo MasIzquierda(PointCollection pointCollection, double posicion)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MasIzquierda(pointCollection, posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }

        public static PuntoBoo MasIzquierda(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MasIzquierda(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }

        /// <summary>
        /// Turns the PuntoBoo into a Point and returns the collection that StaticBezier.NextPoints
        /// builds for it; Antes below does the same with PreviousPoints.
        /// </summary>
        public static PointCollection Despues(PointCollection pointCollection, PuntoBoo inferior)
        {
            Point base_Inf_A = new Point(inferior.PuntoX, inferior.PuntoY);
            return StaticBezier.NextPoints(pointCollection, base_Inf_A);
        }

        public static PointCollection Antes(PointCollection pointCollection, PuntoBoo inferior)
        {
            Point base_Inf_A = new Point(inferior.PuntoX, inferior.PuntoY);
            return StaticBezier.PreviousPoints(pointCollection, base_Inf_A);
        }

        /// <summary>
        /// Note the argument order: superior is passed to BetweenPoints before inferior.
        /// </summary>
        public static PointCollection Entre(PointCollection pointCollection, PuntoBoo inferior, PuntoBoo superior)
        {
            Point base_Sup_A = new Point(superior.PuntoX, superior.PuntoY);
            Point base_Inf_A = new Point(inferior.PuntoX, inferior.PuntoY);

            return StaticBezier.BetweenPoints(pointCollection, base_Sup_A, base_Inf_A);
        }

        /// <summary>
        /// Each Recta becomes its direction vector Punto2 - Punto1. Vector.AngleBetween gives a
        /// signed angle in degrees in (-180, 180], and Math.Abs leaves 0 to 180, boxed as object.
        /// Example: u = (1,0) with v = (0,1) gives 90, and with v = (0,-1) it also gives 90.
        /// </summary>
        internal static object Angulo(Recta recta1, Recta recta2)
        {

            var u = new Vector((recta1.Punto2.PuntoX - recta1.Punto1.PuntoX), (recta1.Punto2.PuntoY - recta1.Punto1.PuntoY));

            var v = new Vector((recta2.Punto2.PuntoX - recta2.Punto1.PuntoX), (recta2.Punto2.PuntoY - recta2.Punto1.PuntoY));

            return Math.Abs(Vector.AngleBetween(u, v));
        }

        /// <summary>
        /// Swapping the arguments only flips the sign of AngleBetween, and Math.Abs then removes
        /// that sign; the result is boxed as object.
        /// </summary>
        internal static object AnguloInterno(Recta recta1, Recta recta2)
        {

            var u = new Vector((recta1.Punto2.PuntoX - recta1.Punto1.PuntoX), (recta1.Punto2.PuntoY - recta1.Punto1.PuntoY));

            var v = new Vector((recta2.Punto2.PuntoX - recta2.Punto1.PuntoX), (recta2.Punto2.PuntoY - recta2.Punto1.PuntoY));

            return Math.Abs(Vector.AngleBetween(v, u));
        }

        /// <summary>
        /// Keeps the sign, which is positive when the cross product u.X*v.Y - u.Y*v.X is positive.
        /// Example: u = (1,0), v = (0,1) gives 90, and with the arguments swapped it gives -90. In
        /// WPF's y-down screen space a positive angle looks clockwise.
        /// </summary>
        internal static double AnguloConSigno(Recta recta1, Recta recta2)
        {

            var u = new Vector((recta1.Punto2.PuntoX - recta1.Punto1.PuntoX), (recta1.Punto2.PuntoY - recta1.Punto1.PuntoY));

            var v = new Vector((recta2.Punto2.PuntoX - recta2.Punto1.PuntoX), (recta2.Punto2.PuntoY - recta2.Punto1.PuntoY));

            return Vector.AngleBetween(u, v);
        }

        /// <summary>
        /// The located point is returned boxed as object rather than as PuntoBoo, as in the other
        /// internal wrappers below.
        /// </summary>
        internal static object MaxDistancia(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MaxDistancia(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object MaxDistanciaSuperior(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.MaxDistanciaSuperior(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        /// <summary>
        /// posicion is forwarded as a double to StaticBezier.NRightInflection; the left, down and
        /// up variants below do the same.
        /// </summary>
        internal static object NInflexionDerecha(PointCollection pointCollection, double posicion)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.NRightInflection(pointCollection, posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object NInflexionIzquierda(PointCollection pointCollection, double posicion)
        {

            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.NLeftInflection(pointCollection, posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object NInflexionInferior(PointCollection pointCollection, double posicion)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.NDownInflection(pointCollection,posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object NInflexionSuperior(PointCollection pointCollection, double posicion)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            Point vB = StaticBezier.NUpInflection(pointCollection, posicion);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        /// <summary>
        /// Finds a crossing between the curve and the segment through the two given points, then
        /// wraps it as a PuntoBoo boxed as object.
        /// </summary>
        public static object NCorte(PointCollection pointCollection, PuntoBoo segmentpuntoBoo1, PuntoBoo segmentpuntoBoo2, double p)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            // Convert.ToInt16 rounds p to the nearest integer with ties to even, so 2.5 becomes 2
            // and 3.5 becomes 4. It throws OverflowException outside the Int16 range.
            Point vB = StaticBezier.NIntersection(
                pointCollection,
                new Point(segmentpuntoBoo1.PuntoX, segmentpuntoBoo1.PuntoY),
                new Point(segmentpuntoBoo2.PuntoX, segmentpuntoBoo2.PuntoY),
                Convert.ToInt16(p)
            );


            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object PuntoMedioCurva(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point vB = StaticBezier.PuntoMedioCurva(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object PrimeraInlexionDerecha(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point vB = StaticBezier.PrimeraInlexionDerecha(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object PrimeraInlexionIzquierda(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point vB = StaticBezier.PrimeraInlexionIzquierda(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object PrimeraAproximacionDerecha(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point vB = StaticBezier.PrimeraAproximacionDerecha(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        internal static object PrimeraAproximacionIzquierda(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point vB = StaticBezier.PrimeraAproximacionIzquierda(pointCollection);

            ctrlpCoordenadasBoo.PuntoX = vB.X;
            ctrlpCoordenadasBoo.PuntoY = vB.Y;

            return ctrlpCoordenadasBoo;
        }
        /// <summary>
        /// When StaticBezier returns null, the PuntoBoo keeps its default (0, 0), and callers
        /// cannot tell that apart from a real point at the origin.
        /// </summary>
        internal static object PrimeraInflexion(PointCollection pointCollection)
        {
            PuntoBoo ctrlpCoordenadasBoo;
            ctrlpCoordenadasBoo = new PuntoBoo();

            System.Windows.Point? vB = StaticBezier.PrimeraInflexion(pointCollection);

            if (vB != null)
            {
                ctrlpCoordenadasBoo.PuntoX = vB.Value.X;
                ctrlpCoordenadasBoo.PuntoY = vB.Value.Y;
            }
            return ctrlpCoordenadasBoo;
        }

        /// <summary>
        /// The magnitude is the unsigned angle between the two directions, and the sign turns
        /// negative when recta1's x run is smaller than recta2's. Example: recta1 (0,0)-(0,1) and
        /// recta2 (0,0)-(1,0) give magnitude 90; ref1 is 0 and ref2 is 1, so the result is -90.
        /// </summary>
        internal static double AnguloIzq(Recta recta1, Recta recta2)
        {
            var u = new Vector((recta1.Punto2.PuntoX - recta1.Punto1.PuntoX), (recta1.Punto2.PuntoY - recta1.Punto1.PuntoY));

            var v = new Vector((recta2.Punto2.PuntoX - recta2.Punto1.PuntoX), (recta2.Punto2.PuntoY - recta2.Punto1.PuntoY));
            double vueltaIzq = Math.Abs(Vector.AngleBetween(v, u));
            double ref1 =recta1.Punto2.PuntoX - recta1.Punto1.PuntoX;
            double ref2 = recta2.Punto2.PuntoX - recta2.Punto1.PuntoX;
            if (ref1 < ref2)
                vueltaIzq *= -1;

            return vueltaIzq;
        }

        /// <summary>
        /// Finds the circumcenter by intersecting the perpendicular bisectors of p1-p2 and p2-p3.
        /// Example: (0,0), (2,0) and (0,2) give the bisectors x = 1 and y = x, which meet at (1,1).
        /// Collinear or repeated points make the bisectors parallel or degenerate, and interseccion
        /// then returns (0,0).
        /// </summary>
        internal static PuntoBoo CentroCirculo(PuntoBoo puntoBoo1, PuntoBoo puntoBoo2, PuntoBoo puntoBoo3)
        {
            PuntoBoo answer;
            Recta ll1 = new Recta(puntoBoo1, puntoBoo2);
            Recta ll2 = new Recta(puntoBoo2, puntoBoo3);
            PuntoBoo midA = PuntoBoo.PuntoMedio(puntoBoo1, puntoBoo2);
            PuntoBoo midB = PuntoBoo.PuntoMedio(puntoBoo2, puntoBoo3);
            Recta ll1P = Recta.RectaPerpPunto(ll1, midA);
            Recta ll2P = Recta.RectaPerpPunto(ll2, midB);
            answer = Recta.interseccion(ll1P, ll2P);
            return answer;
        }
                

        /// <summary>
        /// Approximates the circle with four cubic quarters through its left, top, right and bottom
        /// points; the top point has the smaller Y. A handle length of 0.552 times the radius is
        /// the usual factor for a quarter-circle cubic. The path runs q1, q2, q3, q4 and back to
        /// q1. Only an empty list gets q1 as its start; otherwise the first quarter starts at the
        /// previous end. Example: centre (0,0) and radius 10 give q1 (-10,0) with first handle
        /// (-10,-5.52).
        /// </summary>
        internal void DrawCircle(PuntoBoo puntoBoo, double radio)
        {
            Point q1 = new Point(puntoBoo.PuntoX - radio, puntoBoo.PuntoY);
            Point q2 = new Point(puntoBoo.PuntoX, puntoBoo.PuntoY - radio);
            Point q3 = new Point(puntoBoo.PuntoX + radio, puntoBoo.PuntoY);
            Point q4 = new Point(puntoBoo.PuntoX, puntoBoo.PuntoY + radio);

            Point control1_1 = new Point(q1.X, q1.Y - (radio * 0.552));
            Point control1_2 = new Point(q2.X - (radio * 0.552), q2.Y);
            Point control2_1 = new Point(q2.X + (radio * 0.552), q2.Y);
            Point control2_2 = new Point(q3.X, q3.Y - (radio * 0.552));
            Point control3_1 = new Point(q3.X, q3.Y + (radio * 0.552));
            Point control3_2 = new Point(q4.X + (radio * 0.552), q4.Y);
            Point control4_1 = new Point(q4.X - (radio * 0.552), q4.Y);
            Point control4_2 = new Point(q1.X, q1.Y + (radio * 0.552));

            if (ListPointResult == null)
            {
                ListPointResult = new List<Point>();
                ListPointResult.Add(q1);
            }

            ListPointResult.Add(control1_1);
            ListPointResult.Add(control1_2);
            ListPointResult.Add(q2);
            ListPointResult.Add(control2_1);
            ListPointResult.Add(control2_2);
            ListPointResult.Add(q3);
            ListPointResult.Add(control3_1);
            ListPointResult.Add(control3_2);
            ListPointResult.Add(q4);
            ListPointResult.Add(control4_1);
            ListPointResult.Add(control4_2);
            ListPointResult.Add(q1);

        }

        /// <summary>
        /// puntoBoo and puntoBoo3 are the two ends of one axis, and puntoBoo2 is a point to one
        /// side; its mirror across the axis gives the opposite side. The curve is built in a frame
        /// rotated about extremo1 so that the axis is vertical, and AddPoint rotates each output
        /// point back. iniciodeg and findeg pick a range in degrees, which is used up in 90-degree
        /// quarters.
        /// </summary>
        internal void DrawEllipse(PuntoBoo puntoBoo, PuntoBoo puntoBoo2, PuntoBoo puntoBoo3, double iniciodeg, double findeg)
        {

            RotateTransform rotate = null;

            Point extremo1 = new Point(puntoBoo.PuntoX, puntoBoo.PuntoY);
            Point extremo2 = new Point(puntoBoo3.PuntoX, puntoBoo3.PuntoY);
            Point lateral1 = new Point(puntoBoo2.PuntoX, puntoBoo2.PuntoY);
            PuntoBoo simetrico = Recta.PuntoSimetricoRecta(new Recta(puntoBoo, puntoBoo3), puntoBoo2);
            Point lateral2 = new Point(simetrico.PuntoX, simetrico.PuntoY);

            Vector eje = Point.Subtract(extremo1, extremo2);
            Vector vertical = new Vector(0, 1);
            // Rotating by -angulo turns extremo1 - extremo2 onto +Y, so afterwards extremo1 has
            // the larger Y. Example: extremo1 (0,0) and extremo2 (10,0) give eje (-10,0) and
            // angulo 90, and the rotation moves extremo2 to (0,-10).
            double angulo = Vector.AngleBetween(vertical, eje);
            // Half the distance between the two side points, which is half the width across the
            // axis, times 0.552 gives the horizontal handle length at the axis ends. It can be
            // taken before rotating because a rotation keeps lengths.
            double desplazamientoX = Point.Subtract(lateral2, lateral1).Length / 2 * 0.552;

            if (angulo != 0)
            {
                rotate = new RotateTransform(-angulo, extremo1.X, extremo1.Y);
                extremo1 = rotate.Transform(extremo1);
                extremo2 = rotate.Transform(extremo2);
                lateral2 = rotate.Transform(lateral2);
                lateral1 = rotate.Transform(lateral1);
            }

            // The vertical handles are sized from the side point to each axis end separately:
            // desplazamientoSup uses the span to extremo2 and desplazamientoInf the span to
            // extremo1. The side point therefore need not lie halfway along the axis.
            double desplazamientoSup = Math.Abs(extremo2.Y - lateral1.Y) * 0.552;
            double desplazamientoInf = Math.Abs(extremo1.Y - lateral1.Y) * 0.552;

            Point control4_1 = new Point(lateral1.X, lateral1.Y - desplazamientoSup);
            Point control4_2 = new Point(extremo2.X - desplazamientoX, extremo2.Y);
            Point control1_1 = new Point(extremo2.X + desplazamientoX, extremo2.Y);
            Point control1_2 = new Point(lateral2.X, lateral2.Y - desplazamientoSup);
            Point control2_1 = new Point(lateral2.X, lateral2.Y + desplazamientoInf);
            Point control2_2 = new Point(extremo1.X + desplazamientoX, extremo1.Y);
            Point control3_1 = new Point(extremo1.X - desplazamientoX, extremo1.Y);
            Point control3_2 = new Point(lateral1.X, lateral1.Y + desplazamientoInf);

            // The back-rotation turns by +angulo about the same coordinates, which the first
            // rotation left unmoved because extremo1 was its centre. When angulo is 0, rotate
            // stays null and AddPoint adds the points unchanged.
            if (angulo != 0)
            {
                rotate = new RotateTransform(angulo, extremo1.X, extremo1.Y);
            }

            // Equal start and end select the whole ellipse, 0 to 360.
            if (iniciodeg == findeg)
            {
                iniciodeg = 0;
                findeg = 360;
            }

            // The quarters are queued in order, each as two controls and an end: extremo2 to
            // lateral2, to extremo1, to lateral1, and back to extremo2. Each quarter is queued
            // again after use, so ranges past 360 wrap round to the first quarter.
            Queue<Point> puntos = new Queue<Point>(new Point[]
            {
                control1_1, control1_2, lateral2,
                control2_1, control2_2, extremo1,
                control3_1, control3_2, lateral1,
                control4_1, control4_2, extremo2
            });

            Point puntoActual = extremo2;
            // Each pass covers one quarter and moves both bounds down by 90, so iniciodeg becomes
            // the offset into the next quarter. A quarter is drawn only while iniciodeg is at most
            // 90; later quarters are still taken off and put back on the queue to keep the order.
            // Example for 0 to 180: the first pass draws (0, 90), the second pass has -90 to 90,
            // raises the start to 0 and draws (0, 90), and then findeg is 0 and the loop stops.
            while (findeg > 0)
            {
                Point puntoInicio = puntoActual;
                Point control1 = puntos.Dequeue();
                Point control2 = puntos.Dequeue();
                Point puntoFin = puntos.Dequeue();

                if (iniciodeg <= 90)
                {
                    // tramo is where the range ends in this quarter, capped at 90 degrees.
                    double tramo = findeg > 90 ? 90 : findeg;
                    if (iniciodeg < 0)
                    {
                        iniciodeg = 0;
                    }
                    AddSegment(puntoInicio, control1, control2, puntoFin, rotate, iniciodeg, tramo);
                }

                puntos.Enqueue(control1);
                puntos.Enqueue(control2);
                puntos.Enqueue(puntoFin);

                puntoActual = puntoFin;
                iniciodeg -= 90;
                findeg -= 90;
            }
        }

        /// <summary>
        /// Cuts a quarter down when it does not span the full 0 to 90. The split parameter is
        /// linear in degrees (t = degrees / 90), which only approximates the true angle along the
        /// curve.
        /// </summary>
        private void AddSegment(Point puntoInicio, Point control1, Point control2, Point puntoFin, RotateTransform rotate, double iniciodeg, double findeg)
        {
            Point h1 = new Point(control1.X, control1.Y);
            Point h2 = new Point(control2.X, control2.Y);

            if (iniciodeg != 0 || findeg != 90)
            {
                if (iniciodeg != 0)
                {
                    int dividendo = 90;
                    double resultado = iniciodeg;
                    Point d1, d2;
                    // Splits at t = iniciodeg / 90 and keeps the later part: the split point
                    // becomes the new start, and the last two handles become the new controls.
                    // Example: iniciodeg 45 splits at t = 0.5.
                    StaticBezier.DeCasteljau(out d1, out d2, out puntoInicio, out h1, out h2, puntoInicio, control1, control2, puntoFin, resultado / (dividendo));
                }

                if (findeg != 90)
                {
                    double dividendo = 90 - iniciodeg;
                    double resultado = findeg - iniciodeg;
                    Point d1, d2;
                    // Splits the remaining curve at t = (findeg - iniciodeg) / (90 - iniciodeg), and
                    // the first three outputs become the handles and the new end. Example: findeg 60
                    // with iniciodeg 0 gives t = 2/3.
                    StaticBezier.DeCasteljau(out h1, out h2, out puntoFin, out d1, out d2, puntoInicio, h1, h2, puntoFin, resultado / (dividendo));
                }
            }

            // On an empty path the trimmed start point is added first; otherwise the segment goes
            // on from the current last point.
            if (ListPointResult == null)
            {
                ListPointResult = new List<Point>();
                AddPoint(puntoInicio, rotate);
            }

            AddPoint(h1, rotate);
            AddPoint(h2, rotate);
            AddPoint(puntoFin, rotate);
        }

        /// <summary>
        /// Maps a point from the rotated working frame back to the original one when a rotation is
        /// set. It assumes ListPointResult is not null.
        /// </summary>
        public void AddPoint(Point point, RotateTransform rotate)
        {
            if (rotate == null)
            {
                ListPointResult.Add(point);
            }
            else
            {
                ListPointResult.Add(rotate.Transform(point));
            }
        }

        /// <summary>
        /// Gathers one value per measure through GetValueFromComplexMeasure, then combines them.
        /// Suma and Media cast every value to double. Media divides by the count, so an empty input
        /// gives 0/0, which is NaN. Moda counts values by their ToString text, and on an empty
        /// input Max() throws. Any other operation returns null.
        /// </summary>
        internal static object ComplexMeasure(StadisticType tipoOperacion, MeasureValueType tipoValor, IEnumerable<ComplexMeasure> complexesMeasures)
        {
            List<object> values = new List<object>();
            object result = null;

            foreach (var item in complexesMeasures)
            {
                object lvalue = Draw.GetValueFromComplexMeasure(tipoValor, item);
                values.Add(lvalue);
            }


            switch (tipoOperacion)
            {
                case StadisticType.Suma:
                    result = values.Cast<double>().Sum();
                    break;
                case StadisticType.Media:
                    var suma = values.Cast<double>().Sum();
                    result = suma / values.Count();
                    break;
                case StadisticType.Moda:
                    // Keys are the text of each value, so two doubles that print alike, such as 2
                    // and 2.0 (both shown as "2"), are counted together.
                    Dictionary<object, int> diccModa = new Dictionary<object, int>();
                    foreach (var itemMod in values)
                    {
                        string lvalMod = itemMod.ToString();
                        if (diccModa.ContainsKey(lvalMod))
                        {
                            diccModa[lvalMod] += 1;
                        }
                        else
                        {
                            diccModa.Add(lvalMod, 1);
                        }
                    }
                    // Every value tied for the highest count is kept and joined with " | ".
                    // Example: 1, 2, 2, 3, 3 returns both "2" and "3".
                    var maxValue = diccModa.Values.Max();
                    var elementos = diccModa.Where(e => e.Value == maxValue).Select(e => e.Key);
                    result = string.Join(" | ", elementos.OfType<string>());
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// The numeric kinds go through EvaluateComplex for sign, rounding and limits.
        /// Intrepretation is returned as it is, with none of these applied. Any kind not listed
        /// throws ArgumentException naming tipoValor.
        /// </summary>
        public static object GetValueFromComplexMeasure(MeasureValueType tipoValor, ComplexMeasure complexesMeasure)
        {
            object lvalue = null;
            switch (tipoValor)
            {
                case MeasureValueType.Value:
                    lvalue = EvaluateComplex(complexesMeasure.Medida.Value, complexesMeasure);
                    break;
                case MeasureValueType.DS:
                    lvalue = EvaluateComplex(complexesMeasure.Medida.Deviation, complexesMeasure);
                    break;
                case MeasureValueType.DC:
                    lvalue = EvaluateComplex(complexesMeasure.Medida.ClinicDeviation, complexesMeasure);
                    break;
                case MeasureValueType.Norm:
                    lvalue = EvaluateComplex(complexesMeasure.Medida.StandardValue, complexesMeasure);
                    break;
                case MeasureValueType.Intrepretation:
                    lvalue = complexesMeasure.Medida.Interpretation;
                    break;
                default:
                    throw new ArgumentException("El valor no está contemplado", nameof(tipoValor));
            }
            return lvalue;
        }

        /// <summary>
        /// Steps run in this order: apply the sign, round when NumDec is set, cap at VMax, then
        /// raise to VMin. Because VMin is applied last, it wins whenever VMin is greater than VMax.
        /// </summary>
        private static double EvaluateComplex(double value, ComplexMeasure complexesMeasure)
        {
            value = value * complexesMeasure.Signo;
            if (complexesMeasure.NumDec != null)
            {
                // No RoundType, or RoundType.Round, means banker's rounding (ToEven: 2.5 becomes 2
                // and 3.5 becomes 4). Any other RoundType rounds away from zero after the shift
                // below.
                MidpointRounding midpoint = complexesMeasure.RoundType.HasValue && complexesMeasure.RoundType.Value != RoundType.Round ? MidpointRounding.AwayFromZero : MidpointRounding.ToEven;
                if (midpoint == MidpointRounding.AwayFromZero)
                {
                    // Before rounding away from zero, the value moves half a unit of the last
                    // kept decimal towards zero, so the rounding truncates. Example with NumDec 0:
                    // 2.7 becomes 2.2 and 2.2 becomes 1.7, both rounding to 2; zero stays zero.
                    // With NumDec 1 the step is 0.05.
                    double roundOverflow = 0.5 / Math.Pow(10, complexesMeasure.NumDec.Value);
                    value = value > 0 ? value - roundOverflow : value < 0 ? value + roundOverflow : value;
                }
                value = Math.Round(value, complexesMeasure.NumDec.Value, midpoint);
            }
            if (complexesMeasure.VMax != null && complexesMeasure.VMax.Value < value) { value = complexesMeasure.VMax.Value; }
            if (complexesMeasure.VMin != null && complexesMeasure.VMin.Value > value) { value = complexesMeasure.VMin.Value; }
            return value;
        }

        /// <summary>
        /// A line through two PuntoBoo values. Every operation below treats it as unbounded and
        /// uses only its points and its direction Punto2 - Punto1. Being a struct, it is copied on
        /// assignment, so setting Punto1 on a copy leaves the original unchanged.
        /// </summary>
        [Serializable]
        public struct Recta
        {
            private PuntoBoo p1;
            private PuntoBoo p2;

            public Recta(PuntoBoo p1Aux, PuntoBoo p2Aux)
            {
                p1 = p1Aux;
                p2 = p2Aux;
            }
            public PuntoBoo Punto1
            {
                get
                {
                    return p1;
                }
                set
                {
                    p1 = value;
                }
            }
            public PuntoBoo Punto2
            {
                get
                {
                    return p2;
                }
                set
                {
                    p2 = value;
                }
            }

            /// <summary>
            /// Solves for the parameter t at which r2.p1 + t*d2 lies on r1, using 2D cross
            /// products. t is rounded to 5 decimals, so the error in the point grows with the
            /// length of r2. Parallel or zero-length lines make div 0 and return (0,0). Example: r1
            /// (0,0)-(2,0) and r2 (1,-1)-(1,1) give div 4 and t 0.5, so the result is (1,0).
            /// </summary>
            public static PuntoBoo interseccion(Recta r1, Recta r2)
            {
                double d1x = r1.p2.PuntoX - r1.p1.PuntoX;
                double d1y = r1.p2.PuntoY - r1.p1.PuntoY;
                double d2x = r2.p2.PuntoX - r2.p1.PuntoX;
                double d2y = r2.p2.PuntoY - r2.p1.PuntoY;
                double div = d2y * d1x - d2x * d1y;
                if (div != 0)
                {
                    double distancia;
                    PuntoBoo puntoBooInterseccion;
                    puntoBooInterseccion = new PuntoBoo();
                    distancia = Math.Round((((r2.p1.PuntoX - r1.p1.PuntoX) * d1y - (r2.p1.PuntoY - r1.p1.PuntoY) * d1x) / div), 5);
                    puntoBooInterseccion.PuntoX = r2.p1.PuntoX + distancia * d2x;
                    puntoBooInterseccion.PuntoY = r2.p1.PuntoY + distancia * d2y;
                    return puntoBooInterseccion;
                }
                else
                {
                    return new PuntoBoo(0, 0);
                }
            }


            /// <summary>
            /// Builds the perpendicular through p by turning the direction into (dy, -dx) and
            /// spanning p + perp to p - perp, so the new line is centred on p and twice as long as
            /// r. Example: r (0,0)-(2,0) and p (1,3) give (1,1)-(1,5).
            /// </summary>
            public static Recta RectaPerpPunto(Recta r, PuntoBoo p)
            {

                double hipotenusaXX = r.p2.PuntoX - r.p1.PuntoX;
                double hipotenusaYY = r.p2.PuntoY - r.p1.PuntoY;

                var perp = new Vector(hipotenusaYY, -hipotenusaXX);
                PuntoBoo p1;
                p1 = new PuntoBoo();
                p1.PuntoX = p.PuntoX + perp.X;
                p1.PuntoY = p.PuntoY + perp.Y;
                PuntoBoo p2;
                p2 = new PuntoBoo();
                p2.PuntoX = p.PuntoX - perp.X;
                p2.PuntoY = p.PuntoY - perp.Y;


                Recta rec = new Recta(p1, p2);

                return rec;
            }

            /// <summary>
            /// Returns a point, not a line: the foot of the perpendicular from punto onto the line
            /// through the two points. It uses the same construction as above with the intersection
            /// written out inline. Example: line (0,0)-(2,0) and punto (1,3) give perp (0,-2) and t
            /// = -0.25 along (0,4) from (1,1), so the foot is (1,0). A zero-length line returns
            /// (0,0).
            /// </summary>
            public static Point RectaPerpPunto(Point punto1rect, Point punto2rect, Point punto)
            {

                double hipotenusaXX = punto2rect.X - punto1rect.X;
                double hipotenusaYY = punto2rect.Y - punto1rect.Y;

                var perp = new Vector(hipotenusaYY, -hipotenusaXX);

                var p1 = new Point(punto.X + perp.X, punto.Y + perp.Y);
                var p2 = new Point(punto.X - perp.X, punto.Y - perp.Y);

                double d1x = punto2rect.X - punto1rect.X;
                double d1y = punto2rect.Y - punto1rect.Y;
                double d2x = p2.X - p1.X;
                double d2y = p2.Y - p1.Y;
                double div = d2y * d1x - d2x * d1y;
                if (div != 0)
                {
                    double distancia;
                    Point puntoBooInterseccion;
                    puntoBooInterseccion = new Point();
                    distancia = Math.Round((((p1.X - punto1rect.X) * d1y - (p1.Y - punto1rect.Y) * d1x) / div), 5);
                    puntoBooInterseccion.X = p1.X + distancia * d2x;
                    puntoBooInterseccion.Y = p1.Y + distancia * d2y;
                    return puntoBooInterseccion;
                }
                else
                {
                    return new Point(0, 0);
                }
            }


            /// <summary>
            /// Moves r by the offset from p's foot on r to p, so the parallel keeps r's length and
            /// direction. Example: r (0,0)-(2,0) and p (1,3) give foot (1,0), offset (0,3) and
            /// result (0,3)-(2,3).
            /// </summary>
            public static Recta ParalelaPorPunto(Recta r, PuntoBoo p)
            {
                PuntoBoo aux = Recta.interseccion(Recta.RectaPerpPunto(r, p), r);
                double x = p.PuntoX - aux.PuntoX;
                double y = p.PuntoY - aux.PuntoY;
                PuntoBoo rp1 = new PuntoBoo(r.Punto1.PuntoX + x, r.Punto1.PuntoY + y);
                PuntoBoo rp2 = new PuntoBoo(r.Punto2.PuntoX + x, r.Punto2.PuntoY + y);
                Recta parelela = new Recta(rp1, rp2);

                return parelela;
            }
            /// <summary>
            /// Adds Punto1 - Punto2 to p, so p and the result form a segment parallel to r with the
            /// direction reversed. Example: r (0,0)-(2,0) and p (5,5) give (3,5).
            /// </summary>
            public static PuntoBoo SegundoPuntoParalela(Recta r, PuntoBoo p)
            {

                double diffX = r.Punto1.PuntoX - r.Punto2.PuntoX;
                double diffY = r.Punto1.PuntoY - r.Punto2.PuntoY;

                return new PuntoBoo(p.PuntoX + diffX, p.PuntoY + diffY);
            }

            /// <summary>
            /// Reflects p across r as foot + (foot - p). Example: r along the x axis and p (1,3)
            /// give (1,-3).
            /// </summary>
            public static PuntoBoo PuntoSimetricoRecta(Recta r, PuntoBoo p)
            {
                PuntoBoo arc = Recta.interseccion(Recta.RectaPerpPunto(r, p), r);
                return new PuntoBoo(arc.PuntoX + (arc.PuntoX - p.PuntoX), arc.PuntoY + (arc.PuntoY - p.PuntoY));

            }

            /// <summary>
            /// The second point lies 10 units along +X; Vertical below uses 10 units along +Y.
            /// </summary>
            public static Recta Horizontal(PuntoBoo puntoBoo)
            {
                return new Recta(puntoBoo, new PuntoBoo(puntoBoo.PuntoX + 10, puntoBoo.PuntoY));
            }

            public static Recta Vertical(PuntoBoo puntoBoo)
            {
                return new Recta(puntoBoo, new PuntoBoo(puntoBoo.PuntoX, puntoBoo.PuntoY + 10));
            }

            /// <summary>
            /// Returns the line through puntoBoo parallel to vv1-vv2, boxed as object. The
            /// Horizontal overload below returns the perpendicular through the same point, so
            /// together they give the two axes of a frame tilted like vv1-vv2.
            /// </summary>
            internal static object Vertical(PuntoBoo puntoBoo, PuntoBoo vv1, PuntoBoo vv2)
            {
                return Recta.ParalelaPorPunto(new Recta(vv1, vv2), puntoBoo);
            }

            internal static object Horizontal(PuntoBoo puntoBoo, PuntoBoo vv1, PuntoBoo vv2)
            {
                return Recta.RectaPerpPunto(new Recta(vv1, vv2), puntoBoo);
            }

            /// <summary>
            /// Perpendicular distance from the point to the line, negative when the point's Y is
            /// smaller than its foot's, which is above the line in y-down screen coordinates. For a
            /// vertical line the foot has the same Y as the point, so the result is never negative.
            /// </summary>
            public static double DistanciaSupPaR(PuntoBoo puntoBoo, Recta recta)
            {
                PuntoBoo aux = Recta.interseccion(RectaPerpPunto(recta, puntoBoo), recta);
                double distancia = PuntoBoo.DistanciaPaP(puntoBoo, aux);
                if (puntoBoo.PuntoY < aux.PuntoY)
                {
                    return -1 * distancia;
                }
                else
                {
                    return distancia;
                }
            }

            /// <summary>
            /// Negative when the point's X is larger than its foot's. For a horizontal line the
            /// foot has the same X as the point, so the result is never negative.
            /// </summary>
            public static double DistanciaIzqPaR(PuntoBoo puntoBoo, Recta recta)
            {
                PuntoBoo aux = Recta.interseccion(RectaPerpPunto(recta, puntoBoo), recta);
                double distancia = PuntoBoo.DistanciaPaP(puntoBoo, aux);
                if (puntoBoo.PuntoX > aux.PuntoX)
                {
                    return -1 * distancia;
                }
                else
                {
                    return distancia;
                }
            }

            /// <summary>
            /// Distance between the feet of the two points on recta, which is their spacing along
            /// it, negative when the first foot has the smaller X.
            /// </summary>
            public static double DistanciaIzqPaPenR(PuntoBoo puntoBoo1, PuntoBoo puntoBoo2, Recta recta)
            {
                PuntoBoo RP1 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo1));
                PuntoBoo RP2 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo2));
                double distancia = PuntoBoo.DistanciaPaP(RP1, RP2);
                if (RP1.PuntoX < RP2.PuntoX)
                {
                    return -1 * distancia;
                }
                else
                {
                    return distancia;
                }
            }

            /// <summary>
            /// Unsigned distance. Example: the x axis and (1,3) give 3.
            /// </summary>
            public static double DistanciaPuntoARecta(Recta recta, PuntoBoo puntoBoo)
            {

                double distancia;
                PuntoBoo inte = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo));
                distancia = PuntoBoo.DistanciaPaP(puntoBoo, inte);
                return distancia;
            }

            /// <summary>
            /// referencia picks the sign rule, compared exactly. With 1 the result is negative when
            /// the point has a smaller X than its foot. With -1 it is negative when the point has a
            /// larger Y. Any other value gives the unsigned distance.
            /// </summary>
            internal static double DistanciaPuntoARecta(Recta recta, PuntoBoo puntoBoo, double referencia)
            {
                double distancia;
                PuntoBoo inte = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo));
                double direc;
                if (referencia == 1)
                {
                    direc = puntoBoo.PuntoX < inte.PuntoX ? -1 : 1;
                }
                else if (referencia == -1)
                {
                    direc = puntoBoo.PuntoY > inte.PuntoY ? -1 : 1;
                }
                else
                {
                    direc = 1;
                }

                distancia = direc * PuntoBoo.DistanciaPaP(puntoBoo, inte);
                return distancia;
            }
            /// <summary>
            /// Rotates Punto2 about Punto1 by angulo degrees with the standard rotation matrix and
            /// returns a new Recta, leaving this one unchanged. Positive angles turn
            /// counterclockwise in y-up terms and clockwise on a y-down screen. Example:
            /// (0,0)-(10,0) turned by 90 gives (0,0)-(0,10); the constructor's 10-decimal rounding
            /// turns the tiny cosine remainder into exactly 0.
            /// </summary>
            public Recta Girar(double angulo)
            {
                Recta rectaGirada;
                rectaGirada = new Recta();

                double radAngulo;
                radAngulo = (angulo * Math.PI) / 180;
                double x;
                x = Punto2.PuntoX - Punto1.PuntoX;

                double y;
                y = Punto2.PuntoY - Punto1.PuntoY;

                double cosAngulo;
                cosAngulo = Math.Cos(radAngulo);

                double senAngulo;
                senAngulo = Math.Sin(radAngulo);

                double comparadorY = (Punto1.PuntoY + x * senAngulo + y * cosAngulo);
                double comparadorX = (Punto1.PuntoX + x * cosAngulo - y * senAngulo);

                PuntoBoo puntoBoo = new PuntoBoo(comparadorX, comparadorY);
                rectaGirada = new Recta(new PuntoBoo(Punto1.PuntoX, Punto1.PuntoY), puntoBoo);


                return rectaGirada;
            }

            /// <summary>
            /// Unsigned spacing of the two feet along recta.
            /// </summary>
            public static double DistanciaPaPenR(PuntoBoo puntoBoo1, PuntoBoo puntoBoo2, Recta recta)
            {
                PuntoBoo RP1 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo1));
                PuntoBoo RP2 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo2));

                return PuntoBoo.DistanciaPaP(RP1, RP2);
            }

            /// <summary>
            /// With referencia 1 the result is negative when the first foot has the larger Y. With
            /// -1 it is negative when the first foot has the smaller X. Any other value gives the
            /// unsigned spacing.
            /// </summary>
            public static double DistanciaPaPenR(PuntoBoo puntoBoo1, PuntoBoo puntoBoo2, Recta recta, double referencia)
            {
                PuntoBoo RP1 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo1));
                PuntoBoo RP2 = Recta.interseccion(recta, Recta.RectaPerpPunto(recta, puntoBoo2));
                double direc;
                if (referencia == 1)
                {
                    direc = RP1.PuntoY > RP2.PuntoY ? -1 : 1;
                }
                else if (referencia == -1)
                {
                    direc = RP1.PuntoX < RP2.PuntoX ? -1 : 1;
                }
                else
                {
                    direc = 1;
                }
                return direc * PuntoBoo.DistanciaPaP(RP1, RP2);
            }

            /// <summary>
            /// Returns a point 20 units from the lines' intersection along one of their bisectors.
            /// type 1 picks one bisector, and any other value picks the other by reversing the
            /// second direction. Parallel lines meet at (0,0), as interseccion returns.
            /// </summary>
            public static object SegundoPuntoBisectriz(Recta recta1, Recta recta2, double type)
            {

                var interseccion = Recta.interseccion(recta1, recta2);
                Vector horizontal = new Vector(1, 0);

                var vector1 = new Vector((recta1.Punto2.PuntoX - recta1.Punto1.PuntoX), (recta1.Punto2.PuntoY - recta1.Punto1.PuntoY));
                vector1.Normalize();

                var vector2 = new Vector((recta2.Punto2.PuntoX - recta2.Punto1.PuntoX), (recta2.Punto2.PuntoY - recta2.Punto1.PuntoY));
                vector2.Normalize();

                // Angles to the horizontal (0 to 180) are folded so that values above 135 count as
                // 180 minus the angle; for example, 150 becomes 30. The line with the smaller
                // folded angle becomes direcRect1.
                double angle1 = Math.Abs(Vector.AngleBetween(horizontal, vector1));
                double angle2 = Math.Abs(Vector.AngleBetween(horizontal, vector2));

                if (angle1 > 135)
                {
                    angle1 = 180 - angle1;
                }

                if (angle2 > 135)
                {
                    angle2 = 180 - angle2;
                }

                Vector direcRect1;
                Vector direcRect2;

                if (angle1 < angle2)
                {
                    direcRect1 = vector1;
                    direcRect2 = vector2;
                }
                else
                {
                    direcRect1 = vector2;
                    direcRect2 = vector1;
                }


                // Turns direcRect1 to point right (X ≥ 0) without changing its line: components of
                // mixed sign become (|x|, -|y|), and components of the same sign become (|x|,
                // |y|). Example: (-0.6, 0.8) becomes (0.6, -0.8).
                bool modDirecRect1 = (direcRect1.X < 0 ^ direcRect1.Y < 0);
                direcRect1.X = Math.Abs(direcRect1.X);
                direcRect1.Y = Math.Abs(direcRect1.Y);

                if (modDirecRect1)
                    direcRect1 = new Vector(direcRect1.X, -direcRect1.Y);

                // direcRect2 is instead turned so that Y ≥ 0: components of mixed sign become
                // (-|x|, |y|). Example: (0.6, -0.8) becomes (-0.6, 0.8).
                bool modDirecRect2 = (direcRect2.X < 0 ^ direcRect2.Y < 0);
                direcRect2.X = Math.Abs(direcRect2.X);
                direcRect2.Y = Math.Abs(direcRect2.Y);
                if (modDirecRect2)
                    direcRect2 = new Vector(-direcRect2.X, direcRect2.Y);

                if (type != 1)
                {
                    direcRect2.Negate();
                }

                // The sum of two unit vectors points along their bisector; it is then scaled to
                // length 20.
                Vector puntoMedioVector = direcRect1 + direcRect2;
                puntoMedioVector.Normalize();
                puntoMedioVector = puntoMedioVector * 20;

                double angle = Vector.AngleBetween(horizontal, puntoMedioVector);
                if (angle < 180 && angle > 0)
                {
                    puntoMedioVector.Negate();
                }

                return new Draw.PuntoBoo(interseccion.PuntoX + puntoMedioVector.X, interseccion.PuntoY + puntoMedioVector.Y);
            }

        }

        /// <summary>
        /// Mutable struct that wraps a Point. Only the two-argument constructor rounds to 10
        /// decimals; the property setters and the default value (0,0) store values as given. Every
        /// operator builds its result with that constructor, so operator results are always
        /// rounded.
        /// </summary>
        [Serializable]
        public struct PuntoBoo
        {
            Point auxPunto;

            public PuntoBoo(double X, double Y)
            {
                auxPunto = new Point(Math.Round(X, 10), Math.Round(Y, 10));
            }

            public double PuntoX
            {
                get
                {
                    return auxPunto.X;
                }

                set
                {
                    auxPunto.X = value;
                }
            }

            public double PuntoY
            {
                get
                {
                    return auxPunto.Y;
                }

                set
                {
                    auxPunto.Y = value;
                }
            }

            /// <summary>
            /// Point is a struct, so changing the returned value leaves this PuntoBoo unchanged.
            /// </summary>
            public Point GetPunto
            {
                get
                {
                    return auxPunto;
                }
            }


            public static PuntoBoo operator +(PuntoBoo punto1, PuntoBoo punto2)
            {
                return new PuntoBoo(punto1.PuntoX + punto2.PuntoX, punto1.PuntoY + punto2.PuntoY);
            }

            public static PuntoBoo operator -(PuntoBoo punto1, PuntoBoo punto2)
            {
                return new PuntoBoo(punto1.PuntoX - punto2.PuntoX, punto1.PuntoY - punto2.PuntoY);
            }

            public static PuntoBoo operator -(PuntoBoo punto1)
            {
                return new PuntoBoo(-punto1.PuntoX, -punto1.PuntoY);
            }


            public static PuntoBoo operator *(PuntoBoo punto1, double valor)
            {
                return new PuntoBoo(punto1.PuntoX * valor, punto1.PuntoY * valor);
            }

            public static PuntoBoo operator *(double valor, PuntoBoo punto1)
            {
                return new PuntoBoo(punto1.PuntoX * valor, punto1.PuntoY * valor);
            }

            /// <summary>
            /// Results are rounded to 15 decimals and then to 10 by the constructor. Dividing by 0
            /// gives infinities or NaN, as with plain doubles.
            /// </summary>
            public static PuntoBoo operator /(PuntoBoo punto1, double valor)
            {
                return new PuntoBoo(Math.Round(punto1.PuntoX / valor, 15), Math.Round(punto1.PuntoY / valor, 15));
            }

            public static PuntoBoo operator /(double valor, PuntoBoo punto1)
            {
                return new PuntoBoo(Math.Round(valor / punto1.PuntoX, 15), Math.Round(valor / punto1.PuntoY, 15));
            }

            /// <summary>
            /// Turns the vector by 90 degrees: (x, y) becomes (-y, x). Perp1 turns it the other
            /// way, to (y, -x). Example: (1,0) becomes (0,1) with Perp and (0,-1) with Perp1.
            /// </summary>
            public static PuntoBoo Perp(PuntoBoo p1)
            {
                return new PuntoBoo(p1.PuntoY * -1, p1.PuntoX);
            }

            public static PuntoBoo Perp1(PuntoBoo p1)
            {
                return new PuntoBoo(p1.PuntoY, p1.PuntoX * -1);
            }

            public static double DistanciaPaP(PuntoBoo p1, PuntoBoo p2)
            {
                return Math.Sqrt(Math.Pow(p2.PuntoX - p1.PuntoX, 2) + Math.Pow(p2.PuntoY - p1.PuntoY, 2));
            }


            /// <summary>
            /// Midpoint of the two points, rounded to 10 decimals by the constructor.
            /// </summary>
            internal static PuntoBoo PuntoMedio(PuntoBoo puntoBoo, PuntoBoo puntoBoo_2)
            {
                return new PuntoBoo((puntoBoo.PuntoX + puntoBoo_2.PuntoX) / 2, (puntoBoo.PuntoY + puntoBoo_2.PuntoY) / 2);
            }
        }
    }

}
