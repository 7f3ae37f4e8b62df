/*
 * Two gadget fields count as equal when both their field id and gadget id match, whatever their
 * Id, Selected and Sort. XORing the two hashes gives equal pairs equal hash codes.
 */
using System.Collections.Generic;
using LormeNix.ManagementMobile.Models;

namespace LormeNix.ManagementMobile.Helpers
{
    public class GadgetFieldsComparer : IEqualityComparer<GadgetField>
    {
        public bool Equals(GadgetField x, GadgetField y)
        {
            return x.GadgetFieldId == y.GadgetFieldId && x.GadgetId == y.GadgetId;
        }

        public int GetHashCode(GadgetField x)
        {
            return x.GadgetFieldId.GetHashCode() ^ x.GadgetId.GetHashCode();
        }
    }
}
