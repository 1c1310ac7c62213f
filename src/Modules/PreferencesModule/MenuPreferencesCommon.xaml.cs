/*
 * Hosts a settings screen: a tree of categories on the left and one settings panel at a time on
 * the right, inside a scroll viewer. Clicking a tree entry calls a LoadMenu overload. That
 * overload reuses a panel cached in MenusCargados or creates and caches a new one, then swaps it
 * into preferencesStackPanel. The main window's header supplies the Save action, which raises
 * Guardar. Volver asks for confirmation before raising Cancelar. InitializeHeader hooks the
 * header's action and Dispose clears it, so they are meant to be called as a pair.
 */
namespace Zenvidor.Panacea.Gioconda.Modules.PreferencesModule
{
    using Zenvidor.Panacea.Gioconda.CephConfigModule;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Zenvidor.Panacea.Gioconda.FenraNix;
    using Zenvidor.Panacea.Gioconda.CephConfigModule.VisualObjects;
    using System.Windows.Media;
    using Zenvidor.Panacea.Gioconda.Configuration.Preferences;

    /// <summary>
    /// Interaction logic for MenuPreferencesCommon.xaml
    /// </summary>
    public partial class MenuPreferencesCommon : GiocondaMenu
    {
        /// <summary>
        /// Cache of every panel opened so far, so a panel keeps its edits when the user switches
        /// away and back. Entries are only ever added, never removed.
        /// </summary>
        private readonly List<UserControl> MenusCargados = new List<UserControl>();
        private Window _parentWindow;

        public TreeView TreeView
        {
            get
            {
                return this.TreeViewPreferencias;
            }
        }
        /// <summary>
        /// Exposes the "Sonido" parent tree item that groups the sound entry, so callers can reach
        /// that branch directly.
        /// </summary>
        public TreeViewItem TreeViewSonido
        {
            get
            {
                return TreeSonido;
            }
        }
        public event EventHandler Guardar;
        public event EventHandler Cancelar;
        public MenuPreferencesCommon(Window parentWindow)
            : base(parentWindow)
        {
            _parentWindow = parentWindow;
            this.InitializeComponent();

        }
        /// <summary>
        /// The container that holds the panel currently on display; LoadMenu keeps at most one
        /// child in it.
        /// </summary>
        public StackPanel Panel
        {
            get
            {
                return this.preferencesStackPanel;
            }
        }

        #region HeaderRegion

        private void Header_ActionClick(object sender)
        {
            // Passes null event args, so subscribers get only the sender.
            this.Guardar(this, null);

        }
        #endregion
        /// <summary>
        /// Carga el menú correspondiente a lo que se desea mostrar.
        /// </summary>
        /// <typeparam name="T">Un objeto tipo user control.</typeparam>
        public void LoadMenu<T>() where T : UserControl
        {

            // OfType also matches subclasses, so this returns the first cached panel assignable to
            // T, not necessarily one of exactly type T.
            T findMenu = MenusCargados.OfType<T>().FirstOrDefault();

            // Clearing first detaches the cached panel from this panel's children. Otherwise
            // re-adding an element that is already a child would make WPF throw.
            this.preferencesStackPanel.Children.Clear();

            if (findMenu == null)
            {
                // T needs a public parameterless constructor. GetConstructor returns null without
                // one, and the Invoke call that follows depends on it.
                var objConstructor =
                    typeof(T).GetConstructor(new Type[] { });
                var obj = objConstructor.Invoke(null);
                var newMenu = (T)Convert.ChangeType(obj, typeof(T));
                findMenu = newMenu;
                MenusCargados.Add(newMenu);

            }
            this.preferencesStackPanel.Children.Add(findMenu);
            // The scroll viewer is shared by all panels, so its offset is reset to keep the
            // previous panel's position from carrying over.
            this.scrollViewerPreferences.ScrollToHome();
        }


        /// <summary>
        /// True once any instance of T has been cached, whether or not it is the panel shown now.
        /// </summary>
        public bool IsLoadedMenu<T>() where T : UserControl
        {
            return MenusCargados.OfType<T>().Any();
        }
        /// <summary>
        /// Carga el menú correspondiente a lo que se desea mostrar.
        /// </summary>
        /// <typeparam name="T">Un objeto tipo user control.</typeparam>
        public void LoadMenu<T>(T menu) where T : UserControl
        {

            this.preferencesStackPanel.Children.Clear();
            // Appends without checking for an existing entry. A later LoadMenu<T>() returns
            // whichever matching instance comes first in the list.
            MenusCargados.Add(menu);
            this.preferencesStackPanel.Children.Add(menu);
            this.scrollViewerPreferences.ScrollToHome();
        }

