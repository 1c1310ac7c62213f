/*
 * Style node for structure points, stored under the class's full name, that only overrides
 * SetDefaults to set the halo and inner sizes and colours it inherits from PointsSettings.
 */
using System.Windows.Media;

namespace Zenvidor.Panacea.Gioconda.Models.Preferences.EasyPreferences
{
    public class StructurePointsSettings : PointsSettings
    {
        public StructurePointsSettings()
            : base(typeof(StructurePointsSettings).FullName)
        {
        }


        public override void SetDefaults()
        {
            HaloThickness = 2;
            HaloDiameter = 5;
            HaloColor = Colors.Transparent;
            HaloLineColor = Colors.Red;
            InnerThickness = 2;
            InnerDiameter = 1;
            InnerColor = Colors.Beige;
            InnerLineColor = Colors.Black;
        }
    }
}
