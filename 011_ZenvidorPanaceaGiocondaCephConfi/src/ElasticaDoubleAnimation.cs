/*
 * A DoubleAnimation whose progress follows the elastic equation chosen in Equation (linear, or an
 * elastic ease in, out or in and out). ElasticaDoubleAnimationTypeConverter turns the equation
 * names written in XAML into Equations values.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule
{
    public class ElasticaDoubleAnimation : DoubleAnimation
    {
        public enum Equations
        {
            Linear,
            ElasticEaseIn,
            ElasticEaseOut,
            ElasticEaseInOut
        }

        public static readonly DependencyProperty EquationProperty = DependencyProperty.Register("Equation",
            typeof(Equations), typeof(ElasticaDoubleAnimation),
            new PropertyMetadata(Equations.Linear, (d, e) => ((ElasticaDoubleAnimation)d).EasingFunction = ToEasing((Equations)e.NewValue)));

        [TypeConverter(typeof(ElasticaDoubleAnimationTypeConverter))]
        public Equations Equation
        {
            get { return (Equations)GetValue(EquationProperty); }
            set { SetValue(EquationProperty, value); }
        }

        private static IEasingFunction ToEasing(Equations equation)
        {
            switch (equation)
            {
                case Equations.ElasticEaseIn:
                    return new ElasticEase { EasingMode = EasingMode.EaseIn };
                case Equations.ElasticEaseOut:
                    return new ElasticEase { EasingMode = EasingMode.EaseOut };
                case Equations.ElasticEaseInOut:
                    return new ElasticEase { EasingMode = EasingMode.EaseInOut };
                default:
                    return null;
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ElasticaDoubleAnimation();
        }
    }
}
