using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace BLSystemReinforcement.RevitWrappers
{
    /// <summary>
    /// Normals in append order, to be paired by index with curves or loops.
    /// </summary>
    public class NormalCollection
    {
        private readonly List<XYZ> normals = new List<XYZ>();

        public void Append(XYZ normal) => normals.Add(normal);

        public IList<XYZ> GetNormals() => normals;
    }
}
