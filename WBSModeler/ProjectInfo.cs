namespace WBSModeler
{
    /// <summary>
    /// Project information kept for each WBS drawing
    /// </summary>
    public class ProjectInfo
    {
    }
}
