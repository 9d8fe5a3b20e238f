/*
 * A dialog for creating or editing a system discount's name, cheque text and
 * apply-before-excluded-VAT flag. Its editors are bound through a BindingSource to a
 * DiscountEditModel. Save stops on a critical validation result. Otherwise it creates a discount
 * through DiscountManagmentEngine.DiscountManager when the model has no DiscountType, or updates
 * the existing one, and then closes with OK. The model reports blank names as critical errors and,
 * for the default card discount, disables both name editors.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Brarovo.Common;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using JetBrains.Annotations;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Plugin.DiscountSystem.Properties;
using Brarovo.UI;
using Brarovo.UI.Common.EditRecords;
using Brarovo.UI.Validation;
using Brarovo.Windows.Forms.Helper;

namespace Brarovo.Plugin.DiscountSystem.BraratroCardSettings
{
    public class DiscountEditForm : Form
    {
        private readonly DiscountEditModel model;
        private IContainer components;
        private TextEdit nameTextEdit;
        private Label nameLabel;
        private Label nameInCheckLabel;
        private TextEdit nameInCheckTextEdit;
        private SimpleButton cancelSimpleButton;
        private SimpleButton saveSimpleButton;
        private BindingSource bindingSource;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider;
        private TableLayoutPanel tableLayoutPanel;
        private CheckEdit checkEditApplyBeforeExcludedVat;

        /// <summary>
        /// In the designer the constructor returns once the controls are built. At run time the
        /// binding source switches from the model type set in InitializeComponent to this model
        /// instance, which fills the editors.
        /// </summary>
        public DiscountEditForm([NotNull]DiscountEditModel model)
        {
            InitializeComponent();
            if (VsHelper.IsDesigntime)
                return;

            this.model = model;
            this.bindingSource.DataSource = model;
        }

        private void saveSimpleButton_Click(object sender, EventArgs e)
        {
            // Only ErrorType.Critical blocks the save; any other error type falls through to
            // saving.
            ErrorInfo info = model.ValidateData();
            if (info.ErrorType == ErrorType.Critical)
            {
                GuiUtil.ShowErrorMessage(this, info.ErrorText);
                return;
            }
            // A null DiscountType means the model came from the parameterless constructor. The
            // discount created here is stored back in the model, so the caller can read it after
            // the dialog returns OK.
            if (model.DiscountType == null)
                model.DiscountType = DiscountManagmentEngine.DiscountManager.CreateNewBraratroCard51Discount(
                    model.DiscountName,
                    model.TextInCheque,
                    model.ApplyBeforeExcludedVat);
            else
            {
                // The existing discount object is passed back with the edited values; the model's
                // reference to it is kept.
                DiscountManagmentEngine.DiscountManager.UpdateSystemDiscount(
                    model.DiscountType,
                    model.DiscountName,
                    model.TextInCheque,
                    model.ApplyBeforeExcludedVat);
            }
            // The caller sees OK only after a successful save; the early return on a critical
            // error leaves the form open.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void DiscountEditForm_Load(object sender, EventArgs e)
        {
            // For a new discount DiscountName is null, and string.Format puts an empty string in
            // its place in the caption.
            Text = string.Format(UI.Common.Properties.Resources.DiscountEditFormCaptionTemplate, model.DiscountName);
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
        /// The text and check bindings use OnPropertyChanged, so each edit reaches the model as it
        /// is made, and both text boxes take Enabled from NamesEnabled. Enter runs Save through
        /// AcceptButton. Cancel or Esc closes with DialogResult.Cancel without calling the manager,
        /// but edits already pushed into the model stay there.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DiscountEditForm));
            this.nameTextEdit = new TextEdit();
            this.bindingSource = new BindingSource();
            this.nameLabel = new Label();
            this.nameInCheckLabel = new Label();
            this.nameInCheckTextEdit = new TextEdit();
            this.cancelSimpleButton = new SimpleButton();
            this.saveSimpleButton = new SimpleButton();
            this.dxErrorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.checkEditApplyBeforeExcludedVat = new CheckEdit();
            ((ISupportInitialize)(this.nameTextEdit.Properties)).BeginInit();
            ((ISupportInitialize)(this.bindingSource)).BeginInit();
            ((ISupportInitialize)(this.nameInCheckTextEdit.Properties)).BeginInit();
            ((ISupportInitialize)(this.dxErrorProvider)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this.checkEditApplyBeforeExcludedVat.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // nameTextEdit
            // 
            this.tableLayoutPanel.SetColumnSpan(this.nameTextEdit, 3);
            this.nameTextEdit.DataBindings.Add(new Binding("Text", this.bindingSource, "DiscountName", true, DataSourceUpdateMode.OnPropertyChanged));
            this.nameTextEdit.DataBindings.Add(new Binding("Enabled", this.bindingSource, "NamesEnabled", true));
            resources.ApplyResources(this.nameTextEdit, "nameTextEdit");
            this.nameTextEdit.Name = "nameTextEdit";
            // 
            // bindingSource
            // 
            this.bindingSource.DataSource = typeof(DiscountEditModel);
            // 
            // nameLabel
            // 
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.Name = "nameLabel";
            // 
            // nameInCheckLabel
            // 
            resources.ApplyResources(this.nameInCheckLabel, "nameInCheckLabel");
            this.nameInCheckLabel.Name = "nameInCheckLabel";
            // 
            // nameInCheckTextEdit
            // 
            this.tableLayoutPanel.SetColumnSpan(this.nameInCheckTextEdit, 3);
            this.nameInCheckTextEdit.DataBindings.Add(new Binding("Text", this.bindingSource, "TextInCheque", true, DataSourceUpdateMode.OnPropertyChanged));
            this.nameInCheckTextEdit.DataBindings.Add(new Binding("Enabled", this.bindingSource, "NamesEnabled", true));
            resources.ApplyResources(this.nameInCheckTextEdit, "nameInCheckTextEdit");
            this.nameInCheckTextEdit.Name = "nameInCheckTextEdit";
            // 
            // cancelSimpleButton
            // 
            resources.ApplyResources(this.cancelSimpleButton, "cancelSimpleButton");
            this.cancelSimpleButton.DialogResult = DialogResult.Cancel;
            this.cancelSimpleButton.Name = "cancelSimpleButton";
            // 
            // saveSimpleButton
            // 
            resources.ApplyResources(this.saveSimpleButton, "saveSimpleButton");
            this.saveSimpleButton.Name = "saveSimpleButton";
            this.saveSimpleButton.Click += new EventHandler(this.saveSimpleButton_Click);
            // 
            // dxErrorProvider
            // 
            this.dxErrorProvider.ContainerControl = this;
            this.dxErrorProvider.DataSource = this.bindingSource;
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.checkEditApplyBeforeExcludedVat, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.nameLabel, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.nameTextEdit, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.nameInCheckLabel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.nameInCheckTextEdit, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.cancelSimpleButton, 3, 3);
            this.tableLayoutPanel.Controls.Add(this.saveSimpleButton, 2, 3);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // checkEditApplyBeforeExcludedVat
            // 
            this.tableLayoutPanel.SetColumnSpan(this.checkEditApplyBeforeExcludedVat, 4);
            this.checkEditApplyBeforeExcludedVat.DataBindings.Add(new Binding("Checked", this.bindingSource, "ApplyBeforeExcludedVat", true, DataSourceUpdateMode.OnPropertyChanged));
            resources.ApplyResources(this.checkEditApplyBeforeExcludedVat, "checkEditApplyBeforeExcludedVat");
            this.checkEditApplyBeforeExcludedVat.Name = "checkEditApplyBeforeExcludedVat";
            this.checkEditApplyBeforeExcludedVat.Properties.Caption = resources.GetString("checkEditApplyBeforeExcludedVat.Properties.Caption");
            // 
            // DiscountEditForm
            // 
            this.AcceptButton = this.saveSimpleButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelSimpleButton;
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "DiscountEditForm";
            this.Load += new EventHandler(this.DiscountEditForm_Load);
            ((ISupportInitialize)(this.nameTextEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.bindingSource)).EndInit();
            ((ISupportInitialize)(this.nameInCheckTextEdit.Properties)).EndInit();
            ((ISupportInitialize)(this.dxErrorProvider)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this.checkEditApplyBeforeExcludedVat.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }

    public sealed class DiscountEditModel : EditRecord
    {
        /// <summary>
        /// Starts as true, so a model made for a new discount always has editable names.
        /// </summary>
        private readonly bool namesEnabled = true;
        [CanBeNull]
        private DiscountTypeNative discountType;
        private string discountName;
        private string textInCheque;
        private bool applyBeforeExcludedVat;

	    /// <summary>
		/// Активна ли возможность менять название скидки
		/// </summary>
		public bool NamesEnabled
		{
			get { return namesEnabled; }
		}

		/// <summary>
		/// Конструктор для создания модели для открытия на редактирование выбранной пользователем дисконтной карты
		/// </summary>
		/// <param name="discountType">Выбранный пользователем тип дисконтной карты</param>
        public DiscountEditModel([NotNull] DiscountTypeNative discountType)
        {
            this.discountName = discountType.Name;
            this.textInCheque = discountType.ShortName;
	        this.applyBeforeExcludedVat = discountType.ApplyBeforeExcludedVat;
            var specDiscount = discountType as DiscountCardTypeNative;
            // Names are locked only for a DiscountCardTypeNative whose
            // IsDefaultBraratroCard51Discount is true; any other discount type stays editable.
            this.namesEnabled = (specDiscount == null || !specDiscount.IsDefaultBraratroCard51Discount);
            this.discountType = discountType;
        }

        /// <summary>
        /// Конструктор для создания модели для создания новой дисконтной карты
        /// </summary>
        public DiscountEditModel() { }

        public string DiscountName
        {
            get { return discountName; }
            set { this.Changed(() => DiscountName == value, () => discountName = value); }
        }

        public string TextInCheque
        {
            get { return textInCheque; }
            set { this.Changed(() => TextInCheque == value, () => textInCheque = value); }
        }

        public bool ApplyBeforeExcludedVat
        {
            get { return applyBeforeExcludedVat; }
            set { this.Changed(() => ApplyBeforeExcludedVat == value, () => applyBeforeExcludedVat = value); }
        }

        [CanBeNull]
        public DiscountTypeNative DiscountType
        {
            get { return discountType; }
            // The setter is a plain assignment with no Changed notification; the save handler uses
            // it to record a newly created discount.
            set { discountType = value; }
        }

        /// <summary>
        /// Each property is checked on its own, so one call fills info for whichever name matches
        /// propertyName. Null, empty or whitespace text is marked Critical, the severity the form's
        /// save handler stops on.
        /// </summary>
        public override void GetPropertyError(string propertyName, ErrorInfo info)
        {
            if (IsProperty(() => DiscountName, propertyName))
            {
                if (DiscountName.IsNullOrWhiteSpace())
                {
                    info.ErrorType = ErrorType.Critical;
                    info.ErrorText = Resources.NameMustBeNotEmpty;
                }
            }
            if (IsProperty(() => TextInCheque, propertyName))
            {
                if (TextInCheque.IsNullOrWhiteSpace())
                {
                    info.ErrorType = ErrorType.Critical;
                    info.ErrorText = Resources.ShortNameMustBeNotEmpty;
                }
            }
        }
    }
}
