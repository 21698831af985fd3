/*
 * Wraps a concrete column's data as a design item, passing its name, creation date and renaming
 * straight through to that data.
 */
using WeldeFen.App.Models;
using WeldeFen.Base.Design;
using WeldeFen.ConcreteColumn.Backend;
using WeldeFen.MVVM;
using System;

namespace WeldeFen.ConcreteColumn.Frontend.Models
{
    public class ColumnModel : DesignItemBaseModel
    {
        private string _name;

        public ConcreteColumnDataBase ConcreteColumn { get; set; }
        public override string Name => ConcreteColumn.Name;
        public override DateTime CreationDate => ConcreteColumn.CreationDate;
        /// <summary>
        /// The item's comment shows the name of the member's cross section.
        /// </summary>
        public override string Comment => ConcreteColumn.Member.CrossSection.Name;

        public override void SetName(string newName)
        {
            ConcreteColumn.Name = newName;
        }
    }
}
