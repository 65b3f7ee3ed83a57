/*
 * Lists command and response kinds. List, GetChain and Sign take 0 to 2, and Heartbeat is 7.
 */
namespace LorriNex.LocalCertificate.Enums
{
    public enum CommandType
    {
        List,
        GetChain,
        Sign,
        Heartbeat = 7
    }

    public enum ResponseType
    {
        SendCerts,
        SendChain,
        SendDigest,
        SendLogin
    }
}
