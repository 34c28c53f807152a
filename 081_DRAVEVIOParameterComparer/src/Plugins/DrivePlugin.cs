/*
 * Adds a drop-down menu to the comparer host whose two items are bound to the host's read/write
 * and group-update commands, and enables those commands only when an OPC board is involved. Load
 * stores the host, subscribes to ParametersLoaded, builds the menu, binds the items and registers
 * the top menu with the host's menu extension site. Unload reverses the subscription, bindings and
 * registration, and Dispose then releases the items.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.ParameterComparer.Commands;
using DRAVEVIO.ParameterComparer.Properties;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
namespace DRAVEVIO.ParameterComparer.Plugins
{
    public class DrivePlugin : IParameterComparerPlugIn, System.IDisposable
    {
		private ToolStripMenuItem _piMenu;
		private ToolStripMenuItem _readMenu;
		private ToolStripMenuItem _writeMenu;
		private IParameterComparerHost _host;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// Each field is nulled after disposal, so a second Dispose call skips every block.
			if (_readMenu != null)
			{
				_readMenu.UnBind();
				_readMenu.Dispose();
				_readMenu = null;
			}
			if (_writeMenu != null)
			{
				_writeMenu.UnBind();
				_writeMenu.Dispose();
				_writeMenu = null;
			}
			// Only the two items were bound to commands, so the parent menu needs no UnBind.
			if (_piMenu != null)
			{
				_piMenu.Dispose();
				_piMenu = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(IParameterComparerHost host)
		{
			_host = host;
			_host.ParametersLoaded += OnParametersLoaded;
			// The items must be created here before the BindTo calls below use them.
			_setupSignMethod();
			_readMenu.BindTo(_host.Commands.GetCommand<ReadWriteParameterCommand>());
			_writeMenu.BindTo(_host.Commands.GetCommand<UpdateGroupCommand>());
			_host.UIExtensionSites.OfType<MenuExtensionSite>().SingleOrDefault().AddExtension(_piMenu);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Unload()
		{
			// Needs a prior Load, since _host and the menu items are only set there.
			_host.ParametersLoaded -= OnParametersLoaded;
			_readMenu.UnBind();
			_writeMenu.UnBind();
			_host.UIExtensionSites.OfType<MenuExtensionSite>().SingleOrDefault().RemoveExtension(_piMenu);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _setupSignMethod()
		{
			_piMenu = new ToolStripMenuItem();
			_readMenu = new ToolStripMenuItem();
			_writeMenu = new ToolStripMenuItem();
			_piMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
			{
								_readMenu,
								_writeMenu
			});
			_piMenu.Size = new Size(89, 20);
			_piMenu.Text = (string)Resources.DecodeString(1723);
			_readMenu.Size = new Size(152, 22);
			_readMenu.Text = Resources.GetText1();
			_readMenu.Image = Resources.GetImage6();
			_writeMenu.Size = new Size(152, 22);
			_writeMenu.Text = Resources.GetText2();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnParametersLoaded(object c, EventArgs e)
		{
			// Either side is enough: a non-OPC source compared against an OPC board target still
			// enables both commands.
			bool enabled = _host.Source is OPCBoardParameterSource || _host.Target is OPCBoardParameterSource;
			_host.Commands.GetCommand<ReadWriteParameterCommand>().CanExecute = enabled;
			_host.Commands.GetCommand<UpdateGroupCommand>().CanExecute = enabled;
		}
	}
}
