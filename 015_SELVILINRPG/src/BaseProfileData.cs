/*
 * ScriptableObject base for profile data: subclasses return the attribute set and build skills for
 * a given profile.
 */
using System;
using UnityEngine;

namespace SELVILIN.RPG
{
    [Serializable]
    public abstract class BaseProfileData<A, S> : ScriptableObject where A : BaseAttribute where S : BaseSkill
    {
        //Functions
        public abstract A[] Attributes { get; }

        public abstract S[] Skills(BaseProfile<A, S> pProfile);
    }
}
