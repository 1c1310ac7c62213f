/*
 * Holds one norm entry for a measurement: the standard value with its deviation and optional
 * maximum and minimum, qualified by sex, race and age. Every value is a WPF dependency property,
 * so it can be bound, and like any DependencyObject an instance is tied to the thread that created
 * it.
 */
using System.Windows;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Norm : DependencyObject
    {
        /// <summary>
        /// Sex, race and age are nullable and default to null, so each of these criteria may be
        /// left unset.
        /// </summary>
        public static readonly DependencyProperty NewSexProperty =
            DependencyProperty.Register("NewSex", typeof(NewSex?), typeof(Norm), new PropertyMetadata(null));

        public static readonly DependencyProperty NewRaceProperty =
            DependencyProperty.Register("NewRace", typeof(NewRace?), typeof(Norm), new PropertyMetadata(null));

        public static readonly DependencyProperty AgeProperty =
            DependencyProperty.Register("Age", typeof(double?), typeof(Norm), new PropertyMetadata(null));

        /// <summary>
        /// The standard value is the only number that is not nullable, and it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty StandardValueProperty =
            DependencyProperty.Register("StandardValue", typeof(double), typeof(Norm), new PropertyMetadata(0d));

        /// <summary>
        /// The deviation and both bounds default to null and are set independently of each other
        /// and of the standard value.
        /// </summary>
        public static readonly DependencyProperty DeviationProperty =
            DependencyProperty.Register("Deviation", typeof(double?), typeof(Norm), new PropertyMetadata(null));

        public static readonly DependencyProperty ValorMaximoProperty =
            DependencyProperty.Register("ValorMaximo", typeof(double?), typeof(Norm), new PropertyMetadata(null));

        public static readonly DependencyProperty ValorMinimoProperty =
            DependencyProperty.Register("ValorMinimo", typeof(double?), typeof(Norm), new PropertyMetadata(null));

        /// <summary>
        /// These CLR wrappers only cast what GetValue returns. Bindings set the property without
        /// calling them, so no logic should be added here.
        /// </summary>
        public NewSex? NewSex
        {
            get { return (NewSex?)GetValue(NewSexProperty); }
            set { SetValue(NewSexProperty, value); }
        }

        public NewRace? NewRace
        {
            get { return (NewRace?)GetValue(NewRaceProperty); }
            set { SetValue(NewRaceProperty, value); }
        }

        public double? Age
        {
            get { return (double?)GetValue(AgeProperty); }
            set { SetValue(AgeProperty, value); }
        }

        public double StandardValue
        {
            get { return (double)GetValue(StandardValueProperty); }
            set { SetValue(StandardValueProperty, value); }
        }

        public double? Deviation
        {
            get { return (double?)GetValue(DeviationProperty); }
            set { SetValue(DeviationProperty, value); }
        }

        public double? ValorMaximo
        {
            get { return (double?)GetValue(ValorMaximoProperty); }
            set { SetValue(ValorMaximoProperty, value); }
        }

        public double? ValorMinimo
        {
            get { return (double?)GetValue(ValorMinimoProperty); }
            set { SetValue(ValorMinimoProperty, value); }
        }
    }
}
