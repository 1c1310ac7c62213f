/*
 * Lays out the selected studies as one image list each, oldest first by main image date, inside a
 * scrollable container. Every list is built from the same set of image types gathered across all
 * studies. All lists share one binding to the zoom slider, so moving the slider rescales them
 * together. The orientation button flips every list and the container together, and going back
 * opens the panel stored in the static PanelVovler with the main window's case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion;
using Orientation = System.Windows.Controls.Orientation;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons
{
    /// <summary>
    /// Lógica de interacción para SuperposicionImage.xaml
    /// </summary>
    public partial class SuperposicionImage : GiocondaMenu
    {        
        /// <summary>
        /// The panel Volver opens; Initialize resets it to the case editor each time.
        /// </summary>
        public static PanelesVentanas PanelVovler = PanelesVentanas.SuperposicionMenu;
        /// <summary>
        /// Static, so the last constructed instance sets the window every instance's Volver uses;
        /// the cast throws if the parent is not a GiocondaMainWindow.
        /// </summary>
        private static GiocondaMainWindow _parentWindow;

        public SuperposicionImage(GiocondaWindow parentWindow) : base(parentWindow)
        {
            _parentWindow = (GiocondaMainWindow)parentWindow;
            this.InitializeComponent();
        }
        public void Initialize(List<Study> selectStudys)
        {
            // Distinct over every image of every study, so a type found in only one study still
            // reaches all lists; studies with types A,B and B,C both receive A,B,C.
            IEnumerable<NewImageType> imagesTypes = selectStudys.SelectMany(e => e.ImageList.Select(e2 => e2.ImageType)).Distinct();
            //Creamos el binding con el control de zoom
            Binding zoom = new Binding();
            // One OneWay binding object is reused for all lists: the slider, from 0.1 to 2, drives
            // each list's Zoom and never the reverse.
            zoom.Path = new PropertyPath(Slider.ValueProperty);
            zoom.Source = this.sliderZoom;
            zoom.Mode = BindingMode.OneWay;

            PanelVovler = PanelesVentanas.MenuEditorCaso;

            //Por cada estudio añadimos un control de imagenes a parte
            foreach (Study selectStudy in selectStudys.OrderBy(e => e.MainImageDate))
            {
                ImagesStudyList study = new ImagesStudyList();
                study.Initialize(imagesTypes, selectStudy);

                this.StudiesContainer.Children.Add(study);

                study.SetBinding(ImagesStudyList.ZoomProperty, zoom);
            }        
        }

        public override void Volver()
        {
            ShowOtherPanel(false, SuperposicionImage.PanelVovler, _parentWindow.Case);
        }

        public override void Dispose()
        {
            
        }

        public override void InitializeHeader()
        {
            var colorStringSuperposicion = (Color)ColorConverter.ConvertFromString("#FF2DA3DD");
            GiocondaMainWindow mainWindowAccess = GiocondaMenu.ParentWindow as GiocondaMainWindow;
            mainWindowAccess.Header.Initialize(true, PanelesVentanas.Superposicion, false, false, false, false, true);
            mainWindowAccess.Header.InitializeSubHeader(true, "Superposición de imágenes",
                                                          "Superposición", colorStringSuperposicion, false, "", "", colorStringSuperposicion, null, true);
        }

        private void Orientacion_Click(object sender, RoutedEventArgs e)
        {
            //Rotamos todos los controles
            foreach (object child in this.StudiesContainer.Children)
            {
                // The new instance serves only as the type to compare against and is replaced when
                // the child matches; children of other types are left alone.
                ImagesStudyList study = new ImagesStudyList();
                if (child.GetType() == study.GetType())
                {
                    study = (ImagesStudyList)child;
                    // The container always takes the opposite of the list orientation: horizontal
                    // lists stack vertically, and vertical lists sit side by side.
                    if (study.Orientation.Equals(Orientation.Horizontal))
                    {
                        study.Orientation = Orientation.Vertical;
                        this.StudiesContainer.Orientation = Orientation.Horizontal;
                    }
                    else
                    {
                        study.Orientation = Orientation.Horizontal;
                        this.StudiesContainer.Orientation = Orientation.Vertical;
                    }
                }
            }            
        }

    }
}
