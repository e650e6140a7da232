using _Project.Develop.Runtime.Configs;
using _Project.Develop.Runtime.Utilities.ConfigsManagement;
using _Project.Develop.Runtime.Utilities.Settings;

namespace _Project.Develop.Runtime.Utilities.DataManagement.DataProviders
{
    /// <summary>
    /// A saved file that SettingsDataValidator rejects counts as invalid, so the config's default
    /// settings are used instead.
    /// </summary>
    public class SettingsDataProvider : DataProvider<SettingsData>
    {
        public SettingsDataProvider(ISaveLoadService saveLoadService, ConfigsProviderService configsProviderService)
            : base(saveLoadService, configsProviderService)
        {
        }

        protected override SettingsData GetOriginData(ConfigsProviderService configsProviderService)
        {
            return configsProviderService.GetConfig<GameSettingsConfig>().GetDefaultSettings();
        }

        protected override bool IsValid(SettingsData data) => SettingsDataValidator.IsValid(data);
    }
}
