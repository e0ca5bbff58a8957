using Lime;

namespace Match.Passport
{
	/// <summary>A city's picture in the passport's avatar picker, available once the city is completed.</summary>
	public class Avatar
	{
		readonly City city;

		public Avatar(City city) => this.city = city;

		public string Path => city.GetAvatarPath();

		public ITexture Texture => new SerializableTexture(Path);

		public bool CanBeDisplayed => city.IsAvailable();

		public bool IsAvailable => city.IsCompleted();

		public string Goal => city.GetLocalizationName();

		public string Tag => IsAvailable ? "Unlocked" : "Locked";
	}
}
