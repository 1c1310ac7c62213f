/*
 * Button that stores one analysis page and an optional report id, showing the page's name as its
 * text; callers construct it, then call Initialize before display.
 */
using System;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows;
using Page = Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Page;
using System.Windows.Input;


namespace Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects
{
    public partial class ButtonPage: Button
    {
        Page _page;
        Guid? _reportId;

        public ButtonPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Page must be non-null because its Name is read at once; reportId stays null when
        /// omitted.
        /// </summary>
        public void Initialize(Page Page, Guid? reportId = null)
        {
            _page = Page;
            _reportId = reportId;
            this.Content = _page.Name;
            this.Cursor = Cursors.Hand;
        }

        public Page Page
        {
            get
            {
                return _page;
            }
            set
            {
                // Replaces only the stored page; Content keeps the name set by Initialize.
                _page = value;
            }
        }

        /// <summary>
        /// Read-only; only Initialize assigns it.
        /// </summary>
        public Guid? ReportId
        {
            get
            {
                return _reportId;
            }
        }
    }
}
