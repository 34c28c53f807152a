/*
 * Hosts a WPF script editor that compiles the editor's text and runs the result against a drive,
 * with compiler and script output shown in one shared output area. Run saves the editor text to a
 * temporary file, and BinCompile compiles it to a sibling .vdf file. A BackgroundWorker then
 * executes it through BinRun, which reaches the UI only via Dispatcher.BeginInvoke. CanExecute
 * handlers enable Run and Abort from the runner state and a flag set by the worker, and
 * PostProcess makes WPF re-evaluate them when a run ends.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace MacroModule
{
	/// <summary>
	/// Interaction logic for MacroWindow.xaml
	/// </summary>
	public partial class MacroWindow : IView
	{
		/// <summary>
		/// Command for aborting a script
		/// </summary>
		public static RoutedCommand AbortCommand = new RoutedCommand();

		/// <summary>
		/// Command for clearing script output
		/// </summary>
		public static RoutedCommand ClearCommand = new RoutedCommand();

		/// <summary>
		/// Command for starting a script
		/// </summary>
		public static RoutedCommand RunCommand = new RoutedCommand();

		/// <summary>
		/// Command for saving script output
		/// </summary>
		public static RoutedCommand SaveOutputCommand = new RoutedCommand();
		private readonly IMacroOutput _macroOutput;
		private event EventHandler<ContentActiveEventArgs> m_activityChanged;
		private readonly ICompilerOutput _compilerOutput;
		private bool m_isActive;
		private readonly IMacroRun _macroRun;
        private readonly IMacroCompiler _macroCompiler;
        private readonly MacroOutText _macroOut;
		/// <summary>
		/// Set and cleared on the background thread in BinRun and read on the UI thread by
		/// AbortCanExecute, so Abort is enabled only while this window's worker is inside
		/// macroRun.Run.
		/// </summary>
		private bool _Macro_Running;
		private readonly IRepository _repository;
		private readonly IServer _server;
		private readonly string _driveName;
		private readonly int _channel;
		private readonly int _drivenode;
		private readonly IDriveService _driveservice;
		private readonly ILocalizationProvider _localization;
		private readonly ICustomLogger _logger;
		private string m_moduleName;
		private Func<object> _reconnectWindow;
		private Func<object> _disconnectDataSource;
		private bool focus;

		/// <summary>
		///  Macro Window used in DRIVE-Client
		/// </summary>
		/// <param name="macroCompiler">MacroManager object</param>
		/// <param name="macroRun">MacroRun object</param>
		/// <param name="repository">Repository object</param>
		/// <param name="server">Server object</param>
		/// <param name="driveName">String with drive name</param>
		/// <param name="channel">Channel of drive</param>
		/// <param name="drivenode">Number of drive</param>
		/// <param name="driveservice">Driveservice object used in DRIVE-Client</param>
		/// <param name="localization">ILocalizationProvider object</param>
		/// <param name="logger">ILogger object</param>
		public MacroWindow(IMacroCompiler macroCompiler, IMacroRun macroRun, IRepository repository, IServer server, string driveName, int channel, int drivenode, IDriveService driveservice, ILocalizationProvider localization, ICustomLogger logger)
		{
			InitializeComponent();

			_macroRun = macroRun;
			_repository = repository;
			_server = server;

			_driveName = driveName;
			_channel = channel;
			_drivenode = drivenode;
			_driveservice = driveservice;
			_logger = logger;
			_localization = localization;

			_macroCompiler = macroCompiler;

			// The output wrapper must exist before the two output sinks below, which both wrap
			// this same instance, so compiler messages and script output share one output text.
			_macroOut = new MacroOutText(macroOutputTextBox);
			DataContext = _macroOut;

			_compilerOutput = new CompilerOutput(_macroOut);
			_macroOutput = new MacroOutput(_macroOut);

			// Add command bindings
			var binding = new CommandBinding(RunCommand, RunExecuted, RunCanExecute);
			this.CommandBindings.Add(binding);

			binding = new CommandBinding(AbortCommand, AbortExecuted, AbortCanExecute);
			CommandBindings.Add(binding);

			binding = new CommandBinding(ClearCommand, ClearExecuted, CanAlwaysExecute);
			CommandBindings.Add(binding);

			binding = new CommandBinding(SaveOutputCommand, SaveOutputExecuted, CanAlwaysExecute);
			CommandBindings.Add(binding);

			//Subscribe to language-event change
			if (_localization != null)
			{
				_localization.LanguageChanging += OnLanguageChanging;
				// Called once with null arguments so the current translations are applied
				// immediately; the handler ignores both arguments.
				OnLanguageChanging(null, null);
				// Dispose only receives a detach delegate when localization exists, so without it
				// the Dispose property stays null.
				Dispose = DetachLocalization;
			}
		}

		private void CanAlwaysExecute(object e, CanExecuteRoutedEventArgs o)
		{
			o.CanExecute = true;
		}
	  
		private void OpenExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var dialog = new Microsoft.Win32.OpenFileDialog {Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*"};

			var res = dialog.ShowDialog();

			// ShowDialog returns a nullable bool, and only an explicit true loads the file.
			if (res.HasValue && ((bool)res))
			{
				var fileStream = File.Open(dialog.FileName, FileMode.Open, FileAccess.Read);

				// The range spans the whole document, so loading into it replaces all existing
				// editor content with the file's plain text.
				var macroData = new TextRange(macroEditor.Document.ContentStart, macroEditor.Document.ContentEnd);

				try
				{
					macroData.Load(fileStream, DataFormats.Text);
				}
				finally
				{
					// Runs even if Load throws, so the file handle is released either way.
					fileStream.Dispose();
				}
			}
		}

		private void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" };

			var res = dialog.ShowDialog();

			if (res.HasValue && ((bool)res))
			{
				SaveFile(dialog.FileName);
			}
		}

		private void SaveFile(string fileName)
		{
			var macroData = new TextRange(macroEditor.Document.ContentStart, macroEditor.Document.ContentEnd);

			// File.Create truncates an existing file, so saving overwrites it rather than
			// appending.
			using (FileStream fileStream = File.Create(fileName))
			{
				macroData.Save(fileStream, DataFormats.Text);
			}
		}

		private void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{

			// Requires more than two characters of plain text, so a document of one or two
			// characters, such as a lone line break, cannot be saved.
			if (macroEditor != null &&
				new TextRange(macroEditor.Document.ContentStart, macroEditor.Document.ContentEnd).Text.Length > 2)
			{
				e.CanExecute = true;
			}
			else
			{
				e.CanExecute = false;
			}
		}

		private void AbortExecuted(object e, ExecutedRoutedEventArgs o)
		{
			_macroRun.AbortMacro();
		}

		private void AbortCanExecute(object e, CanExecuteRoutedEventArgs o)
		{
			o.CanExecute = (_macroRun.IsRunning() && _Macro_Running);
		}

		private void RunExecuted(object e, ExecutedRoutedEventArgs o)
		{
			// GetTempFileName creates an empty, uniquely named file, which SaveFile then
			// overwrites with the editor text.
			var binname = System.IO.Path.GetTempFileName();

			SaveFile(binname);

			// BinCompile returns once compilation ends and the run is queued, so deleting the
			// source here does not affect the script, which runs from the compiled .vdf file.
			BinCompile(binname);

			System.IO.File.Delete(binname);
		}

		private void RunCanExecute(object e, CanExecuteRoutedEventArgs o)
		{
		   // When no drive service is supplied this check is skipped, and Run depends only on
		   // runner state and editor text.
		   if (_driveservice != null && _driveservice.GetActiveDrive() == null)
		   {
			   o.CanExecute = false;
			   return;
		   }

		   if (_macroRun.IsRunning())
		   {
			   o.CanExecute = false;
			   return;
		   }

		    o.CanExecute = (macroEditor != null && new TextRange(macroEditor.Document.ContentStart, macroEditor.Document.ContentEnd).Text.Length > 2);
		}

		private void ClearExecuted(object e, ExecutedRoutedEventArgs o)
		{
			_macroOut.MacroOutputText = string.Empty;
		}

		private void SaveOutputExecuted(object e, ExecutedRoutedEventArgs o)
		{
			var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Text files (*.txt)|*.txt|All files (*.*)|*.*" };

			var res = dialog.ShowDialog();

			if (res.HasValue && ((bool)res))
			{
				_macroOut.Save(dialog.FileName);

			}
		}

		private void BinCompile(string fileName)
		{
			// The compiled file sits beside the source with a .vdf extension, e.g.
			// C:\Temp\tmp1A.tmp becomes C:\Temp\tmp1A.vdf; BinRun deletes it after the run.
			var amxFileName = System.IO.Path.ChangeExtension(fileName, ".vdf");

			var prototypes = GetPrototypes();

			// Drive natives are registered with the runner and their prototypes are given to the
			// compiler before compiling, so scripts can call drive functions.
			var dbuser = new DriveUserMethodImpl(_driveName, _repository, _channel, _drivenode, _server, _logger);

			var natives = new DriveUserNatives(_macroRun.GetCoreInterface(), dbuser);

			_macroRun.RegisterExtensions(DriveUserNatives.GetNativeInfo());
			_macroCompiler.AddFunctionPrototypes(DriveUserNatives.GetFunctionPrototypes());

			var options = new List<string> { "-o" + amxFileName };

			// Any nonzero result from Compile counts as failure; the compiler's diagnostics go to
			// _compilerOutput.
			if (_macroCompiler.Compile(fileName, prototypes, options, _compilerOutput) != 0)
			{
				WriteStatus("Compile failed!");
				ScrollOutput();
				return;
			}

			WriteStatus("Compiling ... ok!");

			_macroOutput.PutStr("Parse: ..");

			// The script runs on a worker thread so the window stays responsive; all feedback
			// comes back through the dispatcher helpers below.
			var backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += (o, e) => BinRun(_macroRun, amxFileName, _macroOutput);
			backgroundWorker.RunWorkerAsync();
		}

		private string GetPrototypes()
		{
			// Prototypes.txt is looked up in the directory of the assembly that contains this
			// class.
			return Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName, "Prototypes.txt");
		}

		private void BinRun(IMacroRun macroRun, string fileName, IMacroOutput macroOutput)
		{
			_Macro_Running = true;

			try
			{
				var returnData = macroRun.Run(fileName, macroOutput);

				_Macro_Running = false;

				// Reached only after Run returns normally, so the compiled file is removed once
				// the script has finished.
				File.Delete(fileName);

				switch (returnData.Code)
				{
					case ReturnCode.Exception:
						ScrollOutput();
						WriteStatus("Finished with Error");
						break;
					// A RunMacro result carries a script file name in ReturnString, which is
					// compiled and started on a new worker; this call returns as soon as that run
					// is queued.
					case ReturnCode.RunMacro:
						if (!string.IsNullOrEmpty(returnData.ReturnString))
						{
							BinCompile(returnData.ReturnString);
						}
						WriteStatus("Aborted");
						break;
					case ReturnCode.NoErrors:
						if (string.IsNullOrEmpty(returnData.ReturnString))
						{
							WriteStatus("OK! Script executed successfully!");
						}
						else
						{
							WriteStatus("OK! Finished: return code: " + returnData.ReturnString);
						}
						break;
				}

				// A return code not matched above writes no status but still triggers PostProcess.
				PostProcess();
			}
			catch (Exception)
			{
				// Exceptions from Run, from deleting the file or from a chained compile all end
				// here, and the flag is cleared so Abort is disabled again.
				WriteStatus("Running macro failed!");
				_Macro_Running = false;
				PostProcess();
			}
		}

		private void PostProcess()
		{
			// Forces every command's CanExecute to be re-evaluated on the UI thread, since a run
			// ending on the worker raises no input event that would trigger this.
			_ = Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)CommandManager.InvalidateRequerySuggested);
		}

		private void ScrollOutput()
		{
			_ = Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)(() => _macroOut.ScrollToEnd()));
		}

		private void WriteStatus(string text)
		{
			// BeginInvoke queues the update without waiting, so the worker never blocks on the UI,
			// and queued status texts are applied in order.
			_ = Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart)delegate
			{
				var ubt = statusText;
				ubt.Text = text;
			});
		}

		/// <summary>
		/// ActivityChanged
		/// </summary>
		public event EventHandler<ContentActiveEventArgs> ActivityChanged
		{
			add
			{
				// Lock-free add: read the current delegate, combine it with the new handler and
				// CompareExchange the result back; if another thread changed the field in between,
				// the exchange returns the newer value and the loop retries with it.
				var eventHandler2 = m_activityChanged; 
				EventHandler<ContentActiveEventArgs> a;
				do
				{
					a = eventHandler2;

					var value2 = (EventHandler<ContentActiveEventArgs>)Delegate.Combine(a, value);
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref m_activityChanged, value2, a);
				}
				while (eventHandler2 != (object)a);
			}
			remove
			{
				var eventHandler2 = m_activityChanged;
				EventHandler<ContentActiveEventArgs> a;
				do
				{
					a = eventHandler2; 

					// Removal uses the same retry loop; removing a handler that was never added
					// leaves the delegate unchanged.
					var value2 = (EventHandler<ContentActiveEventArgs>)Delegate.Remove(a, value);
					eventHandler2 = System.Threading.Interlocked.CompareExchange(ref m_activityChanged, value2, a);
				}
				while (eventHandler2 != (object)a);
			}
		}

		/// <summary>
		/// IsActive
		/// </summary>
		public bool IsActive
		{
			// Plain storage; setting it does not raise ActivityChanged.
			get { return m_isActive; }
			set { m_isActive = value; }
		}

		/// <summary>
		/// Modulename
		/// </summary>
		public string ModuleName
		{
			get { return m_moduleName; }
			set { m_moduleName = value; }
		}

		/// <summary>
		/// ReconnectDataSource
		/// </summary>
		public Func<object> ReconnectDataSource
		{
			// Only stored here; nothing in this class invokes it.
			get { return _reconnectWindow; }
			set { _reconnectWindow = value; }
		}

		/// <summary>
		/// UserControl
		/// </summary>
		/// <returns>Usercontrol</returns>
		public UserControl ToUserControl()
		{
			// The window is itself the UserControl, so hosts embed this instance directly.
			return this;
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public Func<object> Dispose
		{
			get { return _disconnectDataSource; }
			set { _disconnectDataSource = value; }
		}

		/// <summary>
		/// HasFocus
		/// </summary>
		public bool HasFocus
		{
			get { return focus; }
			set { focus = value; }
		}

		private void OnLanguageChanging(object sender, LanguageChangedEventArgs e)
		{
			// Each key is looked up again on every language change, so the button captions follow
			// the current language.
			OpenButton.Content = _localization.GetTranslation("MacroEditor_OpenScript");
			SaveButton.Content = _localization.GetTranslation("MacroEditor_SaveScript");
			RunButton.Content = _localization.GetTranslation("MacroEditor_Run");
			AbortButton.Content = _localization.GetTranslation("MacroEditor_Abort");
			ClearButton.Content = _localization.GetTranslation("MacroEditor_Clear");
			SaveOutputButton.Content = _localization.GetTranslation("MacroEditor_SaveOutput");
		}

		private object DetachLocalization()
		{
			// Returns null only to match the Func<object> shape of the Dispose property.
			_localization.LanguageChanging -= OnLanguageChanging;
			return null;
		}
	}
}
