/*
 * Converts text, text-box and text-element items on a report layout to and from data-contract
 * descriptors that can be serialized, and back again. Each direction first looks for an instance
 * that already exists with the same Guid. Descriptors are searched in
 * GiocondaElementDescriptor.FullElements and objects in the Guid-keyed
 * GiocondaElement.FullElements dictionary. A new instance is built only when none of the right
 * type is found, so converting the same identifier twice yields the same instance. Box and element
 * descriptors hold a nested TextDescriptor and convert it through TextDescriptor's own methods, so
 * a shared Text is also resolved by its Guid. Rebuilding an object runs the type's
 * FillObjectFromDescriptor, which sets its own fields first and then hands the common identity and
 * layout fields to the base descriptor's fill.
 */
using System;
using System.Linq;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors;
using System.Windows;
using System.Windows.Media;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    /// <summary>
    /// The type carries both [Serializable] and [DataContract] with an empty namespace, so it works
    /// with binary and data-contract serializers, and its data-contract element names have no XML
    /// namespace.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "", Name = "TextBoxElementDescriptor")]
    public sealed class TextBoxElementDescriptor : ElementDescriptor
    {
        /// <summary>
        /// Data members are private readonly fields, which DataContractSerializer writes and
        /// restores directly, bypassing the getter-only properties. Color is held as the string
        /// that Constants.ConvertColorToString produces, not as a WPF Color.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Color")]
        private readonly string _color;

        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "High")]
        private readonly global::System.Double _high;

        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Text")]
        private readonly Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor _text;

        /// <summary>
        /// The serialized name "Widht" is part of the data contract. Changing it changes the stored
        /// element name, and data written under the old name would no longer map to this field.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Widht")]
        private readonly global::System.Double _widht;

        public Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor Text
        {
            get
            {
                return this._text;
            }
        }

        public global::System.Double  Widht
        {
            get
            {
                return this._widht;
            }
        }

        public global::System.Double  High
        {
            get
            {
                return this._high;
            }
        }

        public string  Color
        {
            get
            {
                return this._color;
            }
        }

        /// <summary>
        /// Identity, position and size go to the base constructor. This constructor stores only the
        /// nested text descriptor and the color string.
        /// </summary>
        public TextBoxElementDescriptor(string name, string description, global::System.Boolean readOnly, global::System.Guid guid, global::System.Guid? guidProjection, global::System.Boolean isCloned, global::System.Windows.Point position, global::System.Windows.Rect? size, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor text, string color) : 
                base(name, description, readOnly, guid, guidProjection, isCloned, position, size)
        {
            this._text = text;
            this._color = color;
        }

        public static TextBoxElementDescriptor DescriptorFromObject(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement objeto)
        {
            // Scans every TextBoxElementDescriptor in FullElements for one whose Guid equals
            // objeto.Guid. If a descriptor with Guid G already exists, that instance is returned
            // as it stands, and objeto's current name, position, text or color are not copied into
            // it.
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor __res = global::System.Linq.Enumerable.FirstOrDefault<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor>(global::System.Linq.Enumerable.OfType<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor>(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.GiocondaElementDescriptor.FullElements), (e => (e.Guid == objeto.Guid)));
            if ((__res == null))
            {
                // The nested text is converted first through TextDescriptor.DescriptorFromObject,
                // which applies the same Guid-based reuse to the Text item.
                global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor __Text = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor.DescriptorFromObject(objeto.Text);
                string __Name = objeto.Name;
                string __Description = objeto.Description;
                global::System.Boolean __ReadOnly = objeto.ReadOnly;
                global::System.Guid __Guid = objeto.Guid;
                global::System.Guid? __GuidProjection = objeto.GuidProjection;
                global::System.Boolean __IsCloned = objeto.IsCloned;
                global::System.Windows.Point __Position = objeto.Position;
                global::System.Windows.Rect? __Size = objeto.Size;
                // Wrapping objeto.Color in a Nullable that always has a value means the converter
                // always receives a color from this path.
                string __Color = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.Constants.ConvertColorToString(new Nullable<global::System.Windows.Media.Color>(objeto.Color));
                __res = new global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor(__Name, __Description, __ReadOnly, __Guid, __GuidProjection, __IsCloned, __Position, __Size, __Text, __Color);
            }
            return __res;
        }

        public static TextBoxElement ObjectFromDescriptor(TextBoxElementDescriptor descriptor)
        {
            // The as cast yields null when the entry stored under that Guid is a different element
            // type, such as a TextElement. In that case a new TextBoxElement is created instead of
            // the cast throwing. An existing TextBoxElement is returned unchanged, without the
            // descriptor's values applied.
            TextBoxElement __res = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? (GiocondaElement.FullElements[descriptor.Guid] as Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement) : null);
            if ((__res == null))
            {
                __res = new Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement();
                // Only a newly created object is filled, so objects already held in FullElements
                // keep their current state.
                Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor.FillObjectFromDescriptor(descriptor, __res);
            }
            return __res;
        }

        protected static void FillObjectFromDescriptor(Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextBoxElementDescriptor descriptor, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextBoxElement objeto)
        {
            // The nested text goes through TextDescriptor.ObjectFromDescriptor, so a Text already
            // registered under its Guid is attached rather than duplicated.
            objeto.Text = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor.ObjectFromDescriptor(descriptor.Text);
            // The nullable result of ConvertStringToColor is read through Value without a check.
            // If the converter returns no value for the stored string, InvalidOperationException
            // is thrown here before the base fields are set.
            objeto.Color = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.Constants.ConvertStringToColor(descriptor.Color).Value;
            // Common fields are filled last, after the text-box-specific ones, by the
            // ElementDescriptor overload.
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.ElementDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }

    /// <summary>
    /// Holds a text value plus identity fields. It derives directly from GiocondaElementDescriptor
    /// and so has no position or size.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "", Name = "TextDescriptor")]
    public sealed class TextDescriptor : GiocondaElementDescriptor
    {
        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Value")]
        private readonly string _value;

        public string Value
        {
            get
            {
                return this._value;
            }
        }

        /// <summary>
        /// The base constructor takes only identity values. The text value is the one member stored
        /// here.
        /// </summary>
        public TextDescriptor(string name, string description, global::System.Boolean readOnly, global::System.Guid guid, global::System.Guid? guidProjection, global::System.Boolean isCloned, string value) : 
                base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            this._value = value;
        }

        public static TextDescriptor DescriptorFromObject(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Text objeto)
        {
            // This is the same reuse lookup as the element descriptors, restricted to
            // TextDescriptor instances. A match by Guid is returned without refreshing its Value
            // from objeto.
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor __res = global::System.Linq.Enumerable.FirstOrDefault<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor>(global::System.Linq.Enumerable.OfType<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor>(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.GiocondaElementDescriptor.FullElements), (e => (e.Guid == objeto.Guid)));
            if ((__res == null))
            {
                string __Value = objeto.Value;
                string __Name = objeto.Name;
                string __Description = objeto.Description;
                global::System.Boolean __ReadOnly = objeto.ReadOnly;
                global::System.Guid __Guid = objeto.Guid;
                global::System.Guid? __GuidProjection = objeto.GuidProjection;
                global::System.Boolean __IsCloned = objeto.IsCloned;
                __res = new global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor(__Name, __Description, __ReadOnly, __Guid, __GuidProjection, __IsCloned, __Value);
            }
            return __res;
        }

        /// <summary>
        /// Reuses the Text registered under the descriptor's Guid. It builds and fills a new Text
        /// only when no entry exists or the entry is another type.
        /// </summary>
        public static Text ObjectFromDescriptor(TextDescriptor descriptor)
        {
            Text __res = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? (GiocondaElement.FullElements[descriptor.Guid] as Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Text) : null);
            if ((__res == null))
            {
                __res = new Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Text();
                Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor.FillObjectFromDescriptor(descriptor, __res);
            }
            return __res;
        }

        protected static void FillObjectFromDescriptor(Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor descriptor, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Text objeto)
        {
            objeto.Value = descriptor.Value;
            // The base fill takes the Guid as a separate third argument, and here it is always the
            // descriptor's own Guid.
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, descriptor.Guid);
        }
    }

    /// <summary>
    /// This type matches TextBoxElementDescriptor except that it has no color, width or height
    /// members. Its conversions follow the same lookup-then-build pattern.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "", Name = "TextElementDescriptor")]
    public sealed class TextElementDescriptor : ElementDescriptor
    {
        [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Text")]
        private readonly Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor _text;

        public Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor Text
        {
            get
            {
                return this._text;
            }
        }

        public TextElementDescriptor(string name, string description, global::System.Boolean readOnly, global::System.Guid guid, global::System.Guid? guidProjection, global::System.Boolean isCloned, global::System.Windows.Point position, global::System.Windows.Rect? size, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor text) : 
                base(name, description, readOnly, guid, guidProjection, isCloned, position, size)
        {
            this._text = text;
        }

        public static TextElementDescriptor DescriptorFromObject(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement objeto)
        {
            // A TextElementDescriptor already in FullElements with this Guid is returned as is.
            // Only when there is none is the nested Text converted and a new descriptor built.
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor __res = global::System.Linq.Enumerable.FirstOrDefault<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor>(global::System.Linq.Enumerable.OfType<global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor>(global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.GiocondaElementDescriptor.FullElements), (e => (e.Guid == objeto.Guid)));
            if ((__res == null))
            {
                global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor __Text = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor.DescriptorFromObject(objeto.Text);
                string __Name = objeto.Name;
                string __Description = objeto.Description;
                global::System.Boolean __ReadOnly = objeto.ReadOnly;
                global::System.Guid __Guid = objeto.Guid;
                global::System.Guid? __GuidProjection = objeto.GuidProjection;
                global::System.Boolean __IsCloned = objeto.IsCloned;
                global::System.Windows.Point __Position = objeto.Position;
                global::System.Windows.Rect? __Size = objeto.Size;
                __res = new global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor(__Name, __Description, __ReadOnly, __Guid, __GuidProjection, __IsCloned, __Position, __Size, __Text);
            }
            return __res;
        }

        public static TextElement ObjectFromDescriptor(TextElementDescriptor descriptor)
        {
            // An entry under this Guid that is not a TextElement, such as a TextBoxElement, gives
            // null after the cast, so a fresh TextElement is created and filled.
            TextElement __res = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid) ? (GiocondaElement.FullElements[descriptor.Guid] as Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement) : null);
            if ((__res == null))
            {
                __res = new Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement();
                Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor.FillObjectFromDescriptor(descriptor, __res);
            }
            return __res;
        }

        protected static void FillObjectFromDescriptor(Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextElementDescriptor descriptor, Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.TextElement objeto)
        {
            // The nested Text is resolved by Guid before the ElementDescriptor overload sets the
            // common identity, position and size fields.
            objeto.Text = global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.TextDescriptor.ObjectFromDescriptor(descriptor.Text);
            global::Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors.ElementDescriptor.FillObjectFromDescriptor(descriptor, objeto);
        }
    }
}
