/*
 * Wraps an RCRectBeamData as an item for the app's design list: name and creation date are read
 * straight from the beam data, the comment column shows its cross-section name, and renaming
 * writes back into the beam data.
 */
namespace WeldeFen.ConcreteBeam.Frontend.Models
{
    using WeldeFen.App.Models;
    using WeldeFen.Base.Analysis;
    using WeldeFen.Base.Misc;
    using WeldeFen.ConcreteBeam.Backend;
    
    public class BeamModel : DesignItemBaseModel
    {
        // Properties
        public RCRectBeamData BeamData { get; set; }

        public override string Name => BeamData.Name;

        public override System.DateTime CreationDate => BeamData.CreationDate;

        public override string Comment
        {
            get
            {
                // A beam with no cross section shows an empty comment instead of failing.
                if (this.BeamData.CrossSection != null)
                {
                    return this.BeamData.CrossSection.Name;
                }
                else
                {
                    return "";
                }
            }
        }

        public override void SetName(string newName)
        {
            this.BeamData.Name = newName;
        }
    }
}
