/*
 * Statements that write into a root object; the generic form casts the untyped root to T and
 * throws InvalidCastException on any other type.
 */
namespace Match.ConfigParser
{
	public abstract class FieldStatement : Statement
	{
		public abstract void Apply(object root);

		protected FieldStatement(ParserContext context) : base(context)
		{
		}
	}

	public abstract class FieldStatement<T> : FieldStatement where T : class
	{
		public abstract void Apply(T root);

		protected FieldStatement(ParserContext context) : base(context)
		{
		}

		public override sealed void Apply(object root)
		{
			Apply((T)root);
		}
	}
}
