using System.Collections;
using System.Collections.Generic;

namespace Match.Source.Game 
{
    /// <summary>
    /// A list of items to spawn in the strict order of the list. 
    /// Can loop or just stop at the end depending of the Loop property.
    /// Loops over list treats only the single order of list, 
    /// that is a list with !___!_!_! same as list ___!_!_!
    /// Uses clone of item on spawn.
    /// </summary>
    public class SpawnOrder : IEnumerable<Item>
    {
        /// <summary>
        /// Queue order is the spawn order; with Loop the dequeued item goes back to the tail so the
        /// cycle repeats.
        /// </summary>
        private Queue<Item> order = new Queue<Item>();
        public bool Loop { get; set; }

        public int Count => order.Count;

        public void Add(Item kind)
        {
            order.Enqueue(kind);
        }

        public IEnumerator<Item> GetEnumerator()
        {
            return order.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// shows is SpawnOrder is empty
        /// </summary>
        public bool IsEmpty()
        {
            return Count == 0;
        }

        /// <summary>
        /// Returns a clone of the next item of the order; if it's a loop, the item is put back at the end of the order
        /// </summary>
        public Item Next()
        {
            // Throws on an empty order, so callers check IsEmpty first.
            var next = order.Dequeue();
            if (Loop)
            {
                order.Enqueue(next);
            }
            // Cloned so the stored template is never mutated by the spawned tile.
            return next.Clone();
        }

        /// <summary>
        /// Fills SpawnOrder with the given list of items.
        /// </summary>
        public void FillWith(List<Item> localOrder)
        {
            // Replaces the whole order, so the previous rotation position is lost.
            order = new Queue<Item>(localOrder);
        }
    }
}
