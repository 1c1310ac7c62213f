/*
 * Lists every projection in the model as a toggle tile, with a tile for creating a new projection
 * placed first. Initialize rebuilds the panel and checks the tile of the given projection. A click
 * raises ProjectionChanged with the projection, its tile and a flag. For the add tile, a fresh
 * empty Projection is created and the flag is true. HasProyeccionCheked reports whether any tile,
 * including the add tile, is checked.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    using System;
    using System.Windows.Controls;
    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    /// <summary>
    /// Lógica de interacción para ListProyection.xaml
    /// </summary>
    public partial class ListProyection : UserControl
    {
        #region Declaracion de campos

        /// <summary>
        /// Seleccion actual de proyeccion
        /// </summary>
        private Projection _selectProjection;

        #endregion

        #region Delegados y eventos

        /// <summary>
        /// Delegado que informa del evento de deslectado de Proyeccion 
        /// </summary>
        /// <param name="projectionClicked">
        /// Proyección seleccionada
        /// </param>
        /// <param name="botonProjectionClicked">
        /// Botón de la proyección seleccionada
        /// </param>
        /// <param name="isNewProyection">
        /// Indica si la proyección es nueva o no.
        /// </param>
        public delegate void ProjectionChangedHandler(
            Projection projectionClicked, ProjectionButton botonProjectionClicked, bool isNewProyection);

        /// <summary>
        /// Evento que indica que se ha cambiado la proyección en este componente.
        /// </summary>
        public event ProjectionChangedHandler ProjectionChanged;

        #endregion

        #region Constructores

        /// <summary>
        /// Controla el menu de proyections
        /// </summary>
        public ListProyection()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this Listado de Proyecciones tiene alguna proyeccion en modo cheked.
        /// </summary>
        public bool HasProyeccionCheked
        {
            get
            {
                bool hasProyeccionCheked = false;
                // Each child is cast to ProjectionButton, which holds because Initialize only ever
                // adds ProjectionButton tiles; the add tile is part of the scan.
                foreach (object projectionButtonO in this.WrapPanel_Proyecciones.Children)
                {
                    // If Cheked is null, Convert.ToBoolean gives false, so an unset state counts
                    // as not checked.
                    if (Convert.ToBoolean(((ProjectionButton)projectionButtonO).Cheked))
                    {
                        hasProyeccionCheked = true;
                        break;
                    }
                }

                return hasProyeccionCheked;
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Inicializa la primera vez el objeto
        /// </summary>
        /// <param name="selectProjection">
        /// Proyección que hay seleccionada
        /// </param>
        public void Initialize(Projection selectProjection)
        {
            this._selectProjection = selectProjection;

            // Clearing first means repeated calls rebuild the list rather than append to it.
            this.WrapPanel_Proyecciones.Children.Clear();

            // Lo primero que se crea es un boton para añadir una nueva proyección
            var botonProyeccion = new ProjectionButton();
            // A null projection makes the add tile; Projection_Click turns its clicks into a new
            // projection.
            botonProyeccion.Initialize(null);
            botonProyeccion.ClickProjection += this.Projection_Click;
            this.WrapPanel_Proyecciones.Children.Add(botonProyeccion);
            
            // Comenzamos a buscar las proyecciones
            // Se obtiene el modelo
            NewGiocondaModel newGiocondaModel = NewGiocondaModel.GetNewGiocondaModel(false, false);
            // There is no filtering: every projection in the model gets a tile, in the model's
            // order.
            foreach (var proyeccion in newGiocondaModel.Projections)
            {
                // Se crea un botón y se le asigna la proyección actual
                botonProyeccion = new ProjectionButton();
                botonProyeccion.Initialize(proyeccion);
                botonProyeccion.ClickProjection += this.Projection_Click;
                // The projections are compared with ==. A null selection checks no tile.
                if (proyeccion == selectProjection)
                {
                    // Si además es la proyeccion que se ha pasado por parámetro, lo pintamos con el estilo de botón pulsado
                    botonProyeccion.Cheked = true;
                }

                // Se añade el objeto al listado
                this.WrapPanel_Proyecciones.Children.Add(botonProyeccion);
            }
        }

        /// <summary>
        /// Protege los eventos del boton Projection
        /// </summary>
        /// <param name="projectionButton">
        /// Proyección seleccionada
        /// </param>
        private void Projection_Click(ProjectionButton projectionButton)
        {
            if (this.ProjectionChanged != null)
            {
                Projection projectionToSend = projectionButton.Projection;
                var isNewProyection = false;
                // Every click on the add tile creates a new, separate Projection. It is not added
                // to the model here, and isNewProyection tells the subscriber that it is new.
                if (projectionToSend == null)
                {
                    projectionToSend = new Projection();
                    isNewProyection = true;
                }

                // The tile is sent along with its projection, so the subscriber gets both the
                // object and the button that was clicked.
                this.ProjectionChanged(projectionToSend, projectionButton, isNewProyection);
            }
        }

        #endregion
    }
}
