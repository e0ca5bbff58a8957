/*
 * Base for statements that hold nested statements, which are appended in call order to a private
 * list and exposed read-only.
 */
using System.Collections.Generic;

namespace Match.ConfigParser
{
	public abstract class BlockStatement : Statement
	{
		public IReadOnlyList<Statement> Statements => statements;

		List<Statement> statements = new List<Statement>();

		protected BlockStatement(ParserContext context) : base(context)
		{
		}

		public void AddStatement(Statement statement)
		{
			statements.Add(statement);
		}
	}
}
