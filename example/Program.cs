/*
 * Sets up an in-memory host adapter and then opens one discount screen, picked by the first
 * argument. The adapter holds a small place tree (Restaurant with Hall and Bar under it, plus
 * Delivery on its own and unchecked) and one default card type. It is installed as
 * DiscountManagmentEngine.DiscountManager before any screen opens. "card" edits a new discount and
 * then edits again the type that first save produced, "default" edits the prebuilt card, and
 * "wizard" runs the settings and activation pages. The exit code is 0 when every dialog was
 * confirmed, 1 on a cancel or an unknown wizard kind, and 2 on a missing or unknown command.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Brarovo.Data;
using Brarovo.Plugin.DiscountSystem.BraratroCardSettings;
using Brarovo.UI.Common.Controls.WizardControl;

namespace Brarovo.Plugin.DiscountSystem.Example
{
    /// <summary>
    /// Does the host's part: hands the plug-in the host's adapter with its discount types and
    /// places, opens a screen as the first argument says and prints what the user chose.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            var adapter = new DiscountSystemAdapter();
            var restaurantId = Guid.NewGuid();
            // The restaurant's id is kept so that Hall and Bar can name it as their ParentId,
            // while a null ParentId makes a place a root of the tree.
            adapter.Places.Add(new DiscountPlace(restaurantId, "Restaurant", true, null));
            adapter.Places.Add(new DiscountPlace(Guid.NewGuid(), "Hall", true, restaurantId));
            adapter.Places.Add(new DiscountPlace(Guid.NewGuid(), "Bar", true, restaurantId));
            // Only Delivery passes a starting check state; the other places take whatever the
            // constructor gives Included by default.
            adapter.Places.Add(new DiscountPlace(Guid.NewGuid(), "Delivery", true, null, CheckState.Unchecked));
            var defaultCard = new DiscountCardTypeNative
            {
                Id = Guid.NewGuid(),
                Name = "Braratro card",
                ShortName = "Card",
                IsDefaultBraratroCard51Discount = true,
                IsManual = true,
                IsCard = true,
                IsCombinable = true,
                NumOfPrintedDigits = 4
            };
            adapter.DiscountTypes.Add(defaultCard);
            // This is set before any form is created so that saves made by the forms reach this
            // adapter's DiscountTypes.
            DiscountManagmentEngine.DiscountManager = adapter;

            // With no arguments FirstOrDefault gives null, which matches no case and falls through
            // to the usage text and exit code 2.
            switch (args.FirstOrDefault())
            {
                case "card":
                    var model = new DiscountEditModel();
                    // The second Edit runs only if the first was saved, and it opens on the type
                    // that save put into model.DiscountType, so the same form is then tried on an
                    // existing type.
                    if (Edit(model) && Edit(new DiscountEditModel(model.DiscountType)))
                        return 0;
                    return 1;
                case "default":
                    return Edit(new DiscountEditModel(defaultCard)) ? 0 : 1;
                case "wizard":
                    // A missing kind passes null, which Wizard rejects; Skip(2) gives an empty
                    // array when fewer than three arguments are given.
                    return Wizard(args.Length > 1 ? args[1] : null, args.Skip(2).ToArray(), defaultCard) ? 0 : 1;
            }
            Console.WriteLine("usage: card | default | wizard card|flyer|lucky|default [reason ...]");
            return 2;
        }

        private static bool Edit(DiscountEditModel model)
        {
            using (var form = new DiscountEditForm(model))
            {
                // On Cancel or when the window is closed nothing is printed, and the using block
                // disposes the form in either case.
                if (form.ShowDialog() != DialogResult.OK)
                    return false;
            }
            var type = model.DiscountType;
            Console.WriteLine("{0}: text in cheque {1}, apply before excluded VAT {2}", type.Name, type.ShortName, type.ApplyBeforeExcludedVat);
            return true;
        }

        private static bool Wizard(string kind, string[] reasons, DiscountCardTypeNative defaultCard)
        {
            DiscountTypeNative type;
            switch (kind)
            {
                case "card": type = new DiscountCardTypeNative(); break;
                case "flyer": type = new FlyerDiscountTypeNative(); break;
                case "lucky": type = new LuckyTicketDiscountTypeNative(); break;
                // The default card is reused, not copied, so the wizard edits the same object that
                // the adapter holds in DiscountTypes.
                case "default": type = defaultCard; break;
                default: Console.WriteLine("wizard card|flyer|lucky|default [reason ...]"); return false;
            }
            var discountTypeWrp = new DiscountTypeWrp(type);
            for (var i = 0; i < reasons.Length; i++)
                discountTypeWrp.DeactiveReasons.Add(i + 1, reasons[i]);
            // Only the prebuilt default card is treated as an existing type; every other kind is a
            // fresh object.
            var settingsPage = new DiscountSettingsPage(discountTypeWrp) { IsNewDiscountType = type != defaultCard };
            // Both pages receive the same wrapper instance, so each one works on the same type and
            // the same reasons.
            using (var wizard = new WizardForm(settingsPage, new DiscountActivationPage(discountTypeWrp)) { Text = "Discount type" })
            {
                if (wizard.ShowDialog() != DialogResult.OK)
                    return false;
            }
            Console.WriteLine("{0}: manual {1}, card {2}, by card number {3}, automatic {4}, combinable {5}, apply before excluded VAT {6}",
                type.GetType().Name, type.IsManual, type.IsCard, type.CanApplyByCardNumber, type.IsAutomatic, type.IsCombinable, type.ApplyBeforeExcludedVat);
            // Only card types carry the selective-use flag and the count of printed digits.
            var card = type as DiscountCardTypeNative;
            if (card != null)
                Console.WriteLine("can be applied selectively {0}, printed digits {1}", card.СanBeAppliedSelectively, card.NumOfPrintedDigits);
            foreach (var place in type.DiscountPlaces)
                Console.WriteLine("place {0}: {1}", place.PlaceName, place.Included);
            Console.WriteLine("activated {0}", type.Activated);
            return true;
        }
    }
}
