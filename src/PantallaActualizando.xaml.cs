/*
 * A borderless "updating" window that shows itself once constructed; closing first detaches one
 * owned window so WPF does not close it with its owner.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;



namespace Zenvidor.Panacea.Gioconda
{
	/// <summary>
	/// Interaction logic for PantallaActualizando.xaml
	/// </summary>
	public partial class PantallaActualizando
	{
		public PantallaActualizando()
		{
			InitializeComponent();
			WindowStyle = WindowStyle.None;
		    Title = "Actualizando Gioconda OrthoCeph...";
		    Show();
		}


		private  void CloseWindow()
		{
			if (this.OwnedWindows.Count > 0)
			{
			    OwnedWindows
			        .OfType<Window>()
			        .FirstOrDefault()
			        .Owner = null;
			}
			Close();
		}
	}
}
