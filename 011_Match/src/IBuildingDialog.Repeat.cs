/*
 * Building dialog contract: resource and helper checks plus Build, each returning a bool.
 */
namespace Match
{
    public interface IBuildingDialog
    {
        bool Build();
        bool IsEnoughResources();
        bool NeedFindHelpers();
    }
}
