/*
 * Deployment environments; QA is the zero default and Production is last.
 */
namespace Match
{
	public enum ExecutionEnvironment
	{
		QA,
		Stage,
		Production
	}
}
