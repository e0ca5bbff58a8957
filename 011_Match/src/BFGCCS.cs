using System;
using RainbowDash;
using Lime;

namespace Match
{
	#if !(HiDefeatTravelMatch)
	public class BFGCCS
	{
		public enum Location
		{
			TopLeft = 0,
			BottomLeft,
			TopRight,
			BottomRight
		}

		static public void ShowButton (float x, float y, float size, string placement)
		{
			if (!IsBFGCrossPromotionEnabled ())
				return;
			HideButton ();
		}

		static public void ShowButton(
            Location location,
            float sizeOnScreenPercent,
            string placement,
            Vector2? offset = null
            )
		{
			float paddingAndMarginAroundButton = 0; // temporary disables the offset
			Vector2 offsetValue = (offset != null) ? offset.Value : new Vector2 (paddingAndMarginAroundButton);

			float positionX = 0;
			float positionY = 0;

			float screenWidth = ScreenWidth();
			float screenHeight = ScreenHeight();

			float buttonSize = (int)(System.Math.Min(screenWidth, screenHeight) * (sizeOnScreenPercent / 100));

            switch (location)
			{
			case Location.TopLeft:
                positionX = offsetValue.X;
                positionY = offsetValue.Y;
				break;
			case Location.BottomLeft:
                positionX = offsetValue.X;
                positionY = screenHeight - buttonSize - offsetValue.Y;
				break;
			case Location.TopRight:
                positionX = screenWidth - buttonSize - offsetValue.X;
                positionY = offsetValue.Y;
				break;
			case Location.BottomRight:
                positionX = screenWidth - buttonSize - offsetValue.X;
                positionY = screenHeight - buttonSize - offsetValue.Y;
				break;
			default:
				positionX = offsetValue.X;
				positionY = offsetValue.Y;
				break;
			}

			ShowButton(
				positionX, 
				positionY, 
				buttonSize, 
				placement
			);
		}

		private static float ScreenWidth()
		{
            return The.World.Size.X;
		}

		private static float ScreenHeight()
		{
			return The.World.Size.Y;
		}

		static public void HideButton ()
		{
		}

		static public bool IsBFGCrossPromotionEnabled ()
		{
			return The.Config.BFGCrossPromotionEnabled != 0;
		}

		static public void AddCCSDebugMenu (Menu menu)
		{
			var section = menu.Section ("CCS");
			
			section.Item (The.Config.BFGCrossPromotionEnabled != 0 ? "Disable" : "Enable", () =>
			              {
							The.Config.BFGCrossPromotionEnabled = The.Config.BFGCrossPromotionEnabled == 0 ? 1 : 0;
			              });

			section.Item ("Show Top Left", () =>
			              {
							ShowButton (Location.TopLeft,
								15,
								"cheat");
						  });

			section.Item ("Show Top Right", () =>
			              {
							ShowButton (Location.TopRight,
								15,
								"cheat");
						  });
			
			section.Item ("Show Bottom Left", () =>
			              {
							ShowButton (Location.BottomLeft,
								15,
								"cheat");
						  });

			section.Item ("Show Bottom Right", () =>
			              {
							ShowButton (Location.BottomRight,
								15,
								"cheat");
						  });

			section.Item ("Show Middle", () =>
			              {
							int sizePercent = 15;
							float screenWidth = ScreenWidth();
							float buttonSize = screenWidth * (sizePercent / 100f);
							
							float x = ScreenWidth() / 2 - buttonSize / 2;
							float y = ScreenHeight() / 2 - buttonSize / 2;
			              
							BFGCCS.ShowButton (x, y, buttonSize, "cheat");
			              });
			              
			section.Item ("Hide Button", () =>
			              {
							HideButton ();
						  });
		}
	}
	#endif
}
