// Stand-in for Unity Localization's metadata types (the package is not available here): objects that a
// table entry carries besides its text.
using System;

namespace UnityEngine.Localization.Metadata
{
	public interface IMetadata { }

	[Flags]
	public enum MetadataType
	{
		Locale = 1, SharedTableData = 2, StringTable = 4, AssetTable = 8, StringTableEntry = 16, AssetTableEntry = 32,
		SharedStringTableEntry = 64, SharedAssetTableEntry = 128, LocalizationSettings = 256, All = 511
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class MetadataAttribute : Attribute
	{
		public bool AllowMultiple { get; set; } = true;
		public MetadataType AllowedTypes { get; set; } = MetadataType.All;
	}
}
