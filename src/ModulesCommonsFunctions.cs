/*
 * Static helpers shared by the modules. They read a model version from the newest
 * giocondamodel.xml under the path stored in Application.Current.Properties["RutaGioconda"] and
 * cache it, test file extensions for images, and turn a case's images into thumbnail Ficha
 * objects. They also delete the licence files and then restart the application.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Data.Treatment.Converters;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Zenvidor.Panacea.Gioconda.Models.Treatment;
using System.Diagnostics;
using System.Windows.Controls;
using Gio = Zenvidor.Panacea.Gioconda.Models.Treatment.Gio;

namespace Zenvidor.Panacea.Gioconda
{
	public static class ModulesCommonsFunctions
	{
		/// <summary>
		/// Filled on the first GetModelVersion call and returned unchanged afterwards, even if the
		/// model file changes on disk.
		/// </summary>
		static ModelVersion _lastmodelVersion;
		static readonly string[] ImageExtensions = new[] { ".jpg", ".bmp", ".png", ".gif" };

		static ModelVersion GetModelVersion()
		{
			if (_lastmodelVersion == null)
			{
				var modelVersion = new ModelVersion();
				var gioModelFiles = Directory.GetFiles((string)Application.Current.Properties["RutaGioconda"], "giocondamodel.xml");

				// The pattern has no wildcard and GetFiles searches only the top directory, so at
				// most one file matches; ordering by last write time then picks it.
				var orderedfiles = gioModelFiles.OrderByDescending(File.GetLastWriteTime);
				var fileModelVersion = orderedfiles.FirstOrDefault();

				modelVersion.SetModelFile(GiocondaModel.GetBytesFromFile(fileModelVersion));
				modelVersion.HashMd5 = GlobalCommonFunctions.HashString(modelVersion.GetModelFile());
				modelVersion.CreationDate = File.GetCreationTime(fileModelVersion);
				_lastmodelVersion = modelVersion;

			}
			return _lastmodelVersion;
		}

		public static bool VerificarFirmaImagen(string imagen)
		{
			return TreatmentCommonFunctions.VerificarFirmaImagenJpg(imagen);
		}


		public static Models.Treatment.Treatment GetCaseFromGio(Gio objetoGio)
		{
			var ctoConverter = new ConvertTreatmentToDescriptor();
			var lastmodelVersion = GetModelVersion();
			return null;
		}

		public static bool IsFileImage(FileInfo file)
		{
			// Extension includes the dot and is compared ignoring case, so photo.JPG matches while
			// .jpeg and .tiff do not.
			return ImageExtensions.Any(extension => string.Equals(file.Extension, extension, System.StringComparison.InvariantCultureIgnoreCase));
		}

		/// <summary>
		/// Returns an empty list for a null case or a case with no images; otherwise it returns one
		/// Ficha per image, in GetImageList order, each carrying the image and its AssociatedId.
		/// caso.ActiveStudy is needed whenever images exist.
		/// </summary>
		public static List<Ficha> GetFichas(Case caso, bool isDeleteVisiBle = true)
		{
			var fichas = new List<Ficha>();
			if (caso != null)
			{
				if (caso.GetImageList().Count > 0)
				{
					foreach (var calibratedImage in caso.GetImageList())
					{
						var bitmapImage = calibratedImage.GetThumbnail(caso.ActiveStudy.IdClinic,2048, 100);
						//Tag Elements
						var ficha = new Ficha { IsDeleteVisible = isDeleteVisiBle, ImagenFicha = bitmapImage, CalibratedBitmapForVisorImagenes = calibratedImage, AssociatedId = calibratedImage.AssociatedId};
						fichas.Add(ficha);
					}
				}
			}
			return fichas;
		}
		

		public static void DeleteLicense()
		{
			// Plain string concatenation, so the stored path must already end with a separator.
			var licenseDirectoy = Application.Current.Properties["RutaGioconda"] + "License\\";

			if (Directory.Exists(licenseDirectoy))
			{
				var deleteSuccess = true;
				// Only files directly in the folder are deleted. Each file that fails shows its
				// own error and blocks the restart, while the loop still tries the remaining
				// files.
				foreach (var file in Directory.GetFiles(licenseDirectoy))
				{
					try
					{
						File.Delete(file);
					}
					catch
					{
						deleteSuccess = false;
						var error = "No ha podido ser eliminada la licencia, Conctacte con el servicio de soporte de Giconda OrthoCeph.";
						var title = "Error en la eliminación de licencia";
						CustomMessage.Show(title, error, MessageBoxButton.OK, CustomMessageType.Error);
					}
				}
				// The restart happens only when every delete succeeded; a missing folder leads to
				// nothing at all and shows no message.
				if (deleteSuccess)
				{
					var title = "La licencia ha sido borrada correctamente";
					var message = "Se va ha reiniciar Gioconda OrthoCeph para poder restaurar una nueva licencia. Gracias";
					CustomMessage.Show(title, message, MessageBoxButton.OK, CustomMessageType.Info);
					System.Diagnostics.Process.Start(Application.ResourceAssembly.Location); //starts a new instance of the current app
					Application.Current.Shutdown();                                          //closes the current instance of the app
				}

			}
		}

	}
}
