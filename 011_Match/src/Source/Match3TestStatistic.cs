/*
 * Counts passed and failed test results and times the run. The stopwatch starts at construction,
 * SumUpStatistic stops it and stores the elapsed time, and ToString formats a report from the
 * counts and that time.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Match.Source
{
    internal class Match3TestStatistic
    {
        private int successfulTestsCount;
        private int failedTestsCount;
        private TimeSpan time;
        private Stopwatch stopwatch;

        public Match3TestStatistic()
        {
            stopwatch = new Stopwatch();
            stopwatch.Start();
        }
        
        public void AcceptTestResult(bool success)
        {
            if (success)
            {
                successfulTestsCount++;
            }
            else
            {
                failedTestsCount++;
            }
        }

        public void SumUpStatistic()
        {
            stopwatch.Stop();
            time = stopwatch.Elapsed;
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            builder.AppendLine("========== Match 3 tests finished========== ");
            var totalCount = failedTestsCount + successfulTestsCount;
            builder.AppendLine($"Total count: {totalCount}");
            builder.AppendLine($"Successful tests: {successfulTestsCount}");
            builder.AppendLine($"Failed tests: {failedTestsCount}");
            if (totalCount > 0)
            {
                // For example, 3 failed out of 8 gives 37.5 before Floor. The check above keeps
                // this division from running with zero tests.
                var failPercent = (failedTestsCount / (float)totalCount * 100).Floor();
                builder.AppendLine($"Failed tests percent: {failPercent} %");
            }
            builder.AppendLine($"Tests run time: {time:g}");
            // Uses the time stored by SumUpStatistic, which stays zero until that method is
            // called. With zero time the double division yields infinity, or NaN when no tests
            // ran.
            builder.AppendLine($"Tests per minute: {Math.Floor(totalCount / time.TotalMinutes)}");
            builder.AppendLine("===========================================");

            return builder.ToString();
        }
    }
}
