/*
 * Shows a borderless loading window, does all setup synchronously inside the constructor, then
 * closes it. Setup writes the fixed report resources to a Reports folder under the root stored in
 * the RutaGioconda application property. It copies giocondamodel.xml into a Models folder, then
 * loads the model and renames one report.
 */
using System;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
using System.Windows;
using System.Windows.Controls;
using Zenvidor.Panacea.Gioconda.Resources;
using Zenvidor.Panacea.Gioconda.Commons;
using System.IO;
using Zenvidor.Panacea.Gioconda.ReportResources;


namespace Zenvidor.Panacea.Gioconda
{
	/// <summary>
	/// Interaction logic for PantallaCargandoInicial.xaml
	/// </summary>
	public partial class PantallaCargandoInicial
	{
		public PantallaCargandoInicial()
		{
			this.InitializeComponent();
			this.WindowStyle = System.Windows.WindowStyle.None;

			this.Title = "Cargando Gioconda OrthoCeph...";

			// Shown before setup runs so the window is visible while the blocking work holds the
			// UI thread.
			this.Show();

			InitializeModel();
			
			CloseWindow();

		}

		private static void InitializeModel()
		{
			// Plain concatenation, so the stored root must already end with a separator for
			// Reports to become a subfolder.
			String rutaReportsLocales = (string)Application.Current.Properties["RutaGioconda"] + "Reports";
			
			// An unset property casts to a null nullable, which fails the FULL test below and, for
			// the model copy, leaves only the DBO title test.
			var lt = (Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference.LicenseType?)Application.Current.Properties["LicenseType"];
			var resourceAssembly = Application.ResourceAssembly;
			var aTitle = ((System.Reflection.AssemblyTitleAttribute)resourceAssembly.GetCustomAttributes(typeof (System.Reflection.AssemblyTitleAttribute), false)[0]).Title;
		
			//Si el directorio de reports no existe o está vacío, o la licencia es full, o estamos en MainDemo, guardamos los reports de los recursos.
			if(!Directory.Exists(rutaReportsLocales) || 
				!Directory.EnumerateFiles(rutaReportsLocales).Any() ||
			   (lt == Zenvidor.Panacea.Gioconda.LicenseLinkService.ServiceLicenseReference.LicenseType.FULL ||
			    aTitle == "MainDemo"))
			{
				Directory.CreateDirectory(rutaReportsLocales);
				foreach (var r in GlobalCommonFunctions.GetListaGuidsReportsFijos())
				{
					// Resource names use underscores where the identifier has hyphens, so an
					// identifier "ab-cd_data" is looked up as "ab_cd_data".
					using (var mS = new MemoryStream((Byte[])ResourceReports.ResourceManager.GetObject(r.Replace("-", "_"))))
					{
						String filename = r.Replace("_", "");
						// Continuing that example, "ab-cd_data" is saved as "ab-cddata.dat", while
						// a name not ending in "data" gets ".rpt".
						if(r.EndsWith("data"))
						{
							filename += ".dat";
						}
						else
						{
							filename += ".rpt";
						}
						

						String filenameext = Path.Combine(rutaReportsLocales, filename);

						mS.Position = 0;
						Byte[] bytes = new Byte[mS.Length];
						mS.Read(bytes,0, (Int32)mS.Length);
						// Existing files are overwritten, so under a FULL license or the MainDemo
						// title the templates are rewritten on every start.
						File.WriteAllBytes(filenameext, bytes);
						
					}
					
				}
			}

			String rutaGioLocal = (string)Application.Current.Properties["RutaGioconda"] + "Models";

			//Si no existe el directorio local del modelo, copiamos el modelo de los recursos.
			if(!Directory.Exists(rutaGioLocal) && (aTitle.Contains("DBO") || lt.HasValue))
			{
				Directory.CreateDirectory(rutaGioLocal);
				var assemblyName = typeof (ResourceReports).Assembly.GetName().Name;
				var uri = new Uri("pack://application:,,,/" + assemblyName + ";component/" + "Models/giocondamodel.xml", UriKind.Absolute);
				var s = Application.GetResourceStream (uri).Stream;
				string fileName = Path.Combine(rutaGioLocal, "giocondamodel.xml");

				s.Position = 0;
				Byte[] bytes = new Byte[s.Length];
				s.Read(bytes,0, (Int32)s.Length);
				File.WriteAllBytes(fileName, bytes);
				s.Close();
			}
			
			NewGiocondaModel.GetNewGiocondaModel(true, true);
			NewGiocondaModel gioModel = NewGiocondaModel.GetNewGiocondaModel(false, false);
			// The rename applies only to the report with AuxiliarFrontalGuid whose name matches
			// case-insensitively.
			Report auxiliarFrontal = gioModel.GetCurrentReports().FirstOrDefault(e => e.Guid == NewGiocondaModel.AuxiliarFrontalGuid);
			if (auxiliarFrontal != null)
				if (auxiliarFrontal.Name.ToUpper() == "AUXILIAR FRONTAL")
					auxiliarFrontal.Name = "FRONTAL";
			
		}
		
		private void CloseWindow()
		{
			// In WPF, closing an owner also closes its owned windows. Only the first owned window
			// is detached.
			if(this.OwnedWindows.Count > 0 )
			{
				this.OwnedWindows[0].Owner = null;	
			}
			this.Close();
		}
		
	}
}
