/*
 * Stores a Person value as metadata on one string table entry, where its smart-format text can
 * read it.
 */
namespace SELVILIN.Localization
{
	using SELVILIN.Extensions;
	using System;
	using UnityEngine.Localization.Metadata;
	using UnityEngine.Localization.SmartFormat.PersistentVariables;

	[Serializable]
	[MetadataAttribute(AllowedTypes = MetadataType.StringTableEntry)]
	public class ItemPerson : Variable<Person>, IMetadataVariable
	{
		/// <summary>
		/// Placeholders in that entry find the value under this exact name, so renaming it breaks
		/// them.
		/// </summary>
		public string VariableName => "Person";
	}
}
