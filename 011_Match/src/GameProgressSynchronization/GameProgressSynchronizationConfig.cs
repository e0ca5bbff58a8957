/*
 * Default synchronization settings: two flags off, both checksum flags on, and a three-minute
 * upload interval.
 */
using System;

namespace Match.GameProgressSynchronization;

public class GameProgressSynchronizationConfig
{
    public bool UseNewXXHashFlow = false;
    public bool CheckTimestamp = false;

    public bool CalculateLegacyChecksum = true;
    public bool CalculateBrainCloudChecksum = true;

    public TimeSpan UploadLocalProgressWithoutServerCheckInterval = TimeSpan.FromMinutes(3);
}
