namespace Match
{
    /// <summary>
    /// Explicit values 0 to 2 keep each environment's number fixed even if the order changes.
    /// </summary>
    public enum ExecutionEnvironment
    {
        QA = 0,
        Stage = 1,
        Production = 2
    }
}
