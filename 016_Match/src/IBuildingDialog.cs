/*
 * Building dialog contract of three boolean calls: build, resource check, helper need.
 */
using Lime;

namespace Match
{
	public interface IBuildingDialog
	{
		bool Build();

		bool IsEnoughResources();

		bool NeedFindHelpers();
	}
}
