/*
 * Tracks one outline with its drawn entity and a tri-state IsInserted flag.
 * ListDistinctivePointsRelated reads that flag to find outlines marked not inserted. The stored
 * cephalometry is used only to build the hidden entity below.
 */
using Zenvidor.Panacea.Gioconda.Models.OrthodonticModel;
using Zenvidor.Panacea.Gioconda.Models.NewTaxonomy;

namespace Zenvidor.Panacea.Gioconda.Editing.AuxClasses
{
    public class StructureRelated
    {
        private bool? _isInserted;
        public bool? IsInsertedPreDiscard;
        private Cephalometry _cephalometry;


        public StructureRelated(NewStructure structure, Cephalometry cephalometry)
        {
            Structure = structure;
            _cephalometry = cephalometry;
            _isInserted = null;
        }

        public NewStructure Structure { get; set; }

        public StructureEntity StructureEntity { get; set; }

        public bool? IsInserted
        {
            get { return _isInserted; }
            set
            {
                _isInserted = value;
                if (_isInserted.HasValue)
                {
                    // For the structure named "PUNTOS DE ARNETT", false becomes true and a hidden
                    // entity is created. That outline never reads false, so its points never join
                    // the pre-discard set; null and true are kept as given.
                    if (Structure.Name == "PUNTOS DE ARNETT" && _isInserted == false)
                    {
                        _isInserted = true;
                        StructureEntity = new StructureEntity(new StructureDraw(Structure), _cephalometry)
                        {
                            IsHidden = true
                        };
                    }
                }
            }
        }
    }
}
