/*
 * Tests for the rules of `PercentDiscountInCategory` and for `PaymentTypeDiscountTypePair`
 * equality. A discount stores a type plus a non-negative percent. `GetDiscount` turns these into a
 * signed value, capping it once a type has been set explicitly, and the first type zeroes the
 * percent. Pairs compare by the ids of both sides.
 */
using System;
using System.Linq;
using Brarovo.Data;
using Xunit;

// The screens share DiscountManagmentEngine.DiscountManager, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brarovo.Plugin.DiscountSystem.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Copied to an array for indexing. Index 2 is the type `SetDiscount` picks for a negative
        /// value, and index 0 is the one that clears the percent.
        /// </summary>
        private static readonly string[] Types = PercentDiscountInCategory.Types.Cast<string>().ToArray();

        [Fact]
        public void NegativePercentIsAChargeOfItsAbsoluteValue()
        {
            var discount = new PercentDiscountInCategory(Guid.NewGuid(), "Bar");
            Assert.False(discount.HasValue);

            // The sign goes into the type and the magnitude into `Percent`: -15 becomes `Types[2]`
            // with 15, and `GetDiscount` gives -15 again.
            discount.SetDiscount(-15);

            Assert.Equal(Types[2], discount.Type);
            Assert.Equal(15, discount.Percent);
            Assert.Equal(-15, discount.GetDiscount());
            Assert.True(discount.HasValue);
        }

        [Fact]
        public void TypeAndPercentCapAtAHundredAndNoneZeroes()
        {
            var discount = new PercentDiscountInCategory(Guid.NewGuid(), "Bar");
            // Through `SetDiscount`, 150 is returned uncapped. After the type is set directly,
            // `Types[2]` gives -100, and `Types[1]` with percent 120 gives 100.
            discount.SetDiscount(150);
            Assert.Equal(150, discount.GetDiscount());

            discount.Type = Types[2];
            Assert.Equal(-100, discount.GetDiscount());

            discount.Type = Types[1];
            discount.Percent = 120;
            Assert.Equal(100, discount.GetDiscount());

            discount.Type = Types[0];
            Assert.Equal(0, discount.Percent);
            Assert.False(discount.HasValue);
        }

        [Fact]
        public void PairsAreEqualWhenBothSidesHaveTheSameIdsOrAreBothMissing()
        {
            var payment = new PaymentTypeNative { Id = Guid.NewGuid() };
            var discount = new DiscountCardTypeNative { Id = Guid.NewGuid() };
            var pair = new PaymentTypeDiscountTypePair { PaymentType = payment, DiscountType = discount };

            // Only ids count, so a card and a flyer with the same id match. A side missing on one
            // pair fails in both directions, while two empty pairs are equal.
            Assert.True(pair.Equals(new PaymentTypeDiscountTypePair
            {
                PaymentType = new PaymentTypeNative { Id = payment.Id },
                DiscountType = new FlyerDiscountTypeNative { Id = discount.Id }
            }));
            Assert.False(pair.Equals(new PaymentTypeDiscountTypePair { PaymentType = payment, DiscountType = new DiscountCardTypeNative { Id = Guid.NewGuid() } }));
            Assert.False(pair.Equals(new PaymentTypeDiscountTypePair { PaymentType = new PaymentTypeNative { Id = Guid.NewGuid() }, DiscountType = discount }));
            Assert.False(pair.Equals(new PaymentTypeDiscountTypePair { PaymentType = payment }));
            Assert.False(new PaymentTypeDiscountTypePair { PaymentType = payment }.Equals(pair));
            Assert.False(pair.Equals(new PaymentTypeDiscountTypePair { DiscountType = discount }));
            Assert.True(new PaymentTypeDiscountTypePair().Equals(new PaymentTypeDiscountTypePair()));
            Assert.False(pair.Equals(payment));
        }
    }
}
