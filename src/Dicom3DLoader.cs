/*
 * Plain stand-in for the 3D DICOM import panel of the study's image screen: reading a DICOM volume
 * and taking images from it needs a DICOM library that no registry here serves, so this panel only
 * says so and hands back to the image screen, which hides and disposes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda
{
    public class Dicom3DLoader : UserControl, IDisposable
    {
        private readonly Button _volver = new Button { Content = "Volver", HorizontalAlignment = HorizontalAlignment.Center, MinWidth = 80 };
        private readonly MenuSeleccionImagenesEstudio _menu;

        public Dicom3DLoader(MenuSeleccionImagenesEstudio menu)
        {
            _menu = menu;
            _volver.Click += VolverClick;
            Content = new StackPanel
            {
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    new TextBlock { Text = "La importación de volúmenes DICOM 3D no está disponible.", HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(8) },
                    _volver
                }
            };
        }

        private void VolverClick(object sender, RoutedEventArgs e)
        {
            _menu.HideAndCelan3dDicom();
        }

        public void Dispose()
        {
            _volver.Click -= VolverClick;
        }
    }
}
