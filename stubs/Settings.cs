// Stand-in for the pendant's system settings: a property is read from the environment
// variable named section_key (UASViewLevel_level), empty when unset.
using System;

namespace DRAVEVIO.Robotics.Tps.Settings
{
    public enum UASViewLevelTypes
    {
        UASEFactoryProductionView
    }

    public class TpsFPSystemSettings
    {
        public TpsFPSystemSettings(string fileName)
        {
        }

        public string GetProperty(string section, string key)
        {
            return Environment.GetEnvironmentVariable(section + "_" + key) ?? string.Empty;
        }
    }
}
