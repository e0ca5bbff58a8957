/*
 * A node behaviour that stops orientation changes on every node in its owner's subtree by pushing
 * one disable on each orientation implementation. On registration it subscribes to the manager's
 * hierarchy changes, so nodes linked into the subtree later are disabled and other hierarchy
 * actions on children restore them. Leaving an owner restores that owner's subtree.
 */
using System;
using System.Linq;
using Lime;
using TravelMatch.Types.Components;

namespace Match.Source.Utility
{
    public class SuppressOrientationComponent : NodeBehavior, IDisposable
    {
        private NodeManager manager;
        
        protected override void OnRegister()
        {            
            manager = Owner.Manager;
            manager.HierarchyChanged += HierarchyChanged;
            // The owner's own implementation gets an extra push before the subtree pass and a pop
            // after it. Every implementation in the subtree, owner included, ends with one more
            // disable than before.
            var implementation = GetImplementation(Owner);
            implementation?.PushDisable();
            SuppressComponents(Owner);
            implementation?.PopDisable();
        }
        
        /// <summary>
        /// Unsubscribes from the old manager, then pops one disable from each implementation under
        /// the old owner, balancing OnRegister.
        /// </summary>
        protected override void OnOwnerChanged(Node oldOwner)
        {
            if (manager != null)
            {
                manager.HierarchyChanged -= HierarchyChanged;
                manager = null;
            }
            
            if (oldOwner != null)
            {
                RestoreComponents(oldOwner);                
            }
        }

        public override void Dispose()
        {
            if (manager != null)
            {
                manager.HierarchyChanged -= HierarchyChanged;
                manager = null;
            }
            base.Dispose();
        }
                        
        private OrientationComponentImplementation GetImplementation(Node node) => 
            node.Components.Get<OrientationComponent>()?.Implementation as OrientationComponentImplementation;
                
        private void SuppressComponents(Node node)
        {            
            foreach (var i in from n in node.SelfAndDescendants select GetImplementation(n) into i where i != null select i)
            {                
                i.PushDisable();
            }            
        }

        private void RestoreComponents(Node node)
        {            
            foreach (var i in from n in node.SelfAndDescendants select GetImplementation(n) into i where i != null select i)
            {                
                i.PopDisable();
            }            
        }
        
        /// <summary>
        /// Only changes under the owner count. Link adds a disable to the child's subtree, and any
        /// other action removes one.
        /// </summary>
        private void HierarchyChanged(HierarchyChangedEventArgs e)
        {
            if (e.Parent == Owner || e.Parent.IsDescendantOf(Owner))
            {
                if (e.Action == HierarchyAction.Link)
                {
                    SuppressComponents(e.Child);
                }
                else
                {
                    RestoreComponents(e.Child);
                }
            }
        }
    }
}
