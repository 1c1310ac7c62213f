/*
 * Lets the user build a measurement from the side combo, toggle calculated points and the X-ray
 * image, start attaching a dependent point to a structure, and format element names with
 * abbreviations. The combo handler reads the shared step state (_newMeasure, _measureStep,
 * _repeaterStep, _onlyForRepeaterMeasureStep). It appends one parameter per selection and then
 * calls NextParameter. Both toggle buttons keep their on/off state only in their caption text, so
 * each click reads the caption before replacing it. AssociateDiscadablePoint disables the menu,
 * shows the popup and stores the menu and structure pair in _associateDiscadablePoint.
 */
namespace Zenvidor.Panacea.Gioconda.CephConfigModule.CephMenu
{
  using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
  using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
  using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
  using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Media;

  public partial class SketchData
  {
    #region // ENUMERACIONES INTERNAS //

    /// <summary>
    /// Enumeración que define los pasos que se deben hacer para crear una linea guia
    /// </summary>
    private enum GuideLineStep
    {
      /// <summary>
      /// Primer punto
      /// </summary>
      FirstPoint,
      /// <summary>
      /// Segundo punto
      /// </summary>
      SecondPoint,
      /// <summary>
      /// Fin
      /// </summary>
      End,
      /// <summary>
      /// Segunda Linea guia (Paralela) con el punto auxiliar de la primera linea
      /// </summary>
      ParalelLine,
      /// <summary>
      /// Punto con el se creará la segunda linea (paralela) con el punto auxiliar de la primera linea
      /// </summary>
      ParalelPoint,
      /// <summary>
      /// Fin de la linea paralela
      /// </summary>
      EndParalel,
      /// <summary>
      /// Segunda Linea guia (Perpendicular) con el punto auxiliar de la primera linea
      /// </summary>
      PerpendicularLine,
      /// <summary>
      /// Punto con el se creará la segunda linea (perpendicular) con el punto auxiliar de la primera linea
      /// </summary>
      PerpendicularPoint,
      /// <summary>
      /// Fin de la linea perpendicular
      /// </summary>
      EndPerpendicular,
      /// <summary>
      /// Primera linea guia para la creacion de la bisectriz
      /// </summary>
      BisectrizLine1,
      /// <summary>
      /// Segunda linea guia para la creacion de la bisectriz
      /// </summary>
      BisectrizLine2,
      /// <summary>
      /// Fin de la linea Bisectriz
      /// </summary>
      EndBisectriz
    }

    /// <summary>
    /// Auxiliar para guardar los puntos y lineas guia para el calculo de estas en los puntos.
    /// </summary>
    private class AuxPointGuideLines
    {
      /// <summary>
      /// Diagrama nuevo auxiliar del punto para el calculo de las lineas guia
      /// </summary>
      public AuxCalculatedPoint AuxCalculatedPoint;
      /// <summary>
      /// Primera Linea guia para el calculo de la intersección.
      /// </summary>
      public NewGuideLine NewGuideLineA;
      /// <summary>
      /// Segunda Linea guia para el calculo de la intersección.
      /// </summary>
      public NewGuideLine NewGuideLineB;
      /// <summary>
      /// Posición del cursor en el momento de la toma del punto
      /// </summary>
      public Point Position;
    }

    /// <summary>
    /// Bit flags, so Both has the value 3 and contains Table (1) and Sketch (2); test membership
    /// with a bitwise AND rather than equality.
    /// </summary>
    [Flags]
    public enum SelectedCreationType
    {
      /// <summary>
      /// Crea en la tabla.
      /// </summary>
      Table = 1,
      /// <summary>
      /// Crea en el boceto
      /// </summary>
      Sketch = 2,
      /// <summary>
      /// Crea en ambos sitios
      /// </summary>
      Both = Table | Sketch
    }

    public delegate void MeasureHandler(Measure measure);
    #endregion
    #region // PANNELES LATERALES //
    /// <summary>
    /// Handles a combo pick in a fixed priority: measure creation first, then parameter
    /// substitution, and otherwise, for a MeasureDraw, the properties panel.
    /// </summary>
    private void ComboMedidasCompuestas_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Marks the routed SelectionChanged event handled so enclosing selectors do not react to
      // this combo's change.
      e.Handled = true;
      var giocondaElement = ComboMedidasCompuestas.SelectedItem as GiocondaElement;

