/*
 * Holds one treatment plan for a study: a base tracing filled from the parent study, a working
 * tracing that simulations edit, and a table of per-type values. The Break methods split one
 * structure's point list into two pieces that meet through straight segments and store them in
 * SeveralPointCollection. The matching Unbreak methods cut those joining segments back out to
 * rebuild a single list, so they depend on the exact layout the Break methods produce.
 * BreakMaxillary reads the landmark that GenerateENS creates, so GenerateENS has to run first
 * unless a point with that GUID is already present. PendingPointsForReportCompleted tries to add
 * the points a report depends on and returns those still missing.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Commons.ScriptCommons;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
using Draw = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.Draw;

#endregion

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Elemento básico para un tratamiento ortodóntico, vto, sto, 
    /// crecimiento según el tipo elegido.
    /// Este a la vez complementa a cephalometry, a la cuál puede dereferenciar.
    /// </summary>
    public sealed class Treatment : OrthodonticElement, IStudiable
    {
        #region Attributes

        public byte BoundTaxonomyElement;
        /// <summary>
        /// Keyed by Enum, so keys from different enum types can share one table; a second Add with
        /// the same key would throw, and InitializeVTO only runs once, from the constructor.
        /// </summary>
        private readonly Dictionary<Enum, object> _values = new Dictionary<Enum, object>();
        /// <summary>
        /// Cache for GetTopMaxillaryPoint; GenerateENS also sets it directly when it creates the
        /// landmark.
        /// </summary>
        private DistinctivePointEntity _espinaNasalSuperior;

        #endregion

        #region Constructors

        /// <summary>
        /// Create a new empty treatment of a treatment type
        /// </summary>
        /// <param name="parent">Study parent asociated</param>
        /// <param name="name">Name identification</param>
        /// <param name="treatmentType">Type of Treatment</param>
        public Treatment(Study parent, string name, TreatmentTypeEnum treatmentType)
            : this(parent, null, name, treatmentType, true)
        {
        }

        /// <summary>
        /// Parent and TreatmentType are assigned before Initialize runs, because Initialize reads
        /// Parent.Cephalometry and switches on TreatmentType. With initialize false, both tracings
        /// start empty and Parent is never dereferenced, so only that path accepts a null parent.
        /// </summary>
        public Treatment(Study parent, Cephalometry cephalometry = null, string name = "",
                         TreatmentTypeEnum treatmentType = TreatmentTypeEnum.Invalid, bool initialize = true) : base(null)
        {
            Date = DateTime.Now;
            Name = name;
            Parent = parent;
            TreatmentType = treatmentType;

            if (initialize)
            {
                Initialize(cephalometry);
            }
            else
            {
                BaseCephalometry = new Cephalometry(this);
                Cephalometry = new Cephalometry(this);
            }
        }

        /// <summary>
        /// Inicializador
        /// </summary>
        /// <param name="cephalometry"></param>
        private void Initialize(Cephalometry cephalometry)
        {
            //cephalometry de referencia
            BaseCephalometry = new Cephalometry(this);
            // Clone is called on the study's tracing with the new empty instance as its argument,
            // so BaseCephalometry is filled from Parent.Cephalometry; a null Parent throws here.
            Parent.Cephalometry.Clone(BaseCephalometry);

            // Without a supplied tracing, the working copy is filled from the base in the same
            // way, so both start from the study's tracing.
            if (cephalometry == null)
            {
                Cephalometry = new Cephalometry(this);
                BaseCephalometry.Clone(Cephalometry);
            }
            else
            {
                // A supplied tracing is used as it is, not rebuilt from the base, and Dispose will
                // dispose it together with this treatment.
                Cephalometry = cephalometry;
            }

            // Only VTO needs extra setup; STO and the other types keep an empty Values table.
            switch (TreatmentType)
            {
                //perfiles de tratamientos
                case TreatmentTypeEnum.VTO:
                    InitializeVTO();

                    break;
                case TreatmentTypeEnum.STO:
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the cached landmark, or searches the working tracing's added points for the one
        /// whose bound element's GUID text matches and caches it. When nothing matches, the result
        /// is null and nothing is cached, so the next call searches again.
        /// </summary>
        public DistinctivePointEntity GetTopMaxillaryPoint()
        {
            return _espinaNasalSuperior ??
                   (_espinaNasalSuperior =
                    Cephalometry.AddedDistinctivePoints.FirstOrDefault(
                        e => (e.BoundTaxonomyElement as NewDistinctivePoint).Guid.ToString() == "546a9e32-0e9c-4595-93fa-af1dbe68e38f"));
        }

        /// <summary>
        /// Genera el punto ENS superior en la maxilar, este creado se necesita
        /// para realizar la simulación vectorial en la maxilar, el resto de
        /// simulaciones no requieren de el.
        /// </summary>
        /// <param name="inkCanvas"></param>
        /// <param name="navigationControl"></param>
        public void GenerateENS(Canvas inkCanvas, NavigationControl navigationControl)
        {
            // The same structure that BreakMaxillary and UnbreakMaxillary split and join.
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5");

            // The outline point chosen by StaticBezier.Superior is inserted into the structure and
            // becomes the position of both new landmarks.
            Point pointStructureE = StaticBezier.Superior(structure.PointCollection);

            Cephalometry.InsertControlPointsInStructures(structure, new List<Point> { pointStructureE });

            // Hidden, fixed and unlinked; from now on GetTopMaxillaryPoint returns this instance
            // without searching.
            _espinaNasalSuperior = new DistinctivePointEntity(NewDistinctivePoint.EspinaNasalSuperiorDistinctivePoint,
                                                              Cephalometry)
                                       {
                                           InkCanvasParent = inkCanvas,
                                           IsVisible = false,
                                           IsFix = true,
                                           IsLinked = false,
                                           Position = pointStructureE
                                       };
            Cephalometry.AddDistinctivePointEntity(_espinaNasalSuperior, false);

            // The two-way binding keeps the landmark's Zoom in step with the navigation control's
            // Zoom; a separate Binding is built for each landmark.
            Binding bindZoom = new Binding
                                   {
                                       Path = new PropertyPath(NavigationControl.ZoomProperty),
                                       Source = navigationControl,
                                       Mode = BindingMode.TwoWay
                                   };
            BindingOperations.SetBinding(_espinaNasalSuperior, Entity.ZoomProperty, bindZoom);

            // A second landmark, of the posterior type, at the same position; unlike the first, it
            // gets no InkCanvasParent and IsLinked keeps its default.
            var ENP = new DistinctivePointEntity(NewDistinctivePoint.EspinaNasalSuperiorPosteriorDistinctivePoint,
                                                 Cephalometry)
                          {
                              IsVisible = false,
                              IsFix = true,
                              Position = pointStructureE
                          };
            Cephalometry.AddDistinctivePointEntity(ENP, false);

            bindZoom = new Binding
                           {
                               Path = new PropertyPath(NavigationControl.ZoomProperty),
                               Source = navigationControl,
                               Mode = BindingMode.TwoWay
                           };
            BindingOperations.SetBinding(ENP, Entity.ZoomProperty, bindZoom);
        }

        /// <summary>
        /// Psermite paartir el labio en dos, esto es necesario para realizar 
        /// alguno movimientos vectroiales
        /// </summary>
        public void BreakSymphysis()
        {
            #region

            // Returns early when the structure is already split, so repeated calls keep a single
            // split.
            var structure = Cephalometry.FindStructureFromGuid("866bec2d-fbdc-47bb-86fd-732135162967");
            if (structure.IsServeralPointAssigned)
                return;

            // Start of the cut: the added landmark bound to this GUID.
            DistinctivePointEntity inicio =
                Cephalometry.AddedDistinctivePoints.FirstOrDefault(
                    e => e.BoundTaxonomyElement.Guid == new Guid("b6ceb1e3-9708-4000-bccc-c71a549f52b2"));
            // End of the cut: the anchor with the smallest X among indices 0, 3, 6, …; starting at
            // X = MaxValue lets the first anchor win, and ties keep the earlier one. Example:
            // anchors with X 40, 12, 12, 30 select the one at index 3.
            var punto1 = new Point(double.MaxValue, 0);
            for (int index = 0; index < structure.PointCollection.Count; index += 3)
            {
                Point point = structure.PointCollection[index];
                punto1 = punto1.X <= point.X ? punto1 : point;
            }

            // Both cut positions are inserted before the walk, because the walk only matches
            // anchors lying within 1.01 of them.
            Cephalometry.InsertControlPointsInStructures(structure, new List<Point>
                                                                        {
                                                                            inicio.Position,
                                                                            punto1
                                                                        });
            // iniciado is true from the start anchor until the end anchor, and
            // finalizacionIniciada once the end is reached; first collects the outline outside the
            // cut and second the stretch inside it.
            bool iniciado = false;
            bool finalizacionIniciada = false;
            var first = new List<Point>();
            var second = new List<Point>();

            // j remembers the start anchor so the second piece can be closed back to it.
            Point j = new Point();
            // The list is walked as cubic Bézier data (anchor, control, control, anchor, …), so
            // stepping by three visits anchors; beforePoint and nextPoint are the controls on
            // either side and are only added when they exist.
            for (int index = 0; index < structure.PointCollection.Count; index += 3)
            {
                bool isFirst = false;
                bool isLast = false;
                if (index == 0)
                {
                    isFirst = true;
                }
                // Marks the final anchor, for example index 9 of a 10-point list.
                if (index + 1 >= structure.PointCollection.Count)
                {
                    isLast = true;
                }

                Point beforePoint = isFirst ? new Point() : structure.PointCollection[index - 1];
                Point point = structure.PointCollection[index];
                Point nextPoint = isLast ? new Point() : structure.PointCollection[index + 1];

                if (!iniciado && !finalizacionIniciada)
                {
                    // Start found: first receives the start anchor twice, which opens a straight
                    // segment that the end anchor later completes.
                    if ((point - inicio.Position).Length < 1.01)
                    {
                        iniciado = true;
                        // Forcing isFirst stops the common step below from adding beforePoint to
                        // second, so second begins with the start anchor itself.
                        isFirst = true;


                        first.Add(beforePoint);
                        first.Add(point);
                        first.Add(point);
                        j = point;
                    }
                }

                if (iniciado)
                {
                    // End found: first gets E, which closes its straight segment from S to E.
                    // Second gets beforePoint and E, then E, S, S, a straight segment closing the
                    // piece back to the start. From here on, the end anchor and the rest of the
                    // outline go to first.
                    if ((point - punto1).Length < 1.01)
                    {
                        iniciado = false;
                        finalizacionIniciada = true;
                        isFirst = true;

                        first.Add(point);

                        second.Add(beforePoint);
                        second.Add(point);
                        second.Add(point);
                        second.Add(j);
                        second.Add(j);
                    }
                }

                // Anchors from the start up to just before the end go to second and all others to
                // first. Example: outline A, S, M, E, B gives first …, S, S, E, E, … B and second
                // S, …, M, …, E, E, S, S.
                var final = !finalizacionIniciada && iniciado ? second : first;
                if (!isFirst) final.Add(beforePoint);
                final.Add(point);
                if (!isLast) final.Add(nextPoint);
            }

            // If no anchor lies within 1.01 of the start, second stays empty and first holds the
            // whole outline.
            var several = new List<PointCollection>
                          {
                              new PointCollection(first),
                              new PointCollection(second)
                          };
            structure.SeveralPointCollection = several;

            #endregion
        }

        /// <summary>
        /// Une el labio, para que de nuevo forme una única estructura, restaura un labio
        /// que anteriormente haya sido partido.
        /// </summary>
        public void UnbreakSymphysis()
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("866bec2d-fbdc-47bb-86fd-732135162967");
            if (!structure.IsServeralPointAssigned)
                return;

            // Returns above when the structure is not split; otherwise relies on the layout
            // BreakSymphysis produced.
            List<PointCollection> severalPointCollections = structure.SeveralPointCollection;

            List<Point> primer = severalPointCollections[0].GetPoints;
            List<Point> segund = severalPointCollections[1].GetPoints;

            // Removes second's trailing E, S, S and its leading start anchor, leaving the start's
            // outgoing control through the end anchor.
            segund.RemoveRange(segund.Count - 3, 3);
            segund.RemoveAt(0);

            // Points are compared by their text form. In first, the start and end anchors each
            // appear twice, so the first repeated group is the start and the last is the end, as
            // long as no other point repeats.
            IEnumerable<IGrouping<string, Point>> enumerable = primer.GroupBy(e => e.ToString());
            Point firstParOfDuplicatedPoint =
                enumerable.FirstOrDefault(e => e.Count() > 1).First();
            Point lastParOfDuplicatedPoint =
                enumerable.LastOrDefault(e => e.Count() > 1).First();

            // i is the first copy of the start and j the last copy of the end.
            int i = primer.IndexOf(firstParOfDuplicatedPoint);
            int j = primer.LastIndexOf(lastParOfDuplicatedPoint);

            // Keeping first up to the start and after the end, with second's inner points between
            // them, rebuilds the outline as it was before the split: …, S, n_S, …, b_E, E, n_E, ….
            var headOfFirst = primer.Take(i + 1).ToList();
            var tailOfFirst = primer.Skip(j + 1).ToList();
            var joined = headOfFirst.Concat(segund).Concat(tailOfFirst).ToList();

            structure.Unbreak(joined);
        }

        /// <summary>
        /// Permite partir la mandibula, esto es necesario para realizar 
        /// alguno movimientos vectroiales
        /// </summary>
        public void BreakMandible()
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469");
            if (structure.IsServeralPointAssigned)
                return;

            Point pointMandibulaExt;
            // Returns the cut point on the outline and an outer point 15 units away; only the cut
            // point is inserted into the structure.
            Point punto1 = GetCutPointMandible(out pointMandibulaExt);

            Cephalometry.InsertControlPointsInStructures(structure, new List<Point>
                                                                        {
                                                                            punto1
                                                                        });
            bool iniciado = false;
            var first = new List<Point>();
            var second = new List<Point>();
            for (int index = 0; index < structure.PointCollection.Count; index += 3)
            {
                bool isFirst = false;
                bool isLast = false;
                if (index == 0)
                {
                    isFirst = true;
                }
                if (index + 1 >= structure.PointCollection.Count)
                {
                    isLast = true;
                }

                Point beforePoint = isFirst ? new Point() : structure.PointCollection[index - 1];
                Point point = structure.PointCollection[index];
                Point nextPoint = isLast ? new Point() : structure.PointCollection[index + 1];

                // At the first anchor within 1.01 of the cut point, first ends with a straight
                // segment from that anchor P to the outer point, and second starts with a straight
                // segment from the outer point back to P.
                if (!iniciado)
                {
                    #region Seek 1

                    if ((point - punto1).Length < 1.01)
                    {
                        iniciado = true;

                        // Prevents beforePoint from being added a second time by the common step
                        // below.
                        isFirst = true;

                        first.Add(beforePoint);
                        first.Add(point);
                        first.Add(point);
                        first.Add(pointMandibulaExt);
                        first.Add(pointMandibulaExt);

                        second.Add(pointMandibulaExt);
                        second.Add(pointMandibulaExt);

                        second.Add(point);
                    }

                    #endregion
                }

                // Everything before the cut goes to first and everything from the cut anchor on
                // goes to second, so first ends …, P, P, ext, ext and second starts ext, ext, P,
                // P, n_P.
                var current = !iniciado ? first : second;
                if (!isFirst) current.Add(beforePoint);
                current.Add(point);
                if (!isLast) current.Add(nextPoint);
            }

            var several = new List<PointCollection>
                          {
                              new PointCollection(first),
                              new PointCollection(second)
                          };

            // An empty piece, for example when no anchor lies within 1.01 of the cut point, throws
            // before SeveralPointCollection is set; the control point has already been inserted by
            // then.
            if (!first.Any() || !second.Any())
            {
                throw new Exception("Error al partir la mandibula");
            }


            structure.SeveralPointCollection = several;
        }

        /// <summary>
        /// Une la mandibula de nuevo, restaura la mandíbula previamente partida
        /// </summary>
        public void UnbreakMandible()
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469");
            if (!structure.IsServeralPointAssigned)
                return;

            List<PointCollection> severalPointCollections = structure.SeveralPointCollection;

            List<Point> primer = severalPointCollections[0].GetPoints;
            List<Point> segund = severalPointCollections[1].GetPoints;

            // Drops first's closing P, ext, ext and second's opening ext, ext, P, P, so the join
            // gives …, b_P, P, n_P, … as before the split.
            var primer2 = primer.Take(primer.Count - 3);
            var segund2 = segund.Skip(4);

            var joined = primer2.Concat(segund2).ToList();

            structure.Unbreak(joined);
        }

        /// <summary>
        /// Permite partir la maxilar, esto es necesario para realizar 
        /// alguno movimientos vectroiales
        /// </summary>
        /// <param name="navigationControl"></param>
        public void BreakMaxillary(NavigationControl navigationControl)
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5");
            if (structure.IsServeralPointAssigned)
                return;

            // Needs GetTopMaxillaryPoint to find a landmark, normally the one GenerateENS added;
            // its position is inserted before the walk.
            DistinctivePointEntity point = (GetTopMaxillaryPoint());

            Cephalometry.InsertControlPointsInStructures(structure, new List<Point>
                                                                        {
                                                                            point.Position
                                                                        });
            // y tracks the smallest anchor Y seen so far. The split falls at the first anchor
            // whose Y is not below that minimum, so the anchor just before it becomes the joint A.
            double y = double.MaxValue;
            bool iniciado = false;
            var first = new List<Point>();
            var second = new List<Point>();
            for (int index = 0; index < structure.PointCollection.Count; index += 3)
            {
                // Chosen from the state before this anchor, then switched to second at the split.
                var final = iniciado ? second : first;
                bool isFirst = false;
                bool isLast = false;
                if (index == 0)
                {
                    isFirst = true;
                }
                if (index + 1 >= structure.PointCollection.Count)
                {
                    isLast = true;
                }

                Point beforePoint = isFirst ? new Point() : structure.PointCollection[index - 1];
                Point point2 = structure.PointCollection[index];
                Point nextPoint = isLast ? new Point() : structure.PointCollection[index + 1];

                // Only a strictly smaller Y moves the minimum, so an equal Y also triggers the
                // split.
                if (y > point2.Y)
                {
                    y = point2.Y;
                }
                else
                {
                    if (!iniciado)
                    {
                        final = second;

                        // first ends with A and its outgoing control h, so Count − 2 is A. Both
                        // pieces meet at Q = A + (0, 10); for example, A (50, 20) gives Q (50,
                        // 30). second starts Q, Q, A, A, h: a straight segment from Q to A,
                        // followed by A's original curve.
                        Point pFirst = first.ElementAt(first.Count - 2);
                        second.Add(pFirst + new Vector(0, 10));
                        second.Add(pFirst + new Vector(0, 10));
                        second.Add(pFirst);
                        final.Add(pFirst);

                        Point pFinal = first.ElementAt(first.Count - 1);
                        final.Add(pFinal);

                        // Replaces h with A, Q, Q, so first ends with a straight segment from A to
                        // Q.
                        first.RemoveAt(first.Count - 1);
                        first.Add(pFirst);

                        first.Add(pFirst + new Vector(0, 10));
                        first.Add(pFirst + new Vector(0, 10));

                        iniciado = true;
                    }
                }

                if (!isFirst) final.Add(beforePoint);
                final.Add(point2);
                if (!isLast) final.Add(nextPoint);
            }

            // If Y never stops falling, no split happens and second stays empty.
            var several = new List<PointCollection>
                          {
                              new PointCollection(first),
                              new PointCollection(second)
                          };
            structure.SeveralPointCollection = several;
        }

        /// <summary>
        /// Une la maxilar de nuevo, restaura la maxilar previamente partida
        /// </summary>
        public void UnbreakMaxillary()
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("c2e1d5d0-2ff1-49d5-b908-e73a75d535c5");
            if (!structure.IsServeralPointAssigned)
                return;

            List<PointCollection> severalPointCollections = structure.SeveralPointCollection;

            List<Point> primer = severalPointCollections[0].GetPoints;
            List<Point> segund = severalPointCollections[1].GetPoints;

            // Drops first's A, Q, Q and second's Q, Q, A, A, restoring …, b_A, A, h, …; this is
            // the same layout as the mandible, so the same offsets apply.
            var primer2 = primer.Take(primer.Count - 3);
            var segund2 = segund.Skip(4);

            var joined = primer2.Concat(segund2).ToList();

            structure.Unbreak(joined);
        }

        /// <summary>
        /// Reads three added landmarks by GUID, mirrors inferior through the point returned by
        /// Draw.Recta.RectaPerpPunto, and passes that mirrored point and inferior to
        /// StaticBezier.NIntersection to get the cut point on the structure.
        /// </summary>
        public Point GetCutPointMandible(out Point pointMandibulaExt)
        {
            StructureEntity structure =
                Cephalometry.FindStructureFromGuid("30bbb9aa-c0bb-42a7-9b40-3b34ca781469");

            Point inicio =
                Cephalometry.AddedDistinctivePoints.FirstOrDefault(
                    e => e.BoundTaxonomyElement.Guid == new Guid("995310a7-a242-4709-aaeb-360a23176271")).Position;
            Point punto1 =
                Cephalometry.AddedDistinctivePoints.FirstOrDefault(
                    e => e.BoundTaxonomyElement.Guid == new Guid("cb4ac47d-f0d1-4532-a716-a03b7e435c7e")).Position;
            Point inferior =
                Cephalometry.AddedDistinctivePoints.FirstOrDefault(
                    e => e.BoundTaxonomyElement.Guid == new Guid("be38042a-9c04-43f1-8f45-f86c41772aa8")).Position;

            Point pendiente = Draw.Recta.RectaPerpPunto(inicio, punto1, inferior);
            // 2·pendiente − inferior reflects inferior through pendiente: inferior (10, 40) and
            // pendiente (10, 25) give (10, 10).
            pendiente = pendiente - inferior + pendiente;

            Point f = StaticBezier.NIntersection(structure.PointCollection, pendiente, inferior, 1);

            // pointMandibulaExt lies 15 units from the cut point toward inferior; for example, f
            // (0, 0) and inferior (0, 30) give n (0, 15) and an outer point at (0, 15).
            var n = inferior - f;
            n.Normalize();
            n *= 15;

            pointMandibulaExt = f + n;

            return f;
        }

        #endregion

        #region Auxiliar methods

        /// <summary>
        /// Sort specific elements, values required for VTO profile
        /// </summary>
        private void InitializeVTO()
        {
            // The VTO table starts with the Crecimiento key set to null.
            Values.Add(VTOValueType.Crecimiento, null);
        }

        #endregion

        #region Properties

        public bool SeleccionadoSuperposicion { get; set; }

        public Dictionary<Enum, object> Values
        {
            get { return _values; }
        }

        public TreatmentTypeEnum TreatmentType { get; private set; }

        /// <summary>
        /// Registered as a dependency property so Name can be bound; Dispose clears that binding.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(Treatment), new PropertyMetadata(string.Empty));

        public Study Parent { get; internal set; }
        public DateTime Date { get; set; }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public Nullable<Color> _lastColor { get; set; }

        public Cephalometry BaseCephalometry { get; private set; }

        public Cephalometry Cephalometry { get; private set; }

        /// <summary>
        /// Only Case checks for a missing Parent and returns null; the image, prescriptor and
        /// image-list properties read Parent directly.
        /// </summary>
        public Case Case
        {
            get { return Parent != null ? Parent.Case : null; }
        }

        public CalibratedImage MainImage
        {
            get { return Parent.GetMainImage(); }
        }

        public CalibratedImage SecondaryImage
        {
            get { return Parent.GetSecondaryImage(); }
        }

        public Zenvidor.Panacea.Gioconda.Models.Treatment.Prescriptor Prescriptor
        {
            get { return Parent.Prescriptor; }
        }

        public List<CalibratedImage> ImageList { get { return Parent.ImageList; } }

        #endregion

        #region Methods IEntitiable report's points

        /// <summary>
        /// Returns null when report is null or yields no dependants. Otherwise it keeps the
        /// report's points that no added point is bound to, tries to add each one, and returns
        /// those TryAddPoint could not add. Example: the report needs A, B and C; A is already
        /// added, B is added now and C fails, so the result is [C].
        /// </summary>
        public IEnumerable<NewDistinctivePoint> PendingPointsForReportCompleted(Report report,
                                                                                NavigationControl navigationControl)
        {
            IEnumerable
                <NewDistinctivePoint> anexoPoints = null;
            if (report != null)
                anexoPoints = report.GetDependants<NewDistinctivePoint>();


            List<NewDistinctivePoint> no_procesados = null;
            IEnumerable<NewDistinctivePoint> calculate = null;
            if (anexoPoints != null)
            {
                no_procesados = anexoPoints
                    .Where(
                        requeridePoint =>
                        Cephalometry.AddedDistinctivePoints.All(dPe => dPe.BoundTaxonomyElement != requeridePoint)).
                    ToList();

                // Iterates over a copy, so removing items from no_procesados inside the loop is
                // allowed.
                foreach (NewDistinctivePoint requeridePoint in no_procesados.ToList())
                {
                    if (Cephalometry.TryAddPoint(requeridePoint, navigationControl) != null)
                    {
                        no_procesados.Remove(requeridePoint);
                    }
                }
                calculate = no_procesados;
            }
            return calculate;
        }

        #endregion

        #region Methods IDisposable

        /// <summary>
        /// Libera la referencia simplemente.
        /// </summary>
        public override void Dispose()
        {
            // Clears the Name binding, then disposes both tracings, including one passed to the
            // constructor, before the base cleanup.
            BindingOperations.ClearBinding(this, NameProperty);
            BaseCephalometry.Dispose();
            Cephalometry.Dispose();
            base.Dispose();
        }

        #endregion

        #region Methods IStudiable

        public string GetName()
        {
            return GetName(this);
        }

        /// <summary>
        /// Maps the treatment type to its display name; Invalid and any other unlisted type give an
        /// empty string.
        /// </summary>
        public static string GetName(Treatment treament)
        {
            string nombre = string.Empty;
            switch (treament.TreatmentType)
            {
                case TreatmentTypeEnum.VTO:
                    nombre = "VTO";
                    break;
                case TreatmentTypeEnum.STO:
                    nombre = "STO";
                    break;
                case TreatmentTypeEnum.Crecmiento:
                    nombre = "Crecimiento";
                    break;
                case TreatmentTypeEnum.Retrazado:
                    nombre = "Duplicado y retrazado";
                    break;
                case TreatmentTypeEnum.OriginalPreRelacionCentrica:
                    nombre = "Estudio original antes de paso a relación centríca";
                    break;
                default:
                    break;
            }
            return nombre;
        }

        #endregion
    }
}
