/*
 * Parses a PayerGradeFilter…PayerGradeEnd block whose value is one integer grade from 1 to 5, and
 * matches players whose PayerGrade equals it. Bad input yields an ignored statement with an error
 * message. Example: "3" gives grade 3, "3,4" fails with 2 tokens, and "0" fails the range check.
 */
using Match.ConfigParser;

namespace Match.GameConfig.BlockStatements;

public class PayerGradeBlockStatementParser : SegmentFilterBlockStatementParser
{
    public PayerGradeBlockStatementParser()
        : base("PayerGradeFilter", "PayerGradeEnd")
    {
    }

    protected override BlockStatement ParseInternal(ParserContext context)
    {
        string[] array = context.Value.SplitTrim(',', true);
        if (array.Length != 1)
        {
            return IgnoredBlockStatement.Error(this, $"Expected 1 tokens instead of {array.Length}", context);
        }

        if (!int.TryParse(array[0], out var value))
        {
            return IgnoredBlockStatement.Error(this, "Failed to parse int grade from '" + array[0] + "'", context);
        }

        if (value < 1 || value > 5)
        {
            return IgnoredBlockStatement.Error(this, "Grade should have value between 1 and 5 inclusive", context);
        }

        return new PayerGradeBlockStatement(value, context);
    }
}

public class PayerGradeBlockStatement : SegmentFilterBlockStatement
{
    private readonly int grade;

    public PayerGradeBlockStatement(int grade, ParserContext context) : base(context)
    {
        this.grade = grade;
    }

    protected override bool CheckInternal(PlayerParameters parameters)
    {
        // A player with no PayerGrade never matches any grade.
        if (parameters.PayerGrade.HasValue)
        {
            int? payerGrade = parameters.PayerGrade;
            int valueOrDefault = grade;
            return payerGrade.GetValueOrDefault() == valueOrDefault && payerGrade.HasValue;
        }
        return false;
    }
}
