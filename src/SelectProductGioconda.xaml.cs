/*
 * Start panel shown before any case is open: it sets up the header for this panel, requests a
 * license for the typed e-mail, and opens the contact, purchase and demo pages in the system's
 * default handler. Downloading the demo also closes the application.
 */
namespace Zenvidor.Panacea.Gioconda
{
	using System;
	using System.Diagnostics;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Media;
	using Zenvidor.Panacea.Gioconda.FenraNix;
	using Zenvidor.Panacea.Gioconda.LicenseLinkService;
	using Zenvidor.Panacea.Gioconda.UserControls;

	public partial class SelectProductGioconda : GiocondaMenu
	{
		public SelectProductGioconda()
		{
			InitializeComponent();
		}

		#region HEADER
		//Inicializacion del menu
		public override void InitializeHeader()
		{
			var parentWindow = ParentWindow as GiocondaMainWindow;
			if (parentWindow != null)
			{
				parentWindow.Header.Initialize(false, PanelesVentanas.PanelSelectProductGioconda, false, false, false, false, true);
				parentWindow.Header.InitializeSubHeader(false, null, null, Colors.White, false, "", "", new Color(), null, true);
			}
		}
		//Evento de volver para atras en el sistema, depende de si es menu, pinta lo de anterior, si es estudio
		//tambien, etc...
		public override void Volver()
		{
		}
		//Te libera de toda informacion de casos y de estudios
		public override void Dispose()
		{
		}
		#endregion
		#region PANEL
		//Solicitud de download de licencia
		private void DownloadLicenseButton_Click(Object sender, RoutedEventArgs e)
		{
			// A blank or whitespace-only address shows the validator and sends no request.
			if(!String.IsNullOrWhiteSpace(this.email_textbox.Text))
			{
				this.email_validador.Visibility = Visibility.Hidden;
				// A licence that came is checked by the start after a restart, as DeleteLicense does.
				if (LicenseServiceCaller.GetLicense(this.email_textbox.Text))
				{
					CustomMessage.Show("Licencia descargada", "Se va a reiniciar el programa para comprobar la nueva licencia. Gracias", MessageBoxButton.OK, CustomMessageType.Info);
					Process.Start(Application.ResourceAssembly.Location);
					Application.Current.Shutdown();
				}
				else
					CustomMessage.Show("Licencia no descargada", "No se ha podido descargar una licencia para el e-mail introducido. Compruebe el e-mail y la conexión o póngase en contacto con el distribuidor del producto.", MessageBoxButton.OK, CustomMessageType.Error);
			}
			else
				this.email_validador.Visibility = Visibility.Visible;
		}

		private void imagenContacto_MouseLeftButtonUp(Object sender, MouseButtonEventArgs e)
		{
			Process.Start(App.UrlContacto);
		}
		
		private void Contratar_Click(Object sender, RoutedEventArgs e)
		{
			Process.Start(App.UrlContratar);
		}

		private void Descargar_Click(Object sender, RoutedEventArgs e)
		{
			Process.Start(App.UrlDescargarDemo);
			// The application shuts down right after the demo page is launched.
			Application.Current.Shutdown();
		}
		#endregion
	}
}
