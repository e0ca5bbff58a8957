/*
 * Build variants with explicit values; UNKNOWN is -1, so a zero default means STANDARD.
 */
namespace Match
{
	public enum ChinaBuildTypeEnum
	{
		UNKNOWN = -1,
		STANDARD = 0,
		GOVT = 1,
		GOVTCHEAT = 2,
		UNICOM = 3,
		TELECOM = 4,
		CHINAMOBILE = 5,
		XIAOMI = 6,
	}
}
