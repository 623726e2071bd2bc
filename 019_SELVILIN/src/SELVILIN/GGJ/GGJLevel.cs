/*
 * Investigation level with no added members, used as the chapter's level type.
 */
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.Playables;

namespace SELVILIN.GGJ
{
    public class GGJLevel : InvestigationLevel
    {

    }
}
