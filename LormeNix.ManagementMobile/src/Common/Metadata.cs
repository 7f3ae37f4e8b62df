/*
 * Fixed GUID identifiers for kinds of business object, each created once as a static readonly
 * field so that every use compares against the same value.
 */
using System;

namespace LormeNix.ManagementMobile.Common
{
    public static class Metadata
    {
        /// <summary>
        /// Guid parsing ignores the case of hex digits, so the lower-case groups in some of these
        /// strings do not change their values.
        /// </summary>
        public static readonly Guid BusinessObjectProject = new Guid("C44A0A96-108B-472e-8287-76DC0F8BC657");
        public static readonly Guid BusinessObjectOrderTransaction = new Guid("F3030BCB-3D7F-45b0-A5D6-2CAC5B17FE71");
        public static readonly Guid BusinessObjectStructure = new Guid("F93256D8-BEC9-46f9-A458-5C0E553EAADD");
        public static readonly Guid BusinessObjectItem = new Guid("1F649E8A-8475-4558-B353-066840C6F266");
        public static readonly Guid BusinessObjectProductionGroup = new Guid("4F305E3A-0C2D-48f2-92F9-9E54B415B26C");
        public static readonly Guid BusinessObjectDeliveryGroup = new Guid("C7C414EF-DCBB-4417-AE21-528B5614BA29");
        public static readonly Guid BusinessObjectInvoiceGroup = new Guid("7332C503-C8C4-4DD0-85AC-9D5CB86D37E7");
    }
}
