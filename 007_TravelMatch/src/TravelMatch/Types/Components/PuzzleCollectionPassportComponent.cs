/*
 * Serialized component that stores a collection name string on a widget and has no behavior of its
 * own.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Components
{
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Widget))]
    public class PuzzleCollectionPassportComponent : NodeComponent
    {
        [YuzuMember]
        public string CollectionName { get; set; }
    }
}
