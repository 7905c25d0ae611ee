using Visio = Microsoft.Office.Interop.Visio;

namespace WBSModeler
{
    /// <summary>
    /// A shape found below a deleted task, with its level under that task
    /// </summary>
    internal class ShapeLevelInfo
    {
        internal int Level { get; set; }
        internal Visio.Shape VisioShape { get; set; }
        internal int MaximumLevel { get; set; }
    }
}
