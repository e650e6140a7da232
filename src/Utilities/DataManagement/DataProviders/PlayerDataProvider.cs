using _Project.Develop.Runtime.Utilities.ConfigsManagement;

namespace _Project.Develop.Runtime.Utilities.DataManagement.DataProviders
{
    /// <summary>
    /// PlayerData has no fields yet, so its origin data needs nothing from the configs.
    /// </summary>
    public class PlayerDataProvider : DataProvider<PlayerData>
    {
        public PlayerDataProvider(ISaveLoadService saveLoadService, ConfigsProviderService configsProviderService)
            : base(saveLoadService, configsProviderService)
        {
        }

        protected override PlayerData GetOriginData(ConfigsProviderService configsProviderService)
        {
            return new PlayerData();
        }
    }
}
