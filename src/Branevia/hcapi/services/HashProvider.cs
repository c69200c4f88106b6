/*
 * Signs hcapi requests: the hash is the HMAC-SHA256, keyed with the app secret, of the request's
 * properties (GetProperties order) joined with '|', written as lower-case hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Branevia.hcapi.model.request;

namespace Branevia.hcapi.services
{
    public class HashProvider
    {
        private readonly byte[] m_secret;

        public HashProvider(GoogleCloudSettings p_settings)
        {
            m_secret = Encoding.UTF8.GetBytes(p_settings.AppSecret);
        }

        public string BuildHash(Request p_request)
        {
            byte[] message = Encoding.UTF8.GetBytes(string.Join("|", p_request.GetProperties()));
            return Convert.ToHexString(HMACSHA256.HashData(m_secret, message)).ToLowerInvariant();
        }
    }
}
