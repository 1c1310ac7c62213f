namespace Zenvidor.Panacea.Gioconda.Models.OrthodonticModel
{
    using System;
    using System.Drawing;
    using System.Diagnostics.CodeAnalysis;

    using Zenvidor.Panacea.Gioconda.Models.Taxonomy;

    using System.Windows;
    using System.Windows.Documents;

    using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

    using Brushes = System.Windows.Media.Brushes;
    using DashStyles = System.Drawing.Drawing2D.DashStyle;
    using Point = System.Windows.Point;
    using Rectangle = System.Drawing.Rectangle;
    using TextBoxElement = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement;

    /// <summary>
    /// The new printable text box entity.
    /// </summary>
    public class NewPrintableTextBoxEntity : NewPrintableElement
    {
        /// <summary>
        /// The _istudy.
        /// </summary>
        private IStudiable _istudy;

        /// <summary>
        /// The _posicion inicial.
        /// </summary>
        private Point _posicionInicial;

        /// <summary>
        /// The _valor restar.
        /// </summary>
        private double _valorRestar;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewPrintableTextBoxEntity"/> class.
        /// </summary>
        /// <param name="printableText">
        /// The printable text.
        /// </param>
        /// <param name="istudy">
        /// The istudy.
        /// </param>
        /// <param name="pageEntityParent">
        /// The page entity parent.
        /// </param>
        public NewPrintableTextBoxEntity(TextBoxElement printableText, IStudiable istudy, NewPageEntity pageEntityParent)
            : base(printableText)
        {
            this.NewPrintableTextBoxEntityMethod(printableText, istudy, pageEntityParent, new Point(0, 0));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewPrintableTextBoxEntity"/> class.
        /// </summary>
        /// <param name="printableText">
        /// The printable text.
        /// </param>
        /// <param name="istudy">
        /// The istudy.
        /// </param>
        /// <param name="pageEntityParent">
        /// The page entity parent.
        /// </param>
        /// <param name="posicion">
        /// The posicion.
        /// </param>
        public NewPrintableTextBoxEntity(TextBoxElement printableText, IStudiable istudy, NewPageEntity pageEntityParent, Point posicion)
            : base(printableText)
        {
            this.NewPrintableTextBoxEntityMethod(printableText, istudy, pageEntityParent, posicion);
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the box width.
        /// </summary>
        public int BoxWidth { get; set; }

        /// <summary>
        /// Gets or sets the box height.
        /// </summary>
        public int BoxHeight { get; set; }

        /// <summary>
        /// The printable text box entity method.
        /// </summary>
        /// <param name="printableText">
        /// The printable text.
        /// </param>
        /// <param name="istudy">
        /// The istudy.
        /// </param>
        /// <param name="pageEntityParent">
        /// The page entity parent.
        /// </param>
        /// <param name="posicion">
        /// The posicion.
        /// </param>
        private void NewPrintableTextBoxEntityMethod(TextBoxElement printableText, IStudiable istudy, NewPageEntity pageEntityParent, Point posicion)
        {
            this.Text = printableText.Text.Value;
            this._istudy = istudy;
            this._parentPage = pageEntityParent;
            this._posicionInicial = posicion;
        }

        /// <summary>
        /// The print.
        /// </summary>
        /// <param name="graphics">
        /// The graphics.
        /// </param>
        public override void Print(Graphics graphics)
        {
            var textText = this.Text;

            if (this._istudy.Cephalometry.TextBoxElementsValues.ContainsKey((TextBoxElement)this.Element))
            {
                textText = this._istudy.Cephalometry.TextBoxElementsValues[(TextBoxElement)this.Element];
            }

            FlowDocument flowDocument = NewPrintableElement.GetFlowDocument(textText);
            var elementTB = this.Element as TextBoxElement;
            var thickTB = (float)elementTB.Thickness;

            var pen = new Pen(ConvertColor(elementTB.Color), thickTB);

            var rect = new Rectangle(
                    (int)this._parentPage.Convert_mmToPagePixelsX(this._posicionInicial.X), 
                    (int)this._parentPage.Convert_mmToPagePixelsY(this._posicionInicial.Y), 
                    (int)this._parentPage.Convert_mmToPagePixelsX(this.Element.Size.Value.Width), 
                    (int)this._parentPage.Convert_mmToPagePixelsY(this.Element.Size.Value.Height));
            
            DrawRoundedRectangle(graphics, rect, 5, pen, Color.Transparent);
            pen.Dispose();

            int posicionFinal = 0;
            int sizeFinalY = 0;
            this.PrintFlowDocument(flowDocument, graphics, this.Date(), this._istudy.Case.Patient, this._istudy.Prescriptor, null, this._posicionInicial, ref posicionFinal, ref sizeFinalY, ref this._valorRestar);

            this.BoxWidth = (int)this._parentPage.Convert_mmToPagePixelsX((double)this.Element.Size.Value.Width) + (int)elementTB.Thickness;
            this.BoxHeight = (int)this._parentPage.Convert_mmToPagePixelsY((double)this.Element.Size.Value.Height) + (int)elementTB.Thickness;
        }

        /// <summary>
        /// The date.
        /// </summary>
        /// <returns>
        /// The <see cref="DateTime"/>.
        /// </returns>
        public DateTime Date()
        {
            return this._istudy.Date;
        }
    }
}
