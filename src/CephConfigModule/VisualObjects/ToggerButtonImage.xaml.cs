/*
 * An abstract toggle button with images and text. The XAML wires the inner ToggleButton's Click to
 * the abstract ToogleButton_Click, so each subclass supplies the click behavior, while the
 * properties here forward size, checked state, layout, images and text straight to the inner
 * controls. No state is kept here: every getter reads the inner control's current value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;




namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for ToggerButtonImage.xaml
    /// </summary>
    public abstract partial class ToggerButtonImage : UserControl
    {
        
        public ToggerButtonImage()
        {
            InitializeComponent();

        }


        /// <summary>
        /// Sizes the whole control, not the images inside it.
        /// </summary>
        public double AnchoTogger
        {
            get { return this.Width; }
            set
            {
                this.Width = value;
            }
        }

        public double AltoTogger
        {
            get { return this.Height; }
            set
            {
                this.Height = value;
            }
        }


        /// <summary>
        /// Null is ignored on set, so this property cannot put the button into the indeterminate
        /// state, while the getter passes through whatever IsChecked holds.
        /// </summary>
        public Nullable<Boolean> Cheked
        {
            get { return ToogleButton.IsChecked; }
            set
            { if (value != null) ToogleButton.IsChecked = value; }
        }

        public Orientation OrientacionImagenTexto
        {
            get { return panelOrientacion.Orientation; }
            set { panelOrientacion.Orientation = value; }
        }

        /// <summary>
        /// SegundaImagenSource sets the same Visibility from whether its source is null, so
        /// whichever of the two is assigned later decides whether the second image shows.
        /// </summary>
        public Boolean MostrarSegundaImagen
        {
            get { return SecondaryImage.Visibility == Visibility.Visible ? true : false; }
            set
            {
                if (value)
                    SecondaryImage.Visibility = Visibility.Visible;
                else
                    SecondaryImage.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// A null source collapses the image so it takes no space in the panel; any other value
        /// makes it visible again.
        /// </summary>
        public ImageSource PrimeraImagenSource
        {
            get { return PrimaryImage.Source; }
            set { PrimaryImage.Source = value;
            if (value != null)
                PrimaryImage.Visibility = Visibility.Visible;
            else
                PrimaryImage.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The Point is used as a size pair, X for width and Y for height, and applies only to the
        /// primary image; the secondary image keeps its own size.
        /// </summary>
        public Point AnchoAltoImagen
        {
            get  {return new Point( PrimaryImage.Width, PrimaryImage.Height);}
            set 
            {
                PrimaryImage.Width = value.X;
                PrimaryImage.Height = value.Y; 
            }
        }

        public ImageSource SegundaImagenSource
        {
            get { return SecondaryImage.Source; }
            set
            {
                SecondaryImage.Source = value;
                if (value != null)
                    SecondaryImage.Visibility = Visibility.Visible;
                else
                    SecondaryImage.Visibility = Visibility.Collapsed;
            }
        }



        public Boolean IsVisibleTextboxTexto
        {
            get 
            {
                Boolean resultado = false;
                if (Texto1.Visibility == Visibility.Visible)
                { resultado = true; }

                return resultado; 
            
            
            }
            set
            {
                if (value)
                    Texto1.Visibility = Visibility.Visible;
                else
                    Texto1.Visibility = Visibility.Collapsed;
            }
        }


        public string TextboxTexto
        {
            get { return Texto1.Text; }
            set
            {
                Texto1.Text = value;
            }

        }




        protected abstract void ToogleButton_Click(object sender, RoutedEventArgs e);


    }
}
