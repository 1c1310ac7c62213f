/*
 * Data contracts of the Gestiona web handler, which can't be had: the descriptors that the
 * service proxies and the client name. Written from their callers (ReporterModule,
 * GestionaLinkService and the case and start screens), with only the members they read or write;
 * a descriptor that no caller opens stays empty.
 * [Serializable] because GestionaRequest passes the serializable types of this namespace as
 * known types when it writes a call's parameters. The stand-in server (stubs/GestionaServer)
 * compiles this file too, so both ends share the contracts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.GestionaLinkService.GestionaService
{
    /// <summary>
    /// Declares the data contracts exchanged with the Gestiona web handler. Each class pairs
    /// [Serializable] with a [DataContract] whose Name repeats the class name and whose Namespace
    /// is one shared URN, so the XML names on the wire come from these attributes and not from the
    /// CLR namespace or class name. Only properties marked [DataMember] are serialized. Most
    /// classes declare none and travel as empty elements; a few carry fields: patients, clinics,
    /// insurers, folders, files, addresses, exceptions and a save result. The types hold no logic
    /// and no shared state. They are property bags filled by whatever code builds or reads a call.
    /// </summary>
    [Serializable]
    [DataContract(Name = "AccesoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AccesoDescriptor { }

    /// <summary>
    /// With no [DataMember] properties, an instance is written as an empty element under its
    /// contract name. On read, DataContractSerializer skips any child elements the other end sends,
    /// so received data is lost here. Add a [DataMember] property before any code reads data
    /// through this type. Once [DataContract] is present, [Serializable] does not change what
    /// DataContractSerializer writes; it matters only to serializers that look for that attribute.
    /// </summary>
    [Serializable]
    [DataContract(Name = "AccionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AccionDescriptor { }

    [Serializable]
    [DataContract(Name = "AddressesDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AddressesDescriptor
    {
        /// <summary>
        /// This is the contract's only member. Because [DataMember] has no Name, the XML element
        /// takes the property name, so renaming the property changes the wire format unless Name is
        /// added to keep the old element name.
        /// </summary>
        [DataMember] public string DireccionNegocio { get; set; }
    }

    [Serializable]
    [DataContract(Name = "AnotacionHistoriaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AnotacionHistoriaDescriptor { }

    [Serializable]
    [DataContract(Name = "AseguradoraMedicaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AseguradoraMedicaDescriptor
    {
        /// <summary>
        /// A null string is written as an element marked nil and read back as null.
        /// </summary>
        [DataMember] public string CodigoAseguradoraMedica { get; set; }
        /// <summary>
        /// The enum type behind Estado must also be serializable by the same serializer. Both ends
        /// need matching enum members for a value to arrive intact.
        /// </summary>
        [DataMember] public AseguradoraMedicaState Estado { get; set; }
    }

    [Serializable]
    [DataContract(Name = "AseguradoraMedicaImportacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class AseguradoraMedicaImportacionDescriptor { }

    [Serializable]
    [DataContract(Name = "BalancesResumenDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class BalancesResumenDescriptor { }

    [Serializable]
    [DataContract(Name = "BlocHistoricoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class BlocHistoricoDescriptor { }

    [Serializable]
    [DataContract(Name = "BlockedUserDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class BlockedUserDescriptor { }

    [Serializable]
    [DataContract(Name = "BusquedaPacienteDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class BusquedaPacienteDescriptor { }

    /// <summary>
    /// Describes one folder: an int id, an optional owner, an optional parent folder id that can
    /// link folders into a tree, a name, a public flag, the creating membership and a folder kind.
    /// </summary>
    [Serializable]
    [DataContract(Name = "CarpetaAlmacenFicherosDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CarpetaAlmacenFicherosDescriptor
    {
        /// <summary>
        /// FicheroDescriptor points to a folder through a property with this same name and int
        /// type, which is how a file is tied to the folder it sits in.
        /// </summary>
        [DataMember] public int IdCarpetaAlmacenFichero { get; set; }
        /// <summary>
        /// Guid? lets the owner be absent, and null is written as nil. The non-nullable
        /// IdMembershipCreadorCarpeta below always carries some value.
        /// </summary>
        [DataMember] public Guid? IdPropietarioCarpeta { get; set; }
        /// <summary>
        /// Nullable, so a folder can be sent with no parent id at all. When set, it holds another
        /// folder's IdCarpetaAlmacenFichero.
        /// </summary>
        [DataMember] public int? IdCarpetaAlmacenFicheroPadre { get; set; }
        [DataMember] public string NombreCarpeta { get; set; }
        /// <summary>
        /// Members are not IsRequired, so a message that lacks this element still deserializes and
        /// leaves the property at its type default, false here. The serializer does not run
        /// constructors or field initializers, so a default set in code would not apply to received
        /// objects.
        /// </summary>
        [DataMember] public bool EsPublica { get; set; }
        [DataMember] public Guid IdMembershipCreadorCarpeta { get; set; }
        [DataMember] public TipoCarpetaType CarpetaType { get; set; }
    }

    [Serializable]
    [DataContract(Name = "CitaSalud20Descriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CitaSalud20Descriptor { }

    [Serializable]
    [DataContract(Name = "ClientDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ClientDescriptor { }

    [Serializable]
    [DataContract(Name = "ClienteGestionaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ClienteGestionaDescriptor { }

    [Serializable]
    [DataContract(Name = "ClinicaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ClinicaDescriptor
    {
        /// <summary>
        /// This IdClinica is a non-nullable Guid, but PacienteDescriptor.IdClinica is Guid?. A
        /// clinic record always carries an id value, while a patient may arrive with none.
        /// </summary>
        [DataMember] public Guid IdClinica { get; set; }
        [DataMember] public ClinicaState Estado { get; set; }
    }

    [Serializable]
    [DataContract(Name = "ClinicaProfesionalDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ClinicaProfesionalDescriptor { }

    [Serializable]
    [DataContract(Name = "CobroDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CobroDescriptor { }

    [Serializable]
    [DataContract(Name = "CobroDescriptorGet", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CobroDescriptorGet { }

    [Serializable]
    [DataContract(Name = "CodigoAccesoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CodigoAccesoDescriptor { }

    [Serializable]
    [DataContract(Name = "ColumnaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ColumnaDescriptor { }

    [Serializable]
    [DataContract(Name = "CompleteDetallePlanTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CompleteDetallePlanTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "ConsultatorDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ConsultatorDescriptor { }

    [Serializable]
    [DataContract(Name = "CosteAsociadoTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CosteAsociadoTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "CuentaGastoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class CuentaGastoDescriptor { }

    [Serializable]
    [DataContract(Name = "DatoFacturacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DatoFacturacionDescriptor { }

    [Serializable]
    [DataContract(Name = "DatoModuloClinicaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DatoModuloClinicaDescriptor { }

    [Serializable]
    [DataContract(Name = "DatoPacienteDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DatoPacienteDescriptor { }

    [Serializable]
    [DataContract(Name = "DetallePlanTratamientoCobrosDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DetallePlanTratamientoCobrosDescriptor { }

    [Serializable]
    [DataContract(Name = "DetallePlanTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DetallePlanTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "DetalleTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DetalleTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "DetalleTratamientoForPruebaExternaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DetalleTratamientoForPruebaExternaDescriptor { }

    [Serializable]
    [DataContract(Name = "DocumentoCobroDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class DocumentoCobroDescriptor { }

    [Serializable]
    [DataContract(Name = "EmpresaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class EmpresaDescriptor { }

    [Serializable]
    [DataContract(Name = "EnvioDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class EnvioDescriptor { }

    /// <summary>
    /// Carries an exception as plain data under the same property names System.Exception exposes:
    /// Message, StackTrace, Data, HelpLink, Source and InnerException. Error details can therefore
    /// cross the wire as a contract instead of as a serialized Exception object.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ExceptionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ExceptionDescriptor
    {
        [DataMember] public string Message { get; set; }
        [DataMember] public string StackTrace { get; set; }
        /// <summary>
        /// Keys and values are typed object. DataContractSerializer can write or read a concrete
        /// type placed here only if it is a primitive or one of its known types; any other type
        /// makes the call throw a SerializationException.
        /// </summary>
        [DataMember] public KeyValuePair<object, object>[] Data { get; set; }
        [DataMember] public string HelpLink { get; set; }
        [DataMember] public string Source { get; set; }
        /// <summary>
        /// Nests the same contract recursively, so a chain of three exceptions becomes three nested
        /// elements. The chain must end in null, because without reference tracking a cycle makes
        /// the serializer throw.
        /// </summary>
        [DataMember] public ExceptionDescriptor InnerException { get; set; }
    }

    [Serializable]
    [DataContract(Name = "FacturaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FacturaDescriptor { }

    [Serializable]
    [DataContract(Name = "FamiliaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FamiliaDescriptor { }

    [Serializable]
    [DataContract(Name = "FamiliaTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FamiliaTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "FamiliaTratamientoImportacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FamiliaTratamientoImportacionDescriptor { }

    [Serializable]
    [DataContract(Name = "FamiliasTratamientosTarifasDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FamiliasTratamientosTarifasDescriptor { }

    /// <summary>
    /// Describes one stored file: its bytes, size, kind, creator, containing folder, two dates, a
    /// description, a path, a title and an access level number.
    /// </summary>
    [Serializable]
    [DataContract(Name = "FicheroDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FicheroDescriptor
    {
        [DataMember] public int IdFichero { get; set; }
        /// <summary>
        /// Written as base64 text in the XML, so the payload grows by about a third on the wire; a
        /// 3,000-byte file becomes 4,000 characters. A null array is written as nil.
        /// </summary>
        [DataMember] public byte[] BinaryFile { get; set; }
        /// <summary>
        /// A separate long, not computed from BinaryFile. Nothing in this class keeps the two in
        /// step, so code that sets one sets the other itself.
        /// </summary>
        [DataMember] public long TamanyoFichero { get; set; }
        [DataMember] public FicheroType TipoFichero { get; set; }
        [DataMember] public Guid IdMembershipCreadorFichero { get; set; }
        [DataMember] public int IdCarpetaAlmacenFichero { get; set; }
        /// <summary>
        /// DateTime is written with its Kind: a Utc value keeps its Z marker and a Local value
        /// keeps its offset, while an Unspecified value is written without either.
        /// </summary>
        [DataMember] public DateTime FechaAltaFichero { get; set; }
        /// <summary>
        /// Read independently of FechaAltaFichero. If the element is missing, this property stays
        /// at DateTime's default instead of failing the read.
        /// </summary>
        [DataMember] public DateTime FechaFichero { get; set; }
        [DataMember] public string DescripcionFichero { get; set; }
        [DataMember] public string Path { get; set; }
        [DataMember] public string TituloFichero { get; set; }
        [DataMember] public int NivelMaximoAccesoJerarquiaRol { get; set; }
    }

    [Serializable]
    [DataContract(Name = "FicheroSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FicheroSimpleDescriptor { }

    [Serializable]
    [DataContract(Name = "FilaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FilaDescriptor { }

    /// <summary>
    /// This contract name has no Descriptor suffix, unlike most others here. Because Name fixes the
    /// XML name, renaming the class alone would leave the wire name unchanged, and changing Name
    /// alone would break the match with the other end.
    /// </summary>
    [Serializable]
    [DataContract(Name = "Filter", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class Filter { }

    [Serializable]
    [DataContract(Name = "FinanciacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FinanciacionDescriptor { }

    [Serializable]
    [DataContract(Name = "FinanciacionSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FinanciacionSimpleDescriptor { }

    [Serializable]
    [DataContract(Name = "FinancieraDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FinancieraDescriptor { }

    [Serializable]
    [DataContract(Name = "FormularioCompletadoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FormularioCompletadoDescriptor { }

    [Serializable]
    [DataContract(Name = "FormularioDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FormularioDescriptor { }

    [Serializable]
    [DataContract(Name = "FormularioPacienteDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FormularioPacienteDescriptor { }

    [Serializable]
    [DataContract(Name = "FormularioSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class FormularioSimpleDescriptor { }

    [Serializable]
    [DataContract(Name = "GestionaUserDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class GestionaUserDescriptor { }

    [Serializable]
    [DataContract(Name = "IngresosGeneralesDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class IngresosGeneralesDescriptor { }

    [Serializable]
    [DataContract(Name = "ListadoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ListadoDescriptor { }

    [Serializable]
    [DataContract(Name = "LoginDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class LoginDescriptor { }

    [Serializable]
    [DataContract(Name = "LoginGestionaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class LoginGestionaDescriptor { }

    [Serializable]
    [DataContract(Name = "MaestroPruebaExternaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class MaestroPruebaExternaDescriptor { }

    [Serializable]
    [DataContract(Name = "NegocioDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class NegocioDescriptor { }

    [Serializable]
    [DataContract(Name = "NombreTrabajoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class NombreTrabajoDescriptor { }

    [Serializable]
    [DataContract(Name = "NotaTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class NotaTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "OdontogramaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class OdontogramaDescriptor { }

    /// <summary>
    /// Holds a full patient record: names and identity, links to a clinic, a professional and a
    /// referrer, birth and registration dates, contact and postal text, alerts, observations,
    /// messaging flags, money on account and a photo URL. Without Order, the serializer writes
    /// members in ordinal order of their names, not in declaration order. For example, SMSContacto
    /// is written before Sexo because uppercase M sorts before lowercase e.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PacienteDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacienteDescriptor
    {
        [DataMember] public bool AceptaLOPD { get; set; }
        [DataMember] public string AlertaImportante { get; set; }
        [DataMember] public string AlertaMedica { get; set; }
        [DataMember] public string ApellidosPaciente { get; set; }
        /// <summary>
        /// Written as a list of string elements. A null array and an empty one differ on the wire:
        /// the first is nil, the second is an element with no children.
        /// </summary>
        [DataMember] public string[] Aseguradoras { get; set; }
        [DataMember] public string DatosContacto { get; set; }
        [DataMember] public string DatosInteres { get; set; }
        [DataMember] public string DatosPostales { get; set; }
        [DataMember] public string Descuento { get; set; }
        /// <summary>
        /// decimal keeps the exact base-10 amount through serialization, so a value such as 12.10
        /// does not pick up the binary rounding a double could add.
        /// </summary>
        [DataMember] public decimal DineroACuenta { get; set; }
        [DataMember] public string Doctor { get; set; }
        [DataMember] public string EmailContacto { get; set; }
        /// <summary>
        /// The two messaging flags are independent bools. A missing element reads as false, the
        /// same as an explicit false.
        /// </summary>
        [DataMember] public bool EsActivoEnvioEmail { get; set; }
        [DataMember] public bool EsActivoEnvioSMS { get; set; }
        [DataMember] public string Facturacion { get; set; }
        [DataMember] public DateTime FechaAlta { get; set; }
        [DataMember] public DateTime FechaNacimiento { get; set; }
        /// <summary>
        /// IdClinica, IdProfesional and IdReferidor are nullable and may be absent, while
        /// IdPaciente and IdTargetAviso always carry a value. IdReferidor is an int, but the other
        /// links are Guids.
        /// </summary>
        [DataMember] public Guid? IdClinica { get; set; }
        [DataMember] public Guid IdPaciente { get; set; }
        [DataMember] public Guid? IdProfesional { get; set; }
        [DataMember] public int? IdReferidor { get; set; }
        [DataMember] public Guid IdTargetAviso { get; set; }
        [DataMember] public string NIF { get; set; }
        [DataMember] public string NombrePaciente { get; set; }
        [DataMember] public string NombreReferido { get; set; }
        [DataMember] public string NumHistoriaClinica { get; set; }
        [DataMember] public string Observaciones { get; set; }
        [DataMember] public string ObservacionesMedicas { get; set; }
        [DataMember] public string OtrasObservaciones { get; set; }
        /// <summary>
        /// Sexo depends on an enum type that both ends must define with the same members.
        /// </summary>
        [DataMember] public SexType Sexo { get; set; }
        [DataMember] public string SMSContacto { get; set; }
        [DataMember] public string TelefonoPrincipal { get; set; }
        [DataMember] public string TipoOdontograma { get; set; }
        [DataMember] public string TipoReferido { get; set; }
        [DataMember] public string URLFoto { get; set; }
    }

    [Serializable]
    [DataContract(Name = "PacienteFastDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacienteFastDescriptor { }

    [Serializable]
    [DataContract(Name = "PacienteFormularioRespuestaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacienteFormularioRespuestaDescriptor { }

    [Serializable]
    [DataContract(Name = "PacienteImportacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacienteImportacionDescriptor { }

    [Serializable]
    [DataContract(Name = "PacientePredictivoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacientePredictivoDescriptor { }

    /// <summary>
    /// Four members share names and types with PacienteDescriptor, but the contract Name differs.
    /// The serializer therefore treats the two as unrelated, one cannot be read where the other is
    /// expected, and any conversion copies the four fields one by one.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PacienteSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PacienteSimpleDescriptor
    {
        [DataMember] public Guid IdPaciente { get; set; }
        [DataMember] public string NombrePaciente { get; set; }
        [DataMember] public string ApellidosPaciente { get; set; }
        [DataMember] public string NumHistoriaClinica { get; set; }
    }

    [Serializable]
    [DataContract(Name = "PatologiaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PatologiaDescriptor { }

    [Serializable]
    [DataContract(Name = "PerfilProfesionalClinicaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PerfilProfesionalClinicaDescriptor { }

    [Serializable]
    [DataContract(Name = "PeriodontogramaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PeriodontogramaDescriptor { }

    [Serializable]
    [DataContract(Name = "PestaniaPendienteDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PestaniaPendienteDescriptor { }

    [Serializable]
    [DataContract(Name = "PestaniaPlanTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PestaniaPlanTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "PlanTratamientoDatosEconomicosDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PlanTratamientoDatosEconomicosDescriptor { }

    [Serializable]
    [DataContract(Name = "PlanTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PlanTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "PlanTratamientoPatologiaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PlanTratamientoPatologiaDescriptor { }

    [Serializable]
    [DataContract(Name = "PlantillaPlanTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PlantillaPlanTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "PlantillaSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PlantillaSimpleDescriptor { }

    [Serializable]
    [DataContract(Name = "PresupuestoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PresupuestoDescriptor { }

    [Serializable]
    [DataContract(Name = "PresupuestosResumenDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PresupuestosResumenDescriptor { }

    [Serializable]
    [DataContract(Name = "ProductoContratadoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ProductoContratadoDescriptor { }

    [Serializable]
    [DataContract(Name = "ProfileClientDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ProfileClientDescriptor { }

    [Serializable]
    [DataContract(Name = "ProveedorDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ProveedorDescriptor { }

    [Serializable]
    [DataContract(Name = "PruebaExternaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PruebaExternaDescriptor { }

    [Serializable]
    [DataContract(Name = "PruebaExternaWithTrabajosDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class PruebaExternaWithTrabajosDescriptor { }

    [Serializable]
    [DataContract(Name = "ReferidorDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ReferidorDescriptor { }

    /// <summary>
    /// Only IdPaciente and IdFichero can carry null, so readers check those two before use.
    /// IdPlanTratamiento is a plain Guid and is always present in the object.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ReturnSaveGiocondaPatientDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class ReturnSaveGiocondaPatientDescriptor
    {
        [DataMember] public Guid? IdPaciente { get; set; }
        /// <summary>
        /// int? like the folder and file ids elsewhere here. When set, it is the same kind of value
        /// as FicheroDescriptor.IdFichero.
        /// </summary>
        [DataMember] public int? IdFichero { get; set; }
        [DataMember] public Guid IdPlanTratamiento { get; set; }
    }

    [Serializable]
    [DataContract(Name = "RolDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class RolDescriptor { }

    [Serializable]
    [DataContract(Name = "SeguimientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class SeguimientoDescriptor { }

    [Serializable]
    [DataContract(Name = "SerieFacturacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class SerieFacturacionDescriptor { }

    [Serializable]
    [DataContract(Name = "TarifaTratamientoDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TarifaTratamientoDescriptor { }

    [Serializable]
    [DataContract(Name = "TarifaTratamientoFamiliaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TarifaTratamientoFamiliaDescriptor { }

    [Serializable]
    [DataContract(Name = "TarifaTratamientoImportacionDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TarifaTratamientoImportacionDescriptor { }

    [Serializable]
    [DataContract(Name = "TarifaTratamientoOdontogramaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TarifaTratamientoOdontogramaDescriptor { }

    [Serializable]
    [DataContract(Name = "TextoPlanDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TextoPlanDescriptor { }

    [Serializable]
    [DataContract(Name = "TipoFormularioDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TipoFormularioDescriptor { }

    [Serializable]
    [DataContract(Name = "TrabajoPruebaExternaDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TrabajoPruebaExternaDescriptor { }

    [Serializable]
    [DataContract(Name = "TratamientoDatosEconomicosDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TratamientoDatosEconomicosDescriptor { }

    /// <summary>
    /// Another contract whose name lacks the Descriptor suffix. Its wire name stays as written in
    /// Name whatever the class is called.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TratamientoPatologiaPerio", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TratamientoPatologiaPerio { }

    /// <summary>
    /// Like every type here, this one names the shared namespace explicitly. Without Namespace,
    /// DataContractSerializer would derive a namespace from the CLR namespace, and the element
    /// would no longer match what the other end expects.
    /// </summary>
    [Serializable]
    [DataContract(Name = "TratamientoSimpleDescriptor", Namespace = "urn:Gestiona.Panacea.Pellalin.com")]
    public class TratamientoSimpleDescriptor { }
}
