/*
 * Reads a user-settings reply. The nickname is read as a string, and the region string is parsed
 * into Unity's SystemLanguage enum. The settings come as a JSON string that Newtonsoft decodes
 * into SettingsData, and only its Options are kept.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SELVILIN.User;

namespace SELVILIN.API {

	[Serializable]
	public class UserSettingsResponse : BaseResponse {
		public string NickName { get; private set; }
		public SystemLanguage Region { get; private set; }
		public Options Options { get; private set; }

		public UserSettingsResponse(SerializationInfo info, StreamingContext context) : base(info, context) {
			NickName = info.GetString(SerializationManager.NickNameField);
			// Enum.Parse is case-sensitive and throws when the text names no SystemLanguage
			// member, so "English" parses but "english" throws.
			Region = Enum.Parse<SystemLanguage>( info.GetString( SerializationManager.RegionField ) );
			SettingsData data = JsonConvert.DeserializeObject<SettingsData>( info.GetString( SerializationManager.SettingsField ) );
			Options = data.Options;
		}

		public override string ToString() {
			return "User Settings Response :\n"+base.ToString()+ " " +SerializationManager.NickNameField+" : " + NickName + " " + SerializationManager.RegionField+" : " + Region.ToString() +
				   " " + SerializationManager.OptionsField+ " : "+Options.ToString();
		}
	}
}
