/*
 * Printable page holding an ordered list of print elements and an orientation, with Clone
 * producing a separate copy.
 */
using System;
using System.Collections.Generic;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public class Page : GiocondaModelElement
    {
        private readonly IList<PrintElement> _content = new List<PrintElement>();
        public IList<PrintElement> Content
        {
            get { return _content; }
        }
        public OrientationType Orientation { get; set; }
        /// <summary>
        /// The clone shares AnalysisType and the elements of both dependency sets by reference, but
        /// gets new sets, and those elements do not list the clone; each content element is copied
        /// through its own Clone.
        /// </summary>
        public Page Clone()
        {
            Page clon = new Page();

            clon.Id = this.Id;
            clon.Name = this.Name;
            clon.Image = this.Image;
            clon.Description = this.Description;
            clon.AnalysisType = this.AnalysisType;

            foreach (GiocondaModelElement dependentElement in this.DependentElementCollection)
            {
                clon.DependentElementCollection.Add(dependentElement);
            }

            foreach (GiocondaModelElement requiredElement in this.RequiredElementCollection)
            {
                clon.RequiredElementCollection.Add(requiredElement);
            }

            clon.Orientation = this.Orientation;

            foreach (PrintElement element in this.Content)
            {
                clon._content.Add(element.Clone());
            }

            return clon;
        }
    }
}