      // The previously highlighted structure is deselected and fixed before any branch runs, even
      // when the selection was cleared.
      if (_lastStructureEntity != null)
      {
        _lastStructureEntity.IsSelected = false;
        _lastStructureEntity.IsFix = true;
      }

      // A null element arrives when the selection is cleared or the item is not a GiocondaElement;
      // nothing more happens then.
      if (giocondaElement == null)
      {
        return;
      }
      else if (IsCreatingMeasure && giocondaElement != null)
      {
        CalculatedParameter newParameter;
        // The parameter expected at _measureStep decides what is stored: Distance, Measure and Angle
        // take the chosen measure's Calculus, FullMeasure takes the Measure itself. Both branches require
        // the item to be a MeasureDraw, because the direct cast throws otherwise.
        if ((_newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType == ParameterType.MeasureScalar) ||
            (_newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType == ParameterType.Measure) ||
            (_newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType == ParameterType.MeasureAngle))
        {
          // PositionRepeater records which repetition of a repeated step this value belongs to.
          newParameter = new CalculatedParameter
          {
            ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
            GiocondaElement = ((MeasureDraw)giocondaElement).Measure.Calculus,
            PositionRepeater = _repeaterStep
          };
        }
        else if (_newMeasure.Calculus.Operation.Parameters[_measureStep].ParameterType == ParameterType.FullMeasure)
        {
          newParameter = new CalculatedParameter
          {
            ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
            GiocondaElement = ((MeasureDraw)giocondaElement).Measure,
            PositionRepeater = _repeaterStep
          };
        }
        else
        {
          // For a base point, a sample point is drawn and then fixed; every other element type
          // goes into the parameter unchanged, without a PositionRepeater.
          if (giocondaElement is BasePoint)
          {
            var foundBasePoint = giocondaElement as BasePoint;
            CreateSamplePoint(foundBasePoint, true);
            _lastSampleDistinctivePointEntity.IsFix = true;
          }

          newParameter = new CalculatedParameter
          {
            ParameterBase = _newMeasure.Calculus.Operation.Parameters[_measureStep],
            GiocondaElement = giocondaElement
          };
        }

        // Parameters are appended, so their list order follows the order in which the steps were
        // answered.
        _newMeasure.Calculus.Parameters.Add(newParameter);

        // Controlamos los pasos que hay que repetir
        if (_onlyForRepeaterMeasureStep != null)
        {
          _onlyForRepeaterMeasureStep++;
        }

        NextParameter(true);
      }
      else if (IsSustituyendoParametro && giocondaElement != null)
      {
        // Reached only when no measure is being created, so a pick never both fills a step and
        // substitutes a parameter.
        FinalizaSustitucionParametro(giocondaElement);
      }
      else if (giocondaElement is MeasureDraw)
      {
        var selectedMeasure = PanelObjetos.SelectedItem as MeasureDraw;

        // Mostramos el panel
        OnShowPropiertiesMenu(giocondaElement, false);
      }
    }

    #endregion

    #region // BOTONES //
    /// <summary>
    /// Boton para ocultar o mostrar los puntos calculados.
    /// </summary>
    private void ButtonOcultarPuntos(object sender, RoutedEventArgs e)
    {
      // The caption is the state. "Ocultar Puntos" means the points are visible now, so this click
      // hides them (show2 stays false). Any other caption shows them. Changing the literal text
      // breaks the toggle.
      bool show2 = false;

      if (ocultar_puntos.Content.Equals("Ocultar Puntos"))
      {
        ocultar_puntos.Content = ("Ver Puntos");

      }
      else
      {
        ocultar_puntos.Content = ("Ocultar Puntos");
        show2 = true;
      }

      var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
      // Si es un punto debemos mirar las que existen
      foreach (var subPointElement in _sketch.GetDependants<NewDistinctivePoint>())
      {
        // Each dependant is matched to its entity by reference to BoundTaxonomyElement. Only the
        // first match changes, and dependants with no entity are skipped.
        var foundDistinctivePointEntity = cephalometry.AddedDistinctivePoints.FirstOrDefault(el => el.BoundTaxonomyElement == subPointElement);

        if (foundDistinctivePointEntity != null)
        {
          foundDistinctivePointEntity.IsVisible = show2;
        }
      }
    }

