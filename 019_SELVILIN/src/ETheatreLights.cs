/// <summary>
/// The spotlights of the stages.
/// </summary>
public enum ETheatreLights
{
    BeachFollowPlayer,
    BeachSpirit,
    BeachFishnet,
    BeachCoconutTree
}
