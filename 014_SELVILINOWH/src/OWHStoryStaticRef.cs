/*
 * Shared string names: VAR_ entries name variables, and the other entries are suffixes for skills,
 * attributes, success and fail. They are static readonly rather than const, so they cannot be used
 * as switch case labels or attribute arguments.
 */
using UnityEngine;
using SELVILIN.Localization;
using UnityEngine.Localization.Components;

namespace SELVILIN.OWH
{
    public static class OWHStoryStaticRef
    {
        public static readonly string VAR_PC_GROUP = "PCGroup";
        public static readonly string VAR_ACTOR_NUMBER = "ActorNumber";
        public static readonly string VAR_NPC_HELP = "NPCHelp";
        public static readonly string VAR_TALKING_TO = "TalkingTo";
        public static readonly string VAR_NPC_TARGET = "NPCTarget";
        public static readonly string VAR_EVENT_NEXT_DESTINATION = "EventNextDestination";
        

        public static readonly string SKILLS_SITCH_SUFFIX = "Skills";
        public static readonly string ATTRIBUTES_STITCH_SUFFIX = "Attributes";
        public static readonly string SUCESS_SUFFIX = "Success";
        public static readonly string FAIL_SUFFIX = "Fail";
    }
}
