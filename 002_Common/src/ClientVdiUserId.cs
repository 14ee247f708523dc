namespace Common
{
    /// <summary>
    /// The per-user id that VdiHelper keeps as JSON.
    /// </summary>
    public class ClientVdiUserId
    {
        public ClientVdiUserId(string userGuid)
        {
            UserGuid = userGuid;
        }

        public string UserGuid { get; set; }
    }
}
