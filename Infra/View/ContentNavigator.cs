namespace Sharp.Infra.View
{
    /// <summary>
    /// The navigator that CpuView looks up as the "mainContent" resource. Nothing provides that
    /// resource, so it has no members.
    /// </summary>
    public class ContentNavigator
    {
    }
}
