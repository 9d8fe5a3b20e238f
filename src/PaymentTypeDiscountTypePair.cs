/*
 * Pairs a payment type with a discount type and compares pairs by the Ids of both sides. A side
 * that is null equals only a null side.
 */
using Brarovo.Data;

namespace Brarovo.Plugin.DiscountSystem
{
    public sealed class PaymentTypeDiscountTypePair
    {
        public PaymentTypeNative PaymentType { get; set; }
        public DiscountTypeNative DiscountType { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as PaymentTypeDiscountTypePair;
            if (other == null)
            {
                return false;
            }

            // The XOR is true when exactly one side is null, which makes the pairs unequal. When
            // both are null, the Id check is skipped.
            if ((this.DiscountType == null) ^ (other.DiscountType == null))
            {
                return false;
            }

            if (this.DiscountType != null && other.DiscountType != null)
            {
                if (!this.DiscountType.Id.Equals(other.DiscountType.Id))
                {
                    return false;
                }
            }

            if ((this.PaymentType == null) ^ (other.PaymentType == null))
            {
                return false;
            }

            if (this.PaymentType != null && other.PaymentType != null)
            {
                if (!this.PaymentType.Id.Equals(other.PaymentType.Id))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Every instance hashes to 0. This stays consistent with the Id-based Equals even
            // after the settable properties change.
            return 0;
        }
    }
}
