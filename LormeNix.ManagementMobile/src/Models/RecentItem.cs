/*
 * Records an item's id, type and use date, all as strings.
 */
using System;

namespace LormeNix.ManagementMobile.Models
{
    public class RecentItem
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string UsedDate { get; set; }

    }
}
