/*
 * Groups the draws that make up one named drawing and lets dependency walks reach them.
 * GetDependants records the sketch once in the shared examined list and adds it to the typed
 * results when it is a T. It then recurses into every draw with the same lists.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Sketch : GiocondaElement
    {
        private readonly List<Draw> _draws = new List<Draw>();
        protected static BitmapSource _icon;

        public Sketch()
            : base(null)
        {
        }

        public Sketch(string nombreDibujo)
            : base(null)
        {
            Name = nombreDibujo;
        }

        public Sketch(Guid? ownerProjection, string nombreDibujo)
            : base(ownerProjection)
        {
            Name = nombreDibujo;
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<Draw> Children
        {
            get { return _draws; }
        }

        public override BitmapSource Icon
        {
            get
            {
                return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoDibujos.png", UriKind.RelativeOrAbsolute)));
            }
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados,
            ref List<T> elementosTExaminados)
        {
            // The examined list keeps any element from being visited twice. This stops loops when
            // elements refer back to each other and keeps the results free of duplicates.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);

                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }

                foreach (var child in Children)
                {
                    child.GetDependants<T>(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }
    }
}
