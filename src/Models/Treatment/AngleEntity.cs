using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment
{
    ///<summary>
    /// Clase que representa un ángulo marcado por el usuario y que pertenece a un estudio
    ///</summary>
    public class AngleEntity : FreeEntity
    {
       protected AngleEntity(OpacityAndColors opacityAndColors) : base(opacityAndColors)
        {
        }

        protected AngleEntity(Canvas inkCanvasParent, OpacityAndColors opacityAndColors) : base(inkCanvasParent, opacityAndColors)
        {
        }
    }
}
