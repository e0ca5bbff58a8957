/*
 * Contract for types that add themselves to a given HashCalculator.
 */
namespace Match
{
    public interface IHashable
    {
        void AddHash(HashCalculator hashCalculator);
    }
}
