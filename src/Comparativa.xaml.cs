/*
 * Overlays the cephalometric studies passed in the dictionary onto one navigation canvas and
 * builds a distance table for them. The first entry the dictionary returns is the reference study:
 * its image fills the canvas, its landmarks define the table rows, and its scale converts every
 * distance to millimetres. Initialize walks each other study, draws a directed line from each
 * landmark to the matching reference landmark, and adds one distance column per study. The toggle
 * buttons then act only on the four entity lists that Initialize filled, so Initialize must run
 * before any click, and Dispose ends their use.
 */
namespace Zenvidor.Panacea.Gioconda
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using Zenvidor.Panacea.Gioconda.FenraNix;
	using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
	using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
	using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
	using Zenvidor.Panacea.Gioconda.UserControls;

	/// <summary>
	/// Interaction logic for Comparativa.xaml
	/// </summary>
	public sealed partial class Comparativa : CaseGiocondaMenu
	{
		private GiocondaMainWindow Window;
		
		/// <summary>
		/// Each key is a study to compare and each value its optional drawing colour; a null colour
		/// is drawn as white.
		/// </summary>
		private readonly Dictionary<Study, Color?> _dictionary;

		/// <summary>
		/// Landmarks of the reference study; only these show their abbreviations when the
		/// abbreviation toggle changes.
		/// </summary>
		private List<DistinctivePointEntity> _referenceListDP = new List<DistinctivePointEntity>();
		/// <summary>
		/// Landmarks of the other studies that had a matching reference landmark.
		/// </summary>
		private List<DistinctivePointEntity> _additionalListDP = new List<DistinctivePointEntity>();
		/// <summary>
		/// Despite its name, holds the directed lines from each compared landmark to its reference
		/// landmark; the Puntos toggle shows or hides them.
		/// </summary>
		private List<Entity> _referenceListEntity = new List<Entity>();
		/// <summary>
		/// Structure outlines of every study, the reference study included; the Trazados toggle
		/// shows or hides them.
		/// </summary>
		private List<Entity> _additionalListEntity = new List<Entity>();
		/// <summary>
		/// Outlines of the compared studies whose thickness was reduced, restored on Dispose.
		/// </summary>
		private readonly List<StructureEntity> _scaledStructures = new List<StructureEntity>();

		/// <summary>
		/// Constructor comparativa.
		/// Guardamos los estudios elegidos.
		/// </summary>
		/// <param name="parentWindow"></param>
		/// <param name="dictionary"></param>
		public Comparativa(Window parentWindow, Dictionary<Study, Color?> dictionary) : 
			base(parentWindow, PanelesVentanas.PanelListaStudios_Comparativa)
		{
			this.InitializeComponent();

			this._dictionary = dictionary;
		}
		#region MODELO COMPARATIVA
		/// <summary>
		/// Modelo de datos del listbox comparativa
		/// </summary>
		public class BindingComparativa
		{
			/// <summary>
			/// Nombre del punto, ruta
			/// </summary>
			public string Name { get; set; }
			/// <summary>
			/// Color del fondo de la primera columna
			/// </summary>
			public Brush Background
			{
				get { return _background; }
				set { _background = value; }
			}
			/// <summary>
			/// Grosor de las fuentes de la listbox, normal para los nombres y bold para los valores
			/// </summary>
			public FontWeight FontWeight
			{
				get { return _fontWeight; }
				set { _fontWeight = value; }
			}
			/// <summary>
			/// Lista de los valores del punto en cada estudio
			/// </summary>
			public List<BindingValue> Values { get { return _values; } }

			//Variables
			private readonly List<BindingValue> _values = new List<BindingValue>();
			/// <summary>
			/// Rows start on a white background; only the header row replaces it.
			/// </summary>
			private Brush _background = new SolidColorBrush((Color) ColorConverter.ConvertFromString("White"));
			private FontWeight _fontWeight = FontWeights.Normal;

			/// <summary>
			/// Punto de los valores comparativos
			/// </summary>
			public Point ReferencePoint;
			/// <summary>
			/// Valor donde guardarlo de manera global
			/// </summary>
			public float ReferenceValue;
		}

		/// <summary>
		/// Modelo de los valores del binding
		/// </summary>
		public class BindingValue
		{
			/// <summary>
			/// Cadena que contiene el valor
			/// </summary>
			public string Value { get; set; }
			/// <summary>
			/// Brocha que contiene el color
			/// </summary>
			public SolidColorBrush Color { get; set; }
			public FontWeight FontWeight
			{
				get { return _fontWeight; }
				set { _fontWeight = value; }
			}
			private FontWeight _fontWeight = FontWeights.Normal;

			/// <summary>
			/// Este constructor marca el valor en negro
			/// </summary>
			/// <param name="value"></param>
			public BindingValue(string value)
			{
				// Plain black, normal-weight text, used for the distance cells.
				this.Value = value;
				this.Color = new SolidColorBrush(Colors.Black);
			}

			/// <summary>
			/// Este constructor marca el valor en bold y con color personalizado
			/// </summary>
			/// <param name="value"></param>
			/// <param name="color"></param>
			public BindingValue(string value, Color color)
			{
				// Bold text in the study colour, used for the header cells so each column matches
				// its study's drawing colour.
				this.Value = value;
				this.Color = new SolidColorBrush(color);
				this.FontWeight = FontWeights.Bold;
			}
		}
		#endregion
		/// <summary>
		/// Inicalizamos el menu.
		/// Se muestra la ventana de la comparativa y se hace la doble ejecucion para agruparlos
		/// distancias y puntos individualmente.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			Cargando.MostrarVentanaCargando("Realizando comparativa...");

			BitmapSource imgSecondaryI = null;
			IDictionary<String, Double> imageSettingsSecondary = null;

			// Only the reference study's main and secondary images are loaded into the canvas; the
			// other studies contribute entities only.
			Study caso = _dictionary.First().Key;

			if (caso.GetSecondaryImage() != null)
			{
				imgSecondaryI = caso.GetSecondaryImage().GetOriginalBitmap();
				imageSettingsSecondary = caso.GetSecondaryImage().ImageSettings;
			}

			CalibratedImage imagePrimary = _dictionary.First().Key.MainImage;
			this.controlNavigation.InicializarImagenes(_dictionary.First().Key.MainImage.GetOriginalBitmap(), imgSecondaryI,
				                                       _dictionary.First().Key.MainImage.ImageSettings,
				                                       imageSettingsSecondary);

			
			List<BindingComparativa> bindingAux = new List<BindingComparativa>();

			BindingComparativa headerBinding = new BindingComparativa();

			// Millimetres per canvas unit, taken from the reference image and applied to every
			// distance in the table.
			double scaleEstudio = NewPageEntity.ScaleInkCanvas_mm(imagePrimary);

			headerBinding.Background = new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFd7d8da"));
			headerBinding.Name = "Punto";
			headerBinding.FontWeight = FontWeights.Bold;
			

			bool isPrimary = true;
			
			// The first pass, with isPrimary true, creates one row per reference landmark; later
			// passes fill those rows and draw lines.
			foreach (KeyValuePair<Study, Color?> par in _dictionary)
			{
				Color c = par.Value ?? Colors.White;
				Study study = par.Key;
				
				// The header gets one column per compared study, so column n of every row belongs
				// to the nth non-reference study.
				if(!isPrimary)
					headerBinding.Values.Add(new BindingValue("Distancia mm a " + study.Name, c));

				foreach (DistinctivePointEntity point in study.Cephalometry.AddedDistinctivePoints)
				{
					// Stays true unless no reference landmark matches; an unmatched landmark is
					// then never attached to the canvas or added to the toggle lists.
					bool done = true;
					
					if (!isPrimary)
					{
						//Segunda consulta para crear los trazados hasta los puntos de la referencia
						DistinctivePointEntity referencePoint =
							_dictionary.First().Key.Cephalometry.FindPointEntityFromDistinctivePoint(
										(NewDistinctivePoint) point.BoundTaxonomyElement);

						if (referencePoint != null)
						{
							point.ShowAbbreviation = false;
							// Points from the compared landmark to the reference landmark, in the
							// study colour, at a thin fixed thickness.
							LineEntity line = new LineEntity(this.controlNavigation.InkCanvas,
															 new Line(point.Position, referencePoint.Position),
															 new OpacityAndColors(c));

							line.IsDirected = true;
							line.Thickness = 0.1;
							
							Binding binding = new Binding
												  {
													  Path = new PropertyPath(NavigationControl.ZoomProperty),
													  Source = this.controlNavigation,
													  Mode = BindingMode.OneWay                                                              
												  };
							// The line follows the navigation control's zoom one way, so it
							// rescales with the image when the user zooms.
							BindingOperations.SetBinding(line, Entity.ZoomProperty, binding);
				
							_referenceListEntity.Add(line);

						}
						else
							done = false;

						point.ShowAbbreviation = false;
						point.Color = c;

						// Rows are matched by landmark name, so a landmark absent from the
						// reference study gets no row, and the first row is used if names repeat.
						BindingComparativa pointRow = bindingAux.FirstOrDefault(ele => ele.Name.Equals(point.BoundTaxonomyElement.Name));

						if (referencePoint != null && pointRow != null)
						{
							// Euclidean distance in canvas units times the scale; for example a
							// 50-unit gap at 0.1 mm per unit gives 5.00 mm, written with two
							// decimals in the current culture.
							double distanceMm2 = Point.Subtract(referencePoint.Position, point.Position).Length * scaleEstudio;

							pointRow.Values.Add(new BindingValue(distanceMm2.ToString("N2")));
						}
					}
						//Primera consulta para añadir la cabecera
					else
					{
						BindingComparativa binding = new BindingComparativa {Name = point.BoundTaxonomyElement.Name};
						bindingAux.Add(binding);
						point.ShowAbbreviation = true;
						// Reference abbreviations are shrunk to three quarters so the overlaid
						// studies stay readable.
						point.AbbreviationEntity.Size *= 0.75;
					}

					if (done)
					{
						point.InkCanvasParent = this.controlNavigation.InkCanvas;
						// Fixed and non-selectable, so the overlaid landmarks cannot be dragged or
						// picked while comparing.
						point.IsFix = true;
						point.VisibilityType = VisibilityType.NonSelectable;

						point.Color = c;

						Binding binding = new Binding
											  {
												  Path = new PropertyPath(NavigationControl.ZoomProperty),
												  Source = this.controlNavigation,
												  Mode = BindingMode.OneWay
											  };

						BindingOperations.SetBinding(point, Entity.ZoomProperty, binding);

						//Separo los puntos de referencia de los añadidos
						if (isPrimary)
							this._referenceListDP.Add(point);
						else
							this._additionalListDP.Add(point);
					}
				}

				foreach (StructureEntity structureEntity in study.Cephalometry.GetStructureEntities())
				{
					structureEntity.InkCanvasParent = this.controlNavigation.InkCanvas;
					structureEntity.IsFix = true;
					structureEntity.VisibilityType = VisibilityType.NonSelectable;

					// Outlines take the study colour so each study's tracing can be told apart.
					structureEntity.AlternativeOutlineColor = c;

					Binding binding = new Binding
										  {
											  Path = new PropertyPath(NavigationControl.ZoomProperty),
											  Source = this.controlNavigation,
											  Mode = BindingMode.OneWay
										  };
					BindingOperations.SetBinding(structureEntity, Entity.ZoomProperty, binding);
					
					// Compared studies get outlines three quarters as thick as the reference
					// outlines.
					if (!isPrimary)
					{
						structureEntity.Thickness *= 0.75;
						this._scaledStructures.Add(structureEntity);
					}

					this._additionalListEntity.Add(structureEntity);
	
				}

				if (!isPrimary)
					foreach (BindingComparativa row in bindingAux)
						while (row.Values.Count < headerBinding.Values.Count)
							row.Values.Add(new BindingValue(string.Empty));

				isPrimary = false;
			}

			// The header is added first so it stays on top; the landmark rows follow in
			// alphabetical order.
			this.listBoxComparativa.Items.Add(headerBinding);

			foreach (BindingComparativa bindingComparativa in bindingAux.OrderBy(e => e.Name))
			{
				this.listBoxComparativa.Items.Add(bindingComparativa);
			}

			Cargando.OcultarVentanaCargando();
		}
		/// <summary>
		/// Inicialiador del header
		/// </summary>
		public override void InitializeHeader()
		{
			var parentWindow = GiocondaMenu.ParentWindow as GiocondaMainWindow;
			parentWindow.Header.Initialize(true, PanelesVentanas.PanelListaStudios_Comparativa, true, true, true, false, false);
			parentWindow.Header.InitializeSubHeader(false, null, null, new Color(), true, null, null, new Color(), null, false);
		}
		/// <summary>
		/// Volvemos al panel de listado de estudios y para que no se pueda cerrar la ventana, 
		/// etc... establecemos padre el case
		/// </summary>
		public override void Volver()
		{
			// Returns to the study list of the case that owns the reference study.
			GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.PanelListadoStudios, _dictionary.First().Key.ParentCase);
		}

		/// <summary>
		/// a liberar todos los DP que añadí
		/// </summary>
		public override void Dispose()
		{
			// Clears and drops all four lists; botonVer_Click iterates them, so no toggle click
			// may reach this control after Dispose.
			foreach (DistinctivePointEntity point in this._referenceListDP.Concat(this._additionalListDP))
			{
				BindingOperations.ClearBinding(point, Entity.ZoomProperty);
				point.InkCanvasParent = null;
			}
			foreach (DistinctivePointEntity point in this._referenceListDP)
				point.AbbreviationEntity.Size /= 0.75;
			foreach (StructureEntity structureEntity in this._additionalListEntity)
			{
				BindingOperations.ClearBinding(structureEntity, Entity.ZoomProperty);
				structureEntity.InkCanvasParent = null;
			}
			foreach (StructureEntity structureEntity in this._scaledStructures)
				structureEntity.Thickness /= 0.75;
			this._scaledStructures.Clear();

			this._referenceListDP.Clear();
			_referenceListDP = null;
			
			this._additionalListDP.Clear();
			_additionalListDP = null;

			this._referenceListEntity.Clear();
			_referenceListEntity = null;

			_additionalListEntity.Clear();
			_additionalListEntity = null;
		}
		
		/// <summary>
		/// Cierra el estudio actual y para que no explote la comparativa y todos sus datos,
		/// cerramos todos los estudios comparados.
		/// </summary>
		/// <returns></returns>
		public override bool CerrarEstudio()
		{
			// Goes back to the study list only when the base close succeeds, and reports whether
			// it did.
			bool canClose = base.CerrarEstudio();
			if (canClose)
				GiocondaMenu.ShowOtherPanel(false, PanelesVentanas.PanelListadoStudios, null);
			return canClose;
		}
		//Botones de ver los datos del estudio que queramos dependiendo de los toggle
		private void botonVer_Click(Object sender, RoutedEventArgs e)
		{
			foreach (DistinctivePointEntity point in this._referenceListDP)
			{//primera lista
				point.ShowAbbreviation = this.botonVerAbreviatura.IsChecked ?? true;
				point.IsVisible = this.botonVerPuntos.IsChecked ?? true;
				point.VisibilityType = (this.botonVerHalo.IsChecked ?? false) ? VisibilityType.VisibleAndPossibleToModify : VisibilityType.NonSelectable;
			}
			foreach (DistinctivePointEntity point in this._additionalListDP)
			{//segunda  lista
				point.IsVisible = this.botonVerPuntos.IsChecked ?? true;
				point.VisibilityType = (this.botonVerHalo.IsChecked ?? false) ? VisibilityType.VisibleAndPossibleToModify : VisibilityType.NonSelectable;
			}
			foreach (Entity point in this._referenceListEntity)
			{//tercera lista
				point.IsVisible = this.botonVerPuntos.IsChecked ?? true;
			}
			foreach (Entity point in this._additionalListEntity)
			{//cuarta lista
				point.IsVisible = this.botonVerTrazados.IsChecked ?? true;
			}
		}
	}
}
