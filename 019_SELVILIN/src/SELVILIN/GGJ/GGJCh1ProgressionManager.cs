/*
 * Chapter-one progression manager that overrides the chapter and scene start hooks and the
 * dead-end step; StoryDeadEnd returns an already completed task, so awaiting it continues without
 * delay. Two public string constants hold dead-end identifiers.
 */
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.OWH;
using UnityEngine;

namespace SELVILIN.GGJ
{
    public class GGJCh1ProgressionManager : GGJProgressionManager
    {
        private int _totalMinutes = 0;

        public const string DEAD_END_SUMMON = "DeadEnd_Summon";
        public const string DEAD_END = "DeadEnd_LastChance";

        private void OnDestroy()
        {
        }

        protected override void Ch1Start()
        {
        }

        protected override void Ch1Sc1Start()
        {
        }

        protected override void Ch1Sc2Start()
        {
        }

        protected override void Ch1Sc3Start()
        {
        }

        public override Task StoryDeadEnd()
        {
            return Task.CompletedTask;
        }
    }
}
