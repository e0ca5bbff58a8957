/*
 * Test unit data exposes a single Name that can be read and written.
 */
namespace Match.Source
{
	public interface ITestUnitData
	{
		string Name { get; set; }
	}
}
