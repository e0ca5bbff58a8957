/*
 * Base for player filters: subclasses supply the raw test, and Check flips its result when the
 * statement has been negated.
 */
namespace Match.GameConfig.BlockStatements
{
	using ConfigParser;

	public abstract class SegmentFilterBlockStatement : BlockStatement
	{
		public bool IsNegative
		{
			get; private set;
		}

		protected SegmentFilterBlockStatement(ParserContext context) : base(context)
		{

		}

		/// <summary>
		/// Toggles, so negating twice restores the plain check.
		/// </summary>
		public void Negate() => IsNegative = !IsNegative;

		public bool Check(PlayerParameters parameters)
		{
			var arg = CheckInternal(parameters);

			if (IsNegative)
			{
				return !arg;
			}

			return arg;
		}

		protected abstract bool CheckInternal(PlayerParameters parameters);

		protected string GetDebugStringPrefix() => IsNegative ? "Not " : "";

		/// <summary>
		/// Subclasses without their own text fall back to 'Not ' plus the class name.
		/// </summary>
		public virtual string ToDebugString() => GetDebugStringPrefix() + GetType().Name;
	}
}
