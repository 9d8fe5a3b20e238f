/*
 * Edits one discount type's flags (manual, card, by card number, automatic, selective, combinable,
 * before excluded VAT), its discount places and, for card types, the number of printed digits, as
 * one wizard page. A table built at construction pairs each concrete discount type with default
 * checkbox values and with which checkboxes are enabled. GetSettings picks the row by the wrapped
 * discount's runtime type. OnActivate fills the controls from defaults or from the object, and
 * ApplySettings, run from BeforeNext, writes them back. CheckedChanged and EnabledChanged handlers
 * keep dependent controls consistent while the user edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.UI.Common.Controls.WizardControl;

namespace Brarovo.Plugin.DiscountSystem
{
    public class DiscountSettingsPage : WizardPage
    {
        /// <summary>
        /// When true, OnActivate fills checkboxes from the table defaults instead of the object;
        /// ApplySettings resets it to false, so coming back to the page reloads the saved values.
        /// </summary>
        public bool IsNewDiscountType { get; set; }

        private readonly DiscountTypeWrp discountTypeWrp;
        /// <summary>
        /// Each triplet holds the exact discount type, then the default Checked value per property
        /// (this key set is also what is loaded and saved), then whether each checkbox is enabled.
        /// </summary>
        private List<Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>>> editableParams;

        private IContainer components;
        private DevExpress.XtraEditors.LabelControl labelValidateInfo;
        private DevExpress.XtraEditors.CheckEdit checkEditIsManual;
        private DevExpress.XtraEditors.CheckEdit checkEditIsCard;
        private DevExpress.XtraEditors.CheckEdit checkEditIsAutomatic;
        private DevExpress.XtraEditors.CheckEdit checkEditIsCombinable;
        private DiscountPlacesPanel discountPlacesPanel;
        private DevExpress.XtraEditors.CheckEdit checkEditCanApplyByCardNumber;
        private DevExpress.XtraEditors.SpinEdit spinEditNumOfPrintedDigits;
        private DevExpress.XtraEditors.CheckEdit checkEditCanBeAppliedSelectively;
        private DevExpress.XtraEditors.CheckEdit checkEditApplyBeforeExcludedVat;

        /// <summary>
        /// Each PropertyInfo copies one flag between a discount object and a checkbox: Get fills
        /// the checkbox, Set writes the object. The checkbox itself is attached in the constructor,
        /// because the controls don't exist yet when field initializers run.
        /// </summary>
        private readonly PropertyInfo isManual = new PropertyInfo((t, cb) => cb.Checked = t.IsManual,
            (t, cb) => t.IsManual = cb.Checked);

        private readonly PropertyInfo isCard = new PropertyInfo((t, cb) => cb.Checked = t.IsCard,
            (t, cb) => t.IsCard = cb.Checked);

        private readonly PropertyInfo canApplyByCardNumber = new PropertyInfo((t, cb) => cb.Checked = t.CanApplyByCardNumber,
            (t, cb) => t.CanApplyByCardNumber = cb.Checked);

        private readonly PropertyInfo isAutomatic = new PropertyInfo((t, cb) => cb.Checked = t.IsAutomatic,
            (t, cb) => t.IsAutomatic = cb.Checked);

        /// <summary>
        /// Only DiscountCardTypeNative carries this flag; for other types both actions do nothing,
        /// so Get leaves the checkbox as it was and Set writes nothing.
        /// </summary>
        private readonly PropertyInfo canBeAppliedSelectively = new PropertyInfo((t, cb) => 
		{
            if (t is DiscountCardTypeNative) cb.Checked = (t as DiscountCardTypeNative).СanBeAppliedSelectively;
        }, (t, cb) => 
		{ 
            if (t is DiscountCardTypeNative) (t as DiscountCardTypeNative).СanBeAppliedSelectively = cb.Checked;
        });

        private readonly PropertyInfo isCombinable = new PropertyInfo((t, cb) => cb.Checked = t.IsCombinable,
            (t, cb) => t.IsCombinable = cb.Checked);

        private readonly PropertyInfo applyBeforeExcludedVat = new PropertyInfo((t, cb) => cb.Checked = t.ApplyBeforeExcludedVat,
            (t, cb) => t.ApplyBeforeExcludedVat = cb.Checked);
        
        public DiscountSettingsPage()
        {
            InitializeComponent();

            // Must come after InitializeComponent, since the control fields are null before it and
            // OnActivate dereferences CheckEdit.
            isManual.CheckEdit = this.checkEditIsManual;
            isCard.CheckEdit = this.checkEditIsCard;
            canApplyByCardNumber.CheckEdit = this.checkEditCanApplyByCardNumber;
            isAutomatic.CheckEdit = this.checkEditIsAutomatic;
            canBeAppliedSelectively.CheckEdit = this.checkEditCanBeAppliedSelectively;
            isCombinable.CheckEdit = this.checkEditIsCombinable;
            applyBeforeExcludedVat.CheckEdit = this.checkEditApplyBeforeExcludedVat;

            // Runs after the PropertyInfo fields exist because they are the dictionary keys;
            // PropertyInfo defines no equality of its own, so lookups match by reference.
            InitilizeDefaults();
        }

        private void InitilizeDefaults()
        {
            // Only these three exact types have a row. Example: a new FlyerDiscountTypeNative
            // opens with manual and combinable and before-excluded-VAT checked and enabled, card
            // unchecked and disabled.
            editableParams = new List<Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>>>()
            {
                new Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>>(typeof (DiscountCardTypeNative), 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, true},
                        {isCard, true},
                        {canApplyByCardNumber, false},
                        {isAutomatic, false},
                        {canBeAppliedSelectively, false},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }, 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, true},
                        {isCard, true},
                        {canApplyByCardNumber, true},
                        {isAutomatic, true},
                        {canBeAppliedSelectively, true},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }),
                new Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>>(typeof (FlyerDiscountTypeNative), 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, true},
                        {isCard, false},
                        {canApplyByCardNumber, false},
                        {isAutomatic, false},
                        {canBeAppliedSelectively, false},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }, 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, true},
                        {isCard, false},
                        {canApplyByCardNumber, false},
                        {isAutomatic, false},
                        {canBeAppliedSelectively, false},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }),
                new Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>>(typeof (LuckyTicketDiscountTypeNative), 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, false},
                        {isCard, false},
                        {canApplyByCardNumber, false},
                        {isAutomatic, false},
                        {canBeAppliedSelectively, false},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }, 
                    new Dictionary<PropertyInfo, bool>()
                    {
                        {isManual, false},
                        {isCard, false},
                        {canApplyByCardNumber, false},
                        {isAutomatic, false},
                        {canBeAppliedSelectively, false},
                        {isCombinable, true},
                        {applyBeforeExcludedVat, true}
                    }),
            };
        }

        /// <summary>
        /// OnActivate, BeforeNext and the change handlers read discountTypeWrp.DiscountType, so the
        /// wrapper must hold a discount type before the page is shown.
        /// </summary>
        public DiscountSettingsPage(DiscountTypeWrp discountTypeWrp)
            : this()
        {
            this.discountTypeWrp = discountTypeWrp;
        }

        public override bool BeforeNext()
        {
            // Settings are written into the object before the base class decides whether to move
            // on, so they are applied even if base.BeforeNext returns false.
            ApplySettings();
            return base.BeforeNext();
        }

        public override void OnActivate(bool byNextButton)
        {
            var settingsForType = GetSettings();

            // Enabled comes straight from the table here; the update calls at the end can then
            // override it for by-card-number and selective application.
            foreach (var kvp in settingsForType.Third)
            {
                kvp.Key.CheckEdit.Enabled = kvp.Value;
            }

            if (IsNewDiscountType)
            {
                foreach (var kvp in settingsForType.Second)
                {
                    // Setting Checked raises CheckedChanged, so the handlers run during loading;
                    // the update calls below re-derive all dependent states once every value is in
                    // place.
                    kvp.Key.CheckEdit.Checked = kvp.Value;
                }
            }
            else
            {
                foreach (var kvp in settingsForType.Second)
                    kvp.Key.Get(discountTypeWrp.DiscountType, kvp.Key.CheckEdit);
            }

            // If the discount has no place list, the panel gets the list from DiscountManager
            // instead.
            discountPlacesPanel.SetData(discountTypeWrp.DiscountType?.DiscountPlaces ?? DiscountManagmentEngine.DiscountManager.GetDiscountPlaces());

            // Only card types load the digit count; for others the spin keeps its current value
            // and stays disabled because the card checkbox is unchecked and disabled.
            DiscountCardTypeNative discountCardNative = discountTypeWrp.DiscountType as DiscountCardTypeNative;
            if (discountCardNative != null)
                this.spinEditNumOfPrintedDigits.Value = discountCardNative.NumOfPrintedDigits;
            
            UpdateCheckEditCanApplyByCardNumberState();
            UpdateCheckEditCanBeAppliedSelectively();
            UpdateSpinEditNumOfPrintedDigitsState();
        }

        private Triplet<Type, Dictionary<PropertyInfo, bool>, Dictionary<PropertyInfo, bool>> GetSettings()
        {
            // Compares exact types, so a subclass of a listed type finds no row and Find returns
            // null.
            return editableParams.Find(t => t.First == discountTypeWrp.DiscountType.GetType());
        }

        private void ApplySettings()
        {
            var settingsForType = GetSettings();

            // Every property in the row is written, including disabled ones, which keep whatever
            // default or forced value the page last gave them.
            foreach (var kvp in settingsForType.Second)
                kvp.Key.Set(discountTypeWrp.DiscountType, kvp.Key.CheckEdit);

            IsNewDiscountType = false;
            
            // The panel's data replaces the discount's place list entirely.
            discountTypeWrp.DiscountType.DiscountPlaces = discountPlacesPanel.GetData();

            DiscountCardTypeNative discountCardNative = discountTypeWrp.DiscountType as DiscountCardTypeNative;
            if (discountCardNative != null)
                discountCardNative.NumOfPrintedDigits = (int)this.spinEditNumOfPrintedDigits.Value;
        }

        /// <summary>
        /// The card flag drives three dependents: by-card-number, the digit spin and selective
        /// application.
        /// </summary>
        private void checkEditIsCard_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCheckEditCanApplyByCardNumberState();
            UpdateSpinEditNumOfPrintedDigitsState();
            UpdateCheckEditCanBeAppliedSelectively();
        }

        /// <summary>
        /// The spin also depends on whether the card checkbox is enabled, so a table row that
        /// disables it disables the spin too.
        /// </summary>
        private void checkEditIsCard_EnabledChanged(object sender, EventArgs e)
        {
            UpdateSpinEditNumOfPrintedDigitsState();
        }

        private void checkEditIsManual_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCheckEditCanBeAppliedSelectively();
        }

        private void UpdateCheckEditCanApplyByCardNumberState()
        {
            // Example: unchecking card disables by-card-number and clears it, so ApplySettings
            // saves false for it.
            this.checkEditCanApplyByCardNumber.Enabled = this.checkEditIsCard.Checked;
            if (!this.checkEditIsCard.Checked)
                this.checkEditCanApplyByCardNumber.Checked = false;
        }
        
        private void UpdateCheckEditCanBeAppliedSelectively()
        {
            // Selective application is allowed only for card or manual discounts of a kind whose
            // table row lets it be changed. Otherwise it is forced off, so the saved flag stays false.
            if ((this.checkEditIsCard.Checked || this.checkEditIsManual.Checked) && GetSettings().Third[canBeAppliedSelectively])
            {
                // Example: for FlyerDiscountTypeNative the third table entry is false, so this
                // stays disabled and unchecked even with manual checked.
                this.checkEditCanBeAppliedSelectively.Enabled = true;
            }
            else
            {
                this.checkEditCanBeAppliedSelectively.Enabled = false;
                this.checkEditCanBeAppliedSelectively.Checked = false;
            }
        }

        private void UpdateSpinEditNumOfPrintedDigitsState()
        {
            // Example: a card type with card checked enables the spin; unchecking card disables
            // it.
            this.spinEditNumOfPrintedDigits.Enabled = this.checkEditIsCard.Enabled && this.checkEditIsCard.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, applies localized layout and captions from resources, and wires the
        /// three handlers that keep dependent controls in step.
        /// </summary>
        private void InitializeComponent()
        {
            Label labelCountOfPrintedDigits;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiscountSettingsPage));
            this.labelValidateInfo = new DevExpress.XtraEditors.LabelControl();
            this.checkEditIsManual = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditIsCard = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditIsAutomatic = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditIsCombinable = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditCanApplyByCardNumber = new DevExpress.XtraEditors.CheckEdit();
            this.spinEditNumOfPrintedDigits = new DevExpress.XtraEditors.SpinEdit();
            this.checkEditCanBeAppliedSelectively = new DevExpress.XtraEditors.CheckEdit();
            this.checkEditApplyBeforeExcludedVat = new DevExpress.XtraEditors.CheckEdit();
            this.discountPlacesPanel = new DiscountPlacesPanel();
            labelCountOfPrintedDigits = new Label();
            ((ISupportInitialize)(this.checkEditIsManual.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditIsCard.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditIsAutomatic.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditIsCombinable.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditCanApplyByCardNumber.Properties)).BeginInit();
            ((ISupportInitialize)(this.spinEditNumOfPrintedDigits.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditCanBeAppliedSelectively.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkEditApplyBeforeExcludedVat.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCountOfPrintedDigits
            // 
            resources.ApplyResources(labelCountOfPrintedDigits, "labelCountOfPrintedDigits");
            labelCountOfPrintedDigits.Name = "labelCountOfPrintedDigits";
            // 
            // labelValidateInfo
            // 
            resources.ApplyResources(this.labelValidateInfo, "labelValidateInfo");
            this.labelValidateInfo.Appearance.ForeColor = (System.Drawing.Color)resources.GetObject("labelValidateInfo.Appearance.ForeColor");
            this.labelValidateInfo.Appearance.Options.UseForeColor = true;
            this.labelValidateInfo.Name = "labelValidateInfo";
            // 
            // checkEditIsManual
            // 
            resources.ApplyResources(this.checkEditIsManual, "checkEditIsManual");
            this.checkEditIsManual.Name = "checkEditIsManual";
            this.checkEditIsManual.Properties.Caption = resources.GetString("checkEditIsManual.Properties.Caption");
            this.checkEditIsManual.CheckedChanged += new EventHandler(this.checkEditIsManual_CheckedChanged);
            // 
            // checkEditIsCard
            // 
            resources.ApplyResources(this.checkEditIsCard, "checkEditIsCard");
            this.checkEditIsCard.Name = "checkEditIsCard";
            this.checkEditIsCard.Properties.Caption = resources.GetString("checkEditIsCard.Properties.Caption");
            this.checkEditIsCard.CheckedChanged += new EventHandler(this.checkEditIsCard_CheckedChanged);
            this.checkEditIsCard.EnabledChanged += new EventHandler(this.checkEditIsCard_EnabledChanged);
            // 
            // checkEditIsAutomatic
            // 
            resources.ApplyResources(this.checkEditIsAutomatic, "checkEditIsAutomatic");
            this.checkEditIsAutomatic.Name = "checkEditIsAutomatic";
            this.checkEditIsAutomatic.Properties.Caption = resources.GetString("checkEditIsAutomatic.Properties.Caption");
            // 
            // checkEditIsCombinable
            // 
            resources.ApplyResources(this.checkEditIsCombinable, "checkEditIsCombinable");
            this.checkEditIsCombinable.Name = "checkEditIsCombinable";
            this.checkEditIsCombinable.Properties.Caption = resources.GetString("checkEditIsCombinable.Properties.Caption");
            // 
            // checkEditCanApplyByCardNumber
            // 
            resources.ApplyResources(this.checkEditCanApplyByCardNumber, "checkEditCanApplyByCardNumber");
            this.checkEditCanApplyByCardNumber.Name = "checkEditCanApplyByCardNumber";
            this.checkEditCanApplyByCardNumber.Properties.Caption = resources.GetString("checkEditCanApplyByCardNumber.Properties.Caption");
            // 
            // spinEditNumOfPrintedDigits
            // 
            resources.ApplyResources(this.spinEditNumOfPrintedDigits, "spinEditNumOfPrintedDigits");
            this.spinEditNumOfPrintedDigits.Name = "spinEditNumOfPrintedDigits";
            this.spinEditNumOfPrintedDigits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                new DevExpress.XtraEditors.Controls.EditorButton()});
            this.spinEditNumOfPrintedDigits.Properties.DisplayFormat.FormatString = "n0";
            this.spinEditNumOfPrintedDigits.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditNumOfPrintedDigits.Properties.EditFormat.FormatString = "n1";
            this.spinEditNumOfPrintedDigits.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spinEditNumOfPrintedDigits.Properties.Mask.EditMask = resources.GetString("spinEditNumOfPrintedDigits.Properties.Mask.EditMask");
            this.spinEditNumOfPrintedDigits.Properties.MaxValue = new decimal(new int[] {
                37,
                0,
                0,
                0});
            this.spinEditNumOfPrintedDigits.Properties.NullText = resources.GetString("spinEditNumOfPrintedDigits.Properties.NullText");
            // 
            // checkEditCanBeAppliedSelectively
            // 
            resources.ApplyResources(this.checkEditCanBeAppliedSelectively, "checkEditCanBeAppliedSelectively");
            this.checkEditCanBeAppliedSelectively.Name = "checkEditCanBeAppliedSelectively";
            this.checkEditCanBeAppliedSelectively.Properties.Caption = resources.GetString("checkEditCanBeAppliedSelectively.Properties.Caption");
            // 
            // checkEditApplyBeforeExcludedVat
            // 
            resources.ApplyResources(this.checkEditApplyBeforeExcludedVat, "checkEditApplyBeforeExcludedVat");
            this.checkEditApplyBeforeExcludedVat.Name = "checkEditApplyBeforeExcludedVat";
            this.checkEditApplyBeforeExcludedVat.Properties.Caption = resources.GetString("checkEditApplyBeforeExcludedVat.Properties.Caption");
            // 
            // discountPlacesPanel
            // 
            resources.ApplyResources(this.discountPlacesPanel, "discountPlacesPanel");
            this.discountPlacesPanel.Name = "discountPlacesPanel";
            // 
            // DiscountSettingsPage
            // 
            this.Appearance.BackColor = (System.Drawing.Color)resources.GetObject("DiscountSettingsPage.Appearance.BackColor");
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.checkEditApplyBeforeExcludedVat);
            this.Controls.Add(this.checkEditCanBeAppliedSelectively);
            this.Controls.Add(this.spinEditNumOfPrintedDigits);
            this.Controls.Add(labelCountOfPrintedDigits);
            this.Controls.Add(this.checkEditCanApplyByCardNumber);
            this.Controls.Add(this.checkEditIsCombinable);
            this.Controls.Add(this.checkEditIsAutomatic);
            this.Controls.Add(this.checkEditIsCard);
            this.Controls.Add(this.checkEditIsManual);
            this.Controls.Add(this.labelValidateInfo);
            this.Controls.Add(this.discountPlacesPanel);
            this.Name = "DiscountSettingsPage";
            ((ISupportInitialize)(this.checkEditIsManual.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditIsCard.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditIsAutomatic.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditIsCombinable.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditCanApplyByCardNumber.Properties)).EndInit();
            ((ISupportInitialize)(this.spinEditNumOfPrintedDigits.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditCanBeAppliedSelectively.Properties)).EndInit();
            ((ISupportInitialize)(this.checkEditApplyBeforeExcludedVat.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A nested helper shadowing System.Reflection's name within this class; it holds the two
        /// copy delegates and the checkbox they act on, and serves as the table's dictionary key.
        /// </summary>
        private class PropertyInfo
        {
            public Action<DiscountTypeNative, DevExpress.XtraEditors.CheckEdit> Get { get; private set; }
            public Action<DiscountTypeNative, DevExpress.XtraEditors.CheckEdit> Set { get; private set; }

            public DevExpress.XtraEditors.CheckEdit CheckEdit { get; set; }

            public PropertyInfo(Action<DiscountTypeNative, DevExpress.XtraEditors.CheckEdit> get, Action<DiscountTypeNative, DevExpress.XtraEditors.CheckEdit> set)
            {
                Get = get;
                Set = set;
            }
        }
    }
}
