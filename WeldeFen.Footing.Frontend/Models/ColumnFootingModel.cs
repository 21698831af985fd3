/*
 * Presents a ColumnFootingData as a design item: its name and creation date come from the footing
 * data, renaming writes back to it, and the comment shows the column cross-section's name.
 */
using WeldeFen.App.Models;
using WeldeFen.Footing.Backend;
using WeldeFen.Footing.Frontend.ViewModels;
using System;

namespace WeldeFen.Footing.Frontend.Models
{

    public class ColumnFootingModel : DesignItemBaseModel
    {
        public ColumnFootingData FootingData { get; set; }

        public override string Name => FootingData.Name;

        public override DateTime CreationDate => FootingData.CreationDate;

        public override string Comment => FootingData.ColumnCrossSection.Name;

        public override void SetName(string newName)
        {
            FootingData.Name = newName;
        }
    }
}
