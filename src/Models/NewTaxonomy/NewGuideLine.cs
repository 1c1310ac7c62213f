/*
 * Defines two guide line models. BaseGuideLine stores two untyped parameters together with their
 * kinds, both kinds defaulting to Point. NewGuideLine joins two BasePoint ends, derives a "PLANO
 * ..." name from those points when it is given an empty name, and reports both end points when
 * dependencies are collected. A single shared read-only instance, VV, carries a fixed Guid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class BaseGuideLine : GiocondaElement
    {
        #region Protected Fields

        protected static BitmapSource _icon;

        #endregion Protected Fields

        #region Public Constructors

        public BaseGuideLine() : this(null) { }


        public BaseGuideLine(Guid? ownerProjection) : base(ownerProjection)
        {
            // Both parameter kinds start as Point until they are set otherwise.
            ParameterTypeA = ParameterType.Point;
            ParameterTypeB = ParameterType.Point;
        }

        #endregion Public Constructors

        #region Public Properties

        public ParameterType ParameterTypeA { get; set; }

        public object PararmeterPointA { get; set; }

        public ParameterType ParameterTypeB { get; set; }

        public object PararmeterPointB { get; set; }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoLinea.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties
    }

    public class NewGuideLine : GiocondaElement
    {
        #region Protected Fields

        protected static BitmapSource _icon;
        private BasePoint _pointA;
        private BasePoint _pointB;

        #endregion Protected Fields

        #region Public Constructors

        public NewGuideLine()
            : this(null) { }

        public NewGuideLine(Guid? ownerProjection)
            : base(ownerProjection)
        {
            // This name is set before the points exist, so the automatic branch of the Name setter
            // cannot apply here.
            Name = "Linea auxiliar";
            IsCloned = false;
        }

        #endregion Public Constructors

        #region Public Properties

        public BasePoint PointA
        {
            get { return _pointA; }
            set { _pointA = value; }
        }

        public BasePoint PointB
        {
            get { return _pointB; }
            set { _pointB = value; }
        }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // A null or empty name is replaced by a derived one when both points are set; for
                // example, points with abbreviations N and S give "PLANO N - S". Any other value,
                // including an empty name while a point is missing, is stored as given.
                if (string.IsNullOrEmpty(value) && PointA != null && PointA != null && PointB != null)
                {
                    base.Name = "PLANO " + ExtraerNombrePorPunto(PointA) + " - " + ExtraerNombrePorPunto(PointB);
                }
                else
                {
                    base.Name = value;
                }
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                if (_icon is null)
                {
                    _icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoLinea.png", UriKind.RelativeOrAbsolute));
                }
                return _icon;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Names a point for the derived plane name. A NewDistinctivePoint gives its abbreviation.
        /// Any other point must have a Calculus, whose operation script is matched by substring.
        /// The three checks are independent, so a script that contains several markers takes the
        /// last match, and a script with no match gives an empty string.
        /// </summary>
        private string ExtraerNombrePorPunto(BasePoint point)
        {
            var text = "";
            if (!(point is NewDistinctivePoint))
            {
                var auxPoint = point;
                if (auxPoint.Calculus.Operation.Script.Contains("RectaPerpP"))
                {
                    // When the referenced element is a distinctive point its abbreviation is used;
                    // otherwise its full name is used.
                    var abbreviation = ((auxPoint.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement is NewDistinctivePoint) ?
                              ((auxPoint.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement as NewDistinctivePoint).Abbreviation :
                              (auxPoint.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement.Name;
                    // Removing "PLANO" from the line's name keeps the word from repeating; for
                    // example, line "PLANO FH" with point N gives "PLANO PERPENDICULAR A  FH (N)",
                    // with two spaces left by the removal.
                    text = "PLANO PERPENDICULAR A " +
                          (auxPoint.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement.Name.Replace("PLANO", "") +
                          " (" + abbreviation + ")";
                }
                if (auxPoint.Calculus.Operation.Script.Contains("Interseccion(R1,R2)"))
                {
                    // An intersection point is named after its two lines, for example "L1 x L2".
                    text = (auxPoint.Calculus.Parameters[0] as CalculatedParameter).GiocondaElement.Name + " x " +
                          (auxPoint.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement.Name;
                }
                if (auxPoint.Calculus.Operation.Script.Contains("SegundoPuntoParalela"))
                {
                    var calculatedParameter = auxPoint.Calculus.Parameters[0] as CalculatedParameter;
                    // Unlike the perpendicular case, the fallback here is the parameter's own Name
                    // rather than the name of the element it references.
                    var abbreviation = ((calculatedParameter.GiocondaElement) is NewDistinctivePoint) ?
                        ((calculatedParameter.GiocondaElement) as NewDistinctivePoint).Abbreviation : calculatedParameter.Name;
                    text = "PLANO PARALELO A " +
                        (auxPoint.Calculus.Parameters[1] as CalculatedParameter).GiocondaElement.Name.Replace("PLANO", "") +
                        " (" + abbreviation + ")";
                }
            }
            else
            {
                text = (point as NewDistinctivePoint).Abbreviation;
            }
            return text;
        }

        #endregion Private Methods

        /// <summary>
        /// A guide line depends on both of its end points. Each is walked with the shared visited
        /// list, so ancestors the two points share are collected only once.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }
                if (PointA != null)
                {
                    PointA.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
                if (PointB != null)
                {
                    PointB.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }


        #region Public Fields

        /// <summary>
        /// A single shared instance built when the type is initialised, with a fixed Guid and
        /// ReadOnly set. It has no end points, and because its name is not empty, that name is
        /// stored exactly as given.
        /// </summary>
        public static NewGuideLine _vV = new NewGuideLine()
        {
            Guid = new Guid("00000000-0000-0000-0000-000000000001"),
            Name = "Vertical Verdadera",
            IsCloned = false,
            ReadOnly = true
        };

        #endregion Public Fields

        #region Public Properties

        public static NewGuideLine VV { get { return _vV; } }

        #endregion Public Properties
    }
}
