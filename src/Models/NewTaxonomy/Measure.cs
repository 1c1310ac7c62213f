/*
 * A measure names a calculus, holds reference norms and the text for interpreting them, and can be
 * deep-cloned. Measures created with the parameterless constructor are put in a static registry,
 * which Calculus uses to find the measure that owns a calculus. Assigning a calculus binds its
 * name one-way to the measure's name. Dependency walks record the measure and then continue into
 * its calculus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Measure : GiocondaElement
    {
        protected static BitmapSource _icon;
        /// <summary>
        /// Entries are added only by the parameterless constructor and are never removed here.
        /// </summary>
        public static List<Measure> AllMeasures = new List<Measure>();
        private Calculus _calculus;
        /// <summary>
        /// The chained constructor runs first, so the default name is set before registration.
        /// Measures made with the Guid? constructor, clones included, are not registered.
        /// </summary>
        public Measure() : this(null)
        {
            AllMeasures.Add(this);
        }
        public Measure(Guid? ownerProjection) : base(ownerProjection)
        {
            Name = "Nueva medida";
            // Every new measure starts with IsCloned set to true, whichever constructor is used.
            IsCloned = true;
        }

        private readonly List<Norm> _norms = new List<Norm>();

        public Calculus Calculus
        {
            get
            {
                return _calculus;
            }
            set
            {
                _calculus = value;
                if (_calculus != null)
                {
                    var binding = new Binding();
                    binding.Path = new PropertyPath(NameProperty);
                    binding.Source = this;
                    binding.Mode = BindingMode.OneWay;
                    // From now on the calculus's Name follows this measure's Name.
                    BindingOperations.SetBinding(_calculus, NameProperty, binding);
                }
            }
        }
      
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Norm> Norms
        {
            get { return _norms; }   
        }
        public string InterpetracionNorma { get; set; }
        public string DesviacionPositiva { get; set; }
        public string DesviacionNegativa { get; set; }
        public string ObservacionesNorma { get; set; }
        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoMedidas.png", UriKind.RelativeOrAbsolute))); }
        }
        /// <summary>
        /// This uses the same visited-list rule as Calculus, so each measure is added at most once.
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
                if (Calculus!=null)
                {
                    Calculus.GetDependants(ref elementosExaminados, ref elementosTExaminados);
                }

            }
        }

        public override object Clone(bool generateClonedMeasures = false)
        {
            // Without the flag, the base clone is returned. With it, a new measure is built by
            // hand, with each norm's listed fields copied into a new Norm.
            if (!generateClonedMeasures)
                return base.Clone();
            // The Guid? constructor is used, so the clone is not added to AllMeasures.
            var result = new Measure(GuidProjection);
            foreach (var norm in Norms)
            {
                var cloneNorm = new Norm
                                    {
                                        Age = norm.Age, Deviation = norm.Deviation,NewRace = norm.NewRace, NewSex= norm.NewSex,
                                        StandardValue = norm.StandardValue, ValorMaximo =  norm.ValorMaximo,
                                        ValorMinimo = norm.ValorMinimo
                                    };
                result.Norms.Add(cloneNorm);
            }
            result.Name = Name;
            result.Description = Description;
            // When Calculus is null, the clone has no calculus. Assigning through the property binds the cloned
            // calculus's name to the clone.
            result.Calculus = Calculus == null ? null : (Calculus) Calculus.Clone();
            result.InterpetracionNorma = InterpetracionNorma;
            result.DesviacionPositiva = DesviacionPositiva;
            result.DesviacionNegativa = DesviacionNegativa;
            result.ObservacionesNorma = ObservacionesNorma;
            return result;
        }
    }
}
