// Stand-in for the remote-config service: it answers from a local values file when the environment variable
// REMOTE_CONFIG_VALUES names one (a "Name=value" pair a line), else with no values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Services
{
    public static class RemoteConfigService
    {
        /// <summary>The parameter values the service holds, fetched in the background.</summary>
        public static Task<IDictionary<string, string>> FetchAsync() => Task.Run(() =>
        {
            var file = Environment.GetEnvironmentVariable("REMOTE_CONFIG_VALUES");
            IDictionary<string, string> values = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (var pair in File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
                {
                    values[pair[0].Trim()] = pair[1].Trim();
                }
            }

            return values;
        });
    }
}
