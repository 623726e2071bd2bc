/*
 * Holds shared strings for Ink output: the INK_STORY_STOP text and the variable names for the last
 * simple test result and the last RPG test result.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace SELVILIN.Story
{
    public static class StaticDialogGraphRef
    {
        public static readonly string INK_STORY_STOP = ".\n";
        public static string INK_TMP_RPG_SIMPLE_TEST_VAR = "LastSimpleTestResult";
        public static string INK_TMP_RPG_TEST_VAR = "LastTestResult";
    }
}
