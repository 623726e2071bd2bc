/*
 * Shared string prefixes for naming graph ports and condition inputs. The two condition prefixes
 * are plain static fields, so any code can reassign them, while the port names are readonly.
 */
using UnityEngine;

namespace SELVILIN.Graph
{
    public static class StaticGraphRef
    {
        public static string CONDITION_INPUT_RADICAL = "CValue";
        public static string CONDITION_ASSIT_INPUT_RADICAL = "CAssistValue";

        public static readonly string ASSIT_RADICAL_PORT_NAME = "Assist";
        public static readonly string CHARACTER_RADICAL_PORT_NAME = "Character";
        public static readonly string DIALOG_RECEIVER_RADICAL_PORT_NAME = "Receiver";
        public static readonly string DIALOG_SPEAKER_RADICAL_PORT_NAME = "Speaker";


    }
}
