using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.Plugin.DiscountSystem.BraratroFront
{
    /// <summary>
    /// What the plug-in asks of the host's discounts; the host implements it and hands it in
    /// through DiscountManagmentEngine.DiscountManager.
    /// </summary>
    public interface IDiscountSystemAdapter
    {
        /// <summary>Creates a card discount type and returns it.</summary>
        DiscountTypeNative CreateNewBraratroCard51Discount(string name, string textInCheque, bool applyBeforeExcludedVat);

        /// <summary>Changes the given discount type in place.</summary>
        void UpdateSystemDiscount(DiscountTypeNative discountType, string name, string textInCheque, bool applyBeforeExcludedVat);

        /// <summary>All the host's discount places.</summary>
        List<DiscountPlace> GetDiscountPlaces();
    }
}
