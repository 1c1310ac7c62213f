/*
 * Describes one kind of clinical image and keeps a process-wide registry of every instance in
 * AllImages, which each constructor joins. The static getters for the known kinds search that
 * registry by template file name and/or fixed GUID. On a miss they build an instance with 300 DPI,
 * a template URI, a display name and usually an order value, and the constructor registers it so
 * later calls return it. An instance may also hold the encoded bytes of a real image:
 * SetOriginalBytesIntoStream stores a copy, GetOriginalBitmap decodes it once, and the pixel, DPI
 * and millimetre sizes are derived from that decoded bitmap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class NewImageType : GiocondaElement
    {
        /// <summary>
        /// Millimetres per inch; pixels divided by DPI give inches, and multiplying by this gives
        /// millimetres.
        /// </summary>
        private const double MMinInch = 25.4;

        /// <summary>
        /// Shared by every instance and filled on the first Icon read, so the pack URI is resolved
        /// once per process.
        /// </summary>
        protected static BitmapSource _icon;
        /// <summary>
        /// InitImage writes the decoded bitmap's PixelWidth and PixelHeight into this dictionary;
        /// other keys are left untouched.
        /// </summary>
        private readonly Dictionary<string, double> _imageSettings = new Dictionary<string, double>();
        /// <summary>
        /// A value of (0,0) means not yet known, which makes the DPI getter fall back to the
        /// decoded bitmap's own DPI.
        /// </summary>
        private Point _dpi;
        private NewImageTypeKind _newImageTypeKind;
        private Uri _patternImage;
        /// <summary>
        /// Decoded bitmap cache: null until InitImage decodes _keptOriginalStream, and reset to
        /// null by ClearInstance when new bytes arrive.
        /// </summary>
        private BitmapImage _image;

        /// <summary>
        /// Ordering value: the known kinds use -1 to 16, and kinds that set none keep int.MaxValue,
        /// the largest possible value.
        /// </summary>
        public int customOrder = int.MaxValue;

        /// <summary>
        /// Private copy of the encoded image bytes, the single source for both decoding and
        /// GetOriginalBytesForSaveIntoReport.
        /// </summary>
        private MemoryStream _keptOriginalStream;

        /// <summary>
        /// Defaults to the Rx kind and, through the other constructor, still registers the instance
        /// in AllImages.
        /// </summary>
        public NewImageType()
            : this(NewImageTypeKind.Rx)
        {
        }

        /// <summary>
        /// The base receives null; every instance, throwaway ones included, is appended to
        /// AllImages and nothing here removes it.
        /// </summary>
        public NewImageType(NewImageTypeKind newImageTypeKind)
            : base(null)
        {
            NewImageTypeKind = newImageTypeKind;
            IsCloned = false;
            AllImages.Add(this);
        }

        /// <summary>
        /// The static getters scan this list in insertion order, so when several instances match,
        /// the earliest registered wins.
        /// </summary>
        public static List<NewImageType> AllImages = new List<NewImageType>();

        /// <summary>
        /// Each known kind pairs a template file name with a fixed GUID; an instance counts as that
        /// kind when its template path ends with "/" plus the name, or when its Guid equals the
        /// GUID.
        /// </summary>
        private const string FOTO_LATERAL_NAME = "fotolateral.png";
        private static readonly Guid FOTO_LATERAL_GUID = new Guid("31477BDB-ADDC-4398-A3DB-79E8C47DAC61");
        private const string RX_LATERAL_NAME = "rayosxlateral.png";
        private static Guid RX_LATERAL_GUID = new Guid("09fdc92f-0d99-4f3d-8f80-241eb72fb6a9");
        private const string FOTO_FRONTAL_NAME = "fotofrontal.png";
        private static Guid FOTO_FRONTAL_GUID = new Guid("0CF29467-ED69-4741-9CFF-0AB9E35F4E23");
        private const string RX_FRONTAL_NAME = "rayosxfrontal.png";
        private static Guid RX_FRONTAL_GUID = new Guid("8b2ccf78-2165-4e3f-a4d9-f4b7f5bbd2c3");
        private const string FOTO_FRONTAL_SONRISA_NAME = "sonrisaforzada.png";
        private static Guid FOTO_FRONTAL_SONRISA_GUID = new Guid("9E6F552D-BC2E-4AA9-A047-F0BD5EB81AF5");
        private const string FOTO_3_CUARTOS_NAME = "giro 45 derecha.png";
        private static readonly Guid FOTO_3_CUARTOS_NAME_GUID = new Guid("2034D818-A0D7-4C13-B14C-DA956FB0B201");
        private const string FOTO_OCLUSION_DERECHA = "oclusionderecha.png";
        private static readonly Guid FOTO_OCLUSION_DERECHA_GUID = new Guid("9D392F38-B75D-4E0D-B714-657608192CD0");
        private const string FOTO_OCLUSION_FRONTAL = "frontal.png";
        private static readonly Guid FOTO_OCLUSION_FRONTAL_GUID = new Guid("D197CBB2-F94F-4130-877C-B9AEF45329A1");
        private const string FOTO_OCLUSION_IZQUIERDA = "oclusionizquierda.png";
        private static readonly Guid FOTO_OCLUSION_IZQUIERDA_GUID = new Guid("370E789A-8445-4A57-A094-DD818219CB95");
        private const string FOTO_ARCADA_SUPERIOR = "Maxilar.png";
        private static readonly Guid FOTO_ARCADA_SUPERIOR_GUID = new Guid("22350BC2-1E56-4513-94BC-EFF8BF9C1F34");
        private const string FOTO_ARCADA_INFERIOR = "mandibula.png";
        private static readonly Guid FOTO_ARCADA_INFERIOR_GUID = new Guid("AA272140-BC31-40E5-A8E3-A9A282778ED8");
        private const string RESALTE_DERECHO = "resaltederecho.png";
        private static readonly Guid RESALTE_DERECHO_GUID = new Guid("58A41AB7-1C58-456E-9B85-94F426031CAA");
        private const string RESALTE_IZQUIERDO = "resalteizquierdo.png";
        private static readonly Guid RESALTE_IZQUIERDO_GUID = new Guid("38B0BB73-37EA-4B09-8D93-6AD73C65995E");
        private const string RESALTE_FRONTAL = "resaltefrontal.png";
        private static readonly Guid RESALTE_FRONTAL_GUID = new Guid("93F58CB0-EB82-4448-99A9-4B98EC2B27A1");
        private const string LABIOS_RELAJADOS = "labiosrelajados.png";
        private static readonly Guid LABIOS_RELAJADOS_GUID = new Guid("F7A9DE7A-F92C-44AB-B3F8-80FB6850688B");

        private const string LABIOS_EN_SONRISA = "labiossonrisa.png";
        private static readonly Guid LABIOS_EN_SONRISA_GUID = new Guid("C337B14A-1F83-4567-AAFA-85DA1EE15AAA");

        private const string ORTOPANTOMOGRAFIA = "panoramica.png";
        private static readonly Guid ORTOPANTOMOGRAFIA_GUID = new Guid("57096201-DE50-4B2D-A687-17EC721F0119");

        private const string MUNIECA = "mano.png";
        private static readonly Guid MUNIECA_GUID = new Guid("23E59DC1-CDF4-4C62-B4DA-2A8953D379F1");

        /// <summary>
        /// Gives a rectangle at the origin sized in pixels, decoding the bytes on first use; with
        /// no stored bytes, or if decoding throws, it yields an empty rectangle.
        /// </summary>
        public Rect SizeInPixels
        {
            get
            {
                Rect res = new Rect(0, 0, 0, 0);

                try
                {
                    BitmapImage image = GetOriginalBitmap();

                    if (image != null)
                    {     
                        res = new Rect(0, 0, image.PixelWidth, image.PixelHeight);
                    }
                }
                catch (Exception)
                {
                }
                return res;
            }
        }

        public Point DPI
        {
            get
            {
                // Lazy read: the known kinds assign 300 DPI at creation, so for them the bitmap's
                // own DPI is never consulted; a 96 DPI image stored in FotoLateral is still
                // measured at 300.
                if (_dpi == default(Point))
                {
                    if (GetOriginalBitmap() != null)
                    {
                        // After the first decode, all three GetOriginalBitmap calls return the
                        // same cached bitmap.
                        _dpi = new Point(GetOriginalBitmap().DpiX, GetOriginalBitmap().DpiY);
                    }
                }
                return _dpi;
            }
            set
            {
                // Assigning (0,0) sends the next read back to the bitmap.
                _dpi = value;
            }
        }

        public Rect SizeIn_mm
        {
            get
            {
                // The zero-width check returns an empty rectangle when there is no image, before
                // any division is attempted.
                if (SizeInPixels.Width != 0)
                {
                    // Example: 3000 x 2400 pixels at 300 DPI gives 3000/300*25.4 = 254 mm wide and
                    // 2400/300*25.4 = 203.2 mm high.
                    double width = SizeInPixels.Width/DPI.X*MMinInch;
                    double height = SizeInPixels.Height/DPI.Y*MMinInch;
                    return new Rect(0, 0, width, height);
                }
                return new Rect(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Content visibility tells designer serialization to write the dictionary's entries rather
        /// than replace the reference, which suits a property that has no setter.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Dictionary<string, double> ImageSettings
        {
            get { return _imageSettings; }
        }

        /// <summary>
        /// Same bitmap as GetOriginalBitmap, so reading it also triggers the one-time decode.
        /// </summary>
        public BitmapImage SampleImage
        {
            get
            {
                return GetOriginalBitmap();
            }
        }

        public NewImageTypeKind NewImageTypeKind
        {
            get { return _newImageTypeKind; }
            set
            {
                _newImageTypeKind = value;
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                // Toca así para soportar el caso de creación dinámica que se realiza
                // al estar de-serializando desde XML
                if (_icon == null)
                    _icon = new BitmapImage(new Uri("pack://application:,,,/" + typeof(NewImageType).Assembly.GetName().Name + ";component/Imagenes/iconoImagenes.png",
                        UriKind.RelativeOrAbsolute));
                return _icon;
            }
        }

        /// <summary>
        /// URI of the template picture; every static lookup reads its LocalPath on each registered
        /// instance.
        /// </summary>
        public Uri PatternImage
        {
            get { return _patternImage; }
            set
            {
                _patternImage = value;
            }
        }

        /// <summary>
        /// Returns null when no bytes have been stored; otherwise it returns the single decoded
        /// bitmap shared by all callers.
        /// </summary>
        public BitmapImage GetOriginalBitmap()
        {
            InitImage();
            return _image;
        }

        private void InitImage()
        {
            // Already decoded, so the cached bitmap is reused until ClearInstance drops it.
            if (_image != null)
                return;

            if (_keptOriginalStream == null)
                return;

            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = _keptOriginalStream;
            image.EndInit();
            _image = image;
            // Freezing makes the bitmap read-only and usable from threads other than the one that
            // created it.
            _image.Freeze();

            // Agregar en la propiedad "standard" los tamaños
            if (ImageSettings.ContainsKey("PixelWidth"))
            {
                ImageSettings.Remove("PixelWidth");
                ImageSettings.Remove("PixelHeight");
            }

            ImageSettings.Add("PixelWidth", _image.PixelWidth);
            ImageSettings.Add("PixelHeight", _image.PixelHeight);
        }

        /// <summary>
        /// Null input is ignored and the current image is kept; otherwise ClearInstance runs first
        /// so the next GetOriginalBitmap decodes the new bytes instead of returning the old cached
        /// bitmap.
        /// </summary>
        public void SetOriginalBytesIntoStream(byte[] bytes)
        {
            if (bytes != null)
            {
                ClearInstance();
                // The array is cloned so later changes the caller makes to its own array cannot
                // alter the stored image.
                _keptOriginalStream = new MemoryStream((byte[])bytes.Clone());
            }
        }

        public byte[] GetOriginalBytesForSaveIntoReport()
        {
            // ToArray copies the whole buffer regardless of the stream position left by decoding,
            // so the full encoded image is returned.
            return _keptOriginalStream != null ? _keptOriginalStream.ToArray() : null;
        }

        /// <summary>
        /// Drops the decoded bitmap and disposes the old stream, leaving the instance without an
        /// image until new bytes are stored.
        /// </summary>
        private void ClearInstance()
        {
            _image = null;

            if (_keptOriginalStream != null)
            {
                _keptOriginalStream.Dispose();
                _keptOriginalStream = null;
            }
        }

        /// <summary>
        /// Uses the visited list so this element is added only once, and to the typed list only
        /// when it is a T; it has no further elements to walk.
        /// </summary>
        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);
                if (this is T)
                    elementosTExaminados.Add(this as T);
            }
        }

        public static Uri GetUriFromPlantillaName(string plantilla)
        {
            // The template name is appended as given, so it must match a resource file name in the
            // plantillas folder.
            return new Uri("pack://application:,,,/Gioconda;component/Imagenes/plantillas/" + plantilla,
                UriKind.RelativeOrAbsolute);
        }

        public static NewImageType FotoLateral
        {
            get
            {
                // Matches on either the template name or the GUID, whichever instance comes first
                // in the registry.
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_LATERAL_NAME)) || e.Guid == FOTO_LATERAL_GUID));
                if (res == null)
                {
                    // The constructor registers this new instance in AllImages, so the next call
                    // finds it instead of building another.
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_LATERAL_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_LATERAL_NAME),
                        Name = "Foto Lateral",
                        customOrder = -1
                    };
                }
                return res;
            }
        }

        public static NewImageType RxLateral
        {
            get
            {
                // Unlike the name-or-GUID lookups, this one only considers instances whose
                // template name matches, and then prefers the one with the GUID.
                NewImageType res = GetImageTypeFromGuidName(RX_LATERAL_NAME, RX_LATERAL_GUID);

                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Rx)
                    {
                        DPI = new Point(300, 300),
                        Guid = RX_LATERAL_GUID,
                        PatternImage = GetUriFromPlantillaName(RX_LATERAL_NAME),
                        Name = "Rx Lateral"
                    };
                }
                return res;
            }
        }

        /// <summary>
        /// Example: if two registered instances use rayosxlateral.png and only the second has
        /// RX_LATERAL_GUID, the second is returned; if neither has it, the first is; an instance
        /// with the GUID but another template is not found.
        /// </summary>
        private static NewImageType GetImageTypeFromGuidName(string name, Guid guid)
        {
            IEnumerable<NewImageType> items =
                AllImages.Where(e => e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + name));
            return items.FirstOrDefault(e => e.Guid == guid) ?? items.FirstOrDefault();
        }

        public static NewImageType FotoFrontal
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_FRONTAL_NAME)) || e.Guid == FOTO_FRONTAL_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = new Guid("0CF29467-ED69-4741-9CFF-0AB9E35F4E23"),
                        PatternImage = GetUriFromPlantillaName(FOTO_FRONTAL_NAME),
                        Name = "Foto frontal",
                        customOrder = 15
                    };
                }
                return res;
            }
        }

        public static NewImageType RxFrontal
        {
            get
            {
                NewImageType res = GetImageTypeFromGuidName(RX_FRONTAL_NAME, RX_FRONTAL_GUID);

                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Rx)
                    {
                        DPI = new Point(300, 300),
                        Guid = RX_FRONTAL_GUID,
                        PatternImage = GetUriFromPlantillaName(RX_FRONTAL_NAME),
                        Name = "Rx frontal"
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoFrontalSonrisa
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(
                        e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_FRONTAL_SONRISA_NAME)) || e.Guid == FOTO_FRONTAL_SONRISA_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_FRONTAL_SONRISA_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_FRONTAL_SONRISA_NAME),
                        Name = "Foto frontal sonrisa",
                        customOrder = 16
                    };
                }
                return res;
            }
        }

        public static NewImageType Foto3Cuartos
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_3_CUARTOS_NAME)) || e.Guid == FOTO_3_CUARTOS_NAME_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_3_CUARTOS_NAME_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_3_CUARTOS_NAME),
                        Name = "Foto 3/4"
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoOclusionDerecha
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_OCLUSION_DERECHA)) || e.Guid == FOTO_OCLUSION_DERECHA_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_OCLUSION_DERECHA_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_OCLUSION_DERECHA),
                        Name = "Oclusión derecha",
                        customOrder = 2
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoOclusionFrontal
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_OCLUSION_FRONTAL)) || e.Guid == FOTO_OCLUSION_FRONTAL_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_OCLUSION_FRONTAL_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_OCLUSION_FRONTAL),
                        Name = "Oclusión frontal",
                        customOrder = 3
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoOclusionIzquierda
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_OCLUSION_IZQUIERDA)) || e.Guid == FOTO_OCLUSION_IZQUIERDA_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_OCLUSION_IZQUIERDA_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_OCLUSION_IZQUIERDA),
                        Name = "Oclusión izquierda",
                        customOrder = 4
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoArcadaSuperior
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_ARCADA_SUPERIOR)) || e.Guid == FOTO_ARCADA_SUPERIOR_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_ARCADA_SUPERIOR_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_ARCADA_SUPERIOR),
                        Name = "Arcada superior",
                        customOrder = 1
                    };
                }
                return res;
            }
        }

        public static NewImageType FotoArcadaInferior
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + FOTO_ARCADA_INFERIOR)) || e.Guid == FOTO_ARCADA_INFERIOR_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = FOTO_ARCADA_INFERIOR_GUID,
                        PatternImage = GetUriFromPlantillaName(FOTO_ARCADA_INFERIOR),
                        Name = "Arcada inferior",
                        customOrder = 5
                    };
                }
                return res;
            }
        }

        public static NewImageType ResalteDerecho
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + RESALTE_DERECHO)) || e.Guid == RESALTE_DERECHO_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = RESALTE_DERECHO_GUID,
                        PatternImage = GetUriFromPlantillaName(RESALTE_DERECHO),
                        Name = "Resalte derecho",
                        customOrder = 6
                    };
                }
                return res;
            }
        }

        public static NewImageType ResalteIzquierdo
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + RESALTE_IZQUIERDO)) || e.Guid == RESALTE_IZQUIERDO_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = RESALTE_IZQUIERDO_GUID,
                        PatternImage = GetUriFromPlantillaName(RESALTE_IZQUIERDO),
                        Name = "Resalte izquierdo",
                        customOrder = 8
                    };
                }
                return res;
            }
        }

        public static NewImageType ResalteFrontal
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + RESALTE_FRONTAL)) || e.Guid == RESALTE_FRONTAL_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = RESALTE_FRONTAL_GUID,
                        PatternImage = GetUriFromPlantillaName(RESALTE_FRONTAL),
                        Name = "Resalte frontal",
                        customOrder = 7
                    };
                }
                return res;
            }
        }

        public static NewImageType LabiosRelajados
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + LABIOS_RELAJADOS)) || e.Guid == LABIOS_RELAJADOS_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = LABIOS_RELAJADOS_GUID,
                        PatternImage = GetUriFromPlantillaName(LABIOS_RELAJADOS),
                        Name = "Labios relajados",
                        customOrder = 9
                    };
                }
                return res;
            }
        }

        public static NewImageType LabiosEnSonrisa
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + LABIOS_EN_SONRISA)) || e.Guid == LABIOS_EN_SONRISA_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = LABIOS_EN_SONRISA_GUID,
                        PatternImage = GetUriFromPlantillaName(LABIOS_EN_SONRISA),
                        Name = "Labios en sonrisa",
                        customOrder = 10
                    };
                }
                return res;
            }
        }

        public static NewImageType Ortopantomografia
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + ORTOPANTOMOGRAFIA)) || e.Guid == ORTOPANTOMOGRAFIA_GUID));
                if (res == null)
                {
                    res = new NewImageType(NewImageTypeKind.Photo)
                    {
                        DPI = new Point(300, 300),
                        Guid = ORTOPANTOMOGRAFIA_GUID,
                        PatternImage = GetUriFromPlantillaName(ORTOPANTOMOGRAFIA),
                        Name = "Ortopantomografía",
                        customOrder = 11
                    };
                }
                return res;
            }
        }

        public static NewImageType Munieca
        {
            get
            {
                NewImageType res =
                    AllImages.FirstOrDefault(e => ((e.PatternImage != null && e.PatternImage.LocalPath.EndsWith("/" + MUNIECA)) || e.Guid == MUNIECA_GUID));
                if (res == null)
                {
                    // Built with the Rx kind, like the two X-ray kinds, while the other defaults
                    // are Photo.
                    res = new NewImageType(NewImageTypeKind.Rx)
                    {
                        DPI = new Point(300, 300),
                        Guid = MUNIECA_GUID,
                        PatternImage = GetUriFromPlantillaName(MUNIECA),
                        Name = "Muñeca",
                        customOrder = 12
                    };
                }
                return res;
            }
        }

        /// <summary>
        /// Builds a new dictionary on every call, and each getter may create and register a default
        /// instance, so one call leaves all eighteen known kinds in AllImages.
        /// </summary>
        public static Dictionary<NewImageType, Guid> GetKnownImageTypes()
        {
            return new Dictionary<NewImageType, Guid>
            {
                {FotoLateral, FOTO_LATERAL_GUID},
                {RxLateral, RX_LATERAL_GUID},
                {FotoFrontal, FOTO_FRONTAL_GUID},
                {RxFrontal, RX_FRONTAL_GUID},
                {FotoFrontalSonrisa, FOTO_FRONTAL_SONRISA_GUID},
                {Foto3Cuartos, FOTO_3_CUARTOS_NAME_GUID},
                {FotoOclusionDerecha, FOTO_OCLUSION_DERECHA_GUID},
                {FotoOclusionFrontal, FOTO_OCLUSION_FRONTAL_GUID},
                {FotoOclusionIzquierda, FOTO_OCLUSION_IZQUIERDA_GUID},
                {FotoArcadaSuperior, FOTO_ARCADA_SUPERIOR_GUID},
                {FotoArcadaInferior, FOTO_ARCADA_INFERIOR_GUID},
                {ResalteDerecho, RESALTE_DERECHO_GUID},
                {ResalteIzquierdo, RESALTE_IZQUIERDO_GUID},
                {ResalteFrontal, RESALTE_FRONTAL_GUID},
                {LabiosRelajados, LABIOS_RELAJADOS_GUID},
                {LabiosEnSonrisa, LABIOS_EN_SONRISA_GUID},
                {Ortopantomografia, ORTOPANTOMOGRAFIA_GUID},
                {Munieca, MUNIECA_GUID}
            };
        }
    }
}
