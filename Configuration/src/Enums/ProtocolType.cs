/*
 * Names the protocol kinds for SupportedProtocol. NA comes first, so it has the value zero and is
 * the default.
 */
namespace Configuration.Enums
{
    public enum ProtocolType
    {
        NA,
        HTTP,
        HTTPS,
        FTP,
        FTPS,
        DNS,
        ICMP,
        TCP,
        UDP
    }
}
