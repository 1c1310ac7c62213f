/*
 * Wraps a cephalometric structure as a drawable element that can be shown or hidden, cloned and
 * walked for dependencies. The constructor hands the structure to the Draw base as the source of
 * its projection Guid and as its main element. The NewStructure setter later updates both
 * references together, so the typed field and the base field always point at the same structure. A
 * dependency walk records this drawing and then continues into the wrapped structure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class StructureDraw : Draw
    {
        /// <summary>
        /// Shared by every StructureDraw; the image is loaded from the pack resource on the first
        /// Icon read and reused afterwards.
        /// </summary>
        protected static BitmapSource _icon;
        private bool _isVisible;
        public NewStructure _newStructure;
        public StructureDraw(NewStructure newStructure)
            : base(newStructure.GuidProjection, newStructure)
        {
            _newStructure = newStructure;
        }

        public NewStructure NewStructure
        {
            get { return _newStructure; }
            set
            {
             // Both fields must change together: GetDependants follows _mainGiocondaElement, while
             // NewStructure reads _newStructure.
             _newStructure = value;
             _mainGiocondaElement = value;
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                // Raises the change event on every assignment, even when the value is unchanged.
                OnHasChangedHandlerEvent(this);
            }
        }

        public override BitmapSource Icon
        {
            get { return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoEstructura.png", UriKind.RelativeOrAbsolute))); }
        }

        public override object Clone()
        {
            // The clone is seeded with a new StructureDraw over the same NewStructure object.
            return GenericClone(this, false, new StructureDraw(_newStructure));
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // The visited list stops cycles and repeats: an element already examined is skipped.
            if (elementosExaminados.Contains(this))
                return;

            elementosExaminados.Add(this);

            if (this is T)
                elementosTExaminados.Add(this as T);

            if (_mainGiocondaElement != null)
                _mainGiocondaElement.GetDependants(ref elementosExaminados, ref elementosTExaminados);
        }
    }
}
