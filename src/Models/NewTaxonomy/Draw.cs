/*
 * Base for drawn items that mirror a main element. When a main element is given, Name and
 * Description are read from it and written through to it, so the two stay in step. The getters
 * copy the main element's value into the base storage whenever they differ, and the change hooks
 * push new values back. Subclasses must supply their own Clone.
 */
using System;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public abstract class Draw : GiocondaElement
    {
        protected GiocondaElement _mainGiocondaElement;

        public Draw(Guid? ownerProjection, GiocondaElement mainGiocondaElement)
            : base(ownerProjection)
        {
            _mainGiocondaElement = mainGiocondaElement;
        }

        public bool IsPrinted { get; set; }

        public override string Name
        {
            get
            {
                // A read first resyncs the base name from the main element, so a rename made
                // directly on the main element shows up here.
                if (_mainGiocondaElement != null && base.Name != _mainGiocondaElement.Name)
                {
                    base.Name = _mainGiocondaElement.Name;
                }
                return base.Name;
            }
            set
            {
                // Like Description, the name is always stored locally, and passed on to the main
                // element when there is one.
                if (_mainGiocondaElement != null)
                {
                    _mainGiocondaElement.Name = value;
                }

                base.Name = value;
            }
        }

        protected override void OnChangeName(string oldValue, string newValue)
        {
            if (_mainGiocondaElement != null)
            {
                _mainGiocondaElement.Name = newValue;
            }
        }

        public override string Description
        {
            get
            {
                if (_mainGiocondaElement != null && base.Description != _mainGiocondaElement.Description)
                {
                    base.Description = _mainGiocondaElement.Description;
                }

                return base.Description;
            }
            set
            {
                if (_mainGiocondaElement != null)
                {
                    _mainGiocondaElement.Description = value;
                }

                base.Description = value;
            }
        }

        protected override void OnChangeDescription(string oldValue, string newValue)
        {
            if (_mainGiocondaElement != null)
            {
                _mainGiocondaElement.Description = newValue;
            }
        }

        public abstract override object Clone();

    }
}
