/*
 * Builds a centric-relation copy of a study: it clones the original, sorts the clone's landmarks
 * and outlines into groups by taxonomy GUID, shifts the mandibular groups by one translation, and
 * re-renders the images through a triangle warp between the original and the shifted cephalometry.
 * BuildCentricRelationStudy runs these steps in a fixed order, because each one reads state that
 * the step before it fills. The point lists, the entity fields and the warped-image fields are
 * instance state written during one build. The original study is only read; every change goes to
 * the clone.
 */
namespace Zenvidor.Panacea.Gioconda.Editing.Controladores.ControladorCefalometry {
  #region

  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;

  using Zenvidor.Panacea.Gioconda.GiocondaServiceReference;
  using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
  using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel.Converters;
  using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;
  using Zenvidor.Panacea.Gioconda.FenraNix.NavigationControls;

  using PointCollection = Zenvidor.Panacea.Gioconda.Commons.ScriptCommons.PointCollection;
  
  #endregion

  /// <summary>
  /// The lists and entity fields start empty or null and are filled from the clone by
  /// OrganizeDistinctivePoints and OrganizeEntities. TransformMandible then edits the objects they
  /// hold, in place.
  /// </summary>
  public class DerivatedStudiesFactory {
    /// <summary>
    /// Each list holds references to the clone's DistinctivePointEntity objects, not copies, so a
    /// change to Position through a list changes the clone itself.
    /// </summary>
    protected readonly List<DistinctivePointEntity> _puntosBlandos = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosBlandosPerfilInferior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosBlandosPerfilSuperior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesIncisivoInferior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesIncisivoSuperior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesInferiores = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesMolarInferior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesMolarSuperior = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosDentalesSuperiores = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosFosales = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosMandibulares = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosMaxilares = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosRigidos = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosSinfisales = new List<DistinctivePointEntity>();
    protected readonly List<DistinctivePointEntity> _puntosOclusales = new List<DistinctivePointEntity>();
    /// <summary>
    /// The original is kept apart from the clone so that the warp can pair each old landmark
    /// position with its moved one.
    /// </summary>
    private readonly Study _originalStudy;

    /// <summary>
    /// _warpedRx, _warpedPhoto and _newDPI carry results from GenerateWarpedBytes to
    /// CreateWarpedCalibratedImage, so they are only valid after GenerateWarpedBytes has run.
    /// </summary>
    private byte[] _warpedRx;
    private byte[] _warpedPhoto;
    private double _newDPI;

    protected StructureEntity _baseEntity;
    protected StructureEntity _incisivoInfEntity, _incisivoSuperiorEntity;
    protected StructureEntity _mandibulaEntity, _maxilarEntity;
    protected StructureEntity _molarInfEntity, _molarSuperiorEntity;
    protected StructureEntity _nasionEntity;
    /// <summary>
    /// In the code shown, this is used only by GetPuntoByGuid to look up the pivot point.
    /// </summary>
    protected NavigationControl _navigationControl;
    protected StructureEntity _orbitaEntity;
    protected StructureEntity _perfilInferiorEntity, _perfilSuperiorEntity;
    protected StructureEntity _porionEntity;
    protected DistinctivePointEntity _puntoMolarInferiorPivote;
    protected DistinctivePointEntity _puntoMolarSuperiorPivote;
    protected StructureEntity _sillaEntity;
    protected StructureEntity _sinfisisEntity;

    public DerivatedStudiesFactory(Study originalStudy, NavigationControl navigationControl) {
      _originalStudy = originalStudy;
      _navigationControl = navigationControl;
    }

