using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    ///<summary>
	/// Clase que representa una distancia marcada por el usuario y que pertenece a un estudio
	///</summary>
    public class DistanceEntity : FreeEntity
    {
        protected DistanceEntity(OpacityAndColors opacityAndColors) : base(opacityAndColors)
        {
        }

        protected DistanceEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors) : base(inkCanvasParent, opacityAndColors)
        {
        }
    }
}
