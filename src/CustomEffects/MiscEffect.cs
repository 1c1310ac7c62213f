/*
 * Applies a compiled pixel shader to its input, with Brightness and Contrast passed in as shader
 * constants. One PixelShader, loaded from a .ps resource in this class's own assembly, is shared
 * by all instances.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Zenvidor.Panacea.Gioconda.CustomEffects
{
    public sealed class MiscEffect : ShaderEffect
    {
        public MiscEffect()
        {
            // The resource URI is built from this assembly's name, so the shader is found in
            // whichever assembly holds this class.
            PixelShader = m_shader;

            // Property callbacks fire only on change, so the default values are pushed to the
            // shader here.
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BrightnessProperty);
            UpdateShaderValue(ContrastProperty);
        }

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }

        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        public double Contrast
        {
            get { return (double)GetValue(ContrastProperty); }
            set { SetValue(ContrastProperty, value); }
        }

        /// <summary>
        /// Sampler register 0 receives the brush the effect is applied to.
        /// </summary>
        private static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(MiscEffect), 0);

        // ReSharper disable InconsistentNaming

        private static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(double), typeof(MiscEffect),
                                        new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        /// <summary>
        /// Brightness goes to constant register 0 and Contrast to register 1, both defaulting to
        /// 0.0; these indices must match the registers the shader reads.
        /// </summary>
        private static readonly DependencyProperty ContrastProperty =
            DependencyProperty.Register("Contrast", typeof(double), typeof(MiscEffect),
                                        new UIPropertyMetadata(0.0, PixelShaderConstantCallback(1)));

        // ReSharper restore InconsistentNaming

        private static readonly PixelShader m_shader = new PixelShader
        {
            UriSource = new Uri(string.Format("pack://application:,,,/{0};component/NavigationControls/misc.ps", typeof(MiscEffect).Assembly.GetName().Name))
        };
    }
}