    /// <summary>
    /// x and y are the offset along the occlusal reference line and across it. They are given in
    /// the image's calibrated units, and GetTransform converts them to pixels.
    /// </summary>
    public Study BuildCentricRelationStudy(double x, double y) {
      #region Clonado del estudio original y Generación del tratamiento de Pre-Relación Céntrica

      // The clone gets a new Id and starts with a single treatment that refers to the original
      // cephalometry.
      Study clonedStudy = CloneStudy();

      #endregion

      #region CALCULO DE LOS PUNTOS DEL ESTUDIO CENTRIC RELATION

      // Both grouping steps must run before CalculateCentricRelationPoints, which reads the lists
      // and the entity fields they fill.
      OrganizeDistinctivePoints(clonedStudy);
      OrganizeEntities(clonedStudy);

      CalculateCentricRelationPoints(clonedStudy, x, y);

      // This must come last, because the warp triangles compare the original landmarks with the
      // landmarks that have already been moved.
      ReplaceImages(clonedStudy);

      #endregion

      return clonedStudy;
    }

    /// <summary>
    /// The clone is made by a round trip through a descriptor, so the new Study is built from
    /// scratch and shares no mutable objects with the original.
    /// </summary>
    private Study CloneStudy() {
      bool closeafter, load;

      NewStudyDescriptor newDescriptor = Converts.DescriptorFromObject(_originalStudy);
      // A fresh Guid keeps the clone from reusing the original study's identity.
      newDescriptor.Id = Guid.NewGuid();
     
      // An empty array drops all treatments, so the only treatment on the clone is the one added
      // below.
      newDescriptor.TreatmentsDescriptor = new NewTreatmentDescriptor[0];
      
      // ListaTemporal is shared static state. It is filled with the model's elements just for the
      // ObjectFromDescriptor call and cleared right after, so no leftover elements affect other
      // conversions.
      Converts.ListaTemporal.Clear();
      Converts.ListaTemporal.AddRange(NewGiocondaModel.GetNewGiocondaModel(false, false).GetElements<GiocondaElement>());
      Study clonedStudy = Converts.ObjectFromDescriptor(newDescriptor, _originalStudy.ParentCase, out closeafter, out load);
      Converts.ListaTemporal.Clear();

      clonedStudy.Name = "Estudio en relación céntrica";
      // The treatment is built on the original study's cephalometry, so it keeps the positions
      // from before the shift.
      clonedStudy.AddTreatment(GenerateOriginalPreCentricRelationTreatment(clonedStudy));
      return clonedStudy;
    }

