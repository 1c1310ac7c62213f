/*
 * Measures and edits cubic Bézier paths held as flat point lists, where nodes sit at indices 0, 3,
 * 6, ... and the two points between a pair of nodes are that segment's shifts. Every query walks
 * the segments in steps of three and samples each one with Bezier at t steps of 0.01
 * (SegmentDivisionIteration chords), so results are sample points, not exact roots. Hit tests pick
 * a segment and a parameter, which AddNode turns into a de Casteljau split; NextPoints,
 * PreviousPoints and DivisionBezier cut paths through that insertion. Inflection and angle
 * searches pass direction state from one segment to the next through ref parameters. BestBezier
 * fits a single segment to freehand points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Zenvidor.Panacea.Gioconda.Commons.ScriptCommons
{
    public static class StaticBezier
    {
        /// <summary>
        /// Step in degrees between the tilts tried by PrimeraAproximacionIzquierda and
        /// PrimeraAproximacionDerecha; with MaximoAngulo = 30 the tilts tried are 0, 2, ..., 28.
        /// </summary>
        const double PasoAngulo = 2;
        /// <summary>
        /// Exclusive limit of that tilt search, so a tilt of exactly 30 degrees is never tried.
        /// </summary>
        const double MaximoAngulo = 30;
        /// <summary>
        /// Number of chords per segment; the loops hard-code the step 0.01, so 100 × 0.01 spans t
        /// from 0 to 1, and changing this value alone would make the samples stop short of the
        /// segment end or run past it.
        /// </summary>
        const int SegmentDivisionIteration = 100; //DO NOT change, this relates to function SegmentLenth
        const double MinDistanceForSegmentHit = 0.5;
        const double precisionDibujo = 1;

        /// <summary>
        /// Returns the point of most up inflection.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static List<Point> UpInflectionPoints(PointCollection bezier)
        {
            // Computes all four turn lists in one pass and keeps the one holding local minima of
            // y, which are the highest turns on screen because y grows downward.
            List<Point> derecha, izquierda, arriba, abajo;
            InflectionPoints(bezier, out derecha, out izquierda, out arriba, out abajo);
            return arriba;
        }

        /// <summary>
        /// Returns the point of most down inflection.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static List<Point> DownInflectionPoints(PointCollection bezier)
        {
            // Keeps the list of local maxima of y, the lowest turns on screen.
            List<Point> derecha, izquierda, arriba, abajo;
            InflectionPoints(bezier, out derecha, out izquierda, out arriba, out abajo);
            return abajo;
        }

        /// <summary>
        /// Returns the point of most right inflection.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static List<Point> RightInflectionPoints(PointCollection bezier)
        {
            // Keeps the list of local maxima of x.
            List<Point> derecha, izquierda, arriba, abajo;
            InflectionPoints(bezier, out derecha, out izquierda, out arriba, out abajo);
            return derecha;
        }
        
        /// <summary>
        /// Returns the point of most left inflection.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static List<Point> LeftInflectionPoints(PointCollection bezier)
        {
            // Keeps the list of local minima of x.
            List<Point> derecha, izquierda, arriba, abajo;
            InflectionPoints(bezier, out derecha, out izquierda, out arriba, out abajo);
            return izquierda;
        }

        /// <summary>
        /// Runs the per-segment scan on each cubic segment and concatenates the results in path
        /// order. The two direction flags start null and are passed by reference, so each segment
        /// resumes with the direction the previous one ended with and a turn exactly at a shared
        /// node is still caught.
        /// </summary>
        private static void InflectionPoints(PointCollection bezier, out List<Point> rightInflectionPoints, out List<Point> leftInflectionPoints,
            out List<Point> upInflectionPoints, out List<Point> downInflectionPoints)
        {
            rightInflectionPoints = new List<Point>();
            leftInflectionPoints = new List<Point>();
            upInflectionPoints = new List<Point>();
            downInflectionPoints = new List<Point>();
            List<Point> righInflectionsPoints, leftInflectionsPoints, upInflectionsPoints, downInflectionsPoints;
            bool? isGoingToLeft = null, isGoingUp = null;

            // With 7 points i takes 0 and 3; trailing points that do not complete a segment are
            // ignored, and fewer than 4 points leave all four lists empty.
            for (int i = 0; i < bezier.Count - 3; i = i + 3)
            {
                InflectionPoints(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], out righInflectionsPoints, out leftInflectionsPoints, out upInflectionsPoints, out downInflectionsPoints, ref isGoingToLeft, ref isGoingUp);
                rightInflectionPoints.AddRange(righInflectionsPoints);
                leftInflectionPoints.AddRange(leftInflectionsPoints);
                upInflectionPoints.AddRange(upInflectionsPoints);
                downInflectionPoints.AddRange(downInflectionsPoints);
            }
        }

        /// <summary>
        /// Walks 100 chords while tracking whether x and y are increasing; when a coordinate stops
        /// moving in its current direction, the chord start is recorded as a turn and that flag
        /// flips.
        /// </summary>
        private static void InflectionPoints(Point startPoint, Point firstShift, Point secondShift, Point endPoint, out List<Point> rightInflectionPoints, out List<Point> leftInflectionPoints,
            out List<Point> upInflectionPoints, out List<Point> downInflectionPoints, ref bool? nullableIsGoingToLeft, ref bool? nullableIsGoingUp)
        {
            rightInflectionPoints = new List<Point>();
            leftInflectionPoints = new List<Point>();
            downInflectionPoints = new List<Point>();
            upInflectionPoints = new List<Point>();
            double x, y, xt, yt;

            //Fill pointss by checking the coordinates of the equation when T=0 or T=0.01
            double t = 0, t2 = 0.01;
            // The first chord's direction seeds the flags only when no earlier segment supplied
            // them; on later segments these two evaluations are overwritten inside the loop.
            Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
            Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
            // isGoingToLeft is true when x increases (x < xt), so a flip away from true marks a
            // maximum of x and is stored as a right point.
            bool isGoingToLeft = !nullableIsGoingToLeft.HasValue ? x < xt : nullableIsGoingToLeft.Value;
            bool isGoingUp = !nullableIsGoingUp.HasValue ? y < yt : nullableIsGoingUp.Value;

            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
                // Only a strict reversal counts as a stop: a chord with no horizontal movement
                // keeps the current direction, so a stretch of constant x records no points.
                if (isGoingToLeft)
                {
                    if (x > xt)
                    {
                        // The recorded point is the chord start at t, up to 0.01 in t before the
                        // actual extreme.
                        rightInflectionPoints.Add(new Point(x, y));
                        isGoingToLeft = false;
                    }
                }
                else
                {
                    if (x < xt)
                    {
                        leftInflectionPoints.Add(new Point(x, y));
                        isGoingToLeft = true;
                    }
                }
                // y is tested with ties counted as a stop; a stop while y increases is a maximum of
                // y and goes to the down list, a stop while y decreases goes to the up list.
                if (isGoingUp)
                {
                    if (y >= yt)
                    {
                        downInflectionPoints.Add(new Point(x, y));
                        isGoingUp = false;
                    }
                }
                else
                {
                    if (y <= yt)
                    {
                        upInflectionPoints.Add(new Point(x, y));
                        isGoingUp = true;
                    }
                }
            }
            // Hands the final directions back so the next segment continues from them.
            nullableIsGoingToLeft = isGoingToLeft;
            nullableIsGoingUp = isGoingUp;
        }

        /// <summary>
        /// Returns the N-th Up inflection coordinate point on the specified bezier curve.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point NUpInflection(PointCollection bezier, double posicion)
        {
            Point calculado = new Point();
            List<Point> inflexiones = UpInflectionPoints(bezier);
            // posicion is 1-based and truncated: with three up points, posicion 2.7 gives index
            // (int)2.7 - 1 = 1; any posicion not below the count returns the last point, and an
            // empty list returns the default Point.
            if (inflexiones.Count > posicion)
                calculado = inflexiones[(int)posicion - 1];
            else if (inflexiones.Count > 0)
                calculado = inflexiones[inflexiones.Count - 1];
            return calculado;
        }

        /// <summary>
        /// Returns the N-th Down inflection coordinate point on the specified bezier curve.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point NDownInflection(PointCollection bezier, double posicion)
        {
            Point calculado = new Point();
            List<Point> inflexiones = DownInflectionPoints(bezier);
            // Same selection rule as NUpInflection, applied to the down list.
            if (inflexiones.Count > posicion)
                calculado = inflexiones[(int)posicion - 1];
            else if (inflexiones.Count > 0)
                calculado = inflexiones[inflexiones.Count - 1];
            return calculado;
        }

        /// <summary>
        /// Returns the N-th Right inflection coordinate point on the specified bezier curve.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point NRightInflection(PointCollection bezier, double posicion)
        {
            Point calculado = new Point();
            List<Point> inflexiones = RightInflectionPoints(bezier);
            // Same selection rule as NUpInflection, applied to the right list.
            if (inflexiones.Count > posicion)
                calculado = inflexiones[(int)posicion - 1];
            else if (inflexiones.Count > 0)
                calculado = inflexiones[inflexiones.Count - 1];
            return calculado;
        }

        /// <summary>
        /// Returns the N-th Left inflection coordinate point on the specified bezier curve.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point NLeftInflection(PointCollection bezier, double posicion)
        {
            Point calculado = new Point();
            List<Point> inflexiones = LeftInflectionPoints(bezier);
            // Same selection rule as NUpInflection, applied to the left list.
            if (inflexiones.Count > posicion)
                calculado = inflexiones[(int)posicion - 1];
            else if (inflexiones.Count > 0)
                calculado = inflexiones[inflexiones.Count - 1];
            return calculado;
        }
        
        /// <summary>
        /// Returns the N-th intersection of the curve with the segment, ordered by distance to the first segment point
        /// (the last one when there are fewer than N).
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="segmentPoint1"></param>
        /// <param name="segmentPoint2"></param>
        /// <param name="N"></param>
        /// <returns></returns>
        public static Point NIntersection(PointCollection bezier, Point segmentPoint1, Point segmentPoint2, int N)
        {
            Point calculado = new Point();
            //Se ordena el diccionario para acceder por valor y se rellenan los puntos de inserción.
            SortedDictionary<double, Point> dic = new SortedDictionary<double, Point>();
            // A crossing that lands exactly on a joint between two chords is reported by both
            // chords, so points already present are skipped; the rest are keyed by distance to
            // segmentPoint1, and iterating the sorted keys visits them nearest first.
            List<Point> intersecciones = SegmentIntersection(bezier, segmentPoint1, segmentPoint2);
            //Se añade al diccionario los puntos del segmento, ordenados por aquellos que se acerquen más al primerpunto del segmento
            //(los primeros que intersecan).
            foreach (Point interseccion in intersecciones)
                if (!dic.ContainsValue(interseccion))
                    dic.Add(DistanciaPaP(interseccion, segmentPoint1), interseccion);
            int i = 1;
            // Walks the keys in ascending distance with a 1-based counter: the N-th key wins, and
            // if the counter reaches the last key first, that key is taken, so N = 5 with three
            // intersections gives the farthest one. No intersections leaves the default Point.
            foreach (double d in dic.Keys)
            {
                if (i == N)
                {
                    calculado = dic[d];
                    break;
                }
                else
                {
                    if (i == dic.Count)
                        calculado = dic[d];
                    else
                        i++;
                }
            }
            return calculado;
        }

        /// <summary>
        /// Obtiene el punto medio de la curva que pasa por los parámetros del path.
        /// La curva abarca longitud/2 de la curva. Durante el cálculo tenemos que sumar el
        /// dibujo de la curva en SegmentDivisionIteration segmentos... es costoso
        /// </summary>
        /// <returns></returns>
        internal static Point PuntoMedioCurva(PointCollection path)
        {
            // Two passes over the segments: the first sums the sampled lengths, the second walks
            // again until the running length passes half. Example: segment lengths 40 and 60 give
            // middle 50; the first segment leaves the running length at 40 and returns null, and
            // the second crosses 50 part-way and returns that chord's midpoint.
            double length = 0;
            double middle = 0;
            Point? middlePoint = null;
            int i = 0;
            for (i = 0; i  + 3 < path.Count; i =i+3 )
            {
                length = length + SegmentLength(path[i], path[i+1], path[i+2], path[i+3]);
            }
            middle = length / 2;
            // Reset so that the second pass accumulates from zero through the ref parameter.
            length = 0;
            for (i = 0; i  + 3 < path.Count; i =i+3 )
            {
                middlePoint = PuntoMedioEnSegmento(path[i], path[i + 1], path[i + 2], path[i + 3], ref length, middle);
                if (middlePoint.HasValue)
                    return middlePoint.Value;
            }
            // Reached when there is no complete segment, or when the running length never exceeds
            // the half, as with a curve of zero length.
            return new Point();
        }

        /// <summary>
        /// Adds chord lengths to the caller's running total, which carries over between segments
        /// through ref. It returns the midpoint of the first chord that takes the total strictly
        /// past mitad, or null after all 100 chords so that the caller moves on with the total
        /// carried over.
        /// </summary>
        private static Point? PuntoMedioEnSegmento(Point starPoint, Point firstShift, Point secondShift, Point endPoint, ref double longitud, double mitad)
        {
            double x1, y1, x2, y2, t, t2;
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t);
                Bezier(out x2, out y2, starPoint, firstShift, secondShift, endPoint, t2);
                longitud = longitud + (DistanciaPaP(new Point(x1, y1), new Point(x2, y2)));
                if (longitud > mitad)
                    return new Point((x1 + x2) / 2, (y1 + y2) / 2);
            }
            return null;
        }

        /// <summary>
        /// Approximates arc length by the sum of 100 chord lengths between t = 0, 0.01, ..., 1; a
        /// chord sum is never longer than the true arc, and GetSegments and PuntoMedioCurva measure
        /// with this same sampling.
        /// </summary>
        public static double SegmentLength(Point starPoint, Point firstShift, Point secondShift, Point endPoint)
        {
            double x1, y1, x2, y2, t, t2;
            double longitud = 0;
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t);
                Bezier(out x2, out y2, starPoint, firstShift, secondShift, endPoint, t2);
                longitud = longitud + (DistanciaPaP(new Point(x1, y1), new Point(x2, y2)));
            }
            return longitud;
        }
        
        /// <summary>
        /// Obtiene la coordenada del punto de la primera inflexión hacia la derecha. (Inflexión pura, empieza yendo hacia abajo con un ángulo desviado a la derecha
        /// y termina yendo hacia arriba).
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        internal static Point PrimeraInlexionDerecha(PointCollection bezier)
        {
            Point punto = new Point();
            bool find;

            Nullable<Vector> vector = null;
            // Scans the segments in order and stops at the first one that reports a find. The
            // previous chord direction travels between segments through vector, so a bend right at
            // a node is compared against the last chord of the previous segment; with no find the
            // default Point is returned.
            for (int i = 0; i < bezier.Count - 3; i = i + 3)
            {
                punto = PrimeraInlexionDerecha(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], ref vector, out find);
                if (find)
                    break;
            }
            return punto;
        }

        /// <summary>
        /// Compares each chord with the one before it using Vector.AngleBetween, a signed angle in
        /// degrees. The first chord that turns to the negative side by any amount ends the search,
        /// and its end point at t + 0.01 is returned.
        /// </summary>
        private static Point PrimeraInlexionDerecha(Point startPoint, Point firstShift, Point secondShift, Point endPoint, ref Nullable<Vector> vector, out bool find)
        {
            double xt, yt, x, y;
            Vector vResultante;
            Point punto = new Point();
            find = false;
            //Calculamos los puntos iniciales de t=0  y t=0.01
            double t = 0, t2 = 0.01;
            Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
            Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
            // Only the first segment seeds the reference from its own first chord; on that first
            // iteration the angle is 0, so it never triggers.
            if (!vector.HasValue)
                //Calculamos el vector inicial entre los puntos de la curva en t=0 y t=0,01
                vector = new Vector(xt - x, yt - y);

            //Recorremos los puntos de la curva ejecutando el cálculo en t y en t+0,01, para obtener (xt, yt) que es la coordenada de la curva en la posicion
            //de t+0,01.
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
                //Con el punto (xt, yt) obtenemos el vector vResultante(Resultante), para ver el ángulo entre este y el primero calculado (vector)
                vResultante = new Vector(xt - x, yt - y);
                // A zero angle, a straight run, keeps the scan going; there is no tolerance, so
                // even a tiny negative turn counts.
                if (Vector.AngleBetween(vector.Value, vResultante) < 0)
                {
                    find = true;
                    punto = new Point(xt, yt);
                    break;
                }
                else
                    vector = vResultante;
            }
            return punto;
        }
        
        /// <summary>
        /// Obtiene la coordenada del punto de la primera inflexión hacia la izquierda. (Inflexión pura, empieza yendo hacia abajo con un ángulo desviado a la izquierda
        /// y termina yendo hacia arriba).
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        internal static Point PrimeraInlexionIzquierda(PointCollection bezier)
        {
            Point punto = new Point();
            bool find;

            Nullable<Vector> vector = null;
            for (int i = 0; i < bezier.Count - 3; i = i + 3)
            {
                punto = PrimeraInlexionIzquierda(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], ref vector, out find);
                if (find)
                    break;
            }
            return punto;
        }

        /// <summary>
        /// Mirror of the right-hand version: the search ends at the first chord that turns to the
        /// positive side, with the same seeding and the same carry-over of vector between segments.
        /// </summary>
        private static Point PrimeraInlexionIzquierda(Point startPoint, Point firstShift, Point secondShift, Point endPoint, ref Nullable<Vector> vector, out bool find)
        {
            double xt, yt, x, y;
            Vector vResultante;
            Point punto = new Point();
            find = false;
            //Calculamos los puntos iniciales de t=0  y t=0.01
            double t = 0, t2 = 0.01;
            Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
            Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
            if (!vector.HasValue)
                //Calculamos el vector inicial entre los puntos de la curva en t=0 y t=0,01
                vector = new Vector(xt - x, yt - y);

            //Recorremos los puntos de la curva ejecutando el cálculo en t y en t+0,01, para obtener (xt, yt) que es la coordenada de la curva en la posicion
            //de t+0,01.
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
                //Con el punto (xt, yt) obtenemos el vector vResultante(Resultante), para ver el ángulo entre este y el primero calculado (vector)
                vResultante = new Vector(xt - x, yt - y);
                if (Vector.AngleBetween(vector.Value, vResultante) > 0)
                {
                    find = true;
                    punto = new Point(xt, yt);
                    break;
                }
                else
                    vector = vResultante;
            }
            return punto;
        }

        /// <summary>
        /// Cuts the path at its first inflection so that only the part before it is searched. It
        /// then tries reference tilts 0, 2, ..., 28 and afterwards 0, -2, ..., -28, so 0 is tried
        /// twice, returning the first point AnguloCoincidentes finds with the left-hand rule;
        /// nothing found gives the default Point.
        /// </summary>
        internal static Point PrimeraAproximacionIzquierda(PointCollection pointCollection)
        {
            Nullable<Point> inflexion = PrimeraInflexion(pointCollection);
            PointCollection newPointCollection;
            if (inflexion.HasValue)
                newPointCollection = PreviousPoints(pointCollection, inflexion.Value);
            else
                newPointCollection = pointCollection;
            Nullable<Point> punto = null;
            for (double angle = 0; angle < MaximoAngulo; angle = angle + PasoAngulo)
            {
                punto = AnguloCoincidentes(newPointCollection, angle, false);
                if (punto.HasValue)
                    return punto.Value;
            }
            for (double angle = 0; angle > -MaximoAngulo; angle = angle - PasoAngulo)
            {
                punto = AnguloCoincidentes(newPointCollection, angle, false);
                if (punto.HasValue)
                    return punto.Value;
            }
            return new Point();
        }

        /// <summary>
        /// Same cut as PrimeraAproximacionIzquierda, but only tilts 0 to 28 are tried and the
        /// right-hand rule is used.
        /// </summary>
        internal static Point PrimeraAproximacionDerecha(PointCollection pointCollection)
        {
            Nullable<Point> inflexion = PrimeraInflexion(pointCollection);
            PointCollection newPointCollection;
            if (inflexion.HasValue)
                newPointCollection = PreviousPoints(pointCollection, inflexion.Value);
            else
                newPointCollection = pointCollection;
            Nullable<Point> punto = null;
            for (double angle = 0; angle < MaximoAngulo; angle = angle + PasoAngulo)
            {
                punto = AnguloCoincidentes(newPointCollection, angle, true);
                if (punto.HasValue)
                    return punto.Value;
            }
            return new Point();
        }

        /// <summary>
        /// Tries each segment in order and returns the first match; vector is passed through the
        /// segments by reference.
        /// </summary>
        private static Nullable<Point> AnguloCoincidentes(PointCollection bezier, double angle, bool isDerecha = true)
        {
            Nullable<Vector> vector = null;
            Nullable<Point> punto = null;
            for (int i = 0; i < bezier.Count - 3; i = i + 3)
            {
                punto = AnguloCoincidentes(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], angle, ref vector, isDerecha);
                if (punto.HasValue)
                    return punto;
            }
            return null;
        }

        private static Nullable<Point> AnguloCoincidentes(Point startPoint, Point firstShift, Point secondShift, Point endPoint, double angle, ref Nullable<Vector> vector, bool isDerecha)
        {
            // Reference direction for the tilt: a unit vector at 90 - angle degrees, so angle 0
            // gives (0, 1) and angle 30 gives (0.5, 0.866).
            Vector newAngle = new Vector(Math.Cos(Math.PI / 2 - (Math.PI * angle) / 180), Math.Sin(Math.PI / 2 - (Math.PI * angle) / 180));
            double x, y, xt, yt, angleBetween;
            Vector curPath;
            List<double> angleSides = new List<double>();
            List<double> angleBetweenList = new List<double>();
            List<Point> curveList = new List<Point>();
            bool useLowest = false;
            Point lastPoint = new Point();
            double curhorizontal = 0;
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                double t = i * 0.01;
                double t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);

                curveList.Add(new Point(x, y));
                // Chord direction with y negated, so upward on screen is positive; forcing Y to be
                // non-negative then makes every chord point upward before it is compared with the
                // reference.
                curPath = new Vector(xt - x, y - yt);
                if (curPath.Y < 0)
                    curPath.Y = -curPath.Y;
                if (!vector.HasValue)
                    vector = curPath;
                angleBetweenList.Add(Vector.AngleBetween(vector.Value, curPath));

                // Signed angle from the reference to the chord; 0 means parallel. Once a candidate
                // is flagged, the scan continues while |angle| keeps shrinking and returns the
                // previous chord end as soon as it grows. Example with the right-hand rule: angles
                // -5, -3 and -1.5 flag a candidate at -1.5; the next chord at -0.4 still shrinks,
                // then 0.8 grows, so the end of the -0.4 chord is returned.
                angleBetween = Vector.AngleBetween(newAngle, curPath);
                //If the angle between the previos shift point(which we have gathered in lastPoint) and the current point
                //is higher than the previous angle (curhorizontal) then we got a new punctual point.
                if (useLowest && (Math.Abs(curhorizontal) - Math.Abs(angleBetween)) < 0)
                    return lastPoint;

                // A candidate needs a previous sample. Its angle must lie within ±2 degrees of the
                // reference or below -178. It must also have moved toward positive since the
                // previous sample for the right-hand rule, or toward negative for the left-hand
                // rule.
                if (angleSides.Count > 0)
                {
                    //Allow a 2º margin, cause they never(or almost never) are whole numbers.
                    if ((angleBetween < 2 && angleBetween > -2 || angleBetween < -178) &&
                        (isDerecha && angleBetween > angleSides[angleSides.Count - 1] ||
                        !isDerecha && angleBetween < angleSides[angleSides.Count - 1]))
                    {
                        // On the last chord there is nothing left to refine, so its end at t = 1
                        // is returned directly.
                        if (i + 1 < SegmentDivisionIteration)
                            useLowest = true;
                        else
                            return new Point(xt, yt);
                    }
                }
                // Saved after the tests, so when the refinement stops, lastPoint still holds the
                // end of the chord before the one whose angle grew.
                lastPoint = new Point(xt, yt);
                curhorizontal = angleBetween;
                angleSides.Add(angleBetween);
                vector = curPath;
            }
            // Null sends the caller on to the next segment; useLowest is local, so refinement does
            // not continue into that segment.
            return null;
        }

        /// <summary>
        /// Finds where the curve first switches its bend direction. The bend sign and vector are
        /// seeded on the first chord of the first segment and carried through every later segment
        /// by reference, so a switch across a node is also found. Returns null when the path never
        /// switches or has fewer than 4 points.
        /// </summary>
        internal static Nullable<Point> PrimeraInflexion(PointCollection bezier)
        {
            Nullable<Vector> vector = null;
            Nullable<Point> inflection = null;
            bool IsNormalInflection = true;
            for (int i = 0; i < bezier.Count - 3; i = i + 3)
            {
                inflection = PrimeraInflexion(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], ref vector, ref IsNormalInflection);
                if (inflection.HasValue)
                    return inflection;
            }
            return null;
        }

        private static Nullable<Point> PrimeraInflexion(Point startPoint, Point firstShift, Point secondShift, Point endPoint, ref Nullable<Vector> vector, ref bool IsPositiveInflection)
        {
            double x, y, xt, yt, xN, yN;
            Vector nVector;

            //Recorremos los puntos de la curva ejecutando el cálculo en t y en t+0,01, para obtener (xt, yt) que es la coordenada de la curva en la posicion
            //de t+0,01.
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                double t = i * 0.01;
                double t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
                // Chord direction with y negated, so upward on screen is positive.
                nVector = new Vector(xt - x, y - yt);
                if (!vector.HasValue)
                {
                    // Seeding: the bend sign comes from the angle between the first chord and the
                    // next one (t from 0.01 to 0.02); a straight start gives 0, which counts as a
                    // negative bend.
                    Bezier(out xN, out yN, startPoint, firstShift, secondShift, endPoint, t2 + 0.01);
                    vector = new Vector(xN - xt, yt - yN);
                    IsPositiveInflection = Vector.AngleBetween(nVector, vector.Value) > 0;
                    //Le damos la vuelta al vector para poder comparar los dos vectores de forma que no saldran siempre perpendiculares por la manera
                    //como esta calculado el vector nVector.
                    vector = nVector;
                }
                // A switch is a turn of more than 1 degree against the seeded sign; smaller turns
                // are treated as straight, and the end of the switching chord at t + 0.01 is
                // returned.
                if ((Vector.AngleBetween(vector.Value, nVector) < -1 & IsPositiveInflection) ||
                    (Vector.AngleBetween(vector.Value, nVector) > 1 && !IsPositiveInflection))
                    return new Point(xt, yt);
                else
                    vector = nVector;
            }
            return null;
        }

        /// <summary>
        /// Returns divisions - 1 interior points that split the path into divisions parts of equal
        /// sampled length, leaving out both ends. divisions of 1 or less gives an empty list, and
        /// so does a null path or one with fewer than 4 points.
        /// </summary>
        public static List<Point> GetSegments(int divisions, PointCollection path)
        {
            List<Point> segments = new List<Point>();

            if (path == null || path.GetPoints.Count < 4)
                return segments;

            // Cumulative length at each segment end, normalised to 0..1 below so it can be
            // compared with the fraction perc.
            List<double> SegmentsLength = new List<double>();

            double ptLine = 0;
            for (int i = 0; i + 3 < path.Count; i = i + 3)
            {
                double length = SegmentLength(path[i], path[i + 1], path[i + 2], path[i + 3]);
                ptLine = ptLine + length;
                SegmentsLength.Add(ptLine);
            }
            for (int i = 0; i < SegmentsLength.Count; i++)
            {
                SegmentsLength[i] = SegmentsLength[i] / ptLine;
            }
            int controlBezier = 0;
            double anterior = 0;
            // Example: segment lengths 30 and 70 give [0.3, 1.0]; with divisions 4, perc 0.25
            // stays in segment 0 with t = 0.25 / 0.3 ≈ 0.83, perc 0.5 moves to segment 1 with
            // anterior 0.3 and t = 0.2 / 0.7 ≈ 0.29, and perc 0.75 gives t = 0.45 / 0.7 ≈ 0.64.
            for (int i = 1; i < divisions; i++)
            {
                //Calculamos el porcentaje al que ubicamos el punto, de esta manera se consigue situarlo perfectamente
                //en la imaginaria línea recta del principio.
                double perc = (i) / (double)(divisions);
                //Como la tabla de longitudes acumuladas está normalizada entre 0 y 1 igual que perc, cogemos la
                //posición en la que según el porcenaje irán encajando cada uno de los segmentos.
                while (perc > SegmentsLength[controlBezier] && controlBezier + 1 < SegmentsLength.Count)
                {
                    // controlBezier and anterior only move forward, which works because perc
                    // increases with i; the bound in the while keeps the index on the last segment
                    // even if rounding leaves its normalised value just below perc.
                    anterior = SegmentsLength[controlBezier];
                    controlBezier++;
                }
                double total = SegmentsLength[controlBezier] - anterior;
                // The fraction within the segment is used directly as the Bézier parameter t, so
                // spacing inside a segment follows t rather than exact length.
                double porcentaje = (perc - anterior) / total;
                double x, y;
                Bezier(out x, out y, path[controlBezier * 3], path[controlBezier * 3 + 1], path[controlBezier * 3 + 2], path[controlBezier * 3 + 3], porcentaje);
                segments.Add(new Point(x, y));
            }

            return segments;
        }

        /// <summary>
        /// Devuelve la distancia entre dos puntos Point.
        /// </summary>
        /// <param name="p1">Punto 1.</param>
        /// <param name="p2">Punto2.</param>
        /// <returns></returns>
        public static double DistanciaPaP(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p2.X - p1.X, 2) + Math.Pow(p2.Y - p1.Y, 2));
        }

        #region unknown

        /// <summary>
        /// Devuelve el punto de la curva que está más cerca de un punto externo.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="externalPoint"></param>
        /// <returns></returns>
        public static Point ClosestPoint(PointCollection path, Point externalPoint)
        {
            // Keeps the nearest sample over all segments, starting from the path's start point.
            // Each segment is sampled only at t = 0 to 0.99, so the final node is reached only by
            // the check after the loop.
            double distance;
            double minDistance = Double.MaxValue;
            Point closestPoint = new Point(path.StartPoint.X, path.StartPoint.Y);
            Point cPoint;
            int i = 0;
            for (i = 0; i + 3 < path.Count; i = i + 3)
            {
                distance = MinDistanceToSegment(path[i], path[i + 1], path[i + 2], path[i + 3], externalPoint, out cPoint);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestPoint.X = cPoint.X;
                    closestPoint.Y = cPoint.Y;
                }
            }
            // After the loop i indexes the final node: with 7 points the loop runs for 0 and 3 and
            // stops at 6. That node replaces the result only when the chosen point has the start's
            // X and the node is strictly nearer than the start; with fewer than 4 points i stays 0
            // and the start is compared with itself.
            if (closestPoint.X == path.StartPoint.X)
                if (Math.Sqrt(Math.Pow(path.StartPoint.X - externalPoint.X, 2) + Math.Pow(path.StartPoint.Y - externalPoint.Y, 2)) >
                    Math.Sqrt(Math.Pow(path[i].X - externalPoint.X, 2) + Math.Pow(path[i].Y - externalPoint.Y, 2)))
                {
                    closestPoint.X = path[i].X;
                    closestPoint.Y = path[i].Y;
                }
            return closestPoint;
        }

        /// <summary>
        /// Brute-force nearest sample among t = 0, 0.01, ..., 0.99; returns its distance and hands
        /// the sample back through closestPoint.
        /// </summary>
        private static double MinDistanceToSegment(Point starPoint, Point firstShift, Point secondShift, Point endPoint, Point externalPoint, out Point closestPoint)
        {
            double x1, y1, t, t2, distance;
            double minDistance = Double.MaxValue;
            //puntos candidatos
            closestPoint = new Point(starPoint.X, starPoint.Y);
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t);
                distance = DistanciaPaP(new Point(x1, y1), externalPoint);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestPoint.X = x1;
                    closestPoint.Y = y1;
                }
            }
            return minDistance;
        }

        #endregion

        /// <summary>
        /// Evaluates the cubic in power form: C = 3(P1 - P0), B = 3(P2 - P1) - C and A = P3 - P0 -
        /// C - B, so t = 0 gives P0 and t = 1 gives A + B + C + P0 = P3. Example on x with 0, 0,
        /// 10, 10: C = 0, B = 30, A = -20, and t = 0.5 gives -2.5 + 7.5 = 5.
        /// </summary>
        public static void Bezier(out double xt, out double yt, Point pt0, Point pt1, Point pt2, Point pt3, double t)
        {
            double Ax, Bx, Cx;
            Cx = 3 * (pt1.X - pt0.X);
            Bx = 3 * (pt2.X - pt1.X) - Cx;
            Ax = pt3.X - pt0.X - Cx - Bx;
            xt = Ax * (t * t * t) + Bx * (t * t) + Cx * t + pt0.X;
            double Ay, By, Cy;
            Cy = 3 * (pt1.Y - pt0.Y);
            By = 3 * (pt2.Y - pt1.Y) - Cy;
            Ay = pt3.Y - pt0.Y - Cy - By;
            yt = Ay * (t * t * t) + By * (t * t) + Cy * t + pt0.Y;
        }

        /// <summary>
        /// Devuelve la distancia real y la aproximada entre un punto (pt) y el segmento recta definida por (x0, y0) y (x1, y1).Cuando devuelve un numero positivo
        /// y se halla especificado para tenemos un punto arriba y de lo contrario pues abajo.
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <returns></returns>
        public static double RealDistPtLineSegmentUpperSigned(Point pt, double x0, double y0, double x1, double y1)
        {
            // Projects pt onto the infinite line through the two points, not the bounded segment,
            // by meeting it with the perpendicular through pt. Example: the line through (0,0) and
            // (10,10) with pt (0,10) gives m = 1, yi = 0, m1 = -1, yi1 = 10 and foot (5,5); the
            // distance is √50 ≈ 7.07, negated because 10 > 5.
            double m,     //la pendiente de la línea
                   yi,    //intersección con el eje y
                   m1,    //pendiente de línea normal a la principal
                   yi1,   //intersección normal a la principal con eje y
                   xNearest, //punto más cercano sobre la recta del segmento
                   yNearest; //punto más cercano al punto pt proyecto sobre la línea principal

            //Si al resta entre alguna de las dos coordenadas de los puntos es 0, como el calculo de la perpendicular siempre da infinito calculamos directamente el
            //punto y calculamos su distancia con el método inicial.
            if (x0 == x1)
            {
                // Vertical line: the foot shares pt's Y, so the distance is purely horizontal and
                // the sign test below never makes it negative.
                xNearest = x0;
                yNearest = pt.Y;
            }
            else if (y0 == y1)
            {
                // Horizontal line: the foot lies straight above or below pt.
                xNearest = pt.X;
                yNearest = y0;
            }
            else
            {
                m = (y1 - y0) / (x1 - x0);
                yi = y0 - (m * x0);
                m1 = -1 / m;
                yi1 = pt.Y - m1 * pt.X;
                xNearest = (yi1 - yi) / (m - m1);
                yNearest = (m * xNearest) + yi;
            }
            double result = Math.Sqrt((xNearest - pt.X) * (xNearest - pt.X) + (yNearest - pt.Y) * (yNearest - pt.Y));
            // Negative when pt lies below the foot on screen, positive when above or level.
            if (pt.Y > yNearest)
                result = -result; //por que en C# la y aumenta hacia abajo
            return result;
        }

        /// <summary>
        /// Devuelve el punto de intersección entre la recta 1 y la recta 2, o (0, 0) si son paralelas.
        /// </summary>
        /// <param name="Recta1Punto1">Punto 1 de la recta 1.</param>
        /// <param name="Recta1Punto2">Punto 2 de la recta 1.</param>
        /// <param name="Recta2Punto1">Punto 1 de la recta 2.</param>
        /// <param name="Recta2Punto2">Punto 2 de la recta 2.</param>
        /// <returns></returns>
        public static Point interseccion(Point Recta1Punto1, Point Recta1Punto2, Point Recta2Punto1, Point Recta2Punto2)
        {
            double A = Recta1Punto2.X - Recta1Punto1.X;
            double B = Recta1Punto2.Y - Recta1Punto1.Y;
            double C = Recta2Punto2.X - Recta2Punto1.X;
            double D = Recta2Punto2.Y - Recta2Punto1.Y;

            double E = D * A - C * B;

            if (E != 0)
            {
                double mE = ((Recta2Punto1.X - Recta1Punto1.X) * B - (Recta2Punto1.Y - Recta1Punto1.Y) * A) / E;

                Point Punto = new Point();
                Punto.X = Recta2Punto1.X + mE * C;
                Punto.Y = Recta2Punto1.Y + mE * D;

                return Punto;
            }
            else
                return new Point(0, 0);
        }

        /// <summary>
        /// Distance from pt to the bounded segment l1-l2: p1 is pt moved along a direction
        /// perpendicular to the segment, so the line pt-p1 meets the segment's line at the foot p2.
        /// </summary>
        public static double RealDistPtLineSegment(Point pt, Point l1, Point l2)
        {
            double x0f, y0f;
            Point p1, p2;

            p1 = new Point();

            x0f = l2.X - l1.X;
            y0f = l2.Y - l1.Y;

            p1.X = pt.X + y0f;
            p1.Y = pt.Y - x0f;

            p2 = interseccion(pt, p1, l1, l2);

            double dis;
            bool sinInterseccion;

            // The foot counts as inside only if it lies between the ends, inclusive, in both x and
            // y; otherwise the nearer end's distance is returned. A degenerate segment with l1
            // equal to l2 gives the distance to that end either way.
            if (l1.X > l2.X)
                sinInterseccion = (p2.X <= l1.X) && (p2.X >= l2.X);
            else
                sinInterseccion = (p2.X <= l2.X) && (p2.X >= l1.X);

            if (l1.Y > l2.Y)
                sinInterseccion = sinInterseccion && (p2.Y <= l1.Y) && (p2.Y >= l2.Y);
            else
                sinInterseccion = sinInterseccion && (p2.Y <= l2.Y) && (p2.Y >= l1.Y);

            if (sinInterseccion)
            {
                dis = DistanciaPaP(pt, p2);
            }
            else
            {
                double da, db;
                da = DistanciaPaP(l1, pt);
                db = DistanciaPaP(l2, pt);

                if (da > db)
                    return db;
                else
                    return da;
            }
            return DistanciaPaP(pt, interseccion(pt, p1, l1, l2));
        }

        /// <summary>
        /// Devuelve la relativePosition del segmento cuando se ha pinchado en él.
        /// </summary>
        /// <param name="starPoint"></param>
        /// <param name="firstShift"></param>
        /// <param name="secondShift"></param>
        /// <param name="endPoint"></param>
        /// <param name="clickPoint"></param>
        /// <returns></returns>
        public static double? HitedSegment(Point starPoint, Point firstShift, Point secondShift, Point endPoint, Point clickPoint, double minDistanceForSegmentHit, out double? minDistance)
        {
            // Measures the click against each of the 100 chords and keeps the nearest chord closer
            // than minDistanceForSegmentHit. The result is that chord's middle parameter, e.g.
            // chord 37 gives (0.37 + 0.38) / 2 = 0.375; when no chord is that close, both the
            // result and minDistance stay null.
            double x0, y0, x1, y1, t, t2;
            var result = (double?)null;
            minDistance = null;

            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x0, out y0, starPoint, firstShift, secondShift, endPoint, t);
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t2);
                double currentMinDistance = RealDistPtLineSegment(clickPoint, new Point(x0, y0), new Point(x1, y1));
                if (currentMinDistance < minDistanceForSegmentHit && currentMinDistance < (minDistance ?? Double.MaxValue))
                {
                    minDistance = currentMinDistance;
                    result = (t + t2) / 2;
                }
            }
            return result;
        }

        /// <summary>
        /// Samples 101 points, t = 0 to 1 inclusive, and returns the t of the nearest one; if even
        /// the nearest is more than 50 units away, both outputs become null. It measures to sample
        /// points rather than chords, and its reach is fixed at 50.
        /// </summary>
        public static double? AltHitedSegment(Point starPoint, Point firstShift, Point secondShift, Point endPoint, Point clickPoint, out double? minDistance)
        {
            minDistance = null;
            double t, x0, y0, pitagoras;
            double? tWidthMinDistance = null;

            for (var i = 0; i <= SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                Bezier(out x0, out y0, starPoint, firstShift, secondShift, endPoint, t);
                pitagoras = DistanciaPaP(clickPoint, new Point(x0, y0));
                if (pitagoras < (minDistance ?? Double.MaxValue))
                {
                    minDistance = pitagoras;
                    tWidthMinDistance = t;
                }
            }
            if (minDistance > 50)
            {
                minDistance = null;
                tWidthMinDistance = null;
            }

            return tWidthMinDistance;
        }

        /// <summary>
        /// Tests every segment with HitedSegment and keeps the one with the smallest hit distance;
        /// for i = 0, 3, 6, ..., (i + 1) / 3 equals i / 3, the segment index. With no hit it
        /// returns false, segment 0 and position -1.
        /// </summary>
        public static bool HitedCurve(PointCollection path, Point clickPoint, out int segment, out double relativeSegmentPositionHited, double minDistanceForSegmentHit = MinDistanceForSegmentHit)
        {
            double? relativeSegmentPosition, newMinDistance;
            var minDistance = Double.MaxValue;
            segment = 0;
            relativeSegmentPositionHited = -1;
            var somethingFound = false;
            for (int i = 0; i + 3 < path.Count; i = i + 3)
            {
                relativeSegmentPosition = HitedSegment(path[i], path[i + 1], path[i + 2], path[i + 3], clickPoint, minDistanceForSegmentHit, out newMinDistance);
                if (relativeSegmentPosition.HasValue && newMinDistance.Value < minDistance)
                {
                    relativeSegmentPositionHited = relativeSegmentPosition.Value;
                    minDistance = newMinDistance.Value;
                    segment = (i + 1) / 3;
                    somethingFound = true;
                }
            }
            return somethingFound;
        }

        /// <summary>
        /// Same selection as HitedCurve but through AltHitedSegment, so a click within 50 units of
        /// a sample counts and the position returned is a sample t in steps of 0.01.
        /// </summary>
        public static bool AltHitedCurve(PointCollection path, Point clickPoint, out int segment, out double relativeSegmentPositionHited)
        {
            double? relativeSegmentPosition;
            var minDistance = Double.MaxValue;
            var somethingFound = false;
            segment = 0;
            relativeSegmentPositionHited = -1;
            for (int i = 0; i + 3 < path.Count; i = i + 3)
            {
                double? currentMinDistance = 0;
                relativeSegmentPosition = AltHitedSegment(path[i], path[i + 1], path[i + 2], path[i + 3], clickPoint, out currentMinDistance);
                if (relativeSegmentPosition.HasValue && currentMinDistance.Value < minDistance)
                {
                    minDistance = currentMinDistance.Value;
                    relativeSegmentPositionHited = (double)relativeSegmentPosition;
                    segment = (i + 1) / 3;
                    somethingFound = true;
                }
            }
            return somethingFound;
        }

        #region ORIGINAL AddNode

        /// <summary>
        /// A click exactly on a node returns a new collection holding the same points, together
        /// with that node's index. Otherwise the click must be within AltHitedCurve's reach to be
        /// inserted; a miss returns an empty collection with nodePosition -1, which NextPoints and
        /// PreviousPoints read as a point not on the curve.
        /// </summary>
        public static PointCollection AddNode(PointCollection bezier, Point clickPoint, out int nodePosition)
        {
            int segment;
            double relativeSegmentPositionHited;
            List<Point> pointCollection = new List<Point>();
            PointCollection pointsCollection = new PointCollection();
            //Comprobamos que no es un nodo.
            if (IsNode(bezier, clickPoint, out nodePosition))
            {
                foreach (Point point in bezier)
                    pointCollection.Add(point);
                pointsCollection.Points = pointCollection;
                return pointsCollection;
            }
            //Comprobamos que estamos encima de la clickPoint.
            else if (AltHitedCurve(bezier, clickPoint, out segment, out relativeSegmentPositionHited))
                return AddNode(bezier, clickPoint, segment, relativeSegmentPositionHited, out nodePosition);
            else
                return new PointCollection();
        }

        /// <summary>
        /// Checks only the node slots 0, 3, 6, ... with exact Point equality, so a click a fraction
        /// of a unit away is not a node.
        /// </summary>
        private static bool IsNode(PointCollection bezier, Point clickPoint, out int nodePosition)
        {
            for (int i = 0; i < bezier.Count; i = i + 3)
            {
                if (bezier[i].Equals(clickPoint))
                {
                    nodePosition = i;
                    return true;
                }
            }
            nodePosition = -1;
            return false;
        }

        ///<summary>
        ///Añade un nodo en el segmento en el que se ha pinchado y calcula los shifts en que se subdivide
        ///ese segmento.
        ///</summary>
        public static PointCollection AddNode(PointCollection path, Point clickPoint, int segment, double relativeSegmentPositionHited, out int addedPosition)
        {
            // Splits segment number segment at relativeSegmentPositionHited and places clickPoint
            // itself as the new node between the two halves; the shifts come from the split
            // parameter, so the node is clickPoint even where the curve point at that t differs
            // slightly.
            Point newFirstShift;
            Point newSecondShift;
            Point oldFirstShift;
            Point oldSecondShift;
            List<Point> pointCollection = new List<Point>();
            PointCollection pointsCollection = new PointCollection();
            if (IsNode(path, clickPoint, out addedPosition))
            {
                foreach (Point point in path)
                    pointCollection.Add(point);
                pointsCollection.Points = pointCollection;
                return pointsCollection;
            }
            else
                CalculateNode(path, segment, relativeSegmentPositionHited, out oldSecondShift, out newSecondShift, out newFirstShift, out oldFirstShift);


            //Reconstrucción de la curva con el punto clickPoint insertado como nodo en el segmento pinchado.
            pointCollection.Add(path.StartPoint);
            // The outputs arrive reordered through CalculateNode and DeCasteljau. oldSecondShift
            // holds the left half's first control point and oldFirstShift its second;
            // newFirstShift holds the right half's first control point and newSecondShift its
            // second. They are written below in that order.
            for (int i = 1; i + 2 < path.Count; i = i + 3)
            {
                // i walks the first shift of each segment (1, 4, 7, ...), so i / 3 is that
                // segment's index.
                if (i / 3 == segment)
                {
                    pointCollection.Add(oldSecondShift);
                    pointCollection.Add(oldFirstShift);
                    pointCollection.Add(clickPoint);
                    pointCollection.Add(newFirstShift);
                    pointCollection.Add(newSecondShift);
                    pointCollection.Add(path[i + 2]);
                    // Index of the new node: segment 0 puts it at 3 and segment 1 at 6, because
                    // the segments before it are copied unchanged.
                    addedPosition = i + 2;
                }
                else
                {
                    pointCollection.Add(path[i]);
                    pointCollection.Add(path[i + 1]);
                    pointCollection.Add(path[i + 2]);
                }
            }
            // If segment is outside the path's range, the copy is unchanged and addedPosition
            // keeps the -1 set by IsNode.
            pointsCollection.Points = pointCollection;
            return pointsCollection;
        }
        #endregion


        /// <summary>
        /// Forwards the four points of the chosen segment to the four-output DeCasteljau; the out
        /// parameters are bound by position, not by their names, so callers must follow the order
        /// AddNode uses.
        /// </summary>
        public static void CalculateNode(PointCollection path, int segment, double relativeSegmentPositionHited, out Point oldFirstShift, out Point oldSecondShift,
            out Point newFirstShift, out Point newSecondShift)
        {
            StaticBezier.DeCasteljau(out oldFirstShift, out newSecondShift, out newFirstShift, out oldSecondShift, path[segment * 3], path[segment * 3 + 1],
                path[segment * 3 + 2], path[segment * 3 + 3], relativeSegmentPositionHited);
        }

        /// <summary>
        /// One de Casteljau step at t: a1/b1, a2/b2 and a21/b21 interpolate the control polygon,
        /// and ncp1 and ncp2 interpolate those. The left half is sp, ncpl, ncp1, P(t) and the right
        /// half is P(t), ncp2, ncpr, ep; P(t) itself is not returned by this overload.
        /// </summary>
        public static void DeCasteljau(out Point ncpl, out Point ncp1, out Point ncp2, out Point ncpr, Point sp, Point cp1, Point cp2, Point ep, double t)
        {
            double a1, a2, a21, b1, b2, b21;
            a1 = sp.X + t * (cp1.X - sp.X);
            a2 = cp1.X + t * (cp2.X - cp1.X);
            a21 = cp2.X + t * (ep.X - cp2.X);
            b1 = sp.Y + t * (cp1.Y - sp.Y);
            b2 = cp1.Y + t * (cp2.Y - cp1.Y);
            b21 = cp2.Y + t * (ep.Y - cp2.Y);
            ncpl = new Point(a1, b1);
            ncp1 = new Point(a1 + t * (a2 - a1), b1 + t * (b2 - b1));
            ncp2 = new Point(a2 + t * (a21 - a2), b2 + t * (b21 - b2));
            ncpr = new Point(a21, b21);
        }

        /// <summary>
        /// Same as the four-output overload, plus npt, the curve point at t. Example at t = 0.5
        /// with (0,0), (0,10), (10,10), (10,0): ncpl (0,5), ncp1 (2.5,7.5), ncp2 (7.5,7.5), ncpr
        /// (10,5) and npt (5,7.5), which matches Bezier at 0.5.
        /// </summary>
        public static void DeCasteljau(out Point ncpl, out Point ncp1, out Point npt, out Point ncp2, out Point ncpr, Point sp, Point cp1, Point cp2, Point ep, double t)
        {
            double a1, a2, a21, ncpx, b1, b2, b21, ncpy;
            a1 = sp.X + t * (cp1.X - sp.X);
            a2 = cp1.X + t * (cp2.X - cp1.X);
            a21 = cp2.X + t * (ep.X - cp2.X);
            b1 = sp.Y + t * (cp1.Y - sp.Y);
            b2 = cp1.Y + t * (cp2.Y - cp1.Y);
            b21 = cp2.Y + t * (ep.Y - cp2.Y);
            ncpl = new Point(a1, b1);
            ncp1 = new Point(a1 + t * (a2 - a1), b1 + t * (b2 - b1));
            ncp2 = new Point(a2 + t * (a21 - a2), b2 + t * (b21 - b2));
            ncpr = new Point(a21, b21);
            ncpx = ncp1.X + t * (ncp2.X - ncp1.X);
            ncpy = ncp1.Y + t * (ncp2.Y - ncp1.Y);
            npt = new Point(ncpx, ncpy);
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas inferior de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static Point Inferior(PointCollection bezier)
        {
            // BezierContent's outputs are bound by position, so up here receives the maximum-y
            // sample, the lowest point on screen.
            Point left, bottom, right, up;
            BezierContent(bezier, out left, out bottom, out right, out up);
            return up;
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas superior de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static Point Superior(PointCollection bezier)
        {
            // By the same positional binding, bottom here receives the minimum-y sample, the
            // highest point on screen.
            Point left, bottom, right, up;
            BezierContent(bezier, out left, out bottom, out right, out up);
            return bottom;
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas izquierda de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static Point MasIzquierda(PointCollection bezier)
        {
            // Leftmost sample, at the same 0.01 step as BezierContent, so the final node is not
            // among the candidates.
            Point left, bottom, right, up;
            BezierContent(bezier, out left, out bottom, out right, out up);
            return left;
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas derecha de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static Point MasDerecha(PointCollection bezier)
        {
            Point left, bottom, right, up;
            BezierContent(bezier, out left, out bottom, out right, out up);
            return right;
        }

        /// <summary>
        /// Resuelve un sistema de tres ecuaciones con tres incognitas, "X * a1 + Y * b1 + Z * c1 = d1" , "X * a2 + Y * b2 + Z * c2 = d2" , "X * a3 + Y * b3 + Z * c3 = d3"
        /// </summary>
        public static bool Ecuacion3Incognitas(double a1, double b1, double c1, double d1,
                                         double a2, double b2, double c2, double d2,
                                         double a3, double b3, double c3, double d3, out double x, out double y, out double z)
        {
            // Gaussian elimination with a1 as pivot: rows 2 and 3 are reduced by a2/a1 and a3/a1,
            // row 3 is then reduced by the new row 2, and back substitution gives z, y and x. When
            // a1 or either later pivot is exactly 0, it returns false with all three set to 0.
            if (a1 != 0 && (b2 - (a2 * b1) / a1) != 0 && ((c3 - (a3 * c1) / a1) - (b3 - (a3 * b1) / a1) * (c2 - (a2 * c1) / a1) / (b2 - (a2 * b1) / a1)) != 0)
            {
                z = ((d3 - (a3 * d1) / a1) - (b3 - (a3 * b1) / a1) * (d2 - (a2 * d1) / a1) / (b2 - (a2 * b1) / a1)) /
                    ((c3 - (a3 * c1) / a1) - (b3 - (a3 * b1) / a1) * (c2 - (a2 * c1) / a1) / (b2 - (a2 * b1) / a1));
                y = ((d2 - (a2 * d1) / a1) - (c2 - (a2 * c1) / a1) * z) / (b2 - (a2 * b1) / a1);
                x = (d1 - b1 * y - c1 * z) / a1;
                return true;
            }
            else
            {
                x = 0;
                y = 0;
                z = 0;
                return false;
            }

        }

        #region Creación o arreglo de curvas.
        #region Mejora de la curva bezier por mínimos cuadrados.
        /// <summary>
        /// Devuelve el error medio de la aproximación y en los parámetros out, los shifts que dan la curva más cercana a la que representan los puntos introducidos.
        /// </summary>
        /// <param name="puntosIntroducidos"></param>
        /// <param name="startPoint"></param>
        /// <param name="shiftPoint1"></param>
        /// <param name="shiftPoint2"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        public static double BestBezier(List<Point> puntosIntroducidos, out Point startPoint, out Point shiftPoint1, out Point shiftPoint2, out Point endPoint)
        {
            /*
             * Se trata de encontrar  los puntos de control de la curva de Bezier que mejor represente a la curva dibujada por el usuario, y que coincida en los puntos
             * inicial y final.
             * 
             * Metodo basado en mínimos cuadrados.
             * 
             * La ecuación de la curva es:
             * 
             * ax(t^3) + bx(t^2) + cx(t) + dx = x(t)  (en 'x') y ay(t^3) + by(t^2) + cy(t) + dy = y(t) (en 'y')
             * 
             * d es el punto inicial, y el punto final fija a + b + c. Para cada par de puntos intermedios introducidos se resuelve el sistema de tres
             * ecuaciones, con t proporcional a la longitud acumulada de los puntos introducidos, y se calcula el error medio entre la curva obtenida
             * y los puntos introducidos. Se queda la curva con menor error.
             */

            List<double> length = new List<double>();
            //Debe de haber mínimo cuatro puntos.
            if (puntosIntroducidos.Count > 3)
            {
                // Only the end points are fixed; in power form d is the start, and a + b + c must
                // equal end - start, which is the third row of both systems.
                startPoint = puntosIntroducidos[0];
                endPoint = puntosIntroducidos[puntosIntroducidos.Count - 1];
                Point ancestor = startPoint;
                /*
                 * length contiene la longitud acumulada de los puntos introducidos por el usuario, ya que es necesario
                 * calcular un t en proporción a estos puntos.
                 */
                foreach (Point p in puntosIntroducidos)
                {
                    // length[k] is the polyline length up to point k; e.g. points (0,0), (3,4),
                    // (3,10) give 0, 5 and 11.
                    if (length.Count > 0)
                    {
                        //Se calcula la acumulada y se introduce la longittud en la lista.
                        double x = (ancestor.X - p.X);
                        double y = (ancestor.Y - p.Y);
                        double z = Math.Sqrt(x * x + y * y);
                        z = z + length[length.Count - 1];
                        length.Add(z);
                    }
                    else
                        length.Add(0);
                    ancestor = p;
                }

                //Coeficientes de la mejor curva encontrada.
                double bestBx = 0, bestCx = 0, bestBy = 0, bestCy = 0;

                //Índice del último punto.
                int max = puntosIntroducidos.Count - 1;

                //Error medio máximo admitido, solo se aceptan curvas con un error menor.
                double error = 10;
                // Tries every pair of interior indices a < b, each pinned at t = length / total.
                // With n points there are about n² / 2 pairs, each checked against all points, so
                // the cost grows like n³; with exactly 4 points only a = 1, b = 2 is tried.
                for (int a = 1; a < max - 1; a++)
                {
                    for (int b = a + 1; b < max; b++)
                    {
                        double distance = length[max];
                        double distancePointA = length[a];
                        double distancePointB = length[b];

                        Point pointA = puntosIntroducidos[a];
                        Point pointB = puntosIntroducidos[b];


                        // A repeated start point gives relPointA 0, which makes a1 zero, so that
                        // pair's system is rejected.
                        double relPointA = distancePointA / distance;
                        double relPointB = distancePointB / distance;

                        double ax, bx, cx, ay, by, cy;

                        //Resolvemos el sistema para obtener las incognitas
                        if (Ecuacion3Incognitas(relPointA * relPointA * relPointA, relPointA * relPointA, relPointA, pointA.X - startPoint.X,
                                                relPointB * relPointB * relPointB, relPointB * relPointB, relPointB, pointB.X - startPoint.X,
                                                1, 1, 1, endPoint.X - startPoint.X, out ax, out bx, out cx))
                        {
                            // Same rows with the Y values; the coefficient matrix is identical to
                            // the X system, so both succeed or fail together.
                            if (Ecuacion3Incognitas(relPointA * relPointA * relPointA, relPointA * relPointA, relPointA, pointA.Y - startPoint.Y,
                                                relPointB * relPointB * relPointB, relPointB * relPointB, relPointB, pointB.Y - startPoint.Y,
                                                1, 1, 1, endPoint.Y - startPoint.Y, out ay, out by, out cy))
                            {
                                double sumError = 0;
                                // Mean distance between each input point and the curve at its own
                                // t. The last point is left out of the sum but counted in the
                                // divisor max; its error would be 0 anyway, since t = 1 gives the
                                // end point.
                                for (int i = 0; i < max; i++)
                                {
                                    //Calculamos la distancia entre el punto teórico de la curva y el real de la grafica del
                                    //usuario.
                                    double reference = length[i] / length[max];
                                    double x2 = ax * reference * reference * reference + bx * reference * reference + cx * reference + startPoint.X;
                                    double y2 = ay * reference * reference * reference + by * reference * reference + cy * reference + startPoint.Y;
                                    double dx = x2 - puntosIntroducidos[i].X;
                                    double dy = y2 - puntosIntroducidos[i].Y;
                                    sumError = sumError + Math.Sqrt(dx * dx + dy * dy);
                                }
                                double averageError = sumError / max;
                                // Only fits with a mean error below the best so far are kept,
                                // starting from 10; if none qualifies, all coefficients stay 0.
                                if (averageError < error)
                                {
                                    error = averageError;
                                    bestBx = bx;
                                    bestCx = cx;
                                    bestBy = by;
                                    bestCy = cy;
                                }
                            }
                        }
                    }
                }
                // Converts the power form back to control points: C = 3(P1 - P0) gives P1 = P0 + C
                // / 3, and B = 3(P2 - P1) - C gives P2 = P1 + (B + C) / 3. With no accepted fit,
                // both shifts equal the start point and 10 is returned.
                shiftPoint1 = new Point(bestCx / 3 + startPoint.X, bestCy / 3 + startPoint.Y);
                shiftPoint2 = new Point(((bestBx + bestCx) / 3) + shiftPoint1.X, ((bestBy + bestCy) / 3) + shiftPoint1.Y);
                return error;
            }
            else if (puntosIntroducidos.Count > 1)
            {
                // Two or three points: a straight segment with the shifts on the ends, reported
                // with zero error.
                startPoint = puntosIntroducidos[0];
                shiftPoint1 = puntosIntroducidos[0];
                shiftPoint2 = puntosIntroducidos[puntosIntroducidos.Count - 1];
                endPoint = puntosIntroducidos[puntosIntroducidos.Count - 1];
                return 0;
            }
            else
            {
                // No points or one point: default points and -1.
                startPoint = new Point();
                shiftPoint1 = new Point();
                shiftPoint2 = new Point();
                endPoint = new Point();
                return -1;
            }
        }

        #endregion

        #region Nuevo algoritmo

        /// <summary>
        /// Returns the part of the path from point to the end. The start and the last point are
        /// used as they are; any other point goes through AddNode, which inserts it as a node when
        /// it is on the curve. Example with 7 points and point at node 3: index 3, then the triple
        /// 4, 5, 6.
        /// </summary>
        public static PointCollection NextPoints(PointCollection pointCollection, Point point)
        {
            List<Point> points = new List<Point>();
            PointCollection curvePoints = null;
            int position;
            if (point.Equals(pointCollection.StartPoint))
                position = 0;
            else if (point.Equals(pointCollection.Last))
                position = pointCollection.Count - 1;
            else
                pointCollection = AddNode(pointCollection, point, out position);
            // A miss in AddNode leaves an empty collection and position -1, so nothing is added
            // and null is returned; a point equal to Last gives a single-point collection.
            if (position > 0)
                points.Add(pointCollection[position]);
            else if (pointCollection.Count > 0)
                points.Add(pointCollection.StartPoint);
            for (position = position + 1; position + 3 <= pointCollection.Count; position = position + 3)
            {
                points.Add(pointCollection[position]);
                points.Add(pointCollection[position + 1]);
                points.Add(pointCollection[position + 2]);
            }
            if (points.Count > 0)
                curvePoints = new PointCollection(points);
            return curvePoints;
        }

        /// <summary>
        /// Returns the path from the start up to and including point. A point at the start sets
        /// position -1, so the copy is empty, and a point not on the curve gives an empty
        /// collection through AddNode's -1. Example with 7 points and point at node 3: indices 0 to
        /// 3.
        /// </summary>
        public static PointCollection PreviousPoints(PointCollection pointCollection, Point point)
        {
            if (pointCollection == null || pointCollection.GetPoints.Count < 4)
                return new PointCollection();
            List<Point> puntosCurva = new List<Point>();
            PointCollection curvaX = new PointCollection();
            int position;
            if (point.Equals(pointCollection.StartPoint))
                position = -1;
            else if (point.Equals(pointCollection.Last))
                position = pointCollection.Count - 1;
            else
                pointCollection = AddNode(pointCollection, point, out position);
            for (int i = 0; i <= position; i++)
                puntosCurva.Add(pointCollection[i]);
            curvaX.Points = puntosCurva;
            return curvaX;
        }

        /// <summary>
        /// Cuts at firstPoint keeping what comes before it, then keeps what follows secondPoint on
        /// that piece. If that prefix is empty or NextPoints returns null, the same is tried with
        /// the two points swapped; null is returned when neither order works.
        /// </summary>
        internal static PointCollection BetweenPoints(PointCollection pointCollection, Point firstPoint, Point secondPoint)
        {
            PointCollection betweenPath = new PointCollection();
            betweenPath = PreviousPoints(pointCollection, firstPoint);
            betweenPath = betweenPath.Count > 0 ? NextPoints(betweenPath, secondPoint) : null;
            if (betweenPath == null)
            {
                betweenPath = PreviousPoints(pointCollection, secondPoint);
                betweenPath = betweenPath.Count > 0 ? NextPoints(betweenPath, firstPoint) : null;
            }
            return betweenPath;
        }

        /// <summary>
        /// Extracts the piece between the two points with the same two orders as BetweenPoints,
        /// then samples each of its segments at t = 0 to 0.99, 100 points per segment, so the
        /// piece's final end point is not included.
        /// </summary>
        internal static List<Point> RealPointsBetweenPointsInCurve(PointCollection pointCollection, Point firstPoint, Point secondPoint)
        {
            List<Point> RealPoints = new List<Point>();
            PointCollection curvePoints = new PointCollection();
            curvePoints = PreviousPoints(pointCollection, firstPoint);
            curvePoints = curvePoints.Count > 0 ? NextPoints(curvePoints, secondPoint) : null;
            if (curvePoints == null)
            {
                curvePoints = PreviousPoints(pointCollection, secondPoint);
                curvePoints = curvePoints.Count > 0 ? NextPoints(curvePoints, firstPoint) : null;
            }
            if (curvePoints == null)
                return RealPoints;
            for (int i = 0; i + 3 < curvePoints.Count; i = i + 3)
            {
                double x, y;
                Point sPoint, fShift, sShift, ePoint;
                sPoint = curvePoints[i];
                fShift = curvePoints[i + 1];
                sShift = curvePoints[i + 2];
                ePoint = curvePoints[i + 3];
                for (int j = 0; j < SegmentDivisionIteration; j++)
                {
                    double t = j * 0.01;
                    double t2 = (j + 1) * 0.01;
                    Bezier(out x, out y, sPoint, fShift, sShift, ePoint, t);
                    RealPoints.Add(new Point(x, y));
                }
            }
            return RealPoints;
        }

        /// <summary>
        /// 100 samples at t = 0 to 0.99; t = 1 is left out, so the samples of consecutive segments
        /// join without repeating the shared node.
        /// </summary>
        public static List<Point> RealPointsInSegment(Point startPoint, Point firstShift, Point secondShift, Point endPoint)
        {
            List<Point> returnPoints = new List<Point>();
            double t, t2, x, y;
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                returnPoints.Add(new Point(x, y));
            }
            return returnPoints;
        }

        /// <summary>
        /// Return the closest point to a defined imaginary line. 
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="firstLinePoint"></param>
        /// <param name="secondLinePoint"></param>
        /// <returns></returns>
        public static Point ClosestPointToLine(PointCollection bezier, Point firstLinePoint, Point secondLinePoint)
        {
            // Steps along the line from firstLinePoint in hundredths, stopping at 99%, so
            // secondLinePoint itself is never tested. For each step it takes ClosestPoint on the
            // curve, and the curve point nearest to its own line sample wins. The cost is 100
            // ClosestPoint calls, each sampling every segment 100 times.
            double minDistance = Double.MaxValue;
            double distance;
            Point aPointToTest = new Point();
            Point closestPoint = new Point();
            Point curvePoint;
            double xContainer = secondLinePoint.X - firstLinePoint.X;
            double yContainer = secondLinePoint.Y - firstLinePoint.Y;

            //The line from firstLinePoint to secondLinePoint is walked to get the curve point with the least distance to it.
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                aPointToTest.X = firstLinePoint.X + (i / 100d) * xContainer;
                aPointToTest.Y = firstLinePoint.Y + (i / 100d) * yContainer;
                curvePoint = ClosestPoint(bezier, aPointToTest);
                distance = DistanciaPaP(curvePoint, aPointToTest);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    closestPoint.X = curvePoint.X;
                    closestPoint.Y = curvePoint.Y;
                }
            }
            return closestPoint;
        }

        /// <summary>
        /// Devuelve el rectangulo que abarca a la curva.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        public static Rect BezierContent(PointCollection bezier, out Point left, out Point top, out Point right, out Point bottom)
        {
            // Samples every segment at t = 0 to 0.99 and tracks the extreme coordinates, so the
            // final node at t = 1 is not sampled. Strict comparisons keep the first sample on
            // ties, and top is the sample with the smallest y.
            Rect contentBezier;
            double x, y, t;
            double minX = Double.MaxValue;
            double maxX = Double.MinValue;
            double minY = Double.MaxValue;
            double maxY = Double.MinValue;
            left = new Point();
            top = new Point();
            right = new Point();
            bottom = new Point();
            for (int i = 0; i + 3 < bezier.Count; i = i + 3)
            {
                for (int j = 0; j < SegmentDivisionIteration; j++)
                {
                    t = j * 0.01;
                    Bezier(out x, out y, bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], t);
                    if (x < minX)
                    {
                        minX = x;
                        left = new Point(x, y);
                    }
                    if (y < minY)
                    {
                        minY = y;
                        top = new Point(x, y);
                    }
                    if (x > maxX)
                    {
                        maxX = x;
                        right = new Point(x, y);
                    }
                    if (y > maxY)
                    {
                        maxY = y;
                        bottom = new Point(x, y);
                    }
                }
            }
            contentBezier = new Rect(new Point(minX, minY), new Point(maxX, maxY));
            return contentBezier;
        }

        /// <summary>
        /// Concatenates the crossings of every segment with the segment p1-p2, in path order.
        /// </summary>
        public static List<Point> SegmentIntersection(PointCollection bezier, Point p1, Point p2)
        {
            List<Point> intersections = new List<Point>();
            for (int i = 0; i + 3 < bezier.Count; i = i + 3)
            {
                intersections.AddRange(SegmentIntersection(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], p1, p2));
            }
            return intersections;
        }

        /// <summary>
        /// Intersects p1-p2 with each of the 100 chords; because chord ends are included in the
        /// test, a crossing exactly at a joint between chords appears twice.
        /// </summary>
        public static List<Point> SegmentIntersection(Point startPoint, Point firstShift, Point secondShift, Point endPoint, Point p1, Point p2)
        {
            List<Point> intersections = new List<Point>();
            double t, t2, x, y, xt, yt;
            for (int i = 0; i < SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                t2 = (i + 1) * 0.01;
                Bezier(out x, out y, startPoint, firstShift, secondShift, endPoint, t);
                Bezier(out xt, out yt, startPoint, firstShift, secondShift, endPoint, t2);
                Nullable<Point> intersection = SegmentsIntersection(new Point(x, y), new Point(xt, yt), p1, p2);
                if (intersection.HasValue)
                    intersections.Add(intersection.Value);
            }
            return intersections;
        }

        public static Nullable<Point> SegmentsIntersection(Point Segmento1Punto1, Point Segmento1Punto2, Point Segmento2Punto1, Point Segmento2Punto2)
        {
            // Parametric test: resultantea is the position along segment 1 and resultanteb the
            // position along segment 2, and both must lie within 0..1 inclusive. Example:
            // (0,0)-(10,0) against (5,-5)-(5,5) gives denominator 100, ua = ub = 50, both ratios
            // 0.5 and the point (5,0). Parallel and overlapping segments both return null.
            double denominator = ((Segmento2Punto2.Y - Segmento2Punto1.Y) * (Segmento1Punto2.X - Segmento1Punto1.X) - (Segmento2Punto2.X - Segmento2Punto1.X) * (Segmento1Punto2.Y - Segmento1Punto1.Y));
            double ua = ((Segmento2Punto2.X - Segmento2Punto1.X) * (Segmento1Punto1.Y - Segmento2Punto1.Y) - (Segmento2Punto2.Y - Segmento2Punto1.Y) * (Segmento1Punto1.X - Segmento2Punto1.X));
            double ub = ((Segmento1Punto2.X - Segmento1Punto1.X) * (Segmento1Punto1.Y - Segmento2Punto1.Y) - (Segmento1Punto2.Y - Segmento1Punto1.Y) * (Segmento1Punto1.X - Segmento2Punto1.X));

            if (denominator == 0)
            {
                if (ua == 0 && ub == 0)
                {
                    return null;//COINCIDENTES
                }
                else return null;//PARALELAS
            }
            double resultantea = ua / denominator;
            double resultanteb = ub / denominator;
            if (resultantea >= 0 && resultantea <= 1 && resultanteb >= 0 && resultanteb <= 1)
            {
                return new Point() { X = Segmento1Punto1.X + resultantea * (Segmento1Punto2.X - Segmento1Punto1.X), Y = Segmento1Punto1.Y + resultantea * (Segmento1Punto2.Y - Segmento1Punto1.Y) };
            }
            else return null; //NO ATRAVIESA
        }

        /// <summary>
        /// Each crossing with l1-l2 is inserted as a node and the tail from it is kept; a crossing
        /// exactly equal to l1 or l2 is dropped, one occurrence each. Every tail is cut from the
        /// unmodified path, so the list holds one tail per crossing in crossing order, and a tail
        /// can be null when NextPoints misses.
        /// </summary>
        public static List<PointCollection> DivisionBezier(PointCollection bezier, Point l1, Point l2)
        {
            List<PointCollection> bezierList = new List<PointCollection>();
            PointCollection daughterPath = new PointCollection();
            List<Point> intersections = SegmentIntersection(bezier, l1, l2);
            intersections.Remove(l1);
            intersections.Remove(l2);
            int position;
            foreach (Point p in intersections)
            {
                daughterPath = AddNode(bezier, p, out position);
                daughterPath = NextPoints(daughterPath, p);
                bezierList.Add(daughterPath);
            }
            return bezierList;
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas derecha de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point MasDerecha(PointCollection bezier, double posicion)
        {
            // posicion 0 gives the plain rightmost sample. For a positive posicion, the path is
            // cut at that sample and the tail is split where it crosses the line from there to the
            // end. posicion then picks the rightmost sample of one piece by 1-based index, rounded
            // by Convert.ToInt16 (1.6 gives index 1). Asking for more than there are pieces gives
            // the default Point.
            Point value;
            if (posicion == 0)
                value = MasDerecha(bezier);
            else if (posicion > 0)
            {
                Point first = MasDerecha(bezier);
                List<Point> points = new List<Point>();
                List<PointCollection> paths = DivisionBezier(NextPoints(bezier, first), first, bezier.Last);
                if (paths.Count < posicion)
                    return new Point();
                foreach (PointCollection path in paths)
                {
                    points.Add(MasDerecha(path));
                }
                points = points.OrderByDescending((Point) => { return Point.X; }).ToList();
                value = points[Convert.ToInt16(posicion) - 1];
            }
            else
            {
                // A negative posicion works on the part of the path before the rightmost sample
                // instead of the tail.
                Point first = MasDerecha(bezier);
                List<Point> points = new List<Point>();
                List<PointCollection> paths = DivisionBezier(PreviousPoints(bezier, first), first, bezier.Last);
                if (paths.Count < -posicion)
                    return new Point();
                foreach (PointCollection path in paths)
                {
                    points.Add(MasDerecha(path));
                }
                points = points.OrderByDescending((Point) => { return Point.X; }).ToList();
                value = points[Convert.ToInt16(-posicion) - 1];
            }
            return value;
        }

        /// <summary>
        /// Devuelve la coordenada del punto mas izquierda de la curva bezier.
        /// </summary>
        /// <param name="bezier"></param>
        /// <param name="posicion"></param>
        /// <returns></returns>
        internal static Point MasIzquierda(PointCollection bezier, double posicion)
        {
            // Same scheme as the positional MasDerecha, using leftmost samples.
            Point value;
            if (posicion == 0)
                value = MasIzquierda(bezier);
            else if (posicion > 0)
            {
                Point first = MasIzquierda(bezier);
                List<Point> points = new List<Point>();
                List<PointCollection> paths = DivisionBezier(NextPoints(bezier, first), first, bezier.Last);
                if (paths.Count < posicion)
                    return new Point();
                foreach (PointCollection path in paths)
                    points.Add(MasIzquierda(path));
                points = points.OrderBy((Point) => { return Point.X; }).ToList();
                value = points[Convert.ToInt16(posicion) - 1];
            }
            else
            {
                Point first = MasIzquierda(bezier);
                List<Point> points = new List<Point>();
                List<PointCollection> paths = DivisionBezier(PreviousPoints(bezier, first), first, bezier.Last);
                if (paths.Count < -posicion)
                    return new Point();
                foreach (PointCollection path in paths)
                    points.Add(MasIzquierda(path));
                points = points.OrderBy((Point) => { return Point.X; }).ToList();
                value = points[Convert.ToInt16(-posicion) - 1];
            }

            return value;
        }

        /// <summary>
        /// The sample farthest from the segment joining the start and the last point, measured to
        /// the bounded segment; an empty path gives the default Point.
        /// </summary>
        public static Point MaxDistancia(PointCollection bezier)
        {
            Point value = new Point();
            if (bezier.Count > 0)
                value = FarestPoint(bezier, bezier.StartPoint, bezier.Last);
            return value;
        }


        /// <summary>
        /// Same search with the signed distance, so only samples above the start-to-end line on
        /// screen can be chosen.
        /// </summary>
        public static Point MaxDistanciaSuperior(PointCollection bezier)
        {
            Point value = new Point();
            if (bezier.Count > 0)
                value = FarestPointSuperior(bezier, bezier.StartPoint, bezier.Last);
            return value;
        }

        /// <summary>
        /// Obtiene la coordenada del punto mas alejado de la recta definida por point1 y point2.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        private static Point FarestPoint(PointCollection bezier, Point point1, Point point2)
        {
            // Starts from maxDistance 0 and the start point, so a path lying along the segment
            // returns its start.
            double distance;
            double maxDistance = 0;
            Point farestPoint = new Point(bezier.StartPoint.X, bezier.StartPoint.Y);
            Point fPoint;
            for (int i = 0; i + 3 < bezier.Count; i = i + 3)
            {
                distance = MaxDistanceToSegment(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], point1, point2, out fPoint);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farestPoint.X = fPoint.X;
                    farestPoint.Y = fPoint.Y;
                }
            }
            return farestPoint;
        }

        /// <summary>
        /// Obtiene la coordenada del punto mas alejado de la recta definida por point1 y point2 teniendo en cuenta si el punto está debajo o encima de la recta y respetando
        /// el límite de distancia de la curva en ambas direcciones.
        /// </summary>
        /// <param name="bezier"></param>
        /// <returns></returns>
        private static Point FarestPointSuperior(PointCollection bezier, Point point1, Point point2)
        {
            // Samples below the line get negative distances and never beat the initial 0; if every
            // sample lies on or below the line, the start point is returned.
            double distance;
            double maxDistance = 0;
            Point farestPoint = new Point(bezier.StartPoint.X, bezier.StartPoint.Y);
            Point fPoint;
            for (int i = 0; i + 3 < bezier.Count; i = i + 3)
            {
                distance = MaxDistanceToSegmentUpperSigned(bezier[i], bezier[i + 1], bezier[i + 2], bezier[i + 3], point1, point2, out fPoint);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farestPoint.X = fPoint.X;
                    farestPoint.Y = fPoint.Y;
                }
            }
            return farestPoint;
        }

        /// <summary>
        /// Samples t = 0 to 1 inclusive (101 points) and keeps the largest signed distance above 0.
        /// </summary>
        private static double MaxDistanceToSegmentUpperSigned(Point starPoint, Point firstShift, Point secondShift, Point endPoint, Point point1, Point point2, out Point farestPoint)
        {
            double x1, y1, t, distance, maxDistance = 0;
            farestPoint = new Point(starPoint.X, starPoint.Y);
            for (int i = 0; i <= SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t);
                distance = RealDistPtLineSegmentUpperSigned(new Point(x1, y1), point1.X, point1.Y, point2.X, point2.Y);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farestPoint.X = x1;
                    farestPoint.Y = y1;
                }
            }
            return maxDistance;
        }

        /// <summary>
        /// Same sampling with the unsigned distance to the bounded segment, which falls back to the
        /// nearer end when the foot lies outside it.
        /// </summary>
        private static double MaxDistanceToSegment(Point starPoint, Point firstShift, Point secondShift, Point endPoint, Point point1, Point point2, out Point farestPoint)
        {
            double x1, y1, t, distance, maxDistance = 0;
            farestPoint = new Point(starPoint.X, starPoint.Y);
            for (int i = 0; i <= SegmentDivisionIteration; i++)
            {
                t = i * 0.01;
                Bezier(out x1, out y1, starPoint, firstShift, secondShift, endPoint, t);
                distance = RealDistPtLineSegment(new Point(x1, y1), point1, point2);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    farestPoint.X = x1;
                    farestPoint.Y = y1;
                }
            }
            return maxDistance;
        }

        #endregion
        #endregion
    }
}
