using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.Plugin.DiscountSystem
{
    /// <summary>
    /// The discount type the wizard pages edit, with the reasons it cannot be activated.
    /// </summary>
    public class DiscountTypeWrp
    {
        public DiscountTypeWrp(DiscountTypeNative discountType)
        {
            DiscountType = discountType;
            DeactiveReasons = new Dictionary<int, string>();
        }

        public DiscountTypeNative DiscountType { get; set; }

        /// <summary>Reason id to reason text; any reason keeps the type from being activated.</summary>
        public Dictionary<int, string> DeactiveReasons { get; private set; }

        public bool CanBeActivated
        {
            get { return DeactiveReasons.Count == 0; }
        }
    }
}