    /// <summary>
    /// Sorts each added landmark into groups by the lower-case text of its taxonomy GUID. A GUID
    /// that matches no case goes into no list and is never moved.
    /// </summary>
    private void OrganizeDistinctivePoints(Study clonedStudy) {
      // The points are upgraded before the loop reads them, so AddedDistinctivePoints is iterated
      // in its upgraded state.
      clonedStudy.Cephalometry.UpgradePoints();
      foreach (DistinctivePointEntity dpe in clonedStudy.Cephalometry.AddedDistinctivePoints) {
        // Every added point is set free, whether or not it matches a group below.
        dpe.IsFree = true;

        // A point falls into exactly one case, so TransformMandible never moves the same point
        // twice through two of its separate loops.
        switch (dpe.BoundTaxonomyElement.Guid.ToString().ToLower()) {
          case "965bf0ae-33f9-49e8-908c-76e7dc163216":
          case "61e20fc1-21d4-40dd-be45-2ef50a27476c":
          case "5aa67046-e37e-4a77-ab75-7a7fa9bc3fba":
            _puntosOclusales.Add(dpe);
            break;
          case "995310a7-a242-4709-aaeb-360a23176271":
          case "b4528e77-2ba8-4123-a6d6-3da604aafa96":
          case "ea451e5e-359a-4aef-9987-b4685febaea7":
          case "2bf6ed59-c499-404f-bca7-7095572194b6":
          case "bb3623cc-5ab6-4adc-8452-149f1103d88b":
          case "eb482d92-99f9-418a-a39f-ecbb3186efe0":
          case "e49bdba6-3f29-4810-a1f6-b416d4baea0b":
          case "a9551bf5-a716-4e07-a053-b72e24ed3d98":
          case "a2bb3f0c-1105-44f5-828f-502d1460cdf8":
          case "aace8ec5-4d92-4f39-bd85-bb4e0e2d5d55":
          case "601b3337-595e-4b9e-b85f-648da4c03bac":
          case "2dc040a0-55da-455a-91fc-fee9f61ef9fb":
            _puntosMandibulares.Add(dpe);
            break;
          case "c67c271c-891e-4d19-bb50-21643d138ea6":
          case "0dc0843c-6dc5-4106-8295-79d077793414":
          case "5531c3ad-5cfc-4886-9233-0458fc6b5c44":
          case "546a9e32-0e9c-4595-93fa-af1dbe68e38f":
          case "73e205fa-0a37-4234-8c74-43c2c4f1f08c":
          case "0cd24dde-9291-4674-9e6a-a5001548ed56":
          case "f2c85ee1-3eac-465a-9c05-51c3a1bb7e14":
            _puntosMaxilares.Add(dpe);
            break;
          case "82a8a24a-dd0c-4b8f-aaf1-c9919fd76827":
          case "1bd3275e-efa2-413d-8459-89b4b15b4148":
          case "cb4ac47d-f0d1-4532-a716-a03b7e435c7e":
          case "b6ceb1e3-9708-4000-bccc-c71a549f52b2":
          case "8ac03635-8816-4c57-9dc5-6e8ee5a44e0c":
          case "9ed7c70d-681f-41ce-9f1d-09a5cc3de2d9":
          case "0d041856-5aaf-439a-b9bc-5ec82477fa6f":
          case "d7d8669f-ba44-4511-b4ba-2575af35edf3":
          case "84413e48-48e5-4af2-8d45-99f4adaa0008":
            _puntosSinfisales.Add(dpe);
            break;
          case "39fbfdb1-2333-464a-bac8-7a0eb5033f75":
          case "54a02f5e-ed4d-4ca2-8a0c-bc9b35da2524":
          case "34900ef4-453f-471a-abe2-26936b998997":
          case "64e1cb32-3f18-42d1-9e1e-a2ee291f3b7e":
          case "2c837254-13fb-40a1-a5da-42faa7770a4c":
          case "74aa6fb5-8b9d-444b-a55e-9af7a5b7e9eb":
          case "45b2f1cb-2224-49bf-bdf3-ec9d5f8942bc":
            // These points go into both _puntosBlandos and _puntosBlandosPerfilInferior. Only the
            // second list is read when the mandible moves.
            _puntosBlandos.Add(dpe);
            _puntosBlandosPerfilInferior.Add(dpe);
            break;
          case "3aad25ae-b8ad-4327-9a1d-cfe03559e422":
          case "bdd06b42-6004-41d8-9c2c-13c0fb613d3b":
          case "b42ad414-b694-416b-a674-620353fbbdab":
            _puntosFosales.Add(dpe);
            break;
          case "d7e281a8-608f-4a6d-9966-97fa015b7d8b":
          case "5545de42-8ae3-4535-9c63-d1bd411fd558":
          case "d4258273-408d-4dd2-97df-eb5c468d912e":
          case "e42d8fa9-870c-4b3e-b756-1ab060be2299":
          case "c1d86745-13c0-4f94-8b52-2949d2a2be42":
          case "83f20595-2300-4804-9d95-a633624664b5":
          case "d0f5b8bb-93d5-475e-be7f-5e8610cde7cd":
            _puntosBlandos.Add(dpe);
            _puntosBlandosPerfilSuperior.Add(dpe);
            break;
          case "1db33cfc-df8b-4760-ad68-6ea876c5dea2":
          case "93747395-e842-45ed-a2d8-d540c2db0ebc":
          case "edc282b8-0673-4cac-8af5-c6be40a5252e":
          case "85f48e56-aca6-45bb-917e-cd4282d28449":
            _puntosRigidos.Add(dpe);
            break;
          case "52c4ed1d-2772-4a3e-82f3-6f82ebc99586":
          case "8a9db6bb-cca9-41c7-8e54-69b48a83bfbd":
          case "9cb37e17-e0b8-41b5-a766-1496b1e8efd7":
            _puntosDentalesSuperiores.Add(dpe);
            _puntosDentalesIncisivoSuperior.Add(dpe);
            break;
          case "c16d0836-76f3-459f-a72a-3101f9f47205":
            _puntosDentalesSuperiores.Add(dpe);
            _puntosDentalesMolarSuperior.Add(dpe);
            break;
          case "1c04c3e9-e106-40a4-bb24-ad854b45674c":
            _puntosDentalesSuperiores.Add(dpe);
            break;
          case "0ea578fa-99dc-45d5-9cc7-b294024283aa":
          case "63eb8721-4610-463e-b75e-e69b53665df0":
          case "0d16b2ee-df3e-4894-a5e3-5f8a895ed46d":
            _puntosDentalesInferiores.Add(dpe);
            _puntosDentalesIncisivoInferior.Add(dpe);
            break;
          case "be38042a-9c04-43f1-8f45-f86c41772aa8":
            _puntosDentalesInferiores.Add(dpe);
            _puntosDentalesMolarInferior.Add(dpe);
            break;
          case "162204a5-a1de-4fc2-84bd-9bf2173fe000":
            _puntosDentalesInferiores.Add(dpe);
            break;
        }
      }
    }

