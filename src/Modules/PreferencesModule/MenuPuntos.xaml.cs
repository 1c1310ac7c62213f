/*
 * Lets the user edit the halo and inner-circle colours, diameters and thicknesses for one of four
 * point kinds, chosen when the panel is built. Each change is written straight into the matching
 * Settings node. The constructor fixes the point kind, attaches every change handler, fills the
 * header, and then loads the stored values into the controls through Initialize. Every handler
 * switches on the same PointType to choose between the StructurePointsSettings,
 * DistinctivePointsSettings, ContourShiftPointsSettings and ContourAnchorPointsSettings nodes, so
 * an edit only touches the node of this panel's kind. Only the distinctive-point kind shows the
 * auto-move checkbox, which saves its own flag on each click.
 */
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    /// <summary>
    /// Interaction logic for MenuPuntos.xaml
    /// </summary>
    public partial class MenuPuntos : UserControl
    {
        #region Propiedades
        /// <summary>
        /// The point kind this panel edits. It is only set in the constructor, so one instance
        /// always writes to the same settings node, and editing a different kind needs a new panel.
        /// </summary>
        public PointType PointType { get; private set; }

        #endregion

        public MenuPuntos(PointType pointType)
        {
            // Creates the named XAML elements; every control field used below is null until this
            // call has run.
            InitializeComponent();

            // Stored before any handler is attached, because each handler reads PointType to pick
            // the settings node it writes to.
            PointType = pointType;

            // Handlers are attached before Initialize loads the stored values. If a control raises
            // its change event while being filled, the handler writes the loaded value back into
            // the same node it was just read from.
            lineColorHalo.SelectedColorChanged += lineColorHalo_SelectedColorChanged;
            rellenoColorHalo.SelectedColorChanged += rellenoColorHalo_SelectedColorChanged;
            colorLineInterior.SelectedColorChanged += colorLineInterior_SelectedColorChanged;
            colorRellenoInterior.SelectedColorChanged += colorRellenoInterior_SelectedColorChanged;
            interiorDiameter.NumericValueChanged += interiorDiameter_NumericValueChanged;
            interiorGrosor.NumericValueChanged += interiorGrosor_NumericValueChanged;
            haloDiameter.NumericValueChanged += haloDiameter_NumericValueChanged;
            haloGrosor.NumericValueChanged += haloGrosor_NumericValueChanged;

            // The header text and image depend only on the point kind. A value outside these four
            // cases leaves the header empty, and because Initialize has the same four cases, it
            // also leaves every control at its default.
            switch (pointType)
            {
                case PointType.StructurePoint: { labelCabecera.Text = "Puntos de Estructura"; imagenCabecera.Source = new BitmapImage(new Uri(@"Img\puntosestructurascabecera.png", UriKind.RelativeOrAbsolute)); break; }
                case PointType.DistinctivePoint: { labelCabecera.Text = "Puntos Distintivos"; imagenCabecera.Source = new BitmapImage(new Uri(@"Img\puntos.png", UriKind.RelativeOrAbsolute));
                    // Setting IsChecked from code does not raise Click, so loading the stored flag
                    // here does not write it back. The panel holding the checkbox is collapsed in
                    // the markup and made visible only for this kind.
                    activacionAutoDesplazarPuntosCheckBox.IsChecked = Settings.GetNode<DistinctivePointsSettings>().AutoUpdatePostion;
                    AutoDesplazarPanel.Visibility = Visibility.Visible;
                    break; 
                }
                case PointType.ElevationPerfilPoint: { labelCabecera.Text = "Puntos Elevacion de Perfil"; imagenCabecera.Source = new BitmapImage(new Uri(@"Img\puntoselevaciondeperfil.png", UriKind.RelativeOrAbsolute)); break; }
                case PointType.AnchorPerfilPoint: { labelCabecera.Text = "Puntos de Ancla del Perfil"; imagenCabecera.Source = new BitmapImage(new Uri(@"Img\puntosanclaperfil.png", UriKind.RelativeOrAbsolute)); break; }
            }

            // A failure while reading stored values is logged rather than thrown, so the panel is
            // still created. Controls filled before the failing step keep their loaded values, and
            // the rest keep their defaults.
            try
            {
                Initialize(pointType);
            }
            catch (Exception e)
            {
                // The caught exception is passed to the log together with the message, and the
                // constructor then returns normally.
                Log.AddError("El XML está corructo en la sección de puntos.", e);
            }


        }

        #region Private Methods

        /// <summary>
        /// Copies the eight stored values of the chosen kind's node into the controls, the four
        /// colours first and then the four sizes. Convert.ToInt32 turns each stored size into the
        /// int the numeric controls take. It throws on a value outside the int range, which the
        /// constructor's catch turns into a log entry.
        /// </summary>
        private void Initialize(PointType pointType)
        {
            // These four cases mirror the constructor's header switch and the switch in every
            // handler, so adding a point kind means adding a case to each of them.
            switch (pointType)
            {
                case PointType.StructurePoint:
                    lineColorHalo.SelectedColor = Settings.GetNode<StructurePointsSettings>().HaloLineColor;
                    rellenoColorHalo.SelectedColor = Settings.StructurePointsSettings.HaloColor;
                    colorLineInterior.SelectedColor = Settings.StructurePointsSettings.InnerLineColor;
                    colorRellenoInterior.SelectedColor = Settings.StructurePointsSettings.InnerColor;
                    // If the stored size is a fractional double, Convert.ToInt32 rounds to the
                    // nearest integer with ties going to the even one, so 2.5 loads as 2 and 3.5
                    // loads as 4.
                    interiorDiameter.ValueNumeric = Convert.ToInt32(Settings.StructurePointsSettings.InnerDiameter);
                    interiorGrosor.ValueNumeric = Convert.ToInt32(Settings.StructurePointsSettings.InnerThickness);
                    haloDiameter.ValueNumeric = Convert.ToInt32(Settings.StructurePointsSettings.HaloDiameter);
                    haloGrosor.ValueNumeric = Convert.ToInt32(Settings.StructurePointsSettings.HaloThickness);
                    break;

                case PointType.DistinctivePoint:
                    lineColorHalo.SelectedColor = Settings.DistinctivePointsSettings.HaloLineColor;
                    rellenoColorHalo.SelectedColor = Settings.DistinctivePointsSettings.HaloColor;
                    colorLineInterior.SelectedColor = Settings.DistinctivePointsSettings.InnerLineColor;
                    colorRellenoInterior.SelectedColor = Settings.DistinctivePointsSettings.InnerColor;
                    interiorDiameter.ValueNumeric = Convert.ToInt32(Settings.DistinctivePointsSettings.InnerDiameter);
                    interiorGrosor.ValueNumeric = Convert.ToInt32(Settings.DistinctivePointsSettings.InnerThickness);
                    haloDiameter.ValueNumeric = Convert.ToInt32(Settings.DistinctivePointsSettings.HaloDiameter);
                    haloGrosor.ValueNumeric = Convert.ToInt32(Settings.DistinctivePointsSettings.HaloThickness);
                    break;
                case PointType.ElevationPerfilPoint:
                    lineColorHalo.SelectedColor = Settings.ContourShiftPointsSettings.HaloLineColor;
                    rellenoColorHalo.SelectedColor = Settings.ContourShiftPointsSettings.HaloColor;
                    colorLineInterior.SelectedColor = Settings.ContourShiftPointsSettings.InnerLineColor;
                    colorRellenoInterior.SelectedColor = Settings.ContourShiftPointsSettings.InnerColor;
                    interiorDiameter.ValueNumeric = Convert.ToInt32(Settings.ContourShiftPointsSettings.InnerDiameter);
                    interiorGrosor.ValueNumeric = Convert.ToInt32(Settings.ContourShiftPointsSettings.InnerThickness);
                    haloDiameter.ValueNumeric = Convert.ToInt32(Settings.ContourShiftPointsSettings.HaloDiameter);
                    haloGrosor.ValueNumeric = Convert.ToInt32(Settings.ContourShiftPointsSettings.HaloThickness);
                    break;

                case PointType.AnchorPerfilPoint:
                    lineColorHalo.SelectedColor = Settings.ContourAnchorPointsSettings.HaloLineColor;
                    rellenoColorHalo.SelectedColor = Settings.ContourAnchorPointsSettings.HaloColor;
                    colorLineInterior.SelectedColor = Settings.ContourAnchorPointsSettings.InnerLineColor;
                    colorRellenoInterior.SelectedColor = Settings.ContourAnchorPointsSettings.InnerColor;
                    interiorDiameter.ValueNumeric = Convert.ToInt32(Settings.ContourAnchorPointsSettings.InnerDiameter);
                    interiorGrosor.ValueNumeric = Convert.ToInt32(Settings.ContourAnchorPointsSettings.InnerThickness);
                    haloDiameter.ValueNumeric = Convert.ToInt32(Settings.ContourAnchorPointsSettings.HaloDiameter);
                    haloGrosor.ValueNumeric = Convert.ToInt32(Settings.ContourAnchorPointsSettings.HaloThickness);
                    break;
            }
        }
        #endregion

        #region Events Handlers
        /// <summary>
        /// Writes the inner fill colour to the node of this panel's kind, reading it back from the
        /// control rather than from the event arguments. The other three colour handlers follow the
        /// same pattern for their own property.
        /// </summary>
        private void colorRellenoInterior_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.InnerColor = colorRellenoInterior.SelectedColor; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.InnerColor = colorRellenoInterior.SelectedColor;break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.InnerColor = colorRellenoInterior.SelectedColor; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.InnerColor = colorRellenoInterior.SelectedColor; break;

            }
        }

        private void colorLineInterior_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.InnerLineColor = colorLineInterior.SelectedColor; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.InnerLineColor = colorLineInterior.SelectedColor; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.InnerLineColor = colorLineInterior.SelectedColor; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.InnerLineColor = colorLineInterior.SelectedColor; break;
            }
        }

        private void rellenoColorHalo_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.HaloColor = rellenoColorHalo.SelectedColor; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.HaloColor = rellenoColorHalo.SelectedColor; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.HaloColor = rellenoColorHalo.SelectedColor; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.HaloColor = rellenoColorHalo.SelectedColor; break;
            }
        }

        private void lineColorHalo_SelectedColorChanged(object sender, SelectedColorEventArgs e)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.HaloLineColor = lineColorHalo.SelectedColor; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.HaloLineColor = lineColorHalo.SelectedColor; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.HaloLineColor = lineColorHalo.SelectedColor; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.HaloLineColor = lineColorHalo.SelectedColor; break;
            }
        }

        /// <summary>
        /// The numeric handlers ignore the passed value and copy the control's ValueNumeric
        /// instead, so the stored setting always matches what the control currently shows. The
        /// other three size handlers work the same way.
        /// </summary>
        private void haloGrosor_NumericValueChanged(object sender, int value)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.HaloThickness = haloGrosor.ValueNumeric; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.HaloThickness = haloGrosor.ValueNumeric; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.HaloThickness = haloGrosor.ValueNumeric; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.HaloThickness = haloGrosor.ValueNumeric; break;
            }
        }

        private void haloDiameter_NumericValueChanged(object sender, int value)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.HaloDiameter = haloDiameter.ValueNumeric; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.HaloDiameter = haloDiameter.ValueNumeric; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.HaloDiameter = haloDiameter.ValueNumeric; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.HaloDiameter = haloDiameter.ValueNumeric; break;
            }
        }

        private void interiorGrosor_NumericValueChanged(object sender, int value)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.InnerThickness = interiorGrosor.ValueNumeric; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.InnerThickness = interiorGrosor.ValueNumeric; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.InnerThickness = interiorGrosor.ValueNumeric; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.InnerThickness = interiorGrosor.ValueNumeric; break;
            }
        }

        /// <summary>
        /// Writes the inner diameter. The value saved here is what Initialize converts back with
        /// Convert.ToInt32 the next time a panel of this kind is built.
        /// </summary>
        private void interiorDiameter_NumericValueChanged(object sender, int value)
        {
            switch (PointType)
            {
                case PointType.StructurePoint: Settings.StructurePointsSettings.InnerDiameter = interiorDiameter.ValueNumeric; break;
                case PointType.DistinctivePoint: Settings.DistinctivePointsSettings.InnerDiameter = interiorDiameter.ValueNumeric; break;
                case PointType.ElevationPerfilPoint: Settings.ContourShiftPointsSettings.InnerDiameter = interiorDiameter.ValueNumeric; break;
                case PointType.AnchorPerfilPoint: Settings.ContourAnchorPointsSettings.InnerDiameter = interiorDiameter.ValueNumeric; break;
            }
        }
        #endregion

        /// Evento para cambiar la configuracion de la propiedad auto-desplazar
        private void activacionAutoDesplazarPuntosCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Only reachable for distinctive points, since the checkbox's panel stays collapsed
            // for the other kinds. The flag is saved on every click, with no separate confirm
            // step, and always to the distinctive-points node, whatever PointType holds.
            Settings.GetNode<DistinctivePointsSettings>().AutoUpdatePostion = activacionAutoDesplazarPuntosCheckBox.IsChecked.Value;
        }
    }
}
