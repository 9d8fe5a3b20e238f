/*
 * Tests that drive the discount wizard's settings and activation pages through their controls,
 * which are looked up by name with `Find` from `DiscountEditFormTests`. The constructor installs
 * an adapter holding a Restaurant with a child Hall as `DiscountManagmentEngine.DiscountManager`,
 * and the pages read places from it. Each test wraps a native discount type in a `DiscountTypeWrp`
 * and builds a page over it. It calls `OnActivate` to load the controls, changes some of them,
 * then calls `BeforeNext` and checks what was written back to the native object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Data;
using DevExpress.XtraEditors;
using Xunit;
using static Brarovo.Plugin.DiscountSystem.Tests.DiscountEditFormTests;

namespace Brarovo.Plugin.DiscountSystem.Tests
{
    public class DiscountWizardTests
    {
        /// <summary>
        /// Static, so the places test can build its own Bar and Hall under the same parent id that
        /// the adapter's Hall uses.
        /// </summary>
        private static readonly Guid RestaurantId = Guid.NewGuid();
        private readonly DiscountSystemAdapter adapter = new DiscountSystemAdapter();

        public DiscountWizardTests()
        {
            adapter.Places.Add(new DiscountPlace(RestaurantId, "Restaurant", true, null));
            adapter.Places.Add(new DiscountPlace(Guid.NewGuid(), "Hall", true, RestaurantId));
            // This is a static, so each test's constructor replaces whatever adapter the previous
            // test left there.
            DiscountManagmentEngine.DiscountManager = adapter;
        }

        /// <summary>
        /// Prefixes the control name, so `Box(page, "IsCard")` finds the `CheckEdit` named
        /// `checkEditIsCard`.
        /// </summary>
        private static CheckEdit Box(Control page, string name)
        {
            return Find<CheckEdit>(page, "checkEdit" + name);
        }

        [Fact]
        public void ANewCardTypeStartsFromItsDefaultsAndNextWritesWhatWasChosen()
        {
            // A card with no places set, so `BeforeNext` takes its place list from the adapter.
            var card = new DiscountCardTypeNative { NumOfPrintedDigits = 4 };
            var page = new DiscountSettingsPage(new DiscountTypeWrp(card)) { IsNewDiscountType = true };
            page.OnActivate(true);

            // With `IsNewDiscountType`, a card starts as manual, card and combinable, but not
            // by-number or automatic.
            Assert.True(Box(page, "IsManual").Checked && Box(page, "IsCard").Checked && Box(page, "IsCombinable").Checked);
            Assert.False(Box(page, "CanApplyByCardNumber").Checked || Box(page, "IsAutomatic").Checked);
            Assert.True(Box(page, "CanApplyByCardNumber").Enabled && Box(page, "CanBeAppliedSelectively").Enabled);
            var digits = Find<SpinEdit>(page, "spinEditNumOfPrintedDigits");
            Assert.True(digits.Enabled);
            Assert.Equal(4, digits.Value);

            Box(page, "CanApplyByCardNumber").Checked = true;
            Box(page, "CanBeAppliedSelectively").Checked = true;
            digits.Value = 6;
            // `BeforeNext` also sets `ApplyBeforeExcludedVat`, which no control here touches. It
            // writes the adapter's places in order: root Restaurant, then its child Hall.
            Assert.True(page.BeforeNext());

            Assert.True(card.IsCard && card.CanApplyByCardNumber && card.СanBeAppliedSelectively && card.ApplyBeforeExcludedVat);
            Assert.Equal(6, card.NumOfPrintedDigits);
            Assert.Equal(new[] { "Restaurant", "Hall" }, card.DiscountPlaces.Select(p => p.PlaceName));

            // Unchecking IsCard clears and disables the by-number box and disables the digits
            // spinner. Unchecking IsManual clears and disables the selective box.
            Box(page, "IsCard").Checked = false;
            Assert.False(Box(page, "CanApplyByCardNumber").Checked || Box(page, "CanApplyByCardNumber").Enabled || digits.Enabled);
            Box(page, "IsManual").Checked = false;
            Assert.False(Box(page, "CanBeAppliedSelectively").Checked || Box(page, "CanBeAppliedSelectively").Enabled);
        }

        [Fact]
        public void AFlyerCanOnlyChangeWhatItsTableRowAllows()
        {
            var flyer = new FlyerDiscountTypeNative();
            // A new flyer starts manual and has the card, automatic and selective boxes disabled.
            var page = new DiscountSettingsPage(new DiscountTypeWrp(flyer)) { IsNewDiscountType = true };
            page.OnActivate(true);

            Assert.True(Box(page, "IsManual").Checked && Box(page, "IsManual").Enabled);
            Assert.False(Box(page, "IsCard").Checked || Box(page, "IsCard").Enabled || Box(page, "IsAutomatic").Enabled);
            Assert.False(Box(page, "CanBeAppliedSelectively").Enabled);

            Box(page, "IsManual").Checked = false;
            Box(page, "IsCombinable").Checked = false;
            // The unchecked boxes reach the flyer, and the card flag stays false because its box
            // was never enabled.
            Assert.True(page.BeforeNext());
            Assert.False(flyer.IsManual || flyer.IsCard || flyer.IsCombinable);
            Assert.True(flyer.ApplyBeforeExcludedVat);
        }

        [Fact]
        public void AStoredTypeShowsItsOwnValuesAndTheSpinnerFollowsTheTable()
        {
            var flyer = new FlyerDiscountTypeNative { IsCard = true, IsAutomatic = true, IsCombinable = false };
            // Without `IsNewDiscountType`, the page shows the stored flags, not the defaults.
            // IsCard shows checked even though its box stays disabled for a flyer.
            var page = new DiscountSettingsPage(new DiscountTypeWrp(flyer));
            page.OnActivate(true);

            Assert.True(Box(page, "IsCard").Checked && Box(page, "IsAutomatic").Checked);
            Assert.False(Box(page, "IsCombinable").Checked || Box(page, "IsCard").Enabled);
            Assert.False(Find<SpinEdit>(page, "spinEditNumOfPrintedDigits").Enabled);
        }

        [Fact]
        public void PlacesKeepTheirOwnStatesAndAParentLeadsItsChildren()
        {
            var places = new List<DiscountPlace>
            {
                new DiscountPlace(RestaurantId, "Restaurant", true, null, CheckState.Indeterminate),
                new DiscountPlace(Guid.NewGuid(), "Hall", true, RestaurantId, CheckState.Checked),
                new DiscountPlace(Guid.NewGuid(), "Bar", true, RestaurantId, CheckState.Unchecked),
                new DiscountPlace(Guid.NewGuid(), "Delivery", true, null, CheckState.Unchecked)
            };
            var card = new DiscountCardTypeNative { DiscountPlaces = places };
            var page = new DiscountSettingsPage(new DiscountTypeWrp(card));
            page.OnActivate(true);
            // The panel's children are plain `CheckBox`es keyed by their text, so `ToDictionary`
            // would throw if two places shared a name.
            var boxes = Find<DiscountPlacesPanel>(page, "discountPlacesPanel").Controls.Cast<CheckBox>().ToDictionary(c => c.Text);

            // The stored Indeterminate is kept. It matches the children anyway: Hall checked, Bar
            // unchecked.
            Assert.Equal(CheckState.Indeterminate, boxes["Restaurant"].CheckState);
            Assert.True(page.BeforeNext());
            Assert.Equal(new[] { CheckState.Indeterminate, CheckState.Checked, CheckState.Unchecked, CheckState.Unchecked },
                card.DiscountPlaces.Select(p => p.Included).ToArray());

            // Checking a parent checks every child, so Bar goes from Unchecked to Checked.
            boxes["Restaurant"].CheckState = CheckState.Checked;
            Assert.Equal(CheckState.Checked, boxes["Bar"].CheckState);
            // Children then disagree, with Hall unchecked and Bar checked, so the parent becomes
            // Indeterminate. Once every child is unchecked, the parent is Unchecked. Delivery is a
            // separate root and does not change.
            boxes["Hall"].CheckState = CheckState.Unchecked;
            Assert.Equal(CheckState.Indeterminate, boxes["Restaurant"].CheckState);
            boxes["Bar"].CheckState = CheckState.Unchecked;
            Assert.Equal(CheckState.Unchecked, boxes["Restaurant"].CheckState);
            Assert.Equal(CheckState.Unchecked, boxes["Delivery"].CheckState);
        }

        [Fact]
        public void ArrivingByNextOffersActivationOnlyToATypeWithoutReasons()
        {
            var card = new DiscountCardTypeNative();
            var wrp = new DiscountTypeWrp(card);
            var page = new DiscountActivationPage(wrp);
            using (var form = new Form())
            {
                form.Controls.Add(page);
                // WinForms reports `Visible` as false while the parent form is hidden, so the form
                // must be shown before the memo's visibility can be asserted.
                form.Show();
                var activate = Find<CheckEdit>(page, "checkActivate");
                var reasons = Find<MemoEdit>(page, "memoReasons");

                page.OnActivate(true);
                Assert.True(activate.Checked && activate.Enabled);
                Assert.False(reasons.Visible);
                Assert.True(page.BeforeNext());
                Assert.True(card.Activated);

                activate.Checked = false;
                // Arriving with `OnActivate(false)` keeps the user's unchecked choice instead of
                // resetting it.
                page.OnActivate(false);
                Assert.False(activate.Checked);

                // Reasons added to the wrapper after the page exists are picked up at the next
                // `OnActivate(true)`. This forces the box off and disabled, even though it was
                // checked just before.
                wrp.DeactiveReasons.Add(1, "No places");
                wrp.DeactiveReasons.Add(2, "Expired");
                activate.Checked = true;
                page.OnActivate(true);
                Assert.False(activate.Checked || activate.Enabled);
                Assert.True(reasons.Visible);
                // The memo separates reasons with a blank line.
                Assert.Equal(new[] { "No places", "", "Expired" }, reasons.Lines.Take(3));
                Assert.True(page.BeforeNext());
                Assert.False(card.Activated);
            }
        }
    }
}
