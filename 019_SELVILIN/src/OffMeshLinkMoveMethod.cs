/// <summary>
/// How AgentLinkMover crosses an off-mesh link.
/// </summary>
public enum OffMeshLinkMoveMethod
{
    Teleport,
    NormalSpeed,
    Parabola
}
