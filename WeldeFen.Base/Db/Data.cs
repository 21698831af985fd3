/*
 * A row holding a JSON payload tied to a project, with who last updated it and when.
 */
using System;

namespace WeldeFen.Base.Db;

public class Data : BaseEntity
{
    public string JsonData { get; set; }
    public Guid ProjectId { get; set; }
    public Guid LastUpdatedBy { get; set; }
    public DateTime LastUpdated { get; set; }
}
