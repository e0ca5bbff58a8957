/*
 * Collects up to six game-screen icons and skips any whose own ShouldBeShown check rejects the
 * level payload. Initialize then clones the shared "BonusIco" template once per icon, moves each
 * icon's root into a numbered container and disposes the template. On an orientation change the
 * group runs an animation named by icon count plus orientation, and icons get vertical layout only
 * in landscape with fewer than four icons. Add is expected to run before Initialize, because only
 * Initialize places icons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public class EventIconGroup
	{
		private const int maxCount = 6;
		private readonly Widget root;
		private readonly Widget template;
		private List<GameScreenIcon> eventIcons;

		public EventIconGroup(Widget root)
		{
			this.root = root;
			template = root["BonusIco"];
			eventIcons = new List<GameScreenIcon>();
		}

		public void OnOrientationChanged(bool isPortrait)
		{
			if(!eventIcons.Any())
				return;

			 root.RunAnimation(GetBonusGroupAnimation(isPortrait));
			 // Example: landscape with 3 icons gives vertical, while portrait or landscape with 4
			 // or more icons gives horizontal.
			 var isVertical = !isPortrait && eventIcons.Count < 4;
			 eventIcons.ForEach(icon => icon.OnOrientationChanged(isVertical));
		}

		private string GetBonusGroupAnimation(bool isPortrait)
		{
			// Example: three icons in portrait run the "3Portrait" animation.
			return eventIcons.Count.ToString()
				+ (isPortrait ? "Portrait" : "Landscape");
		}

		public void Add(GameScreenIcon eventIcon, GameScreenPayload levelPayload)
		{
			if(eventIcons.Count>=maxCount || !eventIcon.ShouldBeShown(levelPayload))
				return;

			eventIcons.Add(eventIcon);
		}

		public void Initialize(GameScreenPayload levelPayload, bool isPortrait, Func<bool> canClickIcons)
		{
			// Add already caps the list at maxCount, so this Min only repeats that bound.
			var count = Math.Min(eventIcons.Count, maxCount);

			if(count > 0)
			{
				for(var i = 0; i < count; i++)
				{
					var icon = eventIcons[i];
					icon.Initialize(levelPayload, template.DeepCloneFast<Widget>(), canClickIcons);
					var iconRootWidget = icon.Root;
					iconRootWidget.Unlink();
					iconRootWidget.Visible = true;
					// Containers are numbered from 1, so icon 0 goes into "Container1".
					root[$"Container{i+1}"].Nodes.Add(iconRootWidget);
				}

				OnOrientationChanged(isPortrait);
			}
			else
			{
				// With no icons, the group's backing widget is hidden instead of running any
				// layout animation.
				root.TryFind<Widget>("Back").Visible = false;
			}

			template.UnlinkAndDispose();
		}

		public GameScreenIcon GetIconForEvent<T>() where T : Event
		{
			return eventIcons.FirstOrDefault(e => e is GameScreenEventIcon<T>);
		}
	}
}
