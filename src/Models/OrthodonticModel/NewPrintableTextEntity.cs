/*
 * Prints one formatted text block of a report page. The element's text is a XAML FlowDocument
 * string that Print parses again on every call. Print passes it to the base class layout and
 * drawing along with the study's patient, prescriptor and date, a millimetre position and an
 * optional color override. The measured size is written into TextWidth and TextHeight.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using System.Windows.Markup;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using TextElement = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement;

namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    /// <summary>
    /// Clase que genera objetos texto para la impresión de texto reemplazado. 
    /// </summary>
    public class NewPrintableTextEntity : NewPrintableElement
    {
        /// <summary>
        /// Hold the size measured by the last Print, and zero before the first one.
        /// </summary>
        public int TextWidth;
        public int TextHeight;
        private IStudiable _istudy;
        private Point _posicionInicial;
        private double _valorRestar;
        private Color? _colorFont;

        #region Constructores
        public NewPrintableTextEntity(TextElement printableText, IStudiable istudy, NewPageEntity pageEntityParent)
            : this(printableText, istudy, pageEntityParent, new Point(0, 0), null)
        {

        }

        public NewPrintableTextEntity(TextElement printableText, IStudiable istudy, NewPageEntity pageEntityParent, Point posicion, Color? colorFont = null)
            : base(printableText)
        {
            Text = printableText.Text.Value;
            _istudy = istudy;
            _parentPage = pageEntityParent;
            _posicionInicial = posicion;
            _colorFont = colorFont;
        }
        #endregion

        #region Props
        public string Text { get; set; }

        #endregion

        public override void Print(System.Drawing.Graphics graphics)
        {
            FlowDocument flowDoc = NewPrintableElement.GetFlowDocument(Text);

            PrintFlowDocument(flowDoc, graphics, Date() , _istudy.Case.Patient , _istudy.Prescriptor, _colorFont , _posicionInicial, ref TextHeight, ref TextWidth , ref _valorRestar);

        }

        #region Other Methods

        /// <summary>
        /// A Study gives its main image date. Any other IStudiable is cast to Treatment, which uses
        /// its main image date when set and otherwise its case's active study main image date. An
        /// object that is neither makes the cast yield null, and the access throws.
        /// </summary>
        public DateTime Date()
        {
            if (_istudy is Study)
            {
                return (_istudy as Study).MainImageDate;
            }
            else
            {
                if ((_istudy as Treatment).MainImage != null && (_istudy as Treatment).MainImage.Date.HasValue)
                    return (_istudy as Treatment).MainImage.Date.Value;

                return (_istudy as Treatment).Case.ActiveStudy.MainImageDate;
            }
        }

        #endregion

    }
}
