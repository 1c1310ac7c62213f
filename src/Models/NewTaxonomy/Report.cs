/*
 * Top of the report model. A report owns its pages, its cephalometries, patient fields
 * (RazePatient, SexPatient, FechaNacimientoPatient), FechaMainImagen, a file hash and a Version
 * stamp. The page and cephalometry lists are created once and exposed only as getters, so callers
 * add and remove items in place rather than replacing the lists. Designer serialization writes
 * their contents.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    [Serializable]
    public class Report : GiocondaElement
    {
        private readonly List<BaseCephalometry> _cephalometries = new List<BaseCephalometry>();
        private readonly List<Page> _pages = new List<Page>();

        public Report()
            : base(null)
        {
            
        }
        public Report(Guid ownerProjection)
            : base(ownerProjection)
        {
        }

        protected static BitmapSource _icon;

        private bool _ignoreDependants;
        private bool _isSuperPosition;

        private Guid? ProjectionGuid { get; set; }
        public Projection Projection { get; set; }

        public NewRace RazePatient { get; set; }
        public NewSex SexPatient { get; set; }
        public DateTime FechaNacimientoPatient { get; set; }
        public DateTime FechaMainImagen { get; set; }
        public String FileHash { get; set; } 

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<Page> Pages
        {
            get { return _pages; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<BaseCephalometry> Cephalometries
        {
            get { return _cephalometries; }
        }

        public override BitmapSource Icon
        {
            get
            {
                // Loaded once from a pack URI and cached in a static field, so all reports share
                // one bitmap.
                return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/carpetaPeque.png", UriKind.RelativeOrAbsolute)));
            }
        }

        public bool IsSuperPosition
        {
            get { return _isSuperPosition; }
            set { _isSuperPosition = value; }
        }

        public DateTime Version { get; set; }
    }
}
