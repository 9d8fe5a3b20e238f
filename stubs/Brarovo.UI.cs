// Stand-in for the host's UI libraries (the back-office program's, not to be had here): message
// boxes, the design-time check, its strings, the edit-record base of the plug-in's models, and the
// wizard page with the wizard frame that shows the pages.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Brarovo.UI.Common.EditRecords;
using DevExpress.Utils;
using DevExpress.XtraEditors.DXErrorProvider;

namespace Brarovo.UI
{
    public static class GuiUtil
    {
        public static void ShowErrorMessage(IWin32Window owner, string text)
        {
            MessageBox.Show(owner, text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

namespace Brarovo.Windows.Forms.Helper
{
    public static class VsHelper
    {
        public static bool IsDesigntime
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }
    }
}

namespace Brarovo.UI.Common.Properties
{
    public static class Resources
    {
        public static string DiscountEditFormCaptionTemplate
        {
            get { return "Discount card: {0}"; }
        }
    }
}

namespace Brarovo.UI.Common.EditRecords
{
    /// <summary>
    /// Base of an edit model: tells the bindings of each change and the error provider of each
    /// property's error, as GetPropertyError gives it.
    /// </summary>
    public abstract class EditRecord : INotifyPropertyChanged, IDataErrorInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Fills info with the error of the named property; an empty name means all.</summary>
        public virtual void GetPropertyError(string propertyName, ErrorInfo info)
        {
        }

        public ErrorInfo ValidateData()
        {
            return GetError(string.Empty);
        }

        protected bool IsProperty<T>(Expression<Func<T>> property, string propertyName)
        {
            return string.IsNullOrEmpty(propertyName) || ((MemberExpression)property.Body).Member.Name == propertyName;
        }

        internal void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private ErrorInfo GetError(string propertyName)
        {
            var info = new ErrorInfo();
            GetPropertyError(propertyName, info);
            return info;
        }

        string IDataErrorInfo.this[string columnName]
        {
            get { return GetError(columnName).ErrorText; }
        }

        string IDataErrorInfo.Error
        {
            get { return ValidateData().ErrorText; }
        }
    }
}

namespace Brarovo.UI.Validation
{
    public static class EditRecordExtensions
    {
        /// <summary>
        /// Sets a property of the record unless isSame says it holds that value already, then tells
        /// the bindings that the calling property changed.
        /// </summary>
        public static void Changed(this EditRecord record, Func<bool> isSame, Action set, [CallerMemberName] string propertyName = null)
        {
            if (isSame())
                return;
            set();
            record.OnPropertyChanged(propertyName);
        }
    }
}

namespace Brarovo.UI.Common.Controls.WizardControl
{
    public class WizardPage : UserControl
    {
        public WizardPage()
        {
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; private set; }

        /// <summary>Called on Next or Finish; the wizard moves on only when it returns true.</summary>
        public virtual bool BeforeNext()
        {
            return true;
        }

        /// <summary>Called when the page is shown, by Next (or at the start) or by Back.</summary>
        public virtual void OnActivate(bool byNextButton)
        {
        }
    }

    /// <summary>
    /// The host's wizard frame: shows its pages one at a time with Back and Next, Finish on the
    /// last page; Finish closes it with OK.
    /// </summary>
    public class WizardForm : Form
    {
        private readonly WizardPage[] pages;
        private readonly Button backButton = new Button { Text = "< Back" };
        private readonly Button nextButton = new Button();
        private int current = -1;

        public WizardForm(params WizardPage[] pages)
        {
            this.pages = pages;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            buttons.Controls.Add(nextButton);
            buttons.Controls.Add(backButton);
            Controls.Add(buttons);
            ClientSize = new Size(pages.Max(p => p.Width), pages.Max(p => p.Height) + buttons.Height);
            backButton.Click += (sender, e) => ShowPage(current - 1, false);
            nextButton.Click += (sender, e) => Next();
            ShowPage(0, true);
        }

        private void Next()
        {
            if (!pages[current].BeforeNext())
                return;
            if (current == pages.Length - 1)
                DialogResult = DialogResult.OK;
            else
                ShowPage(current + 1, true);
        }

        private void ShowPage(int index, bool byNextButton)
        {
            if (current >= 0)
                Controls.Remove(pages[current]);
            current = index;
            pages[index].Dock = DockStyle.Fill;
            Controls.Add(pages[index]);
            pages[index].BringToFront();
            backButton.Enabled = index > 0;
            nextButton.Text = index == pages.Length - 1 ? "Finish" : "Next >";
            pages[index].OnActivate(byNextButton);
        }
    }
}