    /// <summary>
    /// Boton para ocultar o mostrar la radiografía.
    /// </summary>
    private void ButtonOcultarRx(object sender, RoutedEventArgs e)
    {
      // Abbreviations stay white over the black background while the X-ray is visible. They turn
      // black when it is hidden, because the background becomes white.
      Color c = Colors.White;
      var cephalometry = ReportsMenu.ExampleCase.ActiveStudy.Cephalometry;
      if (ocultar_Rx.Content.Equals("Ocultar Rx"))
      {
        ocultar_Rx.Content = ("Ver Rx");
        c = Colors.Black;

        // Hidden rather than Collapsed keeps the image's layout space, so the navigation grid does
        // not resize.
        controlNavigation.Imagen.Visibility = Visibility.Hidden;
        controlNavigation.GridNavigation.Background = Brushes.White;

      }
      else
      {
        ocultar_Rx.Content = ("Ocultar Rx");
        controlNavigation.Imagen.Visibility = Visibility.Visible;
        controlNavigation.GridNavigation.Background = Brushes.Black;
      }
      // Cambiamos el color de las abreviaturas de los puntos

      foreach (DistinctivePointEntity item in (cephalometry.AddedDistinctivePoints))
      {
        item.AlternativeAbbreviationColor = c;
      }
    }
    #endregion

    #region associate discardable point to structure
    /// <summary>
    /// Pone a la espera a la aplicación y trabaja con la estructura pasada
    /// para realizar el cálculo de los puntos descardados.
    /// </summary>
    internal void AssociateDiscadablePoint(
        PropertiesMenus.DiscardableStructureDropDownMenu discardableStructureDropDownMenu, NewStructure structure)
    {
      // Mouse input to the menu stays blocked after this method returns; nothing here re-enables
      // it.
      Menu.IsHitTestVisible = false;

      DescriptionPopup.HeaderText = "Añadiendo punto dependiente a :" + structure.Name;
      DescriptionPopup.SampleImageSource = structure.Icon;
      DescriptionPopup.StepDescriptionText = "Seleccione el punto";
      DescriptionPopup.Show();
      // The repeaters button is collapsed after Show, so it takes no space in this popup.
      DescriptionPopup.NoMoreRepeatersButton.Visibility = Visibility.Collapsed;

      // Calling again overwrites the stored pair, so only the latest structure request is kept.
      this._associateDiscadablePoint = new KeyValuePair<PropertiesMenus.DiscardableStructureDropDownMenu, NewStructure>(
        discardableStructureDropDownMenu, structure);
    }

    #endregion

  }

  /// <summary>
  /// Convierte el nombre en nombre + abreviatura ej: nombre (a)
  /// </summary>
  [ValueConversion(typeof(string), typeof(string))]
  public class NameToExtendedNameConverter : IValueConverter
  {
    /// <summary>
    /// Shared instance for bindings that reference the converter statically. The field is public
    /// and writable.
    /// </summary>
    public static NameToExtendedNameConverter Instance = new NameToExtendedNameConverter();

    /// <summary>
    /// A null value or a non-GiocondaElement gives an empty string. A point named "Name" with
    /// abbreviation "N" gives "Name (N)". Other elements give their name alone.
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var gElement = value as GiocondaElement;
      var name = string.Empty;

      if (gElement != null)
      {
        name = gElement.Name;
        if (gElement is NewDistinctivePoint)
        {
          name += " (" + ((NewDistinctivePoint)gElement).Abbreviation + ")";
        }
      }

      return name;
    }

    /// <summary>
    /// One-way only: a two-way binding that writes back through this converter throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException("Cannot convert back");
    }
  }
}
