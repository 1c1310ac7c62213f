/*
 * Gathers the model's catalogue into fourteen typed collections and exposes them as one element
 * sequence. The whole object graph is saved and loaded with BinaryFormatter, so the ".xml" files
 * hold binary data rather than XML. File paths are built by appending to
 * Application.Current.Properties["RutaGioconda"]. CommitModelXML() writes the same
 * Models\giocondamodel.xml that GetModelXML() reads. The versioned loader checks the file against
 * a ModelVersion before deserializing it. FindElementByGuid searches through the same enumerator
 * that walks the collections. The loaders return null when the file is absent or deserialization
 * fails with a SerializationException.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.EntityClient;
using System.Data.Objects.DataClasses;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Zenvidor.Panacea.Gioconda.Commons;
using Zenvidor.Panacea.Gioconda.Models.Taxonomy;
using Page = Zenvidor.Panacea.Gioconda.Models.Taxonomy.Page;

#endregion

namespace Zenvidor.Panacea.Gioconda.Models.Taxonomy
{
  /// <summary>
  /// BinaryFormatter requires this attribute. Every field is written, including the private lists
  /// declared further down, because none of them is marked NonSerialized.
  /// </summary>
  [Serializable]
  public class GiocondaModel : IPersistable, IEnumerable<GiocondaModelElement>
  {
    #region Colecciones de elementos del modelo

    #region Parámetros

    /// <summary>
    /// The fields are readonly, so each collection instance lives as long as the model. Only their
    /// contents change.
    /// </summary>
    private readonly GiocondaModelElementCollection<Analysis> _analyses =
      new GiocondaModelElementCollection<Analysis>();

    private readonly GiocondaModelElementCollection<AnalysisType> _analysisTypes =
      new GiocondaModelElementCollection<AnalysisType>();

    private readonly GiocondaModelElementCollection<Calculation> _calculations =
      new GiocondaModelElementCollection<Calculation>();

    private readonly GiocondaModelElementCollection<Contour> _contours =
      new GiocondaModelElementCollection<Contour>();

    private readonly GiocondaModelElementCollection<DistinctivePoint> _distinctivePoints =
      new GiocondaModelElementCollection<DistinctivePoint>();

    private readonly GiocondaModelElementCollection<Guideline> _guidelines =
      new GiocondaModelElementCollection<Guideline>();


    private readonly GiocondaModelElementCollection<ImageType> _imageTypes =
      new GiocondaModelElementCollection<ImageType>();

    private readonly GiocondaModelElementCollection<OperationDataType> _operationTypes =
      new GiocondaModelElementCollection<OperationDataType>();

    private readonly GiocondaModelElementCollection<Operation> _operations =
      new GiocondaModelElementCollection<Operation>();

    private readonly GiocondaModelElementCollection<ReportAnalysis> _reportsAnalysis =
      new GiocondaModelElementCollection<ReportAnalysis>();

    private readonly GiocondaModelElementCollection<ReportStudy> _reportsStudy =
      new GiocondaModelElementCollection<ReportStudy>();

    private readonly GiocondaModelElementCollection<Structure> _structures =
      new GiocondaModelElementCollection<Structure>();

    private readonly GiocondaModelElementCollection<StudyType> _studyTypes =
      new GiocondaModelElementCollection<StudyType>();

    private readonly GiocondaModelElementCollection<SuperImposition> _superImpositions =
      new GiocondaModelElementCollection<SuperImposition>();
      
    /// <summary>
    /// Colecciones de objetos que se añaden al modelo
    /// </summary>
    private IList<EntityObject> _addNewElementsContext;

    /// <summary>
    /// Each property hands out the live collection, not a copy. Adding to or removing from it
    /// changes this model directly, and that change is what CommitModelXML later writes.
    /// </summary>
    public GiocondaModelElementCollection<Contour> Contours
    {
      get { return _contours; }
    }

    public GiocondaModelElementCollection<DistinctivePoint> DistinctivePoints
    {
      get { return _distinctivePoints; }
    }

    public GiocondaModelElementCollection<Structure> Structures
    {
      get { return _structures; }
    }

    public GiocondaModelElementCollection<Operation> Operations
    {
      get { return _operations; }
    }

    public GiocondaModelElementCollection<OperationDataType> OperationTypes
    {
      get { return _operationTypes; }
    }

    public GiocondaModelElementCollection<Calculation> Calculations
    {
      get { return _calculations; }
    }

    public GiocondaModelElementCollection<Guideline> Guidelines
    {
      get { return _guidelines; }
    }

    public GiocondaModelElementCollection<SuperImposition> SuperImpositions
    {
      get { return _superImpositions; }
    }

    public GiocondaModelElementCollection<Analysis> Analyses
    {
      get { return _analyses; }
    }

    public GiocondaModelElementCollection<AnalysisType> AnalysisTypes
    {
      get { return _analysisTypes; }
    }

    public GiocondaModelElementCollection<ImageType> ImageTypes
    {
      get { return _imageTypes; }
    }

    public GiocondaModelElementCollection<StudyType> StudyTypes
    {
      get { return _studyTypes; }
    }

    public GiocondaModelElementCollection<ReportStudy> ReportsStudy
    {
      get { return _reportsStudy; }
    }

    public GiocondaModelElementCollection<ReportAnalysis> ReportsAnalysis
    {
      get { return _reportsAnalysis; }
    }

    #endregion

    #endregion

    #region Métodos de la clase

    #region Iteradores de colecciones del modelo

    /// <summary>
    /// Retorna un enumerador de los elementos del modelo
    /// </summary>
    /// <returns></returns>
    public IEnumerator<GiocondaModelElement> GetEnumerator()
    {
      // This is a lazy iterator that walks the collections in a fixed order. FindElementByGuid
      // inherits that order, so a Guid that appears in two collections resolves to the one listed
      // first here. The later lists, such as _calculatedParameters, are not walked.
      foreach (var element in Analyses)
        yield return element;

      foreach (var element in AnalysisTypes)
        yield return element;

      foreach (var element in Contours)
        yield return element;

      foreach (var element in DistinctivePoints)
        yield return element;

      foreach (var element in Guidelines)
        yield return element;

      foreach (var element in Calculations)
        yield return element;

      foreach (var element in Operations)
        yield return element;

      foreach (var element in OperationTypes)
        yield return element;

      foreach (var element in Structures)
        yield return element;

      foreach (var element in StudyTypes)
        yield return element;

      foreach (var element in ImageTypes)
        yield return element;

      foreach (var element in SuperImpositions)
        yield return element;

      foreach (var element in ReportsStudy)
        yield return element;

      foreach (var element in ReportsAnalysis)
        yield return element;
    }

    /// <summary>
    /// The non-generic version simply forwards to the typed iterator. This lets the model be used
    /// wherever a plain IEnumerable is expected.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// All pages of the study reports come first, then all pages of the analysis reports. The
    /// sequence is evaluated lazily, so it reflects the report collections at the moment it is
    /// enumerated.
    /// </summary>
    public IEnumerable<Page> Pages
    {
      get
      {
        foreach (var study in ReportsStudy)
        {
          foreach (var page in study.PageCollection)
          {
            yield return page;
          }
        }
        foreach (var analysis in ReportsAnalysis)
        {
          foreach (var page in analysis.PageCollection)
          {
            yield return page;
          }
        }
      }
    }

    #endregion

    #region Métodos de estado

    public IMemento SaveState(string action)
    {
      return null;
    }

    public void SaveState(IMemento memento)
    {
      
    }
    public void RestoreState(IMemento state)
    {

    }

    #endregion
    #endregion

    #region Métodos estáticos

    /// <summary>
    /// Nos devuelve el guid de una entidad que esté en la entidad 
    /// EdmRefence.
    /// </summary>
    /// <param name="s">Objeto a convertir. Debería ser un guid</param>
    /// <returns>Devuelve Guid.Empty en caso que el objeto sea null, si no el guid correspondiente</returns>
    public static Guid CastGuid(object s)
    {
      // A null value maps to Guid.Empty. Anything other than a boxed Guid makes the unboxing cast
      // throw InvalidCastException.
      return s==null?Guid.Empty:(Guid)s;
    }

    public static KeyValuePair<Guid, StandardKey> CastKeyValuePair(object s)
    {
      // The input must be an ArrayList whose element 0 is a Guid and whose element 1 is a
      // StandardKey. Any other argument makes `as` yield null, and the indexing below then throws.
      ArrayList arrayList = s as ArrayList;
      return new KeyValuePair<Guid, StandardKey>((Guid) arrayList[0], (StandardKey) arrayList[1]);
    }

    /// <summary>
    /// Lee el modelo desde XML.
    /// NOTA 1
    /// El modelo se lee siempre del mismo directorio.
    /// NOTA 2
    /// Si no existe el archivo, retorna null.
    /// </summary>
    /// <returns>Modelo deserializado desde XML</returns>
    public static GiocondaModel GetModelXML()
    {
      GiocondaModel giocondaModel = null;
      // The root path is concatenated without a separator, so it must already end in one. For
      // example, a root of "C:\App\" gives "C:\App\Models\giocondamodel.xml". A missing file skips
      // all work and returns null.
      if (File.Exists((string)System.Windows.Application.Current.Properties["RutaGioconda"] + @"Models\giocondamodel.xml"))
      {
        var fileStream = new FileStream((string)System.Windows.Application.Current.Properties["RutaGioconda"] + @"Models\giocondamodel.xml", FileMode.Open);

        try
        {
          //Binary Deserializer
          giocondaModel = (GiocondaModel)new BinaryFormatter().Deserialize(fileStream);
          Log.AddEntry("Deserialización realizada con éxito");
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
          Log.AddError("Error en la deserialización: ", e);
        }
        finally
        {
          fileStream.Close();
        }
       
      }
      return giocondaModel;
    }

    public static GiocondaModel GetModelXML(ModelVersion modelVersion)
    {
      GiocondaModel giocondaModel = null;
      // The versioned file sits directly under the root, not under Models. For example, Version 2
      // and SubVersion 1 give root + "giocondamodel_2_1.xml".
      string path = string.Format("{0}giocondamodel_{1}_{2}.xml", (string)System.Windows.Application.Current.Properties["RutaGioconda"], modelVersion.Version, modelVersion.SubVersion);
      if (File.Exists(path))
      {
        var fileStream = new FileStream(path, FileMode.Open);

        try
        {
          //Binary Deserializer

          StreamReader streamReader = new StreamReader(fileStream);
          // The whole file is read as text so that it can be handed to VerifyHash. The result of
          // that call decides whether deserialization happens at all.
          String md5File = streamReader.ReadToEnd();
          // ReadToEnd leaves the stream at its end. Rewinding to 0 lets the BinaryFormatter read
          // the object graph from the first byte.
          fileStream.Position = 0;

          if(modelVersion.VerifyHash(md5File))
          {
            giocondaModel = (GiocondaModel)new BinaryFormatter().Deserialize(fileStream);
            Log.AddEntry("Deserialización realizada con éxito");
          }
          else
          {
            // A failed check only logs an error. The method then returns null, just as it does for
            // a missing file.
            Log.AddError("La version que existe en disco duro ha sido manipulada y no coincide el hash del archivo de la BBDD");
          }
          
        }
        catch (System.Runtime.Serialization.SerializationException e)
        {
          Log.AddError("Error en la deserialización", e);
        }
        finally
        {
          fileStream.Close();
        }
       
      }
      return giocondaModel;
      
    }
    #endregion

    #region IPersistable Members

    public void CommitModelXML(string archivo)
    {
      // FileMode.Create replaces any existing file. A failed serialization can therefore leave a
      // truncated file behind in place of the previous one.
      var fileStream = new FileStream(System.Windows.Application.Current.Properties["RutaGioconda"] + archivo, FileMode.Create);
      try
      {
        //Binary Serializer
        new BinaryFormatter().Serialize(fileStream, this);
        Log.AddEntry("Serialización de GiocondaModel en giocondamodel.xml realizada con éxito");
      }
      catch(System.Runtime.Serialization.SerializationException serializationException)
      {
        // The error is logged and then rethrown, so callers learn of the failure. The finally
        // block still closes the stream.
        Log.AddError("Error en la serialización: ", serializationException);
        throw serializationException;
      }
      finally
      {
        fileStream.Close();
      }   
      
      
    }

    public void CommitModelXML()
    {
      // This path matches the one GetModelXML() reads, so a commit followed by a load round-trips
      // the model.
      CommitModelXML(@"Models\giocondamodel.xml");
    }

    public void RollbackModel()
    {
        
    }

    #endregion

    #region Métodos estáticos

    /// <summary>
    /// Busca el elemento GiocondaModelItem a partir del guid.
    /// </summary>
    /// <param name="guid">Guid</param>
    /// <returns>GiocondaModelItem o null</returns>
    public GiocondaModelElement FindElementByGuid(Guid guid)
    {
      GiocondaModelElement giocondaModelItem = null;
      // Guid.Empty short-circuits to null without scanning any collection.
      if (!Guid.Empty.Equals(guid))
      {
        // This is a linear scan of every enumerated element, and it returns the first one whose Id
        // matches, or null if none does.
        giocondaModelItem =
          Enumerable.FirstOrDefault(this, item => item.Id.Equals(guid));
      }

      return giocondaModelItem;
    }

    #endregion

    #region Lista fichero -> model

    /// <summary>
    /// These lists are serialized with the model but are not part of GetEnumerator or
    /// FindElementByGuid.
    /// </summary>
    private IList<ModifiedElement> _modifiedElements = new List<ModifiedElement>();
    private GiocondaModelElementCollection<CalculatedParameter> _calculatedParameters = new GiocondaModelElementCollection<CalculatedParameter>();
    private GiocondaModelElementCollection<DirectInputParameter> _directInputParameters = new GiocondaModelElementCollection<DirectInputParameter>();
    private GiocondaModelElementCollection<ListParameterItem> _listParameterItems = new GiocondaModelElementCollection<ListParameterItem>();
    private GiocondaModelElementCollection<ListParameter> _listParameters = new GiocondaModelElementCollection<ListParameter>();
    private GiocondaModelElementCollection<SuperImpositionArea> _superImpositionAreas = new GiocondaModelElementCollection<SuperImpositionArea>();

    #endregion

    #region Métodos de serialización o cálculo de MD5

    /// <summary>
    /// This produces the same BinaryFormatter encoding of the whole model in memory instead of
    /// writing it to a file.
    /// </summary>
    public byte[] SerializedBytes()
    {
      var stream = new MemoryStream();
      new BinaryFormatter().Serialize(stream, this);
      byte[] bytes = stream.ToArray();
      stream.Close();
      return bytes;
    }

    public static byte[] GetBytesFromFile(string file)
    {
      // Unlike the GetModelXML overloads, this takes a full path as given and does not prefix
      // RutaGioconda.
      FileStream fs = File.Open(file, FileMode.Open);
      //create a binary reader for the file using the filestream
      var br = new BinaryReader(fs);
      //copy the entire files contents into the byte array
      var bytes = br.ReadBytes((int)fs.Length);
      //close the binary reader
      br.Close();
      //close the file stream
      fs.Close();
      return bytes;
    }


    internal static GiocondaModel GetModel(byte[] _modelFile)
    {
      GiocondaModel giocondaModel = null;
      try
      {
        //get the binary serializer
        var stream = new MemoryStream(_modelFile);
        // The MemoryStream wraps the caller's array. A SerializationException is logged and yields
        // null, while other exceptions, such as a failed cast, propagate.
        giocondaModel = (GiocondaModel)new BinaryFormatter().Deserialize(stream);
        Log.AddEntry("Deserialización realizada con éxito");
      }
      catch (System.Runtime.Serialization.SerializationException e)
      {
        Log.AddError("Error en la deserialización", e);
      }
      return giocondaModel;
    }

    public static GiocondaModel LoadXML(string file)
    {
      // The whole file is read into memory first, then deserialized from the byte array. The
      // result is null on a SerializationException, but a missing file throws from File.Open.
      return GetModel(GetBytesFromFile(file));
    }

    #endregion
  }
}
