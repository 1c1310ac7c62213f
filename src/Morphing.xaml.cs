/*
 * Builds and drives a morph between a sequence of cephalometries, where each study or treatment
 * holds landmarks and a calibrated secondary image. Initialize keeps the first studiable as the
 * reference frame and clones every later one. It shifts and rotates each clone's landmarks and
 * re-renders its image so that its two GUID-identified landmarks line up with the reference ones.
 * It then pairs neighbouring entries into triangle-warp morphers and hands them to a
 * MorphingDX11Image. Progress from that image is posted back to the slider, while the slider, the
 * Play button and the time box call into the image, so Initialize must run before any of them or
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;
using Zenvidor.Panacea.Gioconda.FenraNix;
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.ModulesCommons;

using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;


namespace Zenvidor.Panacea.Gioconda
{
	/// <summary>
	/// Interaction logic for Morphing.xaml
	/// </summary>
	public partial class Morphing : GiocondaMenu
	{
		/// <summary>
		/// Panel that Volver returns to; it is static, so every instance shares it and a change
		/// made for one applies to all.
		/// </summary>
		public static PanelesVentanas PanelVolver = PanelesVentanas.MenuEditorCaso;
		/// <summary>
		/// Static and reassigned by each constructor, so Volver uses the window of the most
		/// recently built instance.
		/// </summary>
		private static GiocondaMainWindow _parentWindow;
		/// <summary>
		/// The same NavigationControl instance is passed to every landmark lookup by GUID.
		/// </summary>
		NavigationControl _dummy = new NavigationControl();
		private MorphingDX11Image _image;

		public Morphing(GiocondaWindow parentWindow)
			: base(parentWindow)
		{
			_parentWindow = (GiocondaMainWindow)parentWindow;
			InitializeComponent();
		}

		/// <summary>
		/// Requires a non-empty list, since First throws otherwise. Every entry after the first is
		/// cloned before rotation, so the caller's later cephalometries are never moved. Any entry
		/// that is not a Study is handled as a Treatment through a cast.
		/// </summary>
		public void Initialize(List<IStudiable> studiables)
		{
			var studiableEnd = studiables.First();
			// Reference positions of the two landmarks; every later clone is translated and
			// rotated so that its own pair matches these.
			var ccEnd = studiableEnd.Cephalometry.GetPuntoByGuidExistsOrNot("f47aece2-37be-48a8-975c-16cfd2c7deff",
			                                                                _dummy).Position;
			var naEnd = studiableEnd.Cephalometry.GetPuntoByGuidExistsOrNot("7004f593-ac8a-4769-af39-a9a810e08a92",
			                                                                _dummy).Position;
			var fixedStudiables = new List<FixedStduiableMorphing>();
			var morphers = new List<MorphingDX11Image.MorphingTrianglesAndImages>();
			byte[] addedImage = null;
			// The reference image is only encoded to BMP bytes, with no transform; when the study
			// has no secondary image, addedImage stays null.
			var calibratedImage = studiableEnd.Cephalometry.ParentStudy.GetSecondaryImage();
			if (calibratedImage != null)
			{
				using (var memoryStream = new MemoryStream())
				{
					var bitmapImage = new BmpBitmapEncoder();
					bitmapImage.Frames.Add(BitmapFrame.Create(calibratedImage.GetCalibrateBitmap()));
					bitmapImage.Save(memoryStream);
					addedImage = memoryStream.ToArray();
				}
			}
			//Si el primero que pasamos es un estudio lo añadimos tal cual, en caso de que sea un analisis lo añadimod pero con las posiciones del last calculable
			if (studiableEnd is Study)
			{
				fixedStudiables.Add(new FixedStduiableMorphing
				                    	{
				                    		Cephalometry =
				                    			studiableEnd.Cephalometry,
				                    		IsTreatment = false,
				                    		FixedImage = addedImage
				                    	});
			}
			else
			{
				fixedStudiables.Add(new FixedStduiableMorphing
				                    	{
				                    		Cephalometry =
				                    			studiableEnd.Cephalometry,
				                    		BaseCephalometry =
				                    			(studiableEnd as
				                    			 Treatment)
				                    			.
				                    			BaseCephalometry,
				                    		IsTreatment = true,
				                    		FixedImage = addedImage
				                    	});
			}
			// A Study contributes a rotated clone and its rotated image; a Treatment also gets its
			// BaseCephalometry cloned and rotated, so both ends of its warp sit in the reference
			// frame.
			for (var index = 1; index < studiables.Count; index++)
			{
				var studiable = studiables[index];

				if (studiable is Study)
					//Analysis
				{
					byte[] imagenRotada = null;
					var calibratedImageAnalysis = studiable.Cephalometry.ParentStudy.GetSecondaryImage();

					var cephaClone = new Cephalometry(studiable.Cephalometry.ParentStudy);
					studiable.Cephalometry.Clone(cephaClone);
					imagenRotada = RotateCephAndGetRotatedImage(cephaClone, ccEnd, naEnd, calibratedImageAnalysis);

					fixedStudiables.Add(new FixedStduiableMorphing { Cephalometry = cephaClone, IsTreatment = false, FixedImage = imagenRotada});
				}
				else
				{
					byte[] originalImage = null;

					//Treatment
					var calibratedImageTreatment = studiable.Cephalometry.ParentStudy.GetSecondaryImage();
					//Clone and then rotate cephalometry
					var cephaStart = new Cephalometry(studiable.Cephalometry.ParentStudy);
					studiable.Cephalometry.Clone(cephaStart);
					originalImage = RotateCephAndGetRotatedImage(cephaStart, ccEnd, naEnd, calibratedImageTreatment);

					var clonedBaseCephalometry = new Cephalometry(studiable.Cephalometry.ParentStudy);
					(studiable as Treatment).BaseCephalometry.Clone(clonedBaseCephalometry);
					// Passing null rotates only the base cephalometry; the call then returns null,
					// and that result is discarded.
					RotateCephAndGetRotatedImage(clonedBaseCephalometry, ccEnd, naEnd, null);

					fixedStudiables.Add(new FixedStduiableMorphing { Cephalometry = cephaStart, BaseCephalometry = clonedBaseCephalometry , IsTreatment = true, FixedImage = originalImage});
				}
			}
			// Each entry yields a morpher back to its predecessor when it is not first, and one
			// forward to its successor when it is not last. Start triangles come from the entry
			// and End triangles from the neighbour. With three entries the list is 0→1, 1→0, 1→2,
			// 2→1. Forward morphers carry their entry's image, the backward one from the last
			// entry carries the last image, and the backward one from a middle entry gets none. A
			// single entry yields no morphers.
			for (var index = 0; index < fixedStudiables.Count; index++)
			{
				var originFixedStudiable = fixedStudiables[index];
				if (index != 0)
				{
					var destinationFixedStudiable = fixedStudiables[index - 1];
					var morpher = GetMorpher(originFixedStudiable, destinationFixedStudiable);
					morphers.Add(morpher);
					if (index + 1 == fixedStudiables.Count)
					{
						morpher.Image = originFixedStudiable.FixedImage;
					}
				}
				if (index + 1!=fixedStudiables.Count)
				{
					var destinationFixedStudiable = fixedStudiables[index + 1];
					var morpher = GetMorpher(originFixedStudiable, destinationFixedStudiable);
					morpher.Image = originFixedStudiable.FixedImage;
					morphers.Add(morpher);
				}
			}

			// The image raises Animated as playback progresses, and the handler mirrors that
			// progress on the slider.
			_image = new MorphingDX11Image(morphers);
			_image.Animated += _image_Animated;
			ImageViewer.Child = _image;
		}

        void _image_Animated(double animate)
        {
            // Queued through the Dispatcher at Background priority, so the slider is set on the UI
            // thread whichever thread raises Animated.
            Dispatcher.BeginInvoke(new RenderSliderDelegate(image_AnimatedDispatcher), System.Windows.Threading.DispatcherPriority.Background, animate);
        }


        public delegate void RenderSliderDelegate(double animate);

        public void image_AnimatedDispatcher(double animate)
        {
            // Unhooking the handler while Value is set keeps this update from calling
            // _image.Animate again and feeding back into the animation.
            sliderZoom.ValueChanged -= sliderZoom_ValueChanged;
            sliderZoom.Value = animate;
            sliderZoom.ValueChanged += sliderZoom_ValueChanged;
        }

		/// <summary>
		/// Per-entry data after alignment: the cephalometry to warp, the base it warps from (for
		/// treatments only), and the encoded image or null.
		/// </summary>
		class FixedStduiableMorphing
		{
			public bool IsTreatment;
			public Cephalometry Cephalometry;
			public Cephalometry BaseCephalometry;
			public byte[] FixedImage;
		}

		/// <summary>
		/// Mutates cloneCeph in place and returns the matching image as BMP bytes, or null when
		/// secondarySource is null.
		/// </summary>
		private byte[] RotateCephAndGetRotatedImage(Cephalometry cloneCeph, Point cc, Point na, CalibratedImage secondarySource)
		{
			byte[] returnByte = null;

			var passed2Ccepha = (cloneCeph.GetPuntoByGuidExistsOrNot("f47aece2-37be-48a8-975c-16cfd2c7deff", _dummy)).
				Position;
			var passed2Cpoint = (cloneCeph.GetPuntoByGuidExistsOrNot("7004f593-ac8a-4769-af39-a9a810e08a92", _dummy)).Position;

			// The signed angle in degrees between the reference landmark vector and the clone's is
			// negated, so the rotation brings the clone's vector onto the reference direction.
			// Example: reference cc (100,100) and na (200,100), with clone landmarks (110,90) and
			// (210,90), give equal vectors and an angle of 0. The translation is then (-10,10),
			// which puts (110,90) on cc.
			var midptoang = cc - na;
			var dpiang = passed2Ccepha - passed2Cpoint;
			var rotateAngle = -Vector.AngleBetween(midptoang, dpiang);
			//Rotamos y trasladamos cephalometria para poder crear la imagen que se corresponde con ella original
			var rot = new RotateTransform(rotateAngle, cc.X, cc.Y);
			var trans = new TranslateTransform(-(passed2Ccepha.X - cc.X), -(passed2Ccepha.Y - cc.Y));

			// A TransformGroup applies its children in order: the translation first puts the
			// clone's first landmark on cc, then the rotation turns everything about cc, so that
			// landmark stays where it landed.
			var group = new TransformGroup();
			group.Children.Add(trans);
			group.Children.Add(rot);

			// Static switch held false for the whole pass over distinctive points and structure
			// entities, then restored, so it affects all Entity code during these loops.
			Entity.CalculateDependants = false;
			foreach (var distP in cloneCeph.AddedDistinctivePoints)
			{
				distP.Transform(group);
			}
			foreach (var distP in cloneCeph.GetStructureEntities())
			{
				distP.Transform(group);
			}
			Entity.CalculateDependants = true;

			if (secondarySource != null)
			{
				Matrix globalAditionalImageTransformationMatrix = Matrix.Identity;
				Matrix imageTrasnforMatrix = secondarySource.RotationMatrix;
				// The output size defaults to the original bitmap's pixel size; stored settings
				// with an M11 key replace both the extra matrix and the size.
				var width = Convert.ToInt32(secondarySource.GetOriginalBitmap().PixelWidth);
				var height = Convert.ToInt32(secondarySource.GetOriginalBitmap().PixelHeight);
				if (secondarySource.ImageSettings.ContainsKey("M11"))
				{
					globalAditionalImageTransformationMatrix.M11 = secondarySource.ImageSettings["M11"];
					globalAditionalImageTransformationMatrix.M12 = secondarySource.ImageSettings["M12"];
					globalAditionalImageTransformationMatrix.M21 = secondarySource.ImageSettings["M21"];
					globalAditionalImageTransformationMatrix.M22 = secondarySource.ImageSettings["M22"];
					globalAditionalImageTransformationMatrix.OffsetX = secondarySource.ImageSettings["OffsetX"];
					globalAditionalImageTransformationMatrix.OffsetY = secondarySource.ImageSettings["OffsetY"];
					width = (int)secondarySource.ImageSettings["Widht"];
					height = (int)secondarySource.ImageSettings["Height"];
				}

				// In a WPF matrix product the left operand applies first, so the stored extra
				// matrix acts before the image's RotationMatrix.
				Matrix transforMatrix = globalAditionalImageTransformationMatrix * imageTrasnforMatrix;
				// A 96 DPI Pbgra32 render target of the chosen size.
				var image = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);

				var viBorat = new DrawingVisual();
				DrawingContext cnxBorat = viBorat.RenderOpen();
				MatrixTransform imageTransformMatrix = new MatrixTransform { Matrix = transforMatrix };
				// Same translation and rotation as the landmarks, rescaled from ink-canvas units
				// to pixels by InkCanvasSize. With an 800-unit canvas and a 1600-pixel width, cc.X
				// 100 becomes pivot x 200.
				var rotateForImage = new RotateTransform(rotateAngle, cc.X / secondarySource.InkCanvasSize.X * width, cc.Y / secondarySource.InkCanvasSize.Y * height);
				var translateForImage = new TranslateTransform(-(passed2Ccepha.X - cc.X) / secondarySource.InkCanvasSize.X * width,
										-(passed2Ccepha.Y - cc.Y) / secondarySource.InkCanvasSize.Y * height);
				var transformGroupiage = new TransformGroup();
				// The stored matrix is applied to the bitmap first, then the alignment translation
				// and rotation in the same order used on the landmarks.
				transformGroupiage.Children.Add(imageTransformMatrix);
				transformGroupiage.Children.Add(translateForImage);
				transformGroupiage.Children.Add(rotateForImage);
				cnxBorat.PushTransform(transformGroupiage);
				cnxBorat.DrawImage(secondarySource.GetOriginalBitmap(),
								   new Rect(0, 0, secondarySource.GetOriginalBitmap().PixelWidth,
											secondarySource.GetOriginalBitmap().PixelHeight));
				cnxBorat.Close();
				image.Render(viBorat);

				//Creo la los bytes de la imagen transformada y la asigno a la posición correspondiente.
				if (secondarySource != null)
				{
					using (var memoryStream = new MemoryStream())
					{
						var bitmapImage = new BmpBitmapEncoder();
						bitmapImage.Frames.Add(BitmapFrame.Create(image));
						bitmapImage.Save(memoryStream);
						returnByte = memoryStream.ToArray();
					}
				}
			}
			return returnByte;
		}

		/// <summary>
		/// Start triangles come from the origin entry: a treatment warps from its base to its
		/// cephalometry, and a study maps itself onto itself. End triangles always map the
		/// neighbour's cephalometry onto itself, where prevFixedStudiables is whichever neighbour
		/// Initialize passes, before or after.
		/// </summary>
		private MorphingDX11Image.MorphingTrianglesAndImages GetMorpher(FixedStduiableMorphing fixedStudiable, FixedStduiableMorphing prevFixedStudiables)
		{
			var morpher = new MorphingDX11Image.MorphingTrianglesAndImages();
			morpher.StartTriangles = fixedStudiable.IsTreatment
			                         	? CaseCommonFunctions.CalculateTrianglesWarping(fixedStudiable.BaseCephalometry, fixedStudiable.Cephalometry).ToArray()
			                         	: CaseCommonFunctions.CalculateTrianglesWarping(fixedStudiable.Cephalometry,
			                         	                                                fixedStudiable.Cephalometry).ToArray();
			morpher.EndTriangles = CaseCommonFunctions.CalculateTrianglesWarping(prevFixedStudiables.Cephalometry, prevFixedStudiables.Cephalometry).ToArray();

			return morpher;
		}

		/// <summary>
		/// Builds one morpher straight from a studiable. For a treatment, both ends warp from its
		/// BaseCephalometry, one to its own cephalometry and one to cephalometryEnd. For a study,
		/// it maps itself and cephalometryEnd each onto themselves. mainBytes becomes the image.
		/// </summary>
		private MorphingDX11Image.MorphingTrianglesAndImages GetImageAndTrianglesFromStuadiables(IStudiable studiable, Cephalometry cephalometryEnd, byte[] mainBytes)
		{
			var morpher = new MorphingDX11Image.MorphingTrianglesAndImages();
			if (studiable is Treatment)
			{
				var treatment = studiable as Treatment;
				morpher.StartTriangles = CaseCommonFunctions.CalculateTrianglesWarping(treatment.BaseCephalometry, treatment.Cephalometry).ToArray();
				morpher.EndTriangles = CaseCommonFunctions.CalculateTrianglesWarping(treatment.BaseCephalometry, cephalometryEnd).ToArray();
			}
			else
			{
				morpher.StartTriangles = CaseCommonFunctions.CalculateTrianglesWarping(studiable.Cephalometry, studiable.Cephalometry).ToArray();
				morpher.EndTriangles = CaseCommonFunctions.CalculateTrianglesWarping(cephalometryEnd, cephalometryEnd).ToArray();
			}
			morpher.Image = mainBytes;
			return morpher;
		}


		public override void Volver()
		{
			ShowOtherPanel(false, PanelVolver, _parentWindow.Case);
		}


		/// <summary>
		/// Requires Initialize to have run, since _image is only set there.
		/// </summary>
		public override void Dispose()
		{
			_image.Dispose();
		}

		public override void InitializeHeader()
		{
			var Kcolor = (Color)ColorConverter.ConvertFromString("#FF2DA3DD");
			var parent = (Zenvidor.Panacea.Gioconda.FenraNix.GiocondaMenu.ParentWindow as GiocondaMainWindow);
			parent.Header.Initialize(true, PanelesVentanas.DatosPaciente, false, false, false, false, true);
			parent.Header.InitializeSubHeader(true, "Morphing", "Morphing", Kcolor, false, "", "", Kcolor, null, true);
		}

		private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// Seeks the morph to the slider's value; image_AnimatedDispatcher detaches this
			// handler while it writes, so only user moves reach this line.
			_image.Animate(sliderZoom.Value, false);
		}

		private void Play_Click(object sender, RoutedEventArgs e)
		{
			// A null IntValue, or a value of zero or less, becomes 1; the value is then multiplied
			// by 1000, so 3 passes 3000.
			var animTime = Time.IntValue ?? 1;
			if (animTime <= 0)
				animTime = 1;

			_image.Animate(animTime * 1000);

		}

		private void Time_TextChanged(object sender, EventArgs e)
		{
			var animTime = Time.IntValue ?? 1;
			if (animTime <= 0)
				animTime = 1;

			// The steps scale with the time: 5 gives a TickFrequency and LargeChange of 10 and a
			// SmallChange of 12. Dividing by 1.0 turns the integer product into a double.
			sliderZoom.TickFrequency = animTime * 2 / 1.0;
			sliderZoom.LargeChange = animTime * 2 / 1.0;
			sliderZoom.SmallChange = animTime * 2.4 / 1.0;
		}

	}
}
