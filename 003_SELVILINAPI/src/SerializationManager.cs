/*
 * Holds the key names used by the response types, plus helpers that move floats, ints and Vector3
 * values in and out of SerializationInfo. A Vector3 is stored as three float keys. The setters
 * write null in place of a zero value, and the getters return a default when the stored value's
 * text form is empty.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;
using SELVILIN.User;
using Newtonsoft.Json;

namespace SELVILIN.API {
	public static class SerializationManager {
        public static string UserIDField = "address";
        public static string PassField = "signature";
        public static string MessageField = "msg";
        public static string StatutField = "status";

        public static string UserBalanceField = "userBalance";
        public static string AccessTokenField = "accessToken";

        public static string ImageUrlField = "imageUrl";
        public static string NickNameField = "nickname";
        public static string RegionField = "region";
        public static string SettingsField = "settings";

        public static string CustomDeckField = "customDeck"; 
        public static string NameField = "name";
        public static string OptionsField = "options";


        public static string VerificationHashField = "verificationHash";

        public static string BonusIDField = "bonusID";
        public static string TypeField = "type";

        public static string SessionIDField = "sessionID";
        public static string ResultField = "result";
        public static string RewardEarnedField = "rewardEarned";

        public static string UserUpdateBalanceField = "userUpdatedBalance";

        public static string TimeStampField = "timestamp";



        /// <summary>
        /// The key names are fieldName with X, Y and Z appended, so "pos" reads "posX", "posY" and
        /// "posZ".
        /// </summary>
        public static Vector3 GetVector3FromFloat(SerializationInfo info, string fieldName) {
			return new Vector3(
				GetNullableFloat(info, fieldName + "X"), GetNullableFloat(info, fieldName + "Y") , GetNullableFloat(info, fieldName + "Z"));
        }

		/// <summary>
		/// The entry is read once as object to test its text, then read again as float. Empty text
		/// gives 0.0f.
		/// </summary>
		public static float GetNullableFloat(SerializationInfo info, string fieldName) {
			if( info.GetValue(fieldName,typeof(object) ).ToString() != "") {
				return (float)info.GetValue(fieldName,typeof(float));
			}
			else return 0.0f;
		}
		/// <summary>
		/// This uses the same check as GetNullableFloat, but empty text gives -1 instead of 0.
		/// </summary>
		public static int GetNullableInt(SerializationInfo info, string fieldName) {
			if( info.GetValue(fieldName,typeof(object) ).ToString() != "") {
				return (int)info.GetValue(fieldName,typeof(int));
			}
			else return -1;
		}

		public static void SetVector3FromFloat(SerializationInfo info,string fieldName,Vector3 value) {
			SetNullableFloat(info, fieldName + "X",value.x);
			SetNullableFloat(info, fieldName + "Y", value.y);
			SetNullableFloat(info,fieldName + "Z",value.z);
		}

		/// <summary>
		/// Zero, including -0.0f, which compares equal to 0.0f, is stored as null. Every other
		/// value is stored as the float.
		/// </summary>
		public static void SetNullableFloat(SerializationInfo info,string fieldName,float value){
			if( value != 0.0f ) info.AddValue(fieldName, value);
			else info.AddValue(fieldName, null);
		}

		/// <summary>
		/// Zero is stored as null. Any other int is stored unchanged.
		/// </summary>
		public static void SetNullableInt(SerializationInfo info,string fieldName,int value){
			if( value != 0 ) info.AddValue(fieldName, value);
			else info.AddValue(fieldName, null);
		}

	}

}
