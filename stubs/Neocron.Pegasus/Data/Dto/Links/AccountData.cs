// Stand-in for the game data library Neocron.Pegasus (not to be had): backend DTO linking an account's parts.
namespace Neocron.Pegasus.Data.Dto.Links
{
    /// <summary>
    /// An account with its details and additional data; any part may be missing.
    /// </summary>
    public class AccountData
    {
        public Account Account { get; set; }

        public AccountDetails Details { get; set; }

        public AccountAdditionalData AdditionalData { get; set; }
    }
}
