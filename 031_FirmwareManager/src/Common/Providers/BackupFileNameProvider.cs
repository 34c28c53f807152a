/*
 * Holds a backup file's directory and file name and keeps them in step with the combined Path,
 * raising PropertyChanged for every property a change touches. Empty input falls back to the
 * backup file name the path provider returns for a null drive. The constructor seeds both fields
 * through SetDefaultPath. SelectPath asks the folder manager for a location, forces the extension
 * of the current backup type, and stores the result through the Path setter. The FileName and Path
 * setters strip invalid characters from the file name.
 */
using System.Runtime.CompilerServices;

namespace FirmwareManager.Common.Providers
{
	using System;
	using System.ComponentModel;
	using System.IO.Abstractions;
	using Core.Lib.Files;
	using Core.Lib.Interface;


	public class BackupFileNameProvider : IBackupFileNameProvider, INotifyPropertyChanged
	{
		private readonly IFileNameGenerator m_fileNameGenerator;
		private readonly IFileSystem m_fileSystem;
		private readonly IFirmwareManagerPathProvider m_firmwareManagerPathProvider;
		private readonly IFolderManager m_folderManager;
		private string m_directory;
		private string m_fileName;
		private PropertyChangedEventHandler m_PropertyChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BackupFileNameProvider(IFolderManager folderManager, IFirmwareManagerPathProvider firmwareManagerPathProvider, IFileSystem fileSystem,
		                              IFileNameGenerator fileNameGenerator)
		{
			m_folderManager = folderManager;
			m_firmwareManagerPathProvider = firmwareManagerPathProvider;
			m_fileSystem = fileSystem;
			m_fileNameGenerator = fileNameGenerator;

			SetDefaultPath(null);
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				PropertyChangedEventHandler l_eventHandler;
				PropertyChangedEventHandler l_eventHandlerPrev;
				PropertyChangedEventHandler l_eventHandlerCurr = m_PropertyChanged;

				do
				{
					l_eventHandler = l_eventHandlerCurr;
					l_eventHandlerPrev = l_eventHandler;
					// Lock-free subscription: combine into a snapshot and retry if another thread
					// replaced the field meanwhile, so concurrent adds are not lost.
					l_eventHandlerCurr = System.Threading.Interlocked.CompareExchange(ref m_PropertyChanged, l_eventHandlerPrev + value, l_eventHandlerPrev);
				} while (l_eventHandlerCurr != l_eventHandlerPrev);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				PropertyChangedEventHandler l_eventHandler;
				PropertyChangedEventHandler l_eventHandlerPrev;
				PropertyChangedEventHandler l_eventHandlerCurr = m_PropertyChanged;

				do
				{
					l_eventHandler = l_eventHandlerCurr;
					l_eventHandlerPrev = l_eventHandler;
					// Same compare-exchange retry as add, so concurrent removals do not overwrite
					// each other.
					l_eventHandlerCurr = System.Threading.Interlocked.CompareExchange(ref m_PropertyChanged, l_eventHandlerPrev - value, l_eventHandlerPrev);
				} while (l_eventHandlerCurr != l_eventHandlerPrev);
			}
		}

		public BackupType BackupType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => m_firmwareManagerPathProvider.BackupType;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => m_firmwareManagerPathProvider.BackupType = value;
		}

		public string Directory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => m_directory;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (m_directory == value)
				{
					return;
				}

				if (string.IsNullOrEmpty(value))
				{
					// An empty value falls back to the directory part of the default backup file
					// name.
					m_directory = m_fileSystem.Path.GetDirectoryName(m_firmwareManagerPathProvider.GetBackupFileName((IUiDrive)null));
				}
				else
				{
					m_directory = value;
				}

				OnPropertyChanged(nameof(Directory));
				// Path is computed from both fields, so it is announced too.
				OnPropertyChanged(nameof(Path));
			}
		}

		public string FileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => m_fileName;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (m_fileName == value)
				{
					return;
				}

				if (string.IsNullOrEmpty(value))
				{
					m_fileName = m_fileSystem.Path.GetFileName(m_firmwareManagerPathProvider.GetBackupFileName((IUiDrive)null));
				}
				else
				{
					m_fileName = value;
				}

				// Cleaning runs after the fallback, so the default name is sanitized as well.
				m_fileName = m_fileNameGenerator.RemoveInvalidCharacters(m_fileName);
				OnPropertyChanged(nameof(FileName));
				OnPropertyChanged(nameof(Path));
			}
		}

		public string Path
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => GetFileNameWithPath();
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The comparison ignores case, so a value that differs from the current path only
				// in letter case changes nothing and raises no events.
				if (string.Equals(GetFileNameWithPath(), value, StringComparison.OrdinalIgnoreCase))
				{
					return;
				}

				if (string.IsNullOrEmpty(value))
				{
					value = m_firmwareManagerPathProvider.GetBackupFileName((IUiDrive)null);
				}

				// Only the name part is sanitized; the directory is kept as given. Example:
				// "C:\b\x.bak" gives directory "C:\b" and file "x.bak".
				m_directory = m_fileSystem.Path.GetDirectoryName(value);
				m_fileName = m_fileNameGenerator.RemoveInvalidCharacters(m_fileSystem.Path.GetFileName(value));

				OnPropertyChanged(nameof(Path));
				OnPropertyChanged(nameof(FileName));
				OnPropertyChanged(nameof(Directory));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectPath()
		{
			var path = m_folderManager.GetPathForSingleFiles(Path);

			if (!string.IsNullOrEmpty(path))
			{
				// The value goes through the Path setter so the split, the cleaning and the events
				// all happen.
				Path = SetCorrectExtension(path);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetDefaultPath(IUiDrive drive)
		{
			Path = m_firmwareManagerPathProvider.GetBackupFileName(drive);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal string SetCorrectExtension(string newPath)
		{
			if (string.IsNullOrEmpty(newPath))
			{
				return string.Empty;
			}

			// Example: if the provider returns "bin", "C:\a\fw.BIN" is kept unchanged, while
			// "C:\a\fw.txt" becomes "C:\a\fw.bin".
			var l_extensionBasedOnBackupType = "." + m_firmwareManagerPathProvider.GetTheExtensionBasedOnBackupType();

			var l_currentExtension = m_fileSystem.Path.GetExtension(newPath);
			return string.Equals(l_extensionBasedOnBackupType, l_currentExtension, StringComparison.OrdinalIgnoreCase)
				       ? newPath
				       : m_fileSystem.Path.ChangeExtension(newPath, l_extensionBasedOnBackupType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
			// Copying the handler to a local first means a concurrent removal cannot null it
			// between the check and the call.
			var l_handler = m_PropertyChanged;
			l_handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string GetFileNameWithPath()
		{
			// Null fields become empty strings so Combine is never passed null.
			return m_fileSystem.Path.Combine(m_directory ?? string.Empty, m_fileName ?? string.Empty);
		}
	}
}
