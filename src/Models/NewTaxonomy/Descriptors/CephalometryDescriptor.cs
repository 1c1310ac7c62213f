/*
 * Serializable snapshot of a cephalometric analysis that holds its sketches and tables as lists of
 * descriptors. Saving reuses a registered descriptor with the same Guid, or else builds one and
 * converts every sketch and table in order. Loading differs from the other descriptors: it never
 * returns a registered object. It always builds a new BaseCephalometry and fills its sketches,
 * tables and common fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy.Descriptors
{
    [Serializable]
    [DataContract(Name = "CephalometryDescriptor", Namespace = "")]
    public sealed class CephalometryDescriptor : GiocondaElementDescriptor
    {
        [DataMember(Name = "Sketches")]
        readonly private List<SketchDescriptor> _sketches;
        [DataMember(Name = "Tables")]
        readonly private List<TableDescriptor> _tables;

        public List<TableDescriptor> Tables
        {
            get { return _tables; }
        }
        public List<SketchDescriptor> Sketches
        {
            get { return _sketches; }
        }

        public CephalometryDescriptor(string name, string description, bool readOnly, Guid guid, Guid? guidProjection, bool isCloned)
            : base(name, description, readOnly, guid, guidProjection, isCloned)
        {
            // Both lists start empty and are filled by DescriptorFromObject.
            _sketches = new List<SketchDescriptor>();
            _tables = new List<TableDescriptor>();
        }

        public static CephalometryDescriptor DescriptorFromObject(BaseCephalometry objeto)
        {
            CephalometryDescriptor descriptor = GiocondaElementDescriptor.FullElements.OfType<CephalometryDescriptor>().
                FirstOrDefault(e => e.Guid == objeto.Guid);

            if (descriptor == null)
            {
                string name = objeto.Name,
                        description = objeto.Description;
                bool readOnly = objeto.ReadOnly;
                Guid guid = objeto.Guid;
                Guid? guidProjection = objeto.GuidProjection;
                bool isCloned = objeto.IsCloned;

                descriptor = new CephalometryDescriptor(name, description, readOnly, guid, guidProjection, isCloned);

                foreach (Sketch sktch in objeto.Sketches)
                    descriptor.Sketches.Add(SketchDescriptor.DescriptorFromObject(sktch));

                foreach (Table table in objeto.Tables)
                    descriptor.Tables.Add(TableDescriptor.DescriptorFromObject(table));
            }

            return descriptor;
        }

        public static BaseCephalometry ObjectFromDescriptor(CephalometryDescriptor descriptor)
        {
            // If the Guid is already registered, the new analysis gets a fresh Guid instead.
            // Example: loading the same saved analysis twice gives the first the stored Guid and
            // the second a new one.
            Guid newGuid = (GiocondaElement.FullElements.ContainsKey(descriptor.Guid)) ? Guid.NewGuid() : descriptor.Guid;
            BaseCephalometry objeto = new BaseCephalometry();
            FillObjectFromDescriptor(descriptor, objeto, newGuid);
            return objeto;
        }

        protected static void FillObjectFromDescriptor(CephalometryDescriptor descriptor, BaseCephalometry objeto, Guid guid)
        {
            // Sketches and then tables are added in stored order before the shared fields, which
            // receive the chosen Guid rather than descriptor.Guid.
            foreach (SketchDescriptor sktn in descriptor.Sketches)
                objeto.Sketches.Add(SketchDescriptor.ObjectFromDescriptor(sktn));

            foreach (TableDescriptor tbl in descriptor.Tables)
                objeto.Tables.Add(TableDescriptor.ObjectFromDescriptor(tbl));

            GiocondaElementDescriptor.FillObjectFromDescriptor(descriptor, objeto, guid);
        }
    }
}
