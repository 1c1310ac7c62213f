using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System;
using System.Collections.Generic;
using System.Windows.Media;
namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// The studiable interface defines an element of the Orthodontics model as a model that can be studied.
    /// </summary>
    public interface IStudiable
    {
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>The date.</value>
        DateTime Date { get; set; }

        /// <summary>
        /// Gets the cephalometry.
        /// </summary>
        /// <value>The cephalometry.</value>
        Cephalometry Cephalometry { get; }

        /// <summary>
        /// Gets the case.
        /// </summary>
        /// <value>The case.</value>
        Case Case { get; }

        /// <summary>
        /// Gets the main image.
        /// </summary>
        /// <value>The main image.</value>
        CalibratedImage MainImage { get; }

        /// <summary>
        /// Gets the secondary image.
        /// </summary>
        /// <value>The secondary image.</value>
        CalibratedImage SecondaryImage { get; }

        /// <summary>
        /// Gets the images list associated to this studiable object.
        /// </summary>
        /// <value>The images list associated to this studiable object.</value>
        List<CalibratedImage> ImageList { get; }

        /// <summary>
        /// Gets the prescriptor.
        /// </summary>
        /// <value>The prescriptor.</value>
        Prescriptor Prescriptor { get;  }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        String Name { get; }

        /// <summary>
        /// Gets or sets the auxiliary color for the current studiable object
        /// </summary>
        /// <value>The last color.</value>
        Color? _lastColor { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [seleccionado superposicion].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [seleccionado superposicion]; otherwise, <c>false</c>.
        /// </value>
        Boolean SeleccionadoSuperposicion { get; set; }


        /// <summary>
        /// Gets the pending points for report completed.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="navigationControl">The navigation control.</param>
        /// <returns></returns>
        IEnumerable<NewDistinctivePoint> PendingPointsForReportCompleted(Report report, NavigationControl navigationControl);
    }
}