    /// <summary>
    /// Stores one structure entity per known GUID. If a GUID appears twice, the later entity wins;
    /// a GUID that never appears leaves its field null.
    /// </summary>
    private void OrganizeEntities(Study clonedStudy) {
      foreach (StructureEntity se in clonedStudy.Cephalometry.GetStructureEntities()) {
        // The cast to StructureDraw throws InvalidCastException for any structure whose taxonomy
        // element is of another type.
        switch (((StructureDraw)se.BoundTaxonomyElement).NewStructure.Guid.ToString().ToLower()) {
          case "866bec2d-fbdc-47bb-86fd-732135162967":
            _sinfisisEntity = se;
            break;
          case "30bbb9aa-c0bb-42a7-9b40-3b34ca781469":
            _mandibulaEntity = se;
            break;
          case "399626bc-7297-4640-8224-880aa17311d9":
            _incisivoInfEntity = se;
            break;
          case "54fad58b-9a96-4612-ab67-f9e845b2726c":
            _molarInfEntity = se;
            break;
          case "c7e50c8d-5e7b-483b-97c4-63c03ff7a794":
            _baseEntity = se;
            break;
          case "c2e1d5d0-2ff1-49d5-b908-e73a75d535c5":
            _maxilarEntity = se;
            break;
          case "cbeaed12-e135-4906-9101-96792a2eefdc":
            _perfilSuperiorEntity = se;
            break;
          case "c3e4c710-fea2-4960-abfc-79c024bafef5":
            _perfilInferiorEntity = se;
            break;
          case "208d40d5-b0f1-4d10-ad91-5a572a456adb":
            _incisivoSuperiorEntity = se;
            break;
          case "9a184913-7f57-4422-b8f0-0f9d1bc91a8a":
            _molarSuperiorEntity = se;
            break;
          case "5ffa4e2c-8f7c-4880-8a51-268a88f68377":
            _sillaEntity = se;
            break;
          case "177a1c6f-0404-446d-af7b-4650e87b8b3d":
            _nasionEntity = se;
            break;
          case "ca86c204-521d-49dd-a4d2-f5fe19b0589d":
            _orbitaEntity = se;
            break;
          case "e2b83be0-e4a4-4d49-88e3-75fe67a55557":
            _porionEntity = se;
            break;
        }
      }
    }

    /// <summary>
    /// y is negated before the transform is built. In WPF image coordinates Y grows downward, so
    /// this flips the sign of the cross-line offset.
    /// </summary>
    private void CalculateCentricRelationPoints(Study clonedStudy, double x, double y) {
      TranslateTransform tr = GetTransform(x, -y, clonedStudy.MainImage);
      TransformMandible(tr, clonedStudy.Cephalometry);
    }

