/*
 * A SQLite row linking a field to a gadget, with a selected flag and a sort position. The database
 * assigns Id on insert.
 */
using SQLite;
using Xamarin.Forms;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Responses;

namespace LormeNix.ManagementMobile.Models
{
    public class GadgetField
    {
        [PrimaryKey, AutoIncrement]
        public uint Id { get; set; }

        public string GadgetFieldId { get; set; }

        public string GadgetId { get; set; }

        public bool Selected { get; set; }

        public int Sort { get; set; }
    }
}
