/*
 * A SQLite row, keyed by gadget id, that stores a count and a favourite flag for a gadget.
 */
using SQLite;
using Xamarin.Forms;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Responses;

namespace LormeNix.ManagementMobile.Models
{
    public class Gadget
    {
        /// <summary>
        /// sqlite-net builds rows through a public parameterless constructor.
        /// </summary>
        public Gadget()
        {

        }

        public Gadget(string gadgetId, int num, bool isFavorite = false)
        {
            this.GadgetId = gadgetId;
            this.GroupByCount = num;
            this.IsFavorite = isFavorite;
        }

        [PrimaryKey]
        public string GadgetId { get; set; }

        public int GroupByCount { get; set; }
        public bool IsFavorite { get; set; }
    }
}
