/*
 * Reads a login reply. After the base constructor fills the shared fields, the access token is
 * read as a string. ToString writes status, message and token itself instead of calling the base
 * ToString.
 */
using SELVILIN.Extensions;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace SELVILIN.API {
	[Serializable]
	public class LoginResponse : BaseResponse {
		public string AccessToken { get; private set; }
		public LoginResponse(SerializationInfo info, StreamingContext context) : base(info, context) {
			AccessToken = info.GetString(SerializationManager.AccessTokenField);
		}
		public override string ToString() {
			return "Login Response :\n" + SerializationManager.StatutField + ":" + Status.ToString() + " " + SerializationManager.MessageField + " : " + Message + " " + SerializationManager.AccessTokenField + " : " + AccessToken;
		}
	}

}
