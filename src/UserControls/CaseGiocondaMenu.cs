/*
 * Base menu for case screens that wraps the content a derived menu declares in a two-row grid. A
 * NavigationHeaderExpander for the current panel goes in the auto-sized top row and the original
 * content goes in the lower row. The wrapping runs in OnInitialized, after the content has been
 * set.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.FenraNix;

namespace Zenvidor.Panacea.Gioconda.UserControls
{
    public class CaseGiocondaMenu : GiocondaMenu
    {
        private readonly PanelesVentanas _panelActual;

        public NavigationHeaderExpander Navigator;
        

        /// <summary>
        /// Exists only for the designer; outside design mode it throws.
        /// </summary>
        public CaseGiocondaMenu() : base(null)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
                throw new Exception("Solo disponeble para el Desginer");
        }

        protected CaseGiocondaMenu(Window parentWindow, PanelesVentanas panelActual) : base(parentWindow)
        {
            _panelActual = panelActual;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            CreateGrid();
        }

        private void CreateGrid()
        {
            // Content is detached before it is added to the grid, because a WPF element can have
            // only one logical parent. The cast throws if Content is not a UIElement.
            UIElement auxContent = (UIElement)Content;
            Content = null;
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.Children.Add(auxContent);
            Grid.SetRow(auxContent, 1);

            Content = grid;

            // No row is set for Navigator, so it takes row 0 by default.
            Navigator = new NavigationHeaderExpander(ParentWindow, _panelActual);
            grid.Children.Add(Navigator);
        }

        public override void InitializeHeader()
        {
            throw new NotImplementedException();
        }

        public override void Volver()
        {
            throw new NotImplementedException();
        }

        public override void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
