/*
 * Holds a plain snapshot of a norm: age, deviation, maximum and minimum screening values, race,
 * sex and standard value. It has no base class, Guid or cache, unlike the other descriptors. Every
 * DescriptorFromObject call creates a new descriptor, and every ObjectFromDescriptor call creates
 * a new Norm, copying the seven values field by field. Null in a nullable member is kept as null
 * in both directions.
 */
namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    using global::System;
    using global::System.Linq;
    using global::System.Runtime.Serialization;

    /// <summary>
    /// Se guarda en el informe el <see cref="Norm"/>  actual como un
    /// <see cref="NormDescriptor"/>.
    /// 
    /// Estos objetos no son utilizados en el proceso de informes. Simplemente se encapsulan
    /// en este Objeto Descriptor para poder ser evaluados por la ScriptFactory.
    /// </summary>
    [Serializable]
    [DataContract(Name = "NormDescriptor", Namespace = "")]
    public sealed class NormDescriptor
    {
        #region Fields

        [DataMember(Name = "Age")]
        private readonly double? _age;

        [DataMember(Name = "Deviation")]
        private readonly double? _deviation;

        /// <summary>
        /// A nullable enum, so "no race" survives the round trip as null instead of becoming the
        /// enum's default value.
        /// </summary>
        [DataMember(Name = "NewRace")]
        private readonly NewRace? _newRace;

        /// <summary>
        /// A nullable enum, with the same null round trip as NewRace.
        /// </summary>
        [DataMember(Name = "NewSex")]
        private readonly NewSex? _newSex;

        /// <summary>
        /// The only non-nullable number. If the stored data lacks it, the field is left at 0 after
        /// deserialization.
        /// </summary>
        [DataMember(Name = "StandardValue")]
        private readonly double _standardValue;

        /// <summary>
        /// The member names are the ones written into stored reports. Changing a Name value would
        /// stop existing reports from filling this field.
        /// </summary>
        [DataMember(Name = "ValorMaximo")]
        private readonly double? _valorMaximo;

        /// <summary>
        /// Together with ValorMaximo, this gives the interval described in the property comment.
        /// Either bound may be null.
        /// </summary>
        [DataMember(Name = "ValorMinimo")]
        private readonly double? _valorMinimo;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets la edad a la que se aplica le norma. Si no tiene edad es que se aplica para cualquier edad.
        /// </summary>
        public double? Age
        {
            get { return _age; }
        }

        /// <summary>
        /// Gets la desviación estandar de la variable, para el caso en el que haya más de una norma para la
        /// misma especie.Se hace la media de dichas desviaciones estándar.
        /// </summary>
        public double? Deviation
        {
            get { return _deviation; }
        }
        
        /// <summary>
        /// Gets el valor máximo de cernimiento para el caso de normas temporales 
        /// (para saber si el sujeto esta dentro del intervalo de válidez de la norma)
        /// </summary>
        public double? ValorMaximo
        {
            get { return _valorMaximo; }
        }

        /// <summary>
        /// Gets el valor mínimo de cernimiento para el caso de normas temporales 
        /// (para saber si el sujeto esta dentro del intervalo de válidez de la norma)
        /// Si queremos que nos diga si el sujeto pertenece o no a la norma tendriamos que implementar la función:
        ///  _ot=_op1*ET+_error (BasicTemporalNorm.Value+ET * TemporalNorm.TemporalAdjustmentValue+Norm.Deviation
        ///  
        ///                     si (_ValorMinimo==nulltul    o      _ValorMinimo<=ET<=_ValorMaximo)
        ///  
        /// </summary>   
        public double? ValorMinimo
        {
            get { return _valorMinimo; }
        }

        
                                                                                                                      /// <summary>
        /// Gets la raza a la que se aplica le norma. Si no tiene raza es que se aplica para cualquiera.
        /// </summary>
        public NewRace? NewRace
        {
            get { return _newRace; }
        }

        /// <summary>
        /// Gets el sexo al que se aplica le norma. Si no tiene sexo es que se aplica para cualquiera.
        /// </summary>
        public NewSex? NewSex
        {
            get { return _newSex; }
        }

        /// <summary>
        /// Gets el valor de la norma (correspondería a _op1)
        /// </summary>
        public double StandardValue
        {
            get { return _standardValue; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the NormDescriptor class.
        /// </summary>
        /// <param name="age">
        /// Propiedad <see cref="Norm.Age"/>.
        /// </param>
        /// <param name="deviation">
        /// Propiedad <see cref="Norm.Deviation"/>.
        /// </param>
        /// <param name="valorMaximo">
        /// Propiedad <see cref="Norm.ValorMaximo"/>.
        /// </param>
        /// <param name="valorMinimo">
        /// Propiedad <see cref="Norm.ValorMinimo"/>.
        /// </param>
        /// <param name="newRace">
        /// Propiedad <see cref="Norm.NewRace"/>.
        /// </param>
        /// <param name="newSex">
        /// Propiedad <see cref="Norm.NewSex"/>.
        /// </param>
        /// <param name="standardValue">
        /// Propiedad <see cref="Norm.StandardValue"/>.
        /// </param>
        public NormDescriptor(
            double? age, double? deviation, double? valorMaximo, double? valorMinimo, NewRace? newRace, NewSex? newSex, double standardValue)
        {
            // The parameters run in the order maximum, then minimum. Callers pass them by
            // position, so the two are easy to swap.
            _age = age;
            _deviation = deviation;
            _valorMaximo = valorMaximo;
            _valorMinimo = valorMinimo;
            _newRace = newRace;
            _newSex = newSex;
            _standardValue = standardValue;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Convierte un objeto <see cref="Norm"/> en un descriptor
        /// <see cref="NormDescriptor"/>.
        /// </summary>
        /// <param name="objeto">
        /// Objeto que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el descriptor correspondiente.
        /// </returns>
        public static NormDescriptor DescriptorFromObject(Norm objeto)
        {
            // Has no cache lookup. Two calls on the same norm give two separate descriptors with
            // equal values. objeto must not be null.
            var descriptor = new NormDescriptor(
                objeto.Age, 
                objeto.Deviation, 
                objeto.ValorMaximo, 
                objeto.ValorMinimo, 
                objeto.NewRace,
                objeto.NewSex,
                objeto.StandardValue);
            return descriptor;
        }

        /// <summary>
        /// Convierte un descriptor <see cref="NormDescriptor"/>en un objeto
        /// <see cref="Norm"/>.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <returns>
        ///  Devuelve el objeto correspondiente.
        /// </returns>
        public static Norm ObjectFromDescriptor(NormDescriptor descriptor)
        {
            // Always a new Norm, never a shared instance. descriptor must not be null.
            var objeto = new Norm();
            FillObjectFromDescriptor(descriptor, objeto);

            return objeto;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rellena las propiedades del objeto a partir del descriptor.
        /// </summary>
        /// <param name="descriptor">
        /// Descriptor que se desea convertir
        /// </param>
        /// <param name="objeto">
        /// Objeto que recibirá los datos del descriptor.
        /// </param>
        protected static void FillObjectFromDescriptor(NormDescriptor descriptor, Norm objeto)
        {
            // A one-to-one copy. No value is derived or checked, so an age or race of null stays
            // null on the Norm.
            objeto.Age = descriptor.Age;
            objeto.Deviation = descriptor.Deviation;
            objeto.ValorMaximo = descriptor.ValorMaximo;
            objeto.ValorMinimo = descriptor.ValorMinimo;
            objeto.NewRace = descriptor.NewRace;
            objeto.NewSex = descriptor.NewSex;
            objeto.StandardValue = descriptor.StandardValue;
        }

        #endregion
    }
}
