/*
 * Serializable map from setting names to numeric values. The SerializationInfo constructor lets
 * binary deserialization rebuild it, because Dictionary stores its data through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    [Serializable]
    public class ImageSettingsDictionary : Dictionary<String, Double> {
        public ImageSettingsDictionary() {
        }

        public ImageSettingsDictionary(IDictionary<String, Double> dictionary)
            : base(dictionary) {
        }

        public ImageSettingsDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context) {
        }
    }
}
