/*
 * Reads a start-of-game reply. The base constructor fills the shared fields, then the session ID
 * is read as a string under the sessionID key, and ToString appends it to the base text.
 */
using SELVILIN.Extensions;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace SELVILIN.API {
	[Serializable]
	public class StartGameResponse : BaseResponse {

		public string SessionID { get; private set; }

		public StartGameResponse(SerializationInfo info,StreamingContext context) : base(info, context)  {
            SessionID = info.GetString(SerializationManager.SessionIDField);

        }

		public override string ToString() {
			return "Start Game Response :\n" + base.ToString() + " "+SerializationManager.SessionIDField+" : " + SessionID; 
		}
	}
}
