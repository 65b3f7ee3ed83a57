/*
 * Holds the contact entries together with the service's result text.
 */
using System.Collections.Generic;

namespace LorriNex.Core.APIModels
{
    public class GetContactListResponse
    {
        public List<ContactInfo> ContactInfoField { get; set; }

        public string ResultField { get; set; }
    }
}
