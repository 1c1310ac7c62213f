/*
 * Shows one norm of a measure as a row of labels (age, race, sex, deviation and standard value)
 * behind a fixed norm icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for NormMedida.xaml
    /// </summary>
    public partial class NormMedida : UserControl
    {
        #region Constructor

        public NormMedida()
		{
			InitializeComponent();
		}

		#endregion Constructor

        #region Methods

        /// <summary>
        /// Stores both arguments and fills each label from the norm, putting "-" where a value is
        /// null, so a norm with only Age 12 reads 12, -, -, -, -.
        /// </summary>
        public void Initialize(Measure measure, Norm norma)
        {
            Measure = measure;
            Norma = norma;
            // The icon is loaded from a pack URI into the models assembly on every call.
            BitmapImage Imagen1 = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoNorma.png", UriKind.RelativeOrAbsolute));
            this.ImagePrimera.Source = Imagen1;

            Edad.Content = (norma.Age == null)?"-": norma.Age.ToString();
            // Race and sex are read through Value, so they are nullable values, and the label
            // shows the text of the underlying value.
            Raza.Content = (norma.NewRace == null) ? "-" : norma.NewRace.Value.ToString();
            Sexo.Content = (norma.NewSex == null) ? "-" : norma.NewSex.Value.ToString();
            Desviacion.Content = (norma.Deviation == null) ? "-" : norma.Deviation.ToString();
            Standar.Content = (norma.StandardValue == null) ? "-" : norma.StandardValue.ToString(); ;
        }

        /// <summary>
        /// Kept for the owner, since nothing in this class reads either property back.
        /// </summary>
        public Norm Norma
        {
            get;
            set;
        }

        public Measure Measure
        {
            get;
            set;
        }
        #endregion Methods
    }
}
