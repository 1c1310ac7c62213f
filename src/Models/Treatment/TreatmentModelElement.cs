/*
 * Serializable base giving each treatment model object a Guid identity that is created lazily.
 */
using System;
using System.ComponentModel;

namespace Zenvidor.Panacea.Gioconda.Models.Treatment {
    [Serializable]
    public abstract class TreatmentModelElement : INotifyPropertyChanged {
        private Guid _id = Guid.Empty;

        /// <summary>
        /// Identificador único.
        /// </summary>
        public Guid Id {
            get {
                // An unset Id, or one assigned Guid.Empty, is replaced by a new Guid on the next
                // read.
                if(_id.Equals(Guid.Empty)) {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set { _id = value; }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
