/*
 * Holds one patient study: its calibrated images, prescriber, consultant, exploration, treatments
 * and the cephalometry that records plotted points and structures. The study's Configuration
 * decides which image is main and which is secondary: both are found by matching the first
 * report's projection against each image's taxonomy element. The pending-point methods compare the
 * points a report depends on with those already in Cephalometry, and let Cephalometry.TryAddPoint
 * place what it can. Adding or removing reports raises ChangedReports with fresh CanPrint and
 * CanEdit results. The vertical reference points VV1 and VV2 live on whichever image is flagged as
 * reference, with defaults taken from the main image's canvas size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using Configuration = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Configuration;

	/// <summary>
	/// It represents a study of a patient in the orthodontic model
	/// </summary>
	[Serializable]
	public sealed class Study : OrthodonticElement, IStudiable
	{
        /// <summary>
		/// Painting square points needed to create the Orthodontic Model from control panel
		/// </summary>
		private static List<NewDistinctivePoint> _requiredPoints;

		#region Fields.Constructor

		/// <summary>
		/// Parent case instance
		/// </summary>
        private Case _parentCase;

		/// <summary>
		/// DependencyProperty for Notes
		/// </summary>
		public static DependencyProperty NotesProperty = DependencyProperty.Register("Notes", typeof(string), typeof(Study), new PropertyMetadata(string.Empty));

		/// <summary>
		/// DependencyProperty for Name
		/// </summary>
		public static DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Study), new PropertyMetadata(string.Empty));

		/// <summary>
		/// DependencyProperty for Date
		/// </summary>
		public static DependencyProperty DateProperty = DependencyProperty.Register("Date", typeof(DateTime), typeof(Study), 
			new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.AffectsRender));
		
		/// <summary>
		/// Treatment's List
		/// </summary>
		private readonly List<Treatment> _listTreatments = new List<Treatment>();

		/// <summary>
		/// Constructor
		/// </summary>
		public Study(Configuration configuration, Case parentCase) : base(null)
		{
			// The base gets null, so BoundTaxonomyElement starts unset. Cephalometry is built with
			// this study after ParentCase is set but before Configuration is, so during its
			// construction Configuration is still null. Each study gets a fresh Guid and starts as
			// licensed.
			Consultant = new Consultant();
			Images = new ImageCollection();
			Prescriptor = new Prescriptor();
			Exploration = new Exploration();
            ParentCase = parentCase;
            Cephalometry = new Cephalometry(this);
			Configuration = configuration;
			Id = Guid.NewGuid();
			Licensed = true;
		}
	    #endregion

        #region Properties

	    /// <summary>
	    /// Collection of images of the study
	    /// </summary>
	    public ImageCollection Images { get; private set; }

        /// <summary>
        /// Gets the date of the main photograph. If the main image in the study is null, it returns the date of the study. If the
        /// main image is not null and it has a date established, it returns the date of the
        /// image. If the main image is not null and its date is not established, it returns the date of the study.
        /// </summary>
        public DateTime MainImageDate 
        {
            get 
            {
                // Example: if the main image exists but its Date is unset, the study's own Date is
                // returned; the same fallback applies when there is no configuration or no
                // matching image.
                CalibratedImage mainImage = GetMainImage();
                return (mainImage != null && mainImage.Date.HasValue) ? mainImage.Date.Value : Date;
            }

            set
            {
                // With no main image the assignment is dropped without notice, so the getter keeps
                // returning the study date.
                CalibratedImage mainImage = GetMainImage();
                if (mainImage != null)
                    mainImage.Date = value;
            }
        }

        /// <summary>
        /// Gestiona treatment plan id
        /// </summary>
        public Guid? GestionaIdPlanTratamiento { get; set; }

        /// <summary>
        /// Exploration from clinic
        /// </summary>
        public Exploration Exploration { get; private set; }

        /// <summary>
        /// id patiene in exploration clinic
        /// </summary>
        public int IdPatient_ExplorationClinic { get; set; }
        /// <summary>
		/// Gets or sets the id of this study
		/// </summary>
		public Guid Id { get; set; }
		
		/// <summary>
		/// Gets or sets the configuration/template containing the reports to be used in this study
		/// </summary>
		public Configuration Configuration { get; set; }

		/// <summary>
		/// Specialist data type that requests the doctor, to whom it sends this study
		/// </summary>
		public Consultant Consultant { get; set; }

	    /// <summary>
		/// Representation State of the study
		/// </summary>
		public StudyState StudyState { get { return Cephalometry.StudyState; } }
		
        ///<summary>
		/// Name of study
		///</summary>
		public string Title { get; set; }

		/// <summary>
		/// Notes of study
		/// </summary>
		public string Notes
		{
			// Goes through the base class wrappers, so Notes can be read or written from a worker
			// thread; the default is an empty string.
			get { return (string)GetValue(NotesProperty); }
			set { SetValue(NotesProperty, value); }
		}

        /// <summary>
        /// Actual Treatment of the study
        /// </summary>
        public Treatment ActualTreatment { get; set; }

		/// <summary>
		/// Indicates whether the study has passed authentication in terms of licensing
		/// </summary>
		public bool Licensed { get; set; }

    	/// <summary>
		/// Representation of the study cefalometría
		/// </summary>
		public Cephalometry Cephalometry { get; private set; }

        /// <summary>
        /// Physician data type that sends this study
        /// </summary>
        public Prescriptor Prescriptor { get; private set; }

        /// <summary>
        /// Gets or sets the name of this study
        /// </summary>
        public string Name
        {
            // Thread-marshalled like Notes; defaults to an empty string.
            get { return (string) GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
		/// Last color in use
		/// </summary>
		public Color? _lastColor { get; set; }

		/// <summary>
		/// Gets or sets the date of the study
		/// </summary>
		public DateTime Date
		{
            // The default is the DateTime.Now value taken once, when DateProperty is registered,
            // not when each study is created.
            get { return (DateTime)GetValue(DateProperty); }
			set { SetValue(DateProperty, value); }
		}

        /// <summary>
        /// Gets Case
        /// </summary>
        public Case Case { get { return ParentCase; } }

		/// <summary>
		/// Main x-ray
		/// </summary>
		public CalibratedImage MainImage { get { return GetMainImage(); } }

        /// <summary>
        /// Secondary x-ray.
        /// </summary>
        public CalibratedImage SecondaryImage { get { return GetSecondaryImage(); } }

		/// <summary>
		/// List of the images of the study
		/// </summary>
		public List<CalibratedImage> ImageList { get { return Images.ToList(); } }
        #endregion

        #region Methods

        /// <summary>
	    /// Sets the exploration from the clinic in the study
	    /// </summary>
	    /// <param name="exploration"></param>
	    public void SetExploration(Exploration exploration)
	    {
	        // A null exploration is rejected, so Exploration, which the constructor creates, is
	        // never null after this call.
	        if (exploration == null)
	        {
	            throw new ArgumentNullException();
	        }
	        
            Exploration = exploration;
	    }

        /// <summary>
		/// It returns the main image. If the study is not associated with a configuration, or no image matches the
		/// main x-ray of the projection of the first report, then it returns null.
		/// </summary>
		/// <returns></returns>
		public CalibratedImage GetMainImage()
		{
			CalibratedImage image = null;
			// Only the first report counts. The first image in collection order whose taxonomy
			// element is the same reference as that report's projection MainRx is returned.
			if (Configuration != null && Configuration.Reports.Any())
			{
                foreach (CalibratedImage img in Images)
                    if (img.BoundTaxonomyElement == Configuration.Reports[0].Projection.MainRx)
                        return img;
                
            }

			// Reached with null when there is no configuration, no report or no matching image.
			return image;
		}


		/// <summary>
		/// It returns the secondary image. If the study is not associated with a configuration, or no image matches the
		/// main photo of the projection of the first report, then it returns null.
		/// </summary>
		/// <returns></returns>
		public CalibratedImage GetSecondaryImage()
		{
			CalibratedImage image = null;
			// Same search as GetMainImage but against MainPhoto, so the secondary image is the one
			// bound to the first report's main photo.
			if (Configuration != null && Configuration.Reports.Any())
			{
				foreach (CalibratedImage img in Images)
                    if (img.BoundTaxonomyElement == Configuration.Reports[0].Projection.MainPhoto)
                        return img;
                
            }
			return image;
		}

		/// <summary>
		/// Sets the prescriber (doctor who sends this study) in the study
		/// </summary>
		/// <param name="prescriptor"></param>
		public void SetPrescriptor(Prescriptor prescriptor)
		{
			// A null prescriber is rejected, so Prescriptor, created in the constructor, is never
			// null after this call.
			if (prescriptor==null)
			{
				throw new ArgumentNullException();
			}
			Prescriptor = prescriptor;
		}

		/// <summary>
		/// Additional code for release resources
		/// </summary>
		public override void Dispose()
		{
			// Images are disposed and removed before the treatments and the cephalometry are
			// disposed.
			foreach (CalibratedImage image in Images)
			{
				image.Dispose();
			}
			Images.Clear();

			foreach (Treatment treatment in _listTreatments)
			{
				treatment.Dispose();
			}

		    // _requiredPoints is static, so clearing it empties the list shared by every Study,
		    // not only this one; it stays null until PendingPointsForVTO has found a VTO report.
		    if (_requiredPoints != null)
		    {
		        _requiredPoints.Clear();    
		    }
			
			Cephalometry.Dispose();
			Configuration = null;
			// The base call comes last; it flags the instance as disposed and drops the taxonomy
			// link.
			base.Dispose();
		}

        /// <summary>
        /// Obtain the distinctives points that they still must be plotted 
        /// associated to VTO 
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NewDistinctivePoint> PendingPointsForVTO(NavigationControl navigationControl, out List<DistinctivePointEntity> includedPoints)
        {
            // As an out parameter, includedPoints is assigned on every path, including when null
            // is returned.
            includedPoints = new List<DistinctivePointEntity>();

            // Looks for the VTO report among the current reports of the shared model by matching
            // its Guid against VTOGuid.
            Report vtoReport = NewGiocondaModel.GetNewGiocondaModel(false, false).GetCurrentReports().FirstOrDefault(ele => ele.Guid == NewGiocondaModel.VTOGuid);
            
            if (vtoReport != null)
            {
                _requiredPoints = vtoReport.GetDependants<NewDistinctivePoint>();
            }

            // If no VTO report exists now, the list kept from an earlier call, possibly made by
            // another study, is reused; it is null only if no call has ever found one.
            if (_requiredPoints != null)
            {
                // Keeps the required points that have no entity in Cephalometry yet, comparing
                // taxonomy elements by reference.
                var finalSelectedDpoints = _requiredPoints.
                    Where(requeridePoint => !Cephalometry.AddedDistinctivePoints.Any(dPe => dPe.BoundTaxonomyElement == requeridePoint))
                    .ToList();

                // Iterates over a copy because matched points are removed from
                // finalSelectedDpoints inside the loop.
                foreach (NewDistinctivePoint reqPoint in finalSelectedDpoints.ToList())
                {
                    // Example: with three required points, one already plotted, and TryAddPoint
                    // succeeding for one of the other two, one point is returned as pending and
                    // one entity ends up in includedPoints.
                    var addedPoint=Cephalometry.TryAddPoint(reqPoint, navigationControl);
                    if (addedPoint != null)
                    {
                        finalSelectedDpoints.Remove(reqPoint);
                        includedPoints.Add(addedPoint);
                        // The placed entity is removed again at once, so the study ends unchanged
                        // while the caller still gets the entity through includedPoints.
                        Cephalometry.RemoveDistinctivePointEntity(addedPoint, recalculate: true);
                    }
                }
                return finalSelectedDpoints;
            }
            return null;
        }

        /// <summary>
        /// Obtain the distinctives points that they still must be plotted 
        /// associated to a report
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NewDistinctivePoint> PendingPointsForReportCompleted(Report report, NavigationControl navigationControl)
        {
            IEnumerable<NewDistinctivePoint> finalSelectedDpoints = null;
            // A null report gives null, which differs from an empty result meaning every point is
            // present or was just placed.
            if (report != null)
            {
                finalSelectedDpoints = report.GetDependants<NewDistinctivePoint>();
            }
            if (finalSelectedDpoints != null)
            {
                // Same filtering as PendingPointsForVTO: points without an entity in Cephalometry,
                // compared by reference.
                var collectTupledDpoints = finalSelectedDpoints
                    .Where(requeridePoint => !Cephalometry.AddedDistinctivePoints.Any(dPe => dPe.BoundTaxonomyElement == requeridePoint))
                    .ToList();

                // Iterates over a copy because placed points are removed from collectTupledDpoints
                // inside the loop.
                foreach (NewDistinctivePoint reqPoint in collectTupledDpoints.ToList())
                {
                    var addedPoint = Cephalometry.TryAddPoint(reqPoint, navigationControl);
                    // Unlike PendingPointsForVTO, points placed here stay in Cephalometry, so
                    // calling this plots them for good.
                    if (addedPoint != null)
                    {
                        collectTupledDpoints.Remove(reqPoint);
                    }
                }
                return collectTupledDpoints;
            }
            return null;
        }

        /// <summary>
        /// Add an arbitrary report
        /// </summary>
        /// <param name="report"></param>
        public void AddReport(Report report)
        {
            // Requires a Configuration; the change is announced through OnChangedReports so
            // listeners can refresh print and edit state.
            Configuration.Reports.Add(report);
            OnChangedReports();
        }

        /// <summary>
        /// Remove a concrete report
        /// </summary>
        /// <param name="report"></param>
        public void RemoveReport(Report report)
        {
            // The event is raised even when the report was not in the list and nothing was
            // removed.
            Configuration.Reports.Remove(report);
            OnChangedReports();
        }

        /// <summary>
        /// Check if there is any change in the reports that provoques  
        /// interface changes
        /// </summary>
        public void OnChangedReports()
        {
            // CanPrint and CanEdit are evaluated only when a handler is attached; the handler
            // receives print first, then edit.
            if (ChangedReports != null)
            {
	            ChangedReports(CanPrint(), CanEdit());
            }
        }
        
        /// <summary>
        /// This event indicates when a print button must be enabled/disabled
        /// </summary>
        public event ChangedReportsHandler ChangedReports;

        /// <summary>
        /// Verify if a report can be printable
        /// </summary>
        /// <returns></returns>
        public bool CanPrint()
        {
            // Gathers the points that every report depends on, with duplicates removed, so a point
            // shared by two reports is checked once.
            var dependantDPoints = Configuration.Reports.SelectMany(
                report => report.GetDependants<NewDistinctivePoint>()).Distinct();

            var dependantStructures = Configuration.Reports.SelectMany(
                report => report.GetDependants<NewStructure>()).Distinct();

            // A point counts as fulfilled when some added entity is bound to it. With no reports,
            // both sets are empty and All returns true, so printing is allowed.
            bool notFulfilledPoints =
                !dependantDPoints.All(
                    dPoint => Cephalometry.AddedDistinctivePoints
                        .Any(entityDpoint => entityDpoint.BoundTaxonomyElement == dPoint));

            // Each structure entity's taxonomy element is read as a StructureDraw, and its
            // NewStructure is compared by reference with the required structure.
            bool notFulfilledStructures =
                !dependantStructures.All(
                    structure => 
                        Cephalometry.GetStructureEntities()
                            .Any(entityDraw => (entityDraw.BoundTaxonomyElement as StructureDraw).NewStructure == structure)); 
                    
            // Printing needs every required point and every required structure to be present.
            return !notFulfilledPoints && !notFulfilledStructures;
        }

        /// <summary>
        /// Determine if the study can be edited
        /// </summary>
        /// <returns></returns>
        public bool CanEdit()
        {
            // Editing needs a main image, which in turn needs a Configuration with at least one
            // report and an image bound to its MainRx.
            return MainImage!=null;
        }
        /// <summary>
        /// Parent case instance
        /// </summary>
        public Case ParentCase { get { return _parentCase; } private set { _parentCase = value; } } 

        /// <summary>
        /// Only use on import case
        /// </summary>
        /// <param name="parentCase"></param>
        public void OnlyForImport_SetParentCase(Case parentCase)
        {
            // The only way to change the parent case after construction, since the ParentCase
            // setter is private.
            ParentCase = parentCase;
        }

        /// <summary>
        /// Gets the treatment list
        /// </summary>
        public List<Treatment> GetTreatmentsList()
        {
            // Returns a copy, so callers cannot change the study's list through it; AddTreatment
            // and RemoveTreatment are the way to change it.
            return _listTreatments.ToList();
        }

        /// <summary>
        /// Add a treatment to the patient
        /// </summary>
        /// <param name="treatment"></param>
        public void AddTreatment(Treatment treatment)
        {
            // Duplicates are not checked, so the same treatment can be added twice.
            _listTreatments.Add(treatment);
        }

        /// <summary>
        /// Remove a treatment to the patient
        /// </summary>
        /// <param name="treatment"></param>
        public void RemoveTreatment(Treatment treatment)
        {
            // List.Remove drops only the first occurrence and does nothing if the treatment is
            // absent.
            _listTreatments.Remove(treatment);
        }

        /// <summary>
        /// Gestiona folder id of the study
        /// </summary>
        public int IdCarpetaGestiona { get; set; }

	    /// <summary>
	    /// Try to find an image type by newImageType
	    /// </summary>
	    /// <param name="newImageType"></param>
	    /// <returns></returns>
	    public CalibratedImage FindImageByImageType(NewImageType newImageType)
	    {
	        // Searches a snapshot list by ImageType and returns null when there is no match,
	        // unlike the collection's key indexer, which throws.
	        return ImageList.FirstOrDefault(e => e.ImageType == newImageType);
	    }

	    /// <summary>
	    /// Get the pair of Vertical reference control points (they can be resituates
	    /// by the doctor)
	    /// By default: InkCanvasSize.Width;0 and InkCanvasSize.Width;InkCanvasSize.Height/2
	    /// </summary>
	    /// <returns></returns>
	    public Point GetVV1()
	    {
            // A flagged main image wins. Otherwise a flagged secondary image is used. If neither
            // is flagged, or the flagged image has no VV1, the default is returned.
            Point? p = null;
            
            if (GetMainImage() != null && GetMainImage().IsReferenceImageForVV)
            {
                p = GetMainImage().VV1;
            }
            else if (GetSecondaryImage() != null && GetSecondaryImage().IsReferenceImageForVV)
            {
                p = GetSecondaryImage().VV1;
            }
            return p ?? DefaultPointVV1();
	    }

        /// <summary>
        /// By default VV1:InkCanvasSize.Width;0
        /// </summary>
        public Point DefaultPointVV1()
        {
            // Needs a main image. Example: a canvas size of (800, 600) gives VV1 = (800, 0), the
            // top right corner.
            var point = GetMainImage().InkCanvasSize;
            return new Point(point.X, 0);
        }

        /// <summary>
        /// Set the VV1 point (the VV reference can be again the main image or
        /// the secondary image)
        /// </summary>
        /// <param name="point"></param>
        public void SetVV1(Point point)
        {
            // The secondary image takes the point only when it already holds a VV1; otherwise the
            // main image does. The reference flag moves to the image that received the point, so
            // GetVV1 reads it back from there.
            if (GetSecondaryImage() != null && GetSecondaryImage().VV1.HasValue)
            {
                GetSecondaryImage().VV1 = point;
                GetSecondaryImage().IsReferenceImageForVV = true;
                // This branch also needs a main image, since its flag is cleared here.
                GetMainImage().IsReferenceImageForVV = false;
            }
            else
            {
                GetMainImage().VV1 = point;
                GetMainImage().IsReferenceImageForVV = true;
                if (GetSecondaryImage() != null)
                {
                    GetSecondaryImage().IsReferenceImageForVV = false;
                }
            }
        }

        /// <summary>
        /// Get the pair of Vertical reference control points (they can be resituates
        /// by the doctor)
        /// By default: InkCanvasSize.Width;0 and InkCanvasSize.Width;InkCanvasSize.Height/2
        /// </summary>
        /// <returns></returns>
        public Point GetVV2()
        {
            // Same precedence as GetVV1: a flagged main image, then a flagged secondary image,
            // then the default.
            Point? p = null;
            
            if (GetMainImage() != null && GetMainImage().IsReferenceImageForVV)
            {
                p = GetMainImage().VV2;
            }
            else if (GetSecondaryImage() != null && GetSecondaryImage().IsReferenceImageForVV)
            {
                p = GetSecondaryImage().VV2;
            }
            return p ?? DefaultPointVV2();
        }

        /// <summary>
        /// By default VV2:InkCanvasSize.Width;InkCanvasSize.Height/2
        /// </summary>
        public Point DefaultPointVV2()
        {
            // Example: a canvas of (800, 600) gives VV2 = (800, 300). Together with the VV1
            // default (800, 0), this forms a vertical line down the right edge.
            var point = GetMainImage().InkCanvasSize;
            return new Point(point.X, point.Y / 2.0);
        }

        /// <summary>
        /// Set the VV2 point (the VV reference can be again the main image or
        /// the secondary image)
        /// </summary>
        /// <param name="point"></param>
        public void SetVV2(Point point)
        {
            // The choice depends on whether the secondary image already holds a VV2, regardless of
            // where VV1 is stored; the most recent setter decides which image carries the
            // reference flag.
            if (GetSecondaryImage() != null && GetSecondaryImage().VV2.HasValue)
            {
                GetSecondaryImage().VV2 = point;
                GetSecondaryImage().IsReferenceImageForVV = true;
                GetMainImage().IsReferenceImageForVV = false;
            }
            else
            {
                GetMainImage().VV2 = point;
                GetMainImage().IsReferenceImageForVV = true;
                if(GetSecondaryImage()!=null)
                {
                    GetSecondaryImage().IsReferenceImageForVV = false;
                }
            }
        }

        public ControlPointEntity VV1ControlPoint { get; set; }

	    public ControlPointEntity VV2ControlPoint { get; set; }

	    public LineEntity VVLine { get; set; }

	    public bool SeleccionadoSuperposicion { get; set; }

        /// <summary>
		/// Clinic Name 
		/// </summary>
		public string ClinicName { get; set; }

		/// <summary>
		/// Clinic Id
		/// </summary>
		public int? IdClinic { get; set; }
	    #endregion
    }
}
