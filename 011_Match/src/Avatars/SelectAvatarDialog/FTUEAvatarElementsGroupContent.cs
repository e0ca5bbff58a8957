/*
 * Fills the fixed FTUE picker from widgets already placed under Content, rather than cloning
 * templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Components;

namespace Match.Avatars.SelectAvatarDialog
{
    public class FTUEAvatarElementsGroupContent : IAvatarElementsGroupContent, IDisposable
    {
        public List<AvatarElement> Avatars { get; } = new();
        
        private readonly AvatarLibrary library;
        private readonly EventQueue eventQueue;
        private readonly Widget content;

        public FTUEAvatarElementsGroupContent(AvatarLibrary library, Lime.Widget root, EventQueue eventQueue)
        {
            this.library = library;
            this.eventQueue = eventQueue;
            content = root["Content"];
        }

        public void FillContentWithElementsOfType(AvatarElementType type, bool isPortrait)
        {
            foreach (var node in content.Nodes.Cast<Widget>())
            {
                // Each child's Id plus .Portrait names its model, so a child A01 looks up
                // A01.Portrait. Children with no matching model are skipped. Every element is
                // built as a portrait whatever type is passed, and isPortrait is not read.
                library.TryGetModelByAvatarElementId(node.Id + ".Portrait", out var model);
                if (model != null)
                {
                    Avatars.Add(new AvatarElement(library, node, model, AvatarElementType.Portrait, eventQueue));
                }
            }
        }

        /// <summary>
        /// Nothing to dispose, because no templates were detached here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
