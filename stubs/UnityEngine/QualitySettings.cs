// Stand-in for UnityEngine.QualitySettings and its enums: the levels and settings are held.
namespace UnityEngine
{
	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }
	public enum ShadowQuality { Disable, HardOnly, All }
	public enum ShadowProjection { CloseFit, StableFit }
	public enum ShadowmaskMode { Shadowmask, DistanceShadowmask }
	public enum ShadowResolution { Low, Medium, High, VeryHigh }

	public static class QualitySettings
	{
		static int sLevel = 3;

		/// <summary>
		/// The six level names are fixed here, unlike Unity, which takes the levels from the
		/// project's quality settings.
		/// </summary>
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		public static int GetQualityLevel() { return sLevel; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { sLevel = Mathf.Clamp(index, 0, names.Length - 1); }

		public static int masterTextureLimit { get; set; }
		public static int antiAliasing { get; set; } = 2;
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int vSyncCount { get; set; } = 1;
		public static bool realtimeReflectionProbes { get; set; } = true;
		public static bool softParticles { get; set; } = true;
		public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
		public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
		public static ShadowmaskMode shadowmaskMode { get; set; } = ShadowmaskMode.DistanceShadowmask;
		public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
		public static int shadowCascades { get; set; } = 2;
	}
}
