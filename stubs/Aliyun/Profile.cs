// Stand-in for Aliyun.Acs.Core.Profile of the Aliyun .NET SDK: the client profile (region, access key) and the endpoints added for a product.
using System.Collections.Generic;

namespace Aliyun.Acs.Core.Profile
{
    public interface IClientProfile
    {
        string RegionId { get; }
        string AccessKeyId { get; }
        string AccessSecret { get; }
    }

    public class DefaultProfile : IClientProfile
    {
        // product|region -> domain, as AddEndpoint registers them
        static readonly Dictionary<string, string> endpoints = new Dictionary<string, string>();

        public string RegionId { get; private set; }
        public string AccessKeyId { get; private set; }
        public string AccessSecret { get; private set; }

        public static DefaultProfile GetProfile(string regionId, string accessKeyId, string secret)
        {
            return new DefaultProfile { RegionId = regionId, AccessKeyId = accessKeyId, AccessSecret = secret };
        }

        public static void AddEndpoint(string endpointName, string regionId, string product, string domain)
        {
            lock (endpoints) endpoints[product + "|" + regionId] = domain;
        }

        internal static string FindDomain(string product, string regionId)
        {
            lock (endpoints) return endpoints.TryGetValue(product + "|" + regionId, out string domain) ? domain : null;
        }
    }
}
