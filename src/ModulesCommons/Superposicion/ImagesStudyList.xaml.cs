/*
 * Lays out one study's images side by side under a label with the study's name and date, with one
 * ImageForSuperposition per requested image type. Each child's Zoom is bound one way to this
 * control's Zoom, so setting Zoom here rescales every image together.
 */
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{
    /// <summary>
    /// Lógica de interacción para ImagesStudyList.xaml
    /// </summary>
    public partial class ImagesStudyList : UserControl
    {
        public static DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(double), typeof(ImagesStudyList), new PropertyMetadata(0.5));

        public ImagesStudyList()
        {
            this.InitializeComponent();

            // Horizontal so the images sit in a row; Orientation only forwards to MainContainer.
            this.Orientation = System.Windows.Controls.Orientation.Horizontal;
        }

        /// <summary>
        /// For each type, the study's first image bound to that taxonomy element is used. When none
        /// matches, FirstOrDefault gives null and the child shows the type's pattern image instead.
        /// The same Binding object serves every child, each reading Zoom from this control.
        /// </summary>
        public void Initialize(IEnumerable<NewImageType> AllImagesToShow, Study study)
        {
            System.Windows.Data.Binding zoomRelation = new System.Windows.Data.Binding();
            zoomRelation.Path = new PropertyPath(ZoomProperty);
            zoomRelation.Source = this;
            zoomRelation.Mode = System.Windows.Data.BindingMode.OneWay;

            foreach (NewImageType imageType in AllImagesToShow)
            {         
                ImageForSuperposition imgTemp = new ImageForSuperposition();
                imgTemp.Initialize(imageType, study.ImageList.FirstOrDefault(e => e.BoundTaxonomyElement == imageType));
                this.MainContainer.Children.Add(imgTemp);

                imgTemp.SetBinding(ImageForSuperposition.ZoomProperty, zoomRelation);
            }

            // The Date is appended in its default string form.
            this.StdudyName.Text = study.Name +  "-" + study.Date;
        }

        public System.Windows.Controls.Orientation Orientation
        {
            get { return this.MainContainer.Orientation; }
            set { this.MainContainer.Orientation = value; }
        }
    }
}
