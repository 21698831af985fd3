using System;

namespace WeldeFen.App.Models;

/// <summary>
/// One item of a module's design list, as the start view and the report show it.
/// </summary>
public abstract class DesignItemBaseModel
{
    public abstract string Name { get; }

    public abstract DateTime CreationDate { get; }

    public abstract string Comment { get; }

    public abstract void SetName(string newName);
}