    /// <summary>
    /// Builds the translation in a frame set by two occlusal landmarks. x runs along the unit
    /// vector from the first landmark to the second, and y runs along that vector turned a quarter
    /// turn. Both landmarks must be in _puntosOclusales.
    /// </summary>
    private TranslateTransform GetTransform(double x, double y, CalibratedImage mainImage) {
      Point puOclusal = GetPuntoFromLocalList(_puntosOclusales, "965bf0ae-33f9-49e8-908c-76e7dc163216").Position;
      Point puOclusal0 = GetPuntoFromLocalList(_puntosOclusales, "61e20fc1-21d4-40dd-be45-2ef50a27476c").Position;
      // Example: landmarks at (100,200) and (300,200) give (200,0), which normalizes to (1,0). The
      // orthogonal vector is then (0,1). If the pixel amounts come back as 10 and -4, the
      // translation is (10,-4).
      Vector ReferenceVector = puOclusal0 - puOclusal;
      // If the two landmarks coincide, the length is zero and Normalize makes both components NaN.
      ReferenceVector.Normalize();
      Vector xVector = Vector.Multiply(ReferenceVector, TreatmentControlador.CalculatePixels(x, mainImage));
      // (-Y, X) turns the reference vector 90 degrees while keeping its unit length.
      var orthogonalVector = new Vector(-ReferenceVector.Y, ReferenceVector.X);
      Vector yVector = Vector.Multiply(orthogonalVector, TreatmentControlador.CalculatePixels(y, mainImage));

      Vector trVector = xVector + yVector;
      return new TranslateTransform(trVector.X, trVector.Y);
    }

    /// <summary>
    /// Guid.ToString() gives the lower-case hyphenated form, so guidText must be lower case to
    /// match. A GUID that is not found returns null.
    /// </summary>
    private static DistinctivePointEntity GetPuntoFromLocalList(IEnumerable<DistinctivePointEntity> listaPuntosBusqueda, string guidText) {
      return listaPuntosBusqueda.FirstOrDefault(e => e.BoundTaxonomyElement.Guid.ToString() == guidText);
    }

    /// <summary>
    /// Applies one transform to every lower-jaw element: the grouped points, the lower molar and
    /// incisor control-point curves, the point collections of the sinfisis, mandibula and lower
    /// profile, the sinfisal and occlusal points, and the pivot.
    /// </summary>
    private void TransformMandible(Transform transform, Cephalometry cephalometry) {
      // The pivot is found through the cephalometry rather than the local lists, because its GUID
      // is in none of the switch cases.
      DistinctivePointEntity pivotePunto = GetPuntoByGuid("39738df7-2189-4283-be3b-56dfcccb3845", cephalometry);
      // Movemos todos los puntos de la mandíbula y sus entidades
      foreach (DistinctivePointEntity dpe in _puntosMandibulares.Union(_puntosDentalesInferiores).Union(_puntosBlandosPerfilInferior)) {
        Point oldPoint = dpe.Position;
        oldPoint = transform.Transform(oldPoint);
        dpe.Position = oldPoint;
      }
      //Molar inferior
      var dictionary = new Dictionary<string, Point>();
      // Point is a struct, so a moved copy has to be written into a new dictionary under the same
      // key, and the whole dictionary is then assigned back.
      StructureEntity curva = _molarInfEntity;
      foreach (KeyValuePair<string, Point> pointpair in curva.ControlPoints) {
        Point cloodPoint = pointpair.Value;
        cloodPoint = transform.Transform(cloodPoint);
        dictionary.Add(pointpair.Key, cloodPoint);
      }
      curva.ControlPoints = dictionary;
      // Redraw is called here only for the control-point curves. The point-collection entities
      // below just get a new PointCollection assigned.
      curva.Redraw();
      //Incisivo inferior
      dictionary = new Dictionary<string, Point>();
      curva = _incisivoInfEntity;
      foreach (KeyValuePair<string, Point> pointpair in curva.ControlPoints) {
        Point cloodPoint = pointpair.Value;
        cloodPoint = transform.Transform(cloodPoint);
        dictionary.Add(pointpair.Key, cloodPoint);
      }
      curva.ControlPoints = dictionary;
      curva.Redraw();
      //Sinfisis
      var list = new List<Point>();
      curva = _sinfisisEntity;
      foreach (Point point in curva.PointCollection) {
        Point newPoint = point;
        newPoint = transform.Transform(newPoint);
        list.Add(newPoint);
      }
      // A new collection is built and assigned, not edited during enumeration, because the foreach
      // is still reading the old one.
      curva.PointCollection = new PointCollection(list);
      //Mandibula
      list = new List<Point>();
      curva = _mandibulaEntity;
      foreach (Point point in curva.PointCollection) {
        Point newPoint = point;
        newPoint = transform.Transform(newPoint);
        list.Add(newPoint);
      }
      curva.PointCollection = new PointCollection(list);
      // perfil INFERIOR
      list = new List<Point>();
      foreach (Point point in _perfilInferiorEntity.PointCollection) {
        Point newPoint = point;
        newPoint = transform.Transform(newPoint);
        list.Add(newPoint);
      }
      _perfilInferiorEntity.PointCollection = new PointCollection(list);
      // puntos sinfisales 
      foreach (DistinctivePointEntity dpe in _puntosSinfisales) {
        // Position returns a Point by value, so the moved value has to be assigned back to take
        // effect.
        Point oldPoint = dpe.Position;
        oldPoint = transform.Transform(oldPoint);
        dpe.Position = oldPoint;
      }
      // punto oclusal de mandíbula
      foreach (DistinctivePointEntity dpe in _puntosOclusales) {
        Point oldPoint = dpe.Position;
        oldPoint = transform.Transform(oldPoint);
        // The occlusal landmarks move as well. GetTransform has already read their positions, so
        // moving them does not change the translation in use.
        dpe.Position = oldPoint;
      }
      // punto pivote de mandíbula
      pivotePunto.Position = transform.Transform(pivotePunto.Position);
    }

