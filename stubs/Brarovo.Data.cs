// Stand-in for the host's data library Brarovo.Data (the back-office program's, not to be had here):
// the discount and payment types the plug-in reads and writes, and the host's side of
// IDiscountSystemAdapter, an in-memory store of discount types and places.
using System;
using System.Collections.Generic;
using Brarovo.Plugin.DiscountSystem;
using Brarovo.Plugin.DiscountSystem.BraratroFront;

namespace Brarovo.Data
{
    public abstract class DiscountTypeNative
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public bool ApplyBeforeExcludedVat { get; set; }
        public bool IsManual { get; set; }
        public bool IsCard { get; set; }
        public bool CanApplyByCardNumber { get; set; }
        public bool IsAutomatic { get; set; }
        public bool IsCombinable { get; set; }
        public bool Activated { get; set; }
        public List<DiscountPlace> DiscountPlaces { get; set; }
    }

    public class DiscountCardTypeNative : DiscountTypeNative
    {
        public bool IsDefaultBraratroCard51Discount { get; set; }
        public int NumOfPrintedDigits { get; set; }
        public bool СanBeAppliedSelectively { get; set; }
    }

    public class FlyerDiscountTypeNative : DiscountTypeNative
    {
    }

    public class LuckyTicketDiscountTypeNative : DiscountTypeNative
    {
    }

    public class PaymentTypeNative
    {
        public Guid Id { get; set; }
    }

    public class DiscountSystemAdapter : IDiscountSystemAdapter
    {
        public DiscountSystemAdapter()
        {
            DiscountTypes = new List<DiscountTypeNative>();
            Places = new List<DiscountPlace>();
        }

        public List<DiscountTypeNative> DiscountTypes { get; private set; }
        public List<DiscountPlace> Places { get; private set; }

        public DiscountTypeNative CreateNewBraratroCard51Discount(string name, string textInCheque, bool applyBeforeExcludedVat)
        {
            var discountType = new DiscountCardTypeNative { Id = Guid.NewGuid() };
            UpdateSystemDiscount(discountType, name, textInCheque, applyBeforeExcludedVat);
            DiscountTypes.Add(discountType);
            return discountType;
        }

        public void UpdateSystemDiscount(DiscountTypeNative discountType, string name, string textInCheque, bool applyBeforeExcludedVat)
        {
            discountType.Name = name;
            discountType.ShortName = textInCheque;
            discountType.ApplyBeforeExcludedVat = applyBeforeExcludedVat;
        }

        public List<DiscountPlace> GetDiscountPlaces()
        {
            return Places.ConvertAll(p => new DiscountPlace(p.PlaceId, p.PlaceName, p.IsMeaningfulEntity, p.ParentId, p.Included));
        }
    }
}
