/*
 * Skill expertise icon bound to the OWH skill type, adding no members.
 */
using SELVILIN.RPG;
using TMPro;
using UnityEngine;

namespace SELVILIN.GGJ
{
    public class GGJSkillIcon : SkillExpertiseIcon<OWH.Skill>
    {

    }
}
