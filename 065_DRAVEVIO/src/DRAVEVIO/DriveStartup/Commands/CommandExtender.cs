/*
 * Lets Controls and ToolStripItems on a design surface carry a command id, wrapping each one in an
 * enabled-state binding that is stored per component. A binding is resolved against the command
 * repository either at once, if a repository is already assigned, or later when CommandRepository
 * is set, which binds every stored entry. Ids may therefore be set before the repository, and
 * assigning the repository resolves them all in one pass.
 */
using Bindings;
using CommandBindings;
using DriveStartup.Controls;
using DriveStartup.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;
using ToolStripBindings;

namespace DRAVEVIO.DriveStartup.Commands
{
    [DesignerSerializer(typeof(CommandExtenderSerializer), typeof(CodeDomSerializer)),
         ProvideProperty("CommandId", typeof(Component))]
    public class CommandExtender : Component, IExtenderProvider
    {
        /// <summary>
        /// Keyed by the extended object itself, so setting an id again for the same target replaces
        /// its earlier binding.
        /// </summary>
        private readonly Dictionary<object, CommandBinding> bindings;
        private ICommandRepository repository;
        private Type m_commandSource;

        public CommandExtender()
        {
            bindings = new Dictionary<object, CommandBinding>();
        }

        public bool CanExtend(object extendee)
        {
            return extendee is Control || extendee is ToolStripItem;
        }

        [TypeConverter(typeof(CommandSourceConverter)),
             DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(true)]
        public string GetCommandId(object target)
        {
            // Targets that were never given an id report an empty string rather than null.
            if (bindings.TryGetValue(target, out var bindingInfo))
                return bindingInfo.GetLabel();
            else
                return string.Empty;
        }

        [ TypeConverter(typeof(CommandSourceConverter)),
             Browsable(true),
             DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void SetCommandId(object target, string value)
        {
            var component = target as Component;
            // Objects that are not Components are ignored without error.
            if (component == null)
                return;
            var newBinding = new CommandBinding(ResolveTarget(component), value);
            // With no repository yet, the binding stays unresolved until OnRepositorySet runs.
            if (repository != null)
                Bind(newBinding);
            // Stored only after Bind succeeds, so if Bind throws, the target keeps its previous
            // binding.
            bindings[target] = newBinding;
        }

        private void Bind(CommandBinding info)
        {
            // An unknown label throws before SetCommand runs, leaving the binding without a
            // command.
            if (!repository.CommandExist(info.GetLabel()))
                throw new Exception(string.Format("#=qBlDs5bLgyvq3lEwmCSI!#", info.GetLabel()));
            info.SetCommand(repository.GetCommand(info.GetLabel()));
        }

        private SiteAwareComponent ResolveTarget(object target)
        {
            if (target is Control)
                return new EnabledControlBinding((Control)target);
            else if (target is ToolStripItem)
                return new ToolStripEnabledBinder((ToolStripItem)target);
            else
                throw new ArgumentException("#=qtLPAu_HE2idyvtpIIZA33I_3D#", "#=qBaMBuW_fmInjJLh0Ruk=#");
        }

        [Browsable(false)]
        public ICommandRepository CommandRepository
        {
            get => repository;
            set
            {
                repository = value;
                OnRepositorySet();
            }
        }
        [TypeConverter(typeof(TypeNameConverter)), Browsable(true)]
        public Type CommandSource
        {
            get => m_commandSource;
            // The value is only stored here; TypeNameConverter turns a type-name string into the
            // Type.
            set => m_commandSource = value;
        }

        private void OnRepositorySet()
        {
            foreach (var info in bindings.Values)
            {
                // Bindings are resolved in dictionary order, and if one throws, those after it
                // stay unbound.
                Bind(info);
            }
        }

        [Browsable(false)]
        internal IEnumerable<CommandBinding> Bindings => bindings.Values;

        private class TypeNameConverter : System.ComponentModel.TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Type.GetType returns null when the name cannot be resolved, so an unknown name
                // yields a null CommandSource.
                if(value is string s)
                    return Type.GetType(s);
                return base.ConvertFrom(context, culture, value);
            }
        }
    }
}
