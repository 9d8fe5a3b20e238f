/*
 * A wizard page that shows whether a discount type can be activated and records the user's choice.
 * When the page is entered with Next, it either pre-checks an enabled Activate box or disables it
 * and lists the reasons from DeactiveReasons. Leaving with Next writes the box's state into
 * DiscountType.Activated.
 */
using DevExpress.XtraEditors;
using Brarovo.Common;
using Brarovo.Plugin.DiscountSystem.Properties;
using Brarovo.UI.Common.Controls.WizardControl;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace Brarovo.Plugin.DiscountSystem
{
    public class DiscountActivationPage : WizardPage
    {
        private readonly DiscountTypeWrp discountTypeWrp;
        private IContainer components;
        private CheckEdit checkActivate;
        private MemoEdit memoReasons;
        private LabelControl labelReasons;

        /// <summary>
        /// Leaves discountTypeWrp null; the page then depends on the other constructor having been
        /// used before OnActivate or BeforeNext run.
        /// </summary>
        public DiscountActivationPage()
        {
            InitializeComponent();
        }

        public DiscountActivationPage(DiscountTypeWrp discountTypeWrp)
            : this()
        {
            this.discountTypeWrp = discountTypeWrp;
        }

        public override bool BeforeNext()
        {
            ApplySettings();
            return base.BeforeNext();
        }

        public override void OnActivate(bool byNextButton)
        {
            // Returning with Back, or a missing DiscountType, leaves the controls as they were, so
            // an earlier choice is not reset.
            if (byNextButton && discountTypeWrp.DiscountType != null)
            {
                if (discountTypeWrp.CanBeActivated)
                {
                    this.checkActivate.Checked = true;
                    this.checkActivate.Enabled = true;

                    this.memoReasons.Visible = false;
                    this.labelReasons.Visible = false;
                }
                else
                {
                    this.checkActivate.Checked = false;
                    this.checkActivate.Enabled = false;

                    this.memoReasons.Visible = true;
                    this.labelReasons.Visible = true;
                    // Each reason is followed by an empty line. For example, two reasons give four
                    // memo lines: reason, blank, reason, blank.
                    List<string> reasonLines = new List<string>();
                    foreach (int reasonId in discountTypeWrp.DeactiveReasons.Keys)
                    {
                        reasonLines.Add(discountTypeWrp.DeactiveReasons[reasonId]);
                        reasonLines.Add(string.Empty);
                    }
                    this.memoReasons.Lines = reasonLines.ToArray();
                }
            }
        }

        #region Private Methods

        /// <summary>
        /// Задать признак активности скидки
        /// </summary>
        private void ApplySettings()
        {
            // Runs on every Next. When activation is not possible the box was cleared and
            // disabled, so Activated is written as false.
            discountTypeWrp.DiscountType.Activated = checkActivate.Checked;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiscountActivationPage));
            this.checkActivate = new CheckEdit();
            this.memoReasons = new MemoEdit();
            this.labelReasons = new LabelControl();
            ((ISupportInitialize)(this.checkActivate.Properties)).BeginInit();
            ((ISupportInitialize)(this.memoReasons.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // checkActivate
            // 
            resources.ApplyResources(this.checkActivate, "checkActivate");
            this.checkActivate.Name = "checkActivate";
            this.checkActivate.Properties.Caption = resources.GetString("checkActivate.Properties.Caption");
            // 
            // memoReasons
            // 
            resources.ApplyResources(this.memoReasons, "memoReasons");
            this.memoReasons.Name = "memoReasons";
            // 
            // labelReasons
            // 
            resources.ApplyResources(this.labelReasons, "labelReasons");
            this.labelReasons.Name = "labelReasons";
            // 
            // DiscountActivationPage
            // 
            this.Appearance.BackColor = Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelReasons);
            this.Controls.Add(this.memoReasons);
            this.Controls.Add(this.checkActivate);
            this.Name = "DiscountActivationPage";
            ((ISupportInitialize)(this.checkActivate.Properties)).EndInit();
            ((ISupportInitialize)(this.memoReasons.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
