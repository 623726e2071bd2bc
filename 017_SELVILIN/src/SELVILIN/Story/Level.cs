/*
 * Level whose locations are plain SpaceLocation objects, adding no behaviour.
 */
using SELVILIN.OWH;

namespace SELVILIN.Story
{
    public class Level : BaseLevel<SpaceLocation>
    {
    }
}
