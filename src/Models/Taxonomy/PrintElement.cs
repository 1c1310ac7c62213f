/*
 * Abstract base for printable report items: text, images and charts. It gives each item a
 * position, a size with minimum and maximum limits, and a PrintElementType that only subclasses
 * set. Each subclass's Clone creates a new instance and calls CloneCommons to copy these base
 * fields.
 */
using System.Windows;
using System;

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
    [Serializable]
    public abstract class PrintElement : GiocondaModelElement
    {
        public abstract PrintElement Clone();

        public Point Position { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
  
        public double MinWidth { get; set; }

        public double MaxWidth { get; set; }

        public double MinHeight { get; set; }

        public double MaxHeight { get; set; }
        
        public PrintElementType Type { get; protected set; }

        /// <summary>
        /// The copy gets the same Id as the source. Dependent and required elements are added by
        /// reference to whatever the copy's collections already hold, so they are not deep-copied.
        /// Type is copied last and overwrites the value set by the copy's constructor.
        /// </summary>
        protected static void CloneCommons(PrintElement source, PrintElement copy)
        {
            copy.Id = source.Id;
            copy.Name = source.Name;
            copy.Image = source.Image;
            copy.Description = source.Description;
            copy.AnalysisType = source.AnalysisType;
            foreach (var requiredElement in source.DependentElementCollection)
            {
                copy.DependentElementCollection.Add(requiredElement);
            }

            foreach (var requiredElement in source.RequiredElementCollection)
            {
                copy.RequiredElementCollection.Add(requiredElement);
            }

            copy.Height = source.Height;
            copy.MaxHeight = source.MaxHeight;
            copy.MinHeight = source.MinHeight;
            copy.Width = source.Width;
            copy.MaxWidth = source.MaxWidth;
            copy.MinWidth = source.MinWidth;
            copy.Position = source.Position;
            copy.Type = source.Type;
        }

    }
}
