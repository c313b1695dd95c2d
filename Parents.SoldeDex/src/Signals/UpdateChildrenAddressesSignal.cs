/*
 * Carries one address (street, house number, addition, zip code and city) together with the parent
 * id and the ids of the selected children it concerns.
 */
using System.Collections.Generic;
using SelviLia.Framework.Mobile.Signaling.Base;

namespace Parents.SoldeDex.Signals
{
    public class UpdateChildrenAddressesSignal : BaseSignal
    {
        public string Street { get; set; }
        public string HouseNumber { get; set; }
        /// <summary>
        /// Every address part, including the house number and its addition, is a string stored
        /// exactly as given.
        /// </summary>
        public string HouseNumberAddition { get; set; }
        public string Zipcode { get; set; }
        public string City { get; set; }
        /// <summary>
        /// Stored by reference; the caller's list is not copied.
        /// </summary>
        public List<int> SelectedChildrenIds { get; set; }
        public int ParentId { get; set; }

        public UpdateChildrenAddressesSignal(int parentId, List<int> selectedChildrenIds, string street, string houseNumber,
      string houseNumberAddition, string zipcode, string city)
        {
            ParentId = parentId;
            SelectedChildrenIds = selectedChildrenIds;
            Street = street;
            HouseNumber = houseNumber;
            HouseNumberAddition = houseNumberAddition;
            Zipcode = zipcode;
            City = city;
        }
    }
}
