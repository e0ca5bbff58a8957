/*
 * Keeps a process-wide lookup of font styles. Each style is a SimpleText child of a container
 * frame, keyed by its Id and paired with its first signed distance field component. Activate
 * creates the single instance once, from either a preloaded frame or an asset path. The lookup is
 * built on the first query, and the frame is loaded from the path at that point if no frame was
 * given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace TravelMatch.Types.Components
{
	public class FontStylesManager
	{
		private bool isInitialized;
		private Node stylesContainer;
		private Dictionary<string, (SimpleText widget, SignedDistanceFieldComponent font)> styles;
		private readonly string fontStylesContainerPath;

		public static FontStylesManager Instance { get; private set; }

		private FontStylesManager(string fontStylesContainerPath)
		{
			this.fontStylesContainerPath = fontStylesContainerPath;
		}
		
		private FontStylesManager(Frame fontStylesContainer)
		{
			this.stylesContainer = fontStylesContainer;
		}

		public (SimpleText widget, SignedDistanceFieldComponent font) GetStyle(string styleId)
		{
			if (!isInitialized)
			{
				Initialize();
			}
			// An unknown Id yields a tuple of two nulls rather than an exception.
			styles.TryGetValue(styleId, out var result);
			return result;
		}

		public IEnumerable<string> GetStyleIds()
		{
			if (!isInitialized)
			{
				Initialize();
			}
			return styles.Keys;
		}

		private void Initialize()
		{
			// A direct RefreshStylesCollection call leaves this flag unset, so the first query
			// after it rebuilds the lookup again.
			isInitialized = true;
			RefreshStylesCollection();
		}

		public void RefreshStylesCollection()
		{
			if (stylesContainer == null)
			{ 
				stylesContainer = Node.Load<Frame>(fontStylesContainerPath, null, true);
			}

			styles = new Dictionary<string, (SimpleText widget, SignedDistanceFieldComponent font)>();
			foreach (var curNode in stylesContainer.Nodes)
			{
				if (curNode is SimpleText content)
				{
					// Only direct children count. A repeated Id keeps the last node, and a style
					// without the component gets a null font.
					styles[content.Id] = (content, content.Components.OfType<SignedDistanceFieldComponent>().FirstOrDefault());
				}
			}
		}

		public static void Activate(string fontStylesContainerPath)
		{
			if (Instance != null)
			{
				throw new InvalidOperationException("FontStylesManager already activated");
			}

			Instance = new FontStylesManager(fontStylesContainerPath);
		}

		public static void Activate(Frame fontStylesContainer)
		{
			if (Instance != null)
			{
				throw new InvalidOperationException("FontStylesManager already activated");
			}

			Instance = new FontStylesManager(fontStylesContainer);
		}
	}
}
