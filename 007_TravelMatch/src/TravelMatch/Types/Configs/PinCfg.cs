/*
 * Holds display settings for a pin: a camera offset in degrees, also exposed in radians, and an
 * optional texture path for each PinState. GetTexturePath picks the path for a state, and
 * HasOverrideTextures is true only when all five paths are set.
 */
using Lime;

namespace TravelMatch.Types.Configs
{
	public enum PinState
	{
		Locked,
		Normal,
		Completed,
		Promo,
		PromoCompleted
	}

	public class PinConfig
	{
		public string PinBaseName;
		public Vector2 CameraOffset = Vector2.Zero;
		public bool HasTransparentSurfaces;

		public string LockedTexturePath;
		public string NormalTexturePath;
		public string CompletedTexturePath;
		public string PromoTexturePath;
		public string PromoCompletedTexturePath;

		/// <summary>
		/// Converts degrees to radians; for example, an X offset of 90 gives about 1.5708.
		/// </summary>
		public float CameraOffsetXRadians => CameraOffset.X * 3.1415927f / 180.0f;
		public float CameraOffsetYRadians => CameraOffset.Y * 3.1415927f / 180.0f;
		public bool HasOverrideTextures =>
			LockedTexturePath != null &&
			NormalTexturePath != null &&
			CompletedTexturePath != null &&
			PromoTexturePath != null &&
			PromoCompletedTexturePath != null;

		public string GetTexturePath(PinState state)
		{
			// Yields null for a state whose path is unset; any value outside the five named
			// states, such as a cast integer, throws ArgumentException.
			return state switch
			{
				PinState.Locked => LockedTexturePath,
				PinState.Normal => NormalTexturePath,
				PinState.Completed => CompletedTexturePath,
				PinState.Promo => PromoTexturePath,
				PinState.PromoCompleted => PromoCompletedTexturePath,
				_ => throw new System.ArgumentException("Invalid PinState when get pin texture")
			};
		}
	}
}
