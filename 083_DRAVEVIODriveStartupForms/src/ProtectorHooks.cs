namespace DRAVEVIO.DriveStartup.Forms
{
    // The protector's per-instance start-up hooks that the constructors call. The protector's code is not
    // in the tree: the hooks are declared here and left without a body, so the calls do nothing.
    partial class DataGridViewColumn { partial void InitializeOpaque(); }
    partial class DataGridViewColumnHeaderCell { partial void InitializeOpaque(); }
    partial class DataGridViewComboBoxCell { partial void InitializeOpaque(); }
    partial class DataGridViewComboBoxColumn { partial void InitializeOpaque(); }
    partial class DataGridViewComboBoxEditingControl { partial void InitializeOpaque(); }
    partial class DataGridViewElement { partial void InitializeOpaque(); }
    partial class DataGridViewHeaderCell { partial void InitializeOpaque(); }
    partial class DataGridViewImageCell { partial void InitializeOpaque(); }
    partial class DataGridViewImageColumn { partial void InitializeOpaque(); }
    partial class DataGridViewLinkCell { partial void InitializeOpaque(); }
    partial class DataGridViewLinkColumn { partial void InitializeOpaque(); }
    partial class DataGridViewRow { partial void InitializeOpaque(); }
    partial class DataGridViewRowHeaderCell { partial void InitializeOpaque(); }
    partial class DataGridViewTextBoxCell { partial void InitializeOpaque(); }
    partial class DataGridViewTextBoxColumn { partial void InitializeOpaque(); }
    partial class DataGridViewTextBoxEditingControl { partial void InitializeOpaque(); }
    partial class DataGridViewTopLeftHeaderCell { partial void InitializeOpaque(); }
    partial class DateTimePicker { partial void InitializeOpaque(); }
    partial class DomainUpDown { partial void InitializeOpaque(); }
    partial class FlowLayoutPanel { partial void InitializeOpaque(); }
    partial class FontDialog { partial void InitializeOpaque(); }
    partial class FormBase { partial void InitializeOpaque(); }
    partial class FormCollection { partial void InitializeOpaque(); }
    partial class GroupBox { partial void InitializeOpaque(); }
    partial class HScrollBar { partial void InitializeOpaque(); }
    partial class HelpProvider { partial void InitializeOpaque(); }
    partial class ImageIndexConverter { partial void InitializeOpaque(); }
    partial class Label { static partial void GsTsEr69p3PVm7COXWa(Label label); }
    partial class TextBox { static partial void MYBZuH64Zab2M0qXQyA(TextBox textBox); }
}
