/*
 * The card column of the image viewer (EdVisorImagenes): the image cards (Ficha) of a case in a
 * scrolling WrapPanel. Setting Fichas replaces the cards shown and keeps the list, so the viewer can
 * compare counts and unhook the old cards; ClearWrapPanel only empties the panel.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace Zenvidor.Panacea.Gioconda.FenraNix
{
    public partial class KayImagesViewer : UserControl
    {
        private readonly WrapPanel _wrapPanel = new WrapPanel();
        private List<Ficha> _fichas = new List<Ficha>();

        public KayImagesViewer()
        {
            Width = 260;
            Content = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = _wrapPanel };
        }

        public List<Ficha> Fichas
        {
            get { return _fichas; }
            set
            {
                ClearWrapPanel();
                _fichas = value ?? new List<Ficha>();
                foreach (Ficha ficha in _fichas)
                {
                    _wrapPanel.Children.Add(ficha);
                }
            }
        }

        public void ClearWrapPanel()
        {
            _wrapPanel.Children.Clear();
        }
    }
}
