/*
 * A DoubleAnimation named for the elastic equations it may follow (Equations: linear, or an elastic
 * ease in, out or in and out). ElasticaDoubleAnimationTypeConverter turns the equation names written
 * in XAML into Equations values.
 */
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

        protected override Freezable CreateInstanceCore()
        {
            return new ElasticaDoubleAnimation();
        }
    }
}
