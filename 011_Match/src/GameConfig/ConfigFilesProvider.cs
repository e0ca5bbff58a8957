/*
 * Yields config streams in a fixed order. For "Config" and then "PromoConfig", it yields every
 * versioned copy of the plain .txt file, then of each platform-suffixed file, then of the .QA.txt
 * file when cheats are enabled. Streams are opened lazily through CfgManager, and onlyLocal is
 * passed on each call.
 */
using System.Collections.Generic;
using System.IO;

namespace Match.GameConfig;

public class ConfigFilesProvider
{
    private bool onlyLocal;

    public ConfigFilesProvider(bool onlyLocal) => this.onlyLocal = onlyLocal;

    public IEnumerable<(string name, Stream config)> EnumerateConfigFiles()
    {
        var configFileNames = new[]{ "Config", "PromoConfig" };
        foreach (var name in configFileNames)
        {
            foreach (var cfg in GetAllVersionedFiles(name + ".txt"))
                yield return cfg;
            
            foreach (var platformSuffix in GetActivePlatformSuffixes())
            {
                foreach (var cfg in GetAllVersionedFiles(name + platformSuffix + ".txt"))
                    yield return cfg;
            }
            
            if (Toolbox.CheatsEnabled())
            {
                foreach (var cfg in GetAllVersionedFiles(name + ".QA.txt"))
                    yield return cfg;
            }
        }
    }

    private static string[] GetActivePlatformSuffixes()
    {
        return new[] { ".iOS" };
    }

    private IEnumerable<(string name, Stream config)> GetAllVersionedFiles(string fileName)
    {
        foreach (var versionedFileName in CfgManager.GetConfigFileNames(fileName, onlyLocal))
        {
            // The stream is disposed when the caller moves to the next item or ends the loop, so
            // it must be read before advancing. Every versioned copy is reported under the same
            // unversioned name.
            using var stream = CfgManager.OpenConfigFile(versionedFileName, onlyLocal);
            yield return (fileName, stream);
        }
    }
}
