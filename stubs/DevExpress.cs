// Stand-in for the DevExpress WinForms controls (not to be had here): thin editors on the WinForms
// controls that Mono runs, with only the members the plug-in touches.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils
{
    /// <summary>
    /// The stub has only None and Numeric, while the DevExpress FormatType enum also has DateTime
    /// and Custom.
    /// </summary>
    public enum FormatType
    {
        None,
        Numeric
    }

    public class FormatInfo
    {
        public string FormatString { get; set; }
        public FormatType FormatType { get; set; }
    }

    /// <summary>
    /// Colors of a control; each takes effect on the control once its Options flag is set.
    /// </summary>
    public class AppearanceObject
    {
        private readonly Control owner;
        private Color backColor;
        private Color foreColor;

        public AppearanceObject(Control owner)
        {
            this.owner = owner;
            Options = new AppearanceOptions(this);
        }

        public AppearanceOptions Options { get; private set; }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Apply(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Apply(); }
        }

        internal void Apply()
        {
            if (Options.UseBackColor)
                owner.BackColor = backColor;
            if (Options.UseForeColor)
                owner.ForeColor = foreColor;
        }
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject appearance;
        private bool useBackColor;
        private bool useForeColor;

        public AppearanceOptions(AppearanceObject appearance)
        {
            this.appearance = appearance;
        }

        public bool UseBackColor
        {
            get { return useBackColor; }
            set { useBackColor = value; appearance.Apply(); }
        }

        public bool UseForeColor
        {
            get { return useForeColor; }
            set { useForeColor = value; appearance.Apply(); }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public class EditorButton
    {
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>An editor's Properties; the designer code brackets their setup with BeginInit/EndInit.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        /// <summary>
        /// These do nothing in this stub; the DevExpress RepositoryItem holds back updates of its
        /// editor between BeginInit and EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckEdit owner;

        public RepositoryItemCheckEdit(CheckEdit owner)
        {
            this.owner = owner;
        }

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        private readonly SpinEdit owner;

        /// <summary>
        /// Buttons, DisplayFormat, EditFormat, Mask and NullText are only stored here and nothing
        /// reads them, so unlike the DevExpress SpinEdit they neither format the shown value nor
        /// limit what can be typed.
        /// </summary>
        public RepositoryItemSpinEdit(SpinEdit owner)
        {
            this.owner = owner;
            Buttons = new List<EditorButton>();
            DisplayFormat = new FormatInfo();
            EditFormat = new FormatInfo();
            Mask = new MaskProperties();
        }

        public List<EditorButton> Buttons { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }
        public FormatInfo EditFormat { get; private set; }
        public MaskProperties Mask { get; private set; }
        public string NullText { get; set; }

        public decimal MaxValue
        {
            get { return owner.Maximum; }
            set { owner.Maximum = value; }
        }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
    }

    /// <summary>
    /// Here TextEdit is a plain TextBox and its Properties carry no settings, unlike the DevExpress
    /// editor with its masks and EditValue.
    /// </summary>
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new RepositoryItem();
        }

        public RepositoryItem Properties { get; private set; }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Vertical;
        }
    }

    public class SimpleButton : Button
    {
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; private set; }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; private set; }
    }

    public class SpinEdit : NumericUpDown
    {
        public SpinEdit()
        {
            Properties = new RepositoryItemSpinEdit(this);
        }

        public RepositoryItemSpinEdit Properties { get; private set; }

        /// <summary>A value out of range is brought to the nearest bound, as Properties.MaxValue says.</summary>
        public new decimal Value
        {
            get { return base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    /// <summary>
    /// Only None and Critical exist here, while the DevExpress ErrorType also has Warning,
    /// Information and other levels.
    /// </summary>
    public enum ErrorType
    {
        None,
        Critical
    }

    public class ErrorInfo
    {
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    /// <summary>
    /// Shows the errors of the data source's current item (IDataErrorInfo) beside the editors in
    /// ContainerControl that are bound to it, each time a property changes: a red mark with the
    /// error as its tool tip.
    /// </summary>
    public class DXErrorProvider : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, Label> marks = new Dictionary<Control, Label>();
        private readonly ToolTip toolTip = new ToolTip();
        private BindingSource dataSource;

        public ContainerControl ContainerControl { get; set; }

        public BindingSource DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                value.DataSourceChanged += (sender, e) =>
                {
                    var item = value.DataSource as INotifyPropertyChanged;
                    if (item != null)
                        item.PropertyChanged += (s, args) => UpdateErrors(ContainerControl);
                    UpdateErrors(ContainerControl);
                };
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private void UpdateErrors(Control parent)
        {
            var errorInfo = DataSource.Current as IDataErrorInfo;
            if (parent == null || errorInfo == null)
                return;
            foreach (var control in parent.Controls.Cast<Control>().Except(marks.Values).ToList())
            {
                var errors = control.DataBindings.Cast<Binding>()
                    .Where(b => b.DataSource == DataSource)
                    .Select(b => errorInfo[b.BindingMemberInfo.BindingField])
                    .Where(e => !string.IsNullOrEmpty(e))
                    .ToList();
                if (errors.Count > 0)
                    ShowError(control, string.Join(Environment.NewLine, errors));
                else if (marks.ContainsKey(control))
                    marks[control].Visible = false;
                UpdateErrors(control);
            }
        }

        private void ShowError(Control control, string text)
        {
            Label mark;
            if (!marks.TryGetValue(control, out mark))
            {
                mark = new Label { Text = "!", TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White, BackColor = Color.Red, Size = new Size(14, 14) };
                marks.Add(control, mark);
                ContainerControl.Controls.Add(mark);
                control.LocationChanged += (sender, e) => Place(control, mark);
                control.SizeChanged += (sender, e) => Place(control, mark);
            }
            toolTip.SetToolTip(mark, text);
            Place(control, mark);
            mark.Visible = true;
            mark.BringToFront();
        }

        private void Place(Control control, Label mark)
        {
            var location = new Point(control.Right + 2, control.Top + (control.Height - mark.Height) / 2);
            for (var parent = control.Parent; parent != null && parent != ContainerControl; parent = parent.Parent)
                location.Offset(parent.Location);
            mark.Location = location;
        }
    }
}