    /// <summary>
    /// Looks up the point through the cephalometry and passes the navigation control along with it.
    /// </summary>
    internal DistinctivePointEntity GetPuntoByGuid(string guidPunto, Cephalometry cephalometry) {
      return cephalometry.GetPuntoByGuidExistsOrNot(guidPunto, _navigationControl);
    }

    /// <summary>
    /// The X-ray is replaced only when Direct3D can warp it; otherwise, as TreatmentControlador
    /// skips its own warping, the clone keeps its unwarped images. The photo is replaced only when
    /// the clone has a secondary image, although _warpedPhoto is produced in both cases.
    /// </summary>
    private void ReplaceImages(Study clonedStudy) {
      if (!D3DX11ImageSource.IsDirectxRightInstalled(clonedStudy.MainImage.GetCalibrateBitmap()))
        return;
      GenerateWarpedBytes(clonedStudy);

      CalibratedImage newRx = CreateWarpedCalibratedImage(_warpedRx, clonedStudy.MainImage);
      ReplaceImage(clonedStudy, clonedStudy.MainImage, newRx);
      if (clonedStudy.SecondaryImage != null) {
        CalibratedImage newPhoto = CreateWarpedCalibratedImage(_warpedPhoto, clonedStudy.SecondaryImage);
        ReplaceImage(clonedStudy, clonedStudy.SecondaryImage, newPhoto);
      }
    }

    /// <summary>
    /// The old image is removed and the new one is added, so the Images count stays the same when
    /// oldImage was in the list.
    /// </summary>
    private void ReplaceImage(Study clonedStudy, CalibratedImage oldImage, CalibratedImage newImage) {
      clonedStudy.Images.Remove(oldImage);
      clonedStudy.Images.Add(newImage);
    }

