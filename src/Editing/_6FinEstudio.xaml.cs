/*
 * Fills this step's list box and the menu's shared trazados combo box with the same entries: a
 * Guid.Empty placeholder first, then every distinct Sketch from the study configuration's reports.
 * One handler serves both controls. It passes the chosen sketch to the parent controller and
 * copies the selected index to the other control, so both show the same entry. Dispose unhooks the
 * handler, empties the list, puts the combo back on its first entry and hides it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Editing
{
    public partial class _6FinEstudio : UserControl, IDisposable
    {
        private readonly CephalometryControlador _parentControlador;
        private bool _disposed;
        /// <summary>
        /// Borrowed from the menu rather than created here; set to null in Dispose.
        /// </summary>
        private ComboBox _comboAnalysis;

        public _6FinEstudio()
        {
            InitializeComponent();
        }

        public _6FinEstudio(EdEstudio menuEdEstudio, CephalometryControlador parentControlador)
            : this()
        {
            _parentControlador = parentControlador;

            _comboAnalysis = menuEdEstudio.comboTrazados;
            listBoxAnalysis.Items.Clear();
            // Index 0 placeholder; selecting it sends this Guid.Empty sketch, not null, to
            // ExternalSetSketch.
            listBoxAnalysis.Items.Add(new Sketch { Guid = Guid.Empty, Name = "- No mostrar ningún dibujo -" });
            foreach (var sketch in _parentControlador.Studiable.Cephalometry.ParentStudy.Configuration.Reports.SelectMany(e1 => e1.GetDependants<Sketch>()).Distinct())
            {
                listBoxAnalysis.Items.Add(sketch);
            }
            // Selected before the handler is attached, so building the list does not call the
            // controller.
            listBoxAnalysis.SelectedIndex = 0;
            listBoxAnalysis.SelectionChanged += ListBoxAnalysisSelectionChanged;

            _comboAnalysis.Items.Clear();
            _comboAnalysis.Items.Add(new Sketch { Guid = Guid.Empty, Name = "- No mostrar ningún dibujo -" });
            // Same query and order as the list box, which is what lets the handler copy indices
            // between the two controls.
            foreach (var sketch in _parentControlador.Studiable.Cephalometry.ParentStudy.Configuration.Reports.SelectMany(e1 => e1.GetDependants<Sketch>()).Distinct())
            {
                _comboAnalysis.Items.Add(sketch);
            }
            _comboAnalysis.SelectedIndex = 0;
            _comboAnalysis.SelectionChanged += ListBoxAnalysisSelectionChanged;
            _comboAnalysis.Visibility = Visibility.Visible;
        }

        private void ListBoxAnalysisSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Detached first because setting the other control's SelectedIndex below raises
            // SelectionChanged again and would re-enter this handler.
            listBoxAnalysis.SelectionChanged -= ListBoxAnalysisSelectionChanged;
            _comboAnalysis.SelectionChanged -= ListBoxAnalysisSelectionChanged;
            if (e.AddedItems.Count > 0)
            {
                var selectedSketch = (Sketch)e.AddedItems[0];
                _parentControlador.ExternalSetSketch(selectedSketch);
            }
            else
            {
                _parentControlador.ExternalSetSketch(null);
            }
            // E.g. picking index 3 in the combo selects index 3 in the list box.
            if (sender == _comboAnalysis)
            {
                listBoxAnalysis.SelectedIndex = _comboAnalysis.SelectedIndex;
            }
            else
            {
                _comboAnalysis.SelectedIndex = listBoxAnalysis.SelectedIndex;
            }
            listBoxAnalysis.SelectionChanged += ListBoxAnalysisSelectionChanged;
            _comboAnalysis.SelectionChanged += ListBoxAnalysisSelectionChanged;
        }

        ~_6FinEstudio()
        {
            DisposeObject(false);
        }

        public void Dispose()
        {
            DisposeObject(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeObject(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                listBoxAnalysis.SelectionChanged -= ListBoxAnalysisSelectionChanged;
                _comboAnalysis.SelectionChanged -= ListBoxAnalysisSelectionChanged;
                listBoxAnalysis.Items.Clear();
                // Done after unsubscribing, so resetting the shared combo does not call the
                // controller.
                _comboAnalysis.SelectedIndex = 0;
                _comboAnalysis.Visibility = Visibility.Hidden;
                _comboAnalysis = null;
            }

            _disposed = true;
        }
    }
}