        /// <summary>
        /// Carga el menú correspondiente a el punto notable que se desea mostrar.
        /// </summary>
        /// <param name="pointType">El tipo de punto a editar</param>
        public void LoadMenu(PointType pointType)
        {
            // Point panels are cached per PointType. For example, opening structure points and
            // then anchor points creates two MenuPuntos instances, and opening structure points
            // again reuses the first one.
            MenuPuntos findMenu = MenusCargados.OfType<MenuPuntos>().Where(e => e.PointType == pointType).FirstOrDefault();

            this.preferencesStackPanel.Children.Clear();

            if (findMenu == null)
            {
                findMenu = new MenuPuntos(pointType);
                MenusCargados.Add(findMenu);
            }
            this.preferencesStackPanel.Children.Add(findMenu);
            this.scrollViewerPreferences.ScrollToHome();
        }


        #region EventosControles

        /// <summary>
        /// Each tree entry's header DockPanel maps a left click to one cached panel type.
        /// </summary>
        private void printerStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuImpresoras>();
        }

        private void printerRXStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuImpresorasRX>();
        }

        private void structurePointStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The four point categories all share MenuPuntos, so they use the PointType overload.
            // The generic overload would return whichever MenuPuntos was cached first.
            LoadMenu(PointType.StructurePoint);
        }

        private void anchorPerfilPointStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoadMenu(PointType.AnchorPerfilPoint);
        }

        private void elevationPerfilPointStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoadMenu(PointType.ElevationPerfilPoint);
        }

        private void distinctivePointsStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoadMenu(PointType.DistinctivePoint);
        }

        private void structureStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuEstrucuturas>();
        }

        private void perfilsStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuPerfiles>();
        }
        private void SonidoStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuSonido>();
        }
        private void planosStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuPlanos>();
        }

        private void medidasStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuMedidas>();
        }

        private void EncabezadoPieHStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuEncabezadoPieH>();
        }

        private void EncabezadoPieVStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<MenuEncabezadoPieV>();
        }

        private void TablasStackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.LoadMenu<PreferenciasTablas>();
        }
        #endregion

        public override void InitializeHeader()
        {
            // Parsed from an ARGB hex string and shared by the subheader title and the Save
            // action.
            Color color = (Color)ColorConverter.ConvertFromString("#FF008e00");


            ((GiocondaMainWindow)ParentWindow).Header.Initialize(
                        isExtended: true,
                        panelActual: PanelesVentanas.Preferencias,
                        isGuardarVisible: false,
                        isGuardarComoVisible: false,
                        isCerrarVisible: false,
                        isGuardarReportsVisible: false,
                        isVolverVisible: true);

            ((GiocondaMainWindow)ParentWindow).Header.InitializeSubHeader(
                true,
                "Opciones",
                "Modifique las opciones a las necesidades del usuario.",
                color,
                true,
                "Guardar",
                "Guardar las preferencias",
                color,
                null,
                false);


            ((GiocondaMainWindow)ParentWindow).Header.ActionClick = Header_ActionClick;
        }
        /// <summary>
        /// Only OK raises Cancelar. Choosing Cancel leaves the screen open with its unsaved edits
        /// intact.
        /// </summary>
        public override void Volver()
        {

            MessageBoxResult result = CustomMessage.Show(
                                            "Salir de opciones",
                                            "Si sale de las opciones se perderan todas la modificaciones que no esten guardadas ¿Desea continuar?",
                                            MessageBoxButton.OKCancel,
                                            CustomMessageType.Question);
            if (MessageBoxResult.OK == result)
            {
                this.Cancelar(this, null);
            }
        }
        /// <summary>
        /// Unhooks this menu from the header's action so the shared header no longer calls into it
        /// once it is gone. ParentWindow must be a GiocondaMainWindow, as in InitializeHeader.
        /// </summary>
        public override void Dispose()
        {
            ((GiocondaMainWindow)ParentWindow).Header.ActionClick = null;

        }
    }
}