    /// <summary>
    /// Renders both calibrated images into one warp, driven by triangles that pair original and
    /// moved landmarks. It reads the result twice: once with the default secondary opacity and once
    /// with it set to 1.0.
    /// </summary>
    private void GenerateWarpedBytes(Study clonedStudy) {
      CalibratedImage mainXRay = clonedStudy.MainImage;
      Byte[] xray = ImageToBytes(mainXRay.GetCalibrateBitmap());
      // When there is no secondary image, null is passed to the warp.
      Byte[] photo = clonedStudy.SecondaryImage != null ? ImageToBytes(clonedStudy.SecondaryImage.GetCalibrateBitmap()) : null;

      using (var warping = new WarpingDX11Image(xray, photo, 0)) {
        // The triangles compare _originalStudy's cephalometry with the shifted clone, which is why
        // this runs after TransformMandible.
        WarpingDX11Image.TriangleComplex[] trianglesComplexes = CaseCommonFunctions.CalculateTrianglesWarping(_originalStudy.Cephalometry, clonedStudy.Cephalometry).ToArray();

        warping.UpdateTriangles(trianglesComplexes);
        // The X-ray bytes must be captured before OpacitySecondary changes, because both captures
        // read the same Source.
        _warpedRx = ImageToBytes(warping.Source);
        // The DPI scales with the change in height. For example, an image 1000 units tall at 150
        // dpi that warps to a height of 2000 gives 300 dpi. The photo uses the same value.
        _newDPI = (warping.Source.Height / mainXRay.ImageSize.Height) * mainXRay.Dpi;

        // Full secondary opacity makes the next read of Source produce the photo version of the
        // warp.
        warping.OpacitySecondary = 1.0;
        _warpedPhoto = ImageToBytes(warping.Source);
      }
    }

    /// <summary>
    /// Turns any ImageSource into PNG bytes. A non-bitmap source is first drawn into a 96-dpi
    /// Pbgra32 bitmap sized to its Width and Height, which are cut down to whole pixels.
    /// </summary>
    public static Byte[] ImageToBytes(ImageSource imageSource) {
      var bitmapSource = imageSource as BitmapSource;
      // A BitmapSource can be encoded directly. Anything else, such as a drawing, has to be
      // rasterized first.
      if (bitmapSource == null) {
        int myWidth = (int)imageSource.Width;
        int myHeight = (int)imageSource.Height;
        var drawingVisual = new DrawingVisual();
        using (DrawingContext drawingContext = drawingVisual.RenderOpen()) {
          drawingContext.DrawImage(imageSource, new Rect(0, 0, myWidth, myHeight));

        }
        // The render target has a fixed 96 dpi, so one pixel maps to one device-independent unit
        // of the drawn size.
        var renderTarget = new RenderTargetBitmap(myWidth, myHeight, 96.0, 96.0, PixelFormats.Pbgra32);
        renderTarget.Render(drawingVisual);
        bitmapSource = BitmapFrame.Create(renderTarget);
      }

      Byte[] bytes;
      // PNG is lossless, so the bytes keep every pixel of the warped image.
      var encoder = new PngBitmapEncoder();
      encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
      using (var stream = new MemoryStream()) {
        encoder.Save(stream);
        bytes = stream.ToArray();
      }
      return bytes;
    }

    /// <summary>
    /// Wraps warped bytes in a new CalibratedImage of the same type as the image it replaces. The
    /// DPI comes from _newDPI, not from the base image.
    /// </summary>
    private CalibratedImage CreateWarpedCalibratedImage(Byte[] warpedImageBytes, CalibratedImage baseImage) {
      var result = new CalibratedImage(baseImage.ImageType);
      // _newDPI is set by GenerateWarpedBytes, so this has to be called after it.
      result.RightDpi = _newDPI;
      result.AssociatedId = "Imagen " + result.Id;
      result.SetOriginalBytesIntoStream(warpedImageBytes);
      return result;
    }

    private Treatment GenerateOriginalPreCentricRelationTreatment(Study clonedStudy) {
      // The treatment belongs to the clone but points at the original cephalometry, which keeps
      // the landmarks from before the shift next to the moved ones.
      Treatment res = new Treatment(clonedStudy, _originalStudy.Cephalometry, "Estudio original antes de paso a relación centríca", TreatmentTypeEnum.OriginalPreRelacionCentrica, true);
      return res;
    }
  }
}
