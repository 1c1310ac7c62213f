/*
 * Collects the studies for a morphing sequence: a start study, an end study and any number of
 * extra studies, all sharing the start study's projection. Choosing a start rebuilds the end list.
 * Choosing an end, or a study in the last extra list, appends a new extra list cloned from the
 * PanelComboFinal template, and changing an earlier list drops every list after it. _tempPanels
 * holds the extra lists in screen order and is the state every handler rebuilds. The chosen
 * studies, or null on going back, leave through the ClosePopupMorphing event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;

using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;

using System.Xml;

namespace Zenvidor.Panacea.Gioconda.ModulesCommons.Superposicion
{ 
    /// <summary>
    /// Lógica de interacción para SeleccionMorphing.xaml
    /// </summary>
    public partial class SeleccionMorphing : GiocondaMenu
    {        
        /// <summary>
        /// Every study on offer; the end list and the extra lists filter it by the start study's
        /// projection and order it by Date.
        /// </summary>
        private List<IStudiable> _iStudiables;
        /// <summary>
        /// Extra selector rows in display order, each DockPanel paired with its ComboBox; this
        /// order decides which rows are dropped when an earlier row changes, and the order of the
        /// extras in the result.
        /// </summary>
        private List<KeyValuePair<DockPanel, ComboBox>> _tempPanels = new List<KeyValuePair<DockPanel, ComboBox>>();


        public SeleccionMorphing()
        {
            this.InitializeComponent();
        }

        public void Initialize(List<IStudiable> studiables)
        {
            // Handlers are detached while the lists are filled so that the setup selection does
            // not start a rebuild; removing before adding also keeps one subscription each if
            // Initialize runs again.
            this.ComboBox_StartMorphing.SelectionChanged -= ComboBox_StartMorphingChanged;
            this.ComboBox_EndMorphing.SelectionChanged -= ComboBox_EndMorphingChanged;
               

            //estudiable = caso
            _iStudiables = studiables;

            // Index 0 of both lists is always a placeholder that is not an IStudiable, and the
            // other methods treat index 0 or a null cast as nothing chosen.
            this.ComboBox_StartMorphing.Items.Add(new { Name = "- Seleccione el estudio incial -" });
            this.ComboBox_EndMorphing.Items.Add(new { Name = "- Seleccione el estudio final -" });

            foreach (IStudiable est in _iStudiables)
            {
                this.ComboBox_StartMorphing.Items.Add(est);
                this.ComboBox_EndMorphing.Items.Add(est);
            }

            this.ComboBox_StartMorphing.SelectedIndex = 0;
            this.ComboBox_EndMorphing.SelectedIndex = 0;

            this.ComboBox_StartMorphing.SelectionChanged += ComboBox_StartMorphingChanged;
            this.ComboBox_EndMorphing.SelectionChanged += ComboBox_EndMorphingChanged;
               
        }

        private void Volver_Click(object sender, RoutedEventArgs e)
        {
            OnOcultarPanel(null);
        }

        /// <summary>
        /// Builds the result as start, then end, then each extra row in screen order. A row still
        /// on its placeholder gives null from the as cast and is skipped, so with three rows of
        /// which only the first two hold studies, the list has four entries.
        /// </summary>
        private void Morphing_Click(object sender, RoutedEventArgs e)
        {
            if (this.ComboBox_StartMorphing.SelectedIndex == 0 || this.ComboBox_EndMorphing.SelectedIndex == 0)
            {
                CustomMessage.Show(
                        "No ha seleccionado estudios suficientes",
                        "No ha seleccionado los estudios para realizar el morphing, debe de seleccionar un estudio inicial y otro final",
                        MessageBoxButton.OK,
                        CustomMessageType.Error);
            }
            else
            {
                List<IStudiable> studiables = new List<IStudiable>();
                studiables.Add(this.ComboBox_StartMorphing.SelectedItem as IStudiable);
                studiables.Add(this.ComboBox_EndMorphing.SelectedItem as IStudiable);

                foreach (KeyValuePair<DockPanel, ComboBox> pair in _tempPanels)
                {
                    IStudiable estudio = pair.Value.SelectedItem as IStudiable;
                    if (estudio != null)
                        studiables.Add(estudio);
                }

                OnOcultarPanel(studiables);
            }
        }

        /// <summary>
        /// Raised with the morphing list on confirm, or with null from Volver_Click, so a
        /// subscriber can tell a confirmed choice from going back by checking for null.
        /// </summary>
        public event ClosePopupMorphingHandler ClosePopupMorphing;
        public delegate void ClosePopupMorphingHandler(object custom);
        private void OnOcultarPanel(object custom)
        {
            if (this.ClosePopupMorphing != null)
                this.ClosePopupMorphing(custom);
        }

        /// <summary>
        /// Expects ParentWindow to be a GiocondaMainWindow, sets its header to
        /// PanelesVentanas.HeaderFJ and clears the subheader.
        /// </summary>
        public override void InitializeHeader()
        {
            GiocondaMainWindow win = GiocondaMenu.ParentWindow as GiocondaMainWindow;

            win.Header.Initialize(
                    false,
                    PanelesVentanas.HeaderFJ,
                    false,
                    false,
                    false,
                    false,
                    true);

            win.Header.InitializeSubHeader(false, null, null, default(Color)); 
        }

        public override void Volver()
        {
        }

        /// <summary>
        /// Detaches the extra rows' handlers before dropping the rows, so the removed combos keep
        /// no link to this screen, then empties the row panel and the list.
        /// </summary>
        public override void Dispose()
        {
            foreach(KeyValuePair<DockPanel, ComboBox> pair in _tempPanels)
            {
                pair.Value.SelectionChanged -= ComboBox_AdditionalMorphingChanged;
            }
            
            PanelCombos.Children.Clear();
            _tempPanels.Clear();
        }

        /// <summary>
        /// A new start makes every extra row stale, so all rows are removed first. The end list is
        /// then refilled with the studies that share the start's projection, oldest first by Date
        /// and without the start itself; when the placeholder is chosen, the end list stays empty
        /// and disabled.
        /// </summary>
        private void ComboBox_StartMorphingChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (KeyValuePair<DockPanel, ComboBox> pair in _tempPanels)
            {
                PanelCombos.Children.Remove(pair.Key);
                pair.Value.SelectionChanged -= ComboBox_AdditionalMorphingChanged;
            }
            _tempPanels.Clear();

            // Clearing and resetting the end list would otherwise raise
            // ComboBox_EndMorphingChanged partway through this rebuild.
            this.ComboBox_EndMorphing.SelectionChanged -= ComboBox_EndMorphingChanged;

            IStudiable estudio = this.ComboBox_StartMorphing.SelectedItem as IStudiable;
            
            this.ComboBox_EndMorphing.Items.Clear();
            this.ComboBox_EndMorphing.Items.Add(new { Name = "- Seleccione el estudio  -" });
            this.ComboBox_EndMorphing.SelectedIndex = 0;

            // The projection lookup below only runs for a real study, because estudio is null on
            // the placeholder.
            if (this.ComboBox_StartMorphing.SelectedIndex == 0)
            {
                this.ComboBox_EndMorphing.IsEnabled = false;
            }
            else
            {
                this.ComboBox_EndMorphing.IsEnabled = true;

                foreach (IStudiable est in this._iStudiables.OrderBy(est => est.Date))
                {
                    if (est.Cephalometry.ParentStudy.Configuration.Projection == estudio.Cephalometry.ParentStudy.Configuration.Projection && est != estudio)
                    {
                        this.ComboBox_EndMorphing.Items.Add(est);
                    }
                }
            }

            this.ComboBox_EndMorphing.SelectionChanged += ComboBox_EndMorphingChanged;
        }

        /// <summary>
        /// A new end choice restarts the chain: all extra rows are removed and, for a real end
        /// study, one empty extra row is appended.
        /// </summary>
        private void ComboBox_EndMorphingChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (KeyValuePair<DockPanel, ComboBox> pair in _tempPanels)
            {
                PanelCombos.Children.Remove(pair.Key);
                pair.Value.SelectionChanged -= ComboBox_AdditionalMorphingChanged;

            }
            _tempPanels.Clear();

            if (this.ComboBox_EndMorphing.SelectedIndex != 0)
            {
                AddCombo();
            }
        }

        /// <summary>
        /// Appends one extra row by cloning PanelComboFinal through a XAML save and load round
        /// trip. This gives a new element tree but carries no event handlers, so the style,
        /// DisplayMemberPath and handler are set again by hand. The clone keeps the template's
        /// Visibility, hence it is made visible, and its ComboBox is expected to be the second
        /// child of the DockPanel.
        /// </summary>
        private void AddCombo()
        {
            IStudiable beginningStudy = this.ComboBox_StartMorphing.SelectedItem as IStudiable;
            IStudiable endingStudy = this.ComboBox_EndMorphing.SelectedItem as IStudiable;

            string saveContent = XamlWriter.Save(this.PanelComboFinal);
            StringReader stringReader = new StringReader(saveContent);
            XmlReader xmlReader = XmlReader.Create(stringReader);
            DockPanel dock = (DockPanel)XamlReader.Load(xmlReader);
            dock.Visibility = Visibility.Visible;
            PanelCombos.Children.Add(dock);

            ComboBox combo = dock.Children[1] as ComboBox;
            // Items copied from the template are dropped so that the row starts with only its
            // placeholder.
            combo.Items.Clear();
            combo.Items.Add(new { Name = "- Seleccione el estudio  -" });

            combo.Style = this.ComboBox_StartMorphing.Style;
            combo.DisplayMemberPath = "Name";
            combo.IsEnabled = true;
            // Selecting the placeholder before attaching the handler keeps this setup from
            // triggering ComboBox_AdditionalMorphingChanged.
            combo.SelectedIndex = 0;

            combo.SelectionChanged += ComboBox_AdditionalMorphingChanged;

            // The row is registered before the filter runs; its own selection is the placeholder,
            // which casts to null, so it excludes nothing.
            _tempPanels.Add(new KeyValuePair<DockPanel, ComboBox>(dock, combo));

            // Offers the studies of the start's projection, oldest first, leaving out the start,
            // the end and any study already chosen in an earlier extra row, so each study appears
            // at most once in the sequence.
            foreach (IStudiable est in this._iStudiables.OrderBy(est => est.Date))
            {
                if (est.Cephalometry.ParentStudy.Configuration.Projection == beginningStudy.Cephalometry.ParentStudy.Configuration.Projection &&
                    est != endingStudy && est != beginningStudy &&
                    !_tempPanels.Select(e => e.Value.SelectedItem as IStudiable).Contains(est))
                {
                    combo.Items.Add(est);
                }
            }
        }

        /// <summary>
        /// Changing an extra row removes every row after it, walking from the end so that RemoveAt
        /// keeps the lower indices valid. With rows 0, 1 and 2 and row 0 changed, rows 2 and 1 are
        /// removed; a real study then gets a fresh row 1, while choosing the placeholder leaves row
        /// 0 as the last row.
        /// </summary>
        private void ComboBox_AdditionalMorphingChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            IStudiable estudio = combo.SelectedItem as IStudiable;
            
            List<ComboBox> list = _tempPanels.Select(pair => pair.Value).ToList();
            int startIndex = list.IndexOf(combo);

            for(int i = _tempPanels.Count - 1; i > startIndex; i--)
            {
                KeyValuePair<DockPanel, ComboBox> pair = _tempPanels.ElementAt(i);

                PanelCombos.Children.Remove(pair.Key);
                pair.Value.SelectionChanged -= ComboBox_AdditionalMorphingChanged;
                _tempPanels.RemoveAt(i);
            }

            if (estudio != null)
                AddCombo();
        }
    }
}
