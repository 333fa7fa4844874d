/*
 * Plain carrier for one food entry: id, name, spell name, price, brand and image URL.
 */
using System;

namespace MELMEMEX.Model
{
    public class FoodData
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string SpellName { get; set; }

        public decimal Price { get; set; }

        public String Brand { get; set; }

        public string ImageUrl { get; set; }
    }
}
