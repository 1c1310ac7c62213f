/*
 * Keeps one orthodontic case together: the patient, a set of studies, loose calibrated images,
 * superpositions and free-text notes, all in private lists that callers reach only through copying
 * getters and add/remove methods. The full constructor builds a first study through Initialize,
 * which adds it and so makes it the active study. The patient-only constructor leaves the case
 * with no study and no active study. AddImage refuses images already held by any study, and
 * Dispose disposes studies and images before clearing the Observaciones binding. Thumbnails are
 * static, so every case shares one filtered dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;


namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;

    public class Case : DependencyObject
    {
        private static Dictionary<MetaDataGroup, byte[]> _thumbnails;
        public static Dictionary<MetaDataGroup, byte[]> ThumbNails
        {
            get
            {
                return _thumbnails;
            }
            set
            {
                // A null value clears the shared table. Otherwise entries whose byte array is null
                // or empty are dropped and the rest are copied into a new dictionary, so {A: two
                // bytes, B: empty, C: null} is stored as {A}, and later changes to the caller's
                // dictionary are not seen.
                _thumbnails = value == null
                    ? null
                    : value.Where(e => e.Value != null && e.Value.Any())
                        .ToDictionary(e => e.Key, e => e.Value);
            }
        }

        private readonly List<Study> _listStudies = new List<Study>();
        private Study _activeStudy;
        private readonly List<CalibratedImage> _listImages = new List<CalibratedImage>();

        private readonly List<Superposition> _listSuperpositions = new List<Superposition>();
        public object CurrentSuperposiciones;


        /// <summary>
        /// Registered as a dependency property so Observaciones can be data-bound; it starts as an
        /// empty string and its binding is cleared on Dispose.
        /// </summary>
        public static DependencyProperty ObservacionesProperty = DependencyProperty.Register(
            "Observaciones", typeof(string), typeof(Case), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Unlike Observaciones, Notes is a plain field-backed property and raises no change
        /// notification.
        /// </summary>
        private string _notes = string.Empty;

        private Patient _patient = new Patient();

        /// <summary>
        ///     Constructor of Case object.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="date"></param>
        /// <param name="name"></param>
        /// <param name="patient"></param>
        public Case(Configuration configuration, DateTime date, string name, Patient patient)
        {
            // Each construction gets a fresh Id, and the case starts locked with no FileName.
            Id = Guid.NewGuid();
            IsLocked = true;
            FileName = null;

            Initialize(configuration, date, name, patient);
        }

        /// <summary>
        ///     Constructor of Case object.
        /// </summary>
        /// <param name="patient"></param>
        public Case(Patient patient)
        {
            Id = Guid.NewGuid();
            IsLocked = true;
            FileName = null;

            // No study is created here, so ActiveStudy stays null until AddStudy is called.
            SetPatient(patient);
        }

        public Guid Id {get; set; }

        public string FileName { get; set; }

        public bool IsLocked { get; set; }

        public Patient Patient
        {
            get
            {
                return _patient;
            }
        }

        public int? GestionaIdCarpeta { get; set; }
        public int? GestionaIdFichero { get; set; }
        public Guid? GestionaIdPaciente { get; set; }
        public string Observaciones
        {
            get { return (string) GetValue(ObservacionesProperty); }
            set { SetValue(ObservacionesProperty, value); }
        }

        public string Notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }

        /// <summary>
        ///     Method of initialization of a Case object.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="date"></param>
        /// <param name="name"></param>
        /// <param name="patient"></param>
        private void Initialize(Configuration configuration, DateTime date, string name, Patient patient)
        {
            var newStudy = new Study(configuration, this);
            // Adding first makes the new study the active one; Date and Name are filled in
            // afterwards on the same object.
            AddStudy(newStudy);

            newStudy.Date = date;
            newStudy.Name = name;

            SetPatient(patient);
        }

        /// <summary>
        ///     Method sets the patient for the case
        /// </summary>
        /// <param name="patient"></param>
        public void SetPatient(Patient patient)
        {
            _patient = patient;
        }

        /// <summary>
        ///     Method returns a list of all IStudiables within the case.
        /// </summary>
        /// <returns></returns>
        public List<IStudiable> GetIStudiables()
        {
            var studylist = new List<IStudiable>();

            // Studies come newest first from GetStudiesList, and each study is followed directly
            // by those of its treatments that implement IStudiable, so study S1 with treatments T1
            // and T2 yields S1, T1, T2 before the next study.
            foreach (Study pstudy in GetStudiesList().OfType<IStudiable>())
            {
                studylist.Add(pstudy);
                studylist.AddRange(pstudy.GetTreatmentsList().OfType<IStudiable>());
            }

            return studylist;
        }

        private bool _isDisposed;

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public void Dispose()
        {
            // The flag is set before any cleanup, so IsDisposed already reads true while studies
            // and images are being disposed.
            _isDisposed = true;

            foreach (var study in _listStudies)
            {
                study.Dispose();
            }

            _listStudies.Clear();

            foreach (var image in _listImages)
            {
                // Only images that carry an AssociatedId are disposed; every image is removed from
                // the list either way.
                if (image.AssociatedId != null)
                    image.Dispose();
            }
            _listImages.Clear();

            BindingOperations.ClearBinding(this, ObservacionesProperty);
        }
        
        /// <summary>
        ///     Method returns a list of Superpositions.
        /// </summary>
        /// <returns></returns>
        public List<Superposition> GetSuperpositionsList()
        {
            // Returns a copy, so callers can't change the case's list through it.
            return _listSuperpositions.ToList();
        }

        /// <summary>
        ///     Method adds a Superposition to the case.
        /// </summary>
        /// <param name="superposition"></param>
        public void AddSuperposition(Superposition superposition)
        {
            _listSuperpositions.Add(superposition);
        }


        /// <summary>
        ///     Methos removes a Superposition from the case.
        /// </summary>
        /// <param name="superposition"></param>
        public void RemoveSuperposition(Superposition superposition)
        {
            _listSuperpositions.Remove(superposition);
        }

        public Study ActiveStudy
        {
            get { return _activeStudy; }
            set { _activeStudy = value; }
        }

        /// <summary>
        ///     Method returns a list of studies sorted descending by MainImageDate.
        /// </summary>
        /// <returns></returns>
        public List<Study> GetStudiesList()
        {
            // The result is a new list. OrderByDescending is stable, so studies with equal
            // MainImageDate keep the order in which they were added.
            return _listStudies.OrderByDescending(e => e.MainImageDate).ToList();
        }

        /// <summary>
        ///     Method adds a Study to the list and sets the active one.
        /// </summary>
        /// <param name="study"></param>
        public void AddStudy(Study study)
        {
            _listStudies.Add(study);
            // The most recently added study always becomes active, replacing any earlier choice.
            _activeStudy = study;
        }

        /// <summary>
        ///     Method removes a specified study from the list.
        /// </summary>
        /// <param name="study"></param>
        public void RemoveStudy(Study study)
        {
            _listStudies.Remove(study);
            // When the active study is removed, no other study is promoted and ActiveStudy becomes
            // null.
            if (ActiveStudy == study)
                ActiveStudy = null;
        }

        /// <summary>
        ///     Method returns a list of CalibratedImages.
        /// </summary>
        /// <returns></returns>
        public List<CalibratedImage> GetImageList()
        {
            return _listImages.ToList();
        }

        /// <summary>
        ///     Method adds a CalibratedImage to the case unless a study already holds it.
        /// </summary>
        /// <param name="image"></param>
        public void AddImage(CalibratedImage image)
        {
            // The image is compared by AssociatedId against every image of every study, not
            // against the case's own list. If a study already holds an image with id X, adding
            // another image with id X is silently ignored.
            if (!_listStudies.SelectMany(e => e.ImageList).Select(e => e.AssociatedId).Contains(image.AssociatedId))
                _listImages.Add(image);
        }

        /// <summary>
        ///     Method removes a CalibratedImage from the case.
        /// </summary>
        /// <param name="image"></param>
        public void RemoveImage(CalibratedImage image)
        {
            // Removing an image that isn't in the list does nothing.
            _listImages.Remove(image);
        }
    }
}
