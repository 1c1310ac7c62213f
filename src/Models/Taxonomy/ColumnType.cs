/*
 * Kinds of column a measure table can show, from name to norm.
 */
namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
	public enum ColumnType
	{
		MeasureName,
        Braqui,
        Dolico,
        Meso,
        Calculated,
        Deviation,
        StudyValue,
	    Norm,
	}
}
