/*
 * Contract for access-token state: a primary domain, secondary domains, the token, and generate
 * and reset operations.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    public interface ITokenHandler
    {
        string PrimaryDomain { get; set; }
        string AccessToken { get; set; }
        List<String> SecondaryDomains { get; set; }
        
        void GenerateToken();
        void Reset();
    }
}
