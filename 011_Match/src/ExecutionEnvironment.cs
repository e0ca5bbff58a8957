/*
 * Deployment environments; Qa, Quality and DevBuild are aliases that share other members' values.
 */
namespace Match
{
    public enum ExecutionEnvironment
    {
        Development = -1,
        QA = 0,
        Qa = QA,
        Quality = QA,
        Stage = 1,
        Production = 2,
        Tftv_Local = 3,
        DevBuild = Development
    }
}
