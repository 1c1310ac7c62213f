/*
 * Places two images in the left column and a name editor and description in the right, and routes
 * each property straight to a named element defined in the XAML. No fields are kept, so all state
 * lives in the elements themselves. Each image has a placeholder rectangle behind it that shows
 * only while that image's source is null. The boolean properties switch pairs of elements
 * together, but their getters read only the first element of each pair. If the elements are
 * changed separately, a getter can therefore disagree with the second element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    /// <summary>
    /// Interaction logic for InformationData.xaml
    /// </summary>
    public partial class InformationData : UserControl
    {
        public InformationData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter reads only TextNombre, while the setter applies the value to both the name
        /// and the description.
        /// </summary>
        public bool ReadOnly
        {
            get {
                return this.TextNombre.ReadOnly;
            }
            set
            {
                this.TextNombre.ReadOnly = value;
                this.TextDescripcion.ReadOnly = value;
            }
        }


        /// <summary>
        /// Collapsing the whole BloqueSegundaImagen grid hides the placeholder rectangle too, so
        /// the lower-left cell takes no space in its Auto-sized row and column.
        /// </summary>
        public bool MostrarSegundaImagen
        {
            get { 
                return this.BloqueSegundaImagen.Visibility == System.Windows.Visibility.Visible; }
            set {
                if (value)
                    this.BloqueSegundaImagen.Visibility = System.Windows.Visibility.Visible;
                else
                    this.BloqueSegundaImagen.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// A null source makes the placeholder rectangle visible and a non-null source collapses
        /// it. This runs regardless of MostrarImagenes, so the placeholder can show while the
        /// images are hidden.
        /// </summary>
        public ImageSource PrimeraImagenSource
        {
            get { 
                return this.PrimaryImage.Source; }
            set { 
                this.PrimaryImage.Source = value;

                if(value == null)
                    this.RectanguloPrimero.Visibility = System.Windows.Visibility.Visible;
                else
                    this.RectanguloPrimero.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Works the same way as PrimeraImagenSource, but for SecondaryImage and RectanguloSegundo.
        /// </summary>
        public ImageSource SegundaImagenSource
        {
            get
            {
                return this.SecondaryImage.Source;
            }
            set
            {
                this.SecondaryImage.Source = value;

                if (value == null)
                    this.RectanguloSegundo.Visibility = System.Windows.Visibility.Visible;
                else
                    this.RectanguloSegundo.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Because of `new`, this hides UserControl.Background instead of overriding it. Code
        /// holding a Control or UserControl reference still sets the inherited property, not
        /// GridPrincipal.
        /// </summary>
        public new Brush Background
        {
            get
            {
                return this.GridPrincipal.Background;
            }
            set
            {
                this.GridPrincipal.Background = value;
            }
        }

        /// <summary>
        /// Returns the TextNombre element itself, so callers can subscribe to it or change it
        /// beyond what ReadOnly covers.
        /// </summary>
        public Zenvidor.Panacea.Gioconda.FenraNix.TextBoxSampled TextBoxSuperior
        {
            get {
                return this.TextNombre;
            }
        }

        /// <summary>
        /// Returns the description element TextDescripcion, which is a TextBlockSampled.
        /// </summary>
        public Zenvidor.Panacea.Gioconda.FenraNix.TextBlockSampled TextBoxInferior
        {
            get {
                return this.TextDescripcion;
            }
        }

        public string TextoLabelSuperior
        {
            get { return this.Texto1.Text; }
            set { this.Texto1.Text = value; }
        }

        public string SubtextoLabelSuperior
        {
            get { return this.Subtexto1.Text; }
            set { this.Subtexto1.Text = value; }
        }

        public string TextoLabelInferior
        {
            get { return this.Texto2.Text; }
            set { this.Texto2.Text = value; }
        }

        public string SubtextoLabelInferior
        {
            get { return this.Subtexto2.Text; }
            set { this.Subtexto2.Text = value; }
        }

        /// <summary>
        /// Collapsing Labels2 also hides the separator lines inside it, whatever
        /// MostrarLineaSeparadora says.
        /// </summary>
        public bool MostrarLabels
        {
            get
            {
                return this.Labels1.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                if (value)
                {
                    this.Labels1.Visibility = System.Windows.Visibility.Visible;
                    this.Labels2.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.Labels1.Visibility = System.Windows.Visibility.Collapsed;
                    this.Labels2.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Only the Image elements are collapsed; the rectangles keep the visibility set by the
        /// source setters. With images hidden and a null source, the placeholder therefore still
        /// appears.
        /// </summary>
        public bool MostrarImagenes
        {
            get
            {
                return this.PrimaryImage.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                if (value)
                {
                    this.PrimaryImage.Visibility = System.Windows.Visibility.Visible;
                    this.SecondaryImage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.PrimaryImage.Visibility = System.Windows.Visibility.Collapsed;
                    this.SecondaryImage.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }



        /// <summary>
        /// Both lines sit inside Labels2, so they only appear when MostrarLabels is also true.
        /// </summary>
        public bool MostrarLineaSeparadora
        {
            get
            {
                return this.LineaSeparadora1.Visibility == System.Windows.Visibility.Visible;
            }
            set
            {
                if (value)
                {
                    this.LineaSeparadora1.Visibility = System.Windows.Visibility.Visible;
                    this.LineaSeparadora2.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.LineaSeparadora1.Visibility = System.Windows.Visibility.Collapsed;
                    this.LineaSeparadora2.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
    }
}
