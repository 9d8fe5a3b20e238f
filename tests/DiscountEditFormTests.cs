/*
 * Tests DiscountEditForm and DiscountEditModel against an in-memory adapter that the constructor
 * installs as DiscountManager. Because xUnit creates a new instance for each test, each test
 * starts with an empty DiscountTypes list. The form tests find controls by name, set their values,
 * click save and then inspect the adapter's list and the types themselves. Together they cover
 * four cases: a new model creates one card type, an existing type is changed in place, and the
 * default card keeps its names but saves its VAT flag. The fourth case is that a blank name or
 * blank cheque text is a critical validation error.
 */
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.Plugin.DiscountSystem.BraratroCardSettings;
using Brarovo.Plugin.DiscountSystem.Properties;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using Xunit;

namespace Brarovo.Plugin.DiscountSystem.Tests
{
    public class DiscountEditFormTests
    {
        private readonly DiscountSystemAdapter adapter = new DiscountSystemAdapter();

        public DiscountEditFormTests()
        {
            // DiscountManager is static, so each test's constructor replaces the adapter that the
            // previous test installed.
            DiscountManagmentEngine.DiscountManager = adapter;
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            // Find searches nested controls too; when no control has the name, indexing [0] throws
            // and the test fails with that exception.
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void SaveCreatesTheCardDiscountTypeTypedIntoTheForm()
        {
            var model = new DiscountEditModel();
            using (var form = new DiscountEditForm(model))
            {
                // Show, unlike ShowDialog, returns at once, so the test can go on to set controls
                // and click buttons in code.
                form.Show();
                // Only a save that went through gives OK; a save blocked by a blank name leaves the form open.
                Assert.Equal(DialogResult.None, Find<SimpleButton>(form, "saveSimpleButton").DialogResult);
                Find<TextEdit>(form, "nameTextEdit").Text = "Gold";
                Find<TextEdit>(form, "nameInCheckTextEdit").Text = "GOLD10";
                Find<CheckEdit>(form, "checkEditApplyBeforeExcludedVat").Checked = true;
                Find<SimpleButton>(form, "saveSimpleButton").PerformClick();

                // The OK result shows that the save passed validation and closed the dialog.
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            // Assert.Single fails if the save added no type or more than one, and IsType requires
            // a card type.
            var created = Assert.IsType<DiscountCardTypeNative>(Assert.Single(adapter.DiscountTypes));
            Assert.Same(created, model.DiscountType);
            Assert.Equal("Gold", created.Name);
            Assert.Equal("GOLD10", created.ShortName);
            Assert.True(created.ApplyBeforeExcludedVat);
        }

        [Fact]
        public void SaveUpdatesTheStoredTypeInPlace()
        {
            var stored = new DiscountCardTypeNative { Name = "Gold", ShortName = "G", ApplyBeforeExcludedVat = true };
            adapter.DiscountTypes.Add(stored);
            using (var form = new DiscountEditForm(new DiscountEditModel(stored)))
            {
                form.Show();
                // The caption is built from the stored name before any edit, so it reads "Discount
                // card: Gold" with this stub's template.
                Assert.Equal(string.Format(UI.Common.Properties.Resources.DiscountEditFormCaptionTemplate, "Gold"), form.Text);
                Assert.Equal("G", Find<TextEdit>(form, "nameInCheckTextEdit").Text);
                Assert.True(Find<CheckEdit>(form, "checkEditApplyBeforeExcludedVat").Checked);

                Find<TextEdit>(form, "nameTextEdit").Text = "Silver";
                Find<CheckEdit>(form, "checkEditApplyBeforeExcludedVat").Checked = false;
                Find<SimpleButton>(form, "saveSimpleButton").PerformClick();
            }
            // An update must not add a type, so the list still holds only the original object.
            Assert.Same(stored, Assert.Single(adapter.DiscountTypes));
            Assert.Equal("Silver", stored.Name);
            // The cheque text was not touched in the form, so "G" survives while Name and the VAT
            // flag change.
            Assert.Equal("G", stored.ShortName);
            Assert.False(stored.ApplyBeforeExcludedVat);
        }

        [Fact]
        public void TheDefaultCardTypeKeepsItsNamesButSavesTheVatFlag()
        {
            var stored = new DiscountCardTypeNative { Name = "Card", ShortName = "C", IsDefaultBraratroCard51Discount = true };
            using (var form = new DiscountEditForm(new DiscountEditModel(stored)))
            {
                form.Show();
                // The default card's names show in disabled boxes, so the test changes only the
                // VAT flag.
                Assert.False(Find<TextEdit>(form, "nameTextEdit").Enabled);
                Assert.False(Find<TextEdit>(form, "nameInCheckTextEdit").Enabled);

                Find<CheckEdit>(form, "checkEditApplyBeforeExcludedVat").Checked = true;
                Find<SimpleButton>(form, "saveSimpleButton").PerformClick();
            }
            // The name stays "Card" even though the save went through, while the VAT flag below is
            // written.
            Assert.Equal("Card", stored.Name);
            Assert.True(stored.ApplyBeforeExcludedVat);
        }

        [Fact]
        public void ABlankNameOrChequeTextIsACriticalError()
        {
            // A single space counts as blank, so a name made only of whitespace fails as well.
            var model = new DiscountEditModel { DiscountName = " ", TextInCheque = "G" };
            var info = model.ValidateData();
            Assert.Equal(ErrorType.Critical, info.ErrorType);
            Assert.Equal(Resources.NameMustBeNotEmpty, info.ErrorText);

            model.DiscountName = "Gold";
            model.TextInCheque = "";
            Assert.Equal(Resources.ShortNameMustBeNotEmpty, model.ValidateData().ErrorText);

            model.TextInCheque = "G";
            // With both fields filled, no error is set, and ErrorType stays None, the default of a
            // new ErrorInfo.
            Assert.Equal(ErrorType.None, model.ValidateData().ErrorType);
        }
    }
}
