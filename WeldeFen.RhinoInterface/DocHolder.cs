/*
 * Caches Rhino's active document on first read and returns that same document to every later
 * caller.
 */
using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Collections;

using WeldeFen.Base;
using Curve = Rhino.Geometry.Curve;


namespace WeldeFen.RhinoInterface
{
	public static class DocHolder
	{
		private static RhinoDoc _rhinoDoc;

		public static RhinoDoc RhinoDoc
		{
			get
			{
				// If ActiveDoc is null here, nothing is cached and the next read asks again.
				if (_rhinoDoc == null)
				{
					_rhinoDoc = RhinoDoc.ActiveDoc;
				}

				return _rhinoDoc;
			}
		}
	}
}
