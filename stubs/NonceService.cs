// Stand-in for the maker's Solroren.ContentSecurityPolicy package, not to be had here:
// one random nonce per request (register it scoped).
using System.Security.Cryptography;

namespace Solroren.ContentSecurityPolicy.Services;

public interface INonceService
{
    string CspNonce();
}

public class NonceService : INonceService
{
    private readonly string _nonce = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));

    public string CspNonce() => _nonce;
}
