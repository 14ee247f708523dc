/*
 * Enum of seventeen component kinds with implicit values from zero; Unknown, last, is sixteen, so
 * inserting earlier members renumbers it.
 */
namespace Common
{
    public enum ClientType
    {
        ClientGateway,
        Xchange,
        PcClient,
        Vshare,
        Filecache,
        ArchiveIndex,
        FileServer,
        ArchiveServer,
        DomainMaster,
        Browser,
        EmailServer,
        ResellerConfigurator,
        CompanyConfigurator,
        CompanyApi,
        ResellerApi,
        Overview,
        Unknown,
    }
}
