/*
 * Stores offline reports as zip archives in a folder under the composer documents folder, and
 * reads them back. Each archive holds the report serialized to XML under a fixed entry name, plus
 * any extra files picked by the file chooser provider. The offline security component does every
 * read and write of archive bytes on disk. LoadAsync scans the folder on a background task; Save
 * either creates a new archive or rewrites an existing one; Remove deletes the archive file.
 * Errors while saving or removing are logged and shown to the user in a localized dialog rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Core.Lib.Xml;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Models;
using Ionic.Zip;

using System.Runtime.CompilerServices;

namespace Core.Modules.DrivesInstalledBase.Providers;

internal class OfflineReportsProvider : IOfflineReportsProvider, IDisposable
{

    private readonly IApplicationFoldersProvider _applicationFoldersProvider;
    private readonly ILocalizationProvider _localizationProvider;
    /// <summary>
    /// Folder name that OfflineReportsDirectory appends to the composer documents path.
    /// </summary>
    private readonly string _offlineReportsDirectoryName;
    private readonly IOfflineSecurity _offlineSecurity;
    /// <summary>
    /// Combined with _zipExtension to form the archive entry name, "offlinereport.xml.zip", used by
    /// both reading and writing.
    /// </summary>
    private readonly string _offlineZippedFileName;
    private readonly string _zipExtension;
    /// <summary>
    /// Set once Dispose(bool) has run, so a second call does nothing.
    /// </summary>
    private bool _disposedValue;
    private IFileSystem _fileSystem;
    private ICustomLogger _logger;
    private IManageFileChooserFilesProvider _manageFileChooserFilesProvider;
    private IMessageWindowProvider _messageWindowProvider;
    private IXmlDataProvider _xmlDataProvider;


    [MethodImpl( MethodImplOptions.NoInlining )]
    public OfflineReportsProvider(IXmlDataProvider xmlDataProvider,
                                  ICustomLogger logger, IFileSystem fileSystem,
                                  ILocalizationProvider localizationProvider,
                                  IMessageWindowProvider messageWindowProvider,
                                  IManageFileChooserFilesProvider manageFileChooserFilesProvider,
                                  IOfflineSecurity offlineSecurity,
                                  IApplicationFoldersProvider applicationFoldersProvider)
    {
        _messageWindowProvider = messageWindowProvider;
        _localizationProvider = localizationProvider;
        _fileSystem = fileSystem;
        _offlineReportsDirectoryName = "offlinereports";
        _offlineZippedFileName = "offlinereport.xml";
        _xmlDataProvider = xmlDataProvider;
        _applicationFoldersProvider = applicationFoldersProvider;
        _logger = logger;
        _offlineSecurity = offlineSecurity;
        _zipExtension = ".zip";
        _manageFileChooserFilesProvider = manageFileChooserFilesProvider;
    }

    /// <summary>
    /// Rebuilt on every access from ComposerDocuments, so it always follows that provider's current
    /// value.
    /// </summary>
    public string OfflineReportsDirectory
        => _fileSystem.Path.Combine( _applicationFoldersProvider.ComposerDocuments, _offlineReportsDirectoryName );

    [MethodImpl( MethodImplOptions.NoInlining )]
    public void Dispose()
    {
        // Do not change this code. Put clean-up code in 'Dispose(bool disposing)' method
        Dispose( true );
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    public async Task<List<OfflineReport>> LoadAsync()
    {
        var reports = new List<OfflineReport>();

        // A missing folder is not an error: a warning is logged and an empty list is returned
        // without starting a task.
        if( !_fileSystem.Directory.Exists( OfflineReportsDirectory ) )
        {
            _logger.Warn( $"{OfflineReportsDirectory}" + "*" );

            return reports;
        }

        // The scan and parsing run on the thread pool; the local function fills the reports list
        // captured from the outer method.
        return await Task.Run( LoadFilesOnTask );

        List<OfflineReport> LoadFilesOnTask()
        {
            // Only files directly in the folder are taken, and the extension must equal ".zip"
            // exactly, since Equals here is ordinal and case-sensitive; "A.ZIP" is skipped.
            var files = _fileSystem.Directory.GetFiles( OfflineReportsDirectory, "*",
                                                        SearchOption.TopDirectoryOnly )
                                   .Where( s => _fileSystem.Path.GetExtension( s )
                                                           .Equals( _zipExtension ) );

            foreach( var file in files )
                try
                {
                    var stream = _offlineSecurity.LoadFileFromDisk( file );
                    // Files the security layer cannot supply, returned as null or Stream.Null, are
                    // skipped silently.
                    if( null == stream || stream == Stream.Null )
                        continue;

                    using var zip = ZipFile.Read( stream );
                    var entry = FindFileToRemove( zip );
                    // Archives without the report entry are skipped, as are entries whose
                    // compressed size is 10 * 1024 * 1024 = 10,485,760 bytes or more.
                    if( entry == null || entry.CompressedSize >= 10 * 1024 * 1024 )
                        continue;

                    using var entryStream = new MemoryStream();
                    entry.Extract( entryStream );
                    // Only results of type OfflineReport are kept. FilePath is set to the archive
                    // path so a later Save or Remove targets the same file.
                    if( _xmlDataProvider.LoadFromStream( entryStream, typeof( OfflineReport ) ) is OfflineReport
                        useReport )
                    {
                        useReport.FilePath = file;
                        reports.Add( useReport );
                    }
                }
                catch( Exception e )
                {
                    _logger.Debug( $"Error reading offline report file. Exception: {e}" );
                }

            return reports;
        }
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    public void Remove( OfflineReport? report )
    {
        // A null report, an empty path or a file that no longer exists each end the call with only
        // a debug log and no dialog.
        if( report == null )
        {
            _logger.Debug( "Remove() called" + " report is null" + " RETURN" );

            return;
        }

        if( string.IsNullOrEmpty( report.FilePath ) )
        {
            _logger.Debug( "Remove() called" + " report has no file path" + " RETURN" );

            return;
        }

        if( !_fileSystem.File.Exists( report.FilePath ) )
        {
            _logger.Debug( "Remove() called" + $" report={report.FilePath}" + " does not exist" );

            return;
        }

        try
        {
            _fileSystem.File.Delete( report.FilePath );
        }
        catch( Exception e )
        {
            _logger.Debug( string.Format( "Error deleting offline report file {0}. Exception: {1}",
                                          report.FilePath, e ) );
            var message = _localizationProvider.GetTranslation( "Failed to remove the offline report" );

            _messageWindowProvider.ShowDialog( message );
        }
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    public void Save( OfflineReport? report )
    {
        if( null == report )
        {
            _logger.Debug( "Save() called" + " report is null" );

            return;
        }

        // A report equal to OfflineReport.Empty is never written.
        if( report == OfflineReport.Empty )
        {
            _logger.Debug( "Save() called" + " return" );

            return;
        }

        try
        {
            // The folder is created on demand before any write; if that fails, the save stops
            // after a dialog.
            _fileSystem.Directory.CreateDirectory( OfflineReportsDirectory );
        }
        catch( Exception e )
        {
            _logger.Debug( string.Format( "Error crating directory {0}. Exception: {1}", OfflineReportsDirectory, e ) );
            var message = _localizationProvider.GetTranslation( "Failed to save the offline report" );

            _messageWindowProvider.ShowDialog( message );

            return;
        }

        if( string.IsNullOrEmpty( report.FilePath ) )
        {
            // A new report gets a random name, such as a GUID followed by ".zip" in the reports
            // folder. The name is stored on the report so later saves update the same archive.
            report.FilePath = _fileSystem.Path.Combine( OfflineReportsDirectory,
                                                        Guid.NewGuid() + _zipExtension );
        }

        // When no file exists yet, Create writes only the XML entry; the file chooser list is used
        // only when an existing archive is updated.
        if( !_fileSystem.File.Exists( report.FilePath ) )
        {
            Create( report );

            return;
        }

        // For an existing archive, the chooser provider decides which files to add or remove
        // before Update rewrites it.
        List<ZipManageFile>? filesToProcess = _manageFileChooserFilesProvider.PrepareFiles( report );

        Update( report, filesToProcess );
    }

    /// <summary>
    ///     Dispose of the allocated items
    /// </summary>
    /// <param name="disposing"></param>
    [MethodImpl( MethodImplOptions.NoInlining )]
    protected virtual void Dispose( bool disposing )
    {
        if( !_disposedValue )
        {
            // The file system and logger are only dropped, while the XML, message window and
            // chooser providers are also disposed. The security, localization and folder providers
            // are left untouched.
            if( disposing )
            {
                if( null != _fileSystem )
                {
                    _fileSystem = null;
                }

                if( null != _logger )
                {
                    _logger = null;
                }

                if( null != _xmlDataProvider )
                {
                    _xmlDataProvider.Dispose();
                    _xmlDataProvider = null;
                }

                if( null != _messageWindowProvider )
                {
                    _messageWindowProvider.Dispose();
                    _messageWindowProvider = null;
                }

                if( null != _manageFileChooserFilesProvider )
                {
                    _manageFileChooserFilesProvider.Dispose();
                    _manageFileChooserFilesProvider = null;
                }
            }

            _disposedValue = true;
        }
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    private void Create( OfflineReport? report )
    {
        // The archive is built in memory and disposed when the method returns, after the security
        // layer has written it.
        using var zipFile = new ZipFile();
        try
        {
            var stringStream = _xmlDataProvider.SaveToStream( report );

            zipFile.AddEntry( GetOfflineZippedEntryName(), stringStream );

            // Writing to disk goes through the security layer with the report's path as the
            // target.
            _offlineSecurity.SaveZipFile( zipFile, report!.FilePath );
        }
        catch( Exception e )
        {
            _logger.Debug( string.Format( "Error saving offline file report. Exception: {0}", e ) );
            var message = _localizationProvider.GetTranslation( "Failed to save the offline report" );

            _messageWindowProvider.ShowDialog( message );
        }
    }

    private ZipEntry? FindFileToRemove( ZipFile zipFile )
    {
        // The entry name is matched case-insensitively and the first match wins; LoadAsync reads
        // the report from this entry.
        return zipFile.FirstOrDefault( x => string.Equals( x.FileName, GetOfflineZippedEntryName(),
                                                           StringComparison
                                                              .OrdinalIgnoreCase ) );
    }

    private string GetOfflineZippedEntryName()
    {
        return _offlineZippedFileName + _zipExtension;
    }

    [MethodImpl( MethodImplOptions.NoInlining )]
    private void Update( OfflineReport? report, List<ZipManageFile> filesToProcess )
    {
        // The existing archive is read back through the same security layer that wrote it, so both
        // sides agree on its on-disk format.
        using( var zipFile = ZipFile.Read( _offlineSecurity.LoadFileFromDisk( report!.FilePath ) ) )
        {
            try
            {
                // Items are applied in list order. Removals go by full entry name. An addition is
                // skipped when an entry with exactly that name, compared case-sensitively, already
                // exists, so repeated saves do not duplicate files.
                foreach( var item in filesToProcess )
                    if( item.IsToRemove )
                        zipFile.RemoveEntry( item.ZipFullFile );
                    else
                    {
                        var found = zipFile.Any( x => x.FileName.Equals( item.ZipFullFile ) );
                        if( !found )
                            zipFile.AddFile( item.OriginalPath!, item.ZipStructure );
                    }

                var stringStream = _xmlDataProvider.SaveToStream( report );
                // UpdateEntry replaces the XML entry with the current report, or adds it if
                // absent, so the stored report always matches the last save.
                zipFile.UpdateEntry( GetOfflineZippedEntryName(), stringStream );

                // The whole archive is written back to the same path; any exception in this block
                // is logged and shown in a dialog instead of rethrown.
                _offlineSecurity.SaveZipFile( zipFile, report.FilePath );
            }
            catch( Exception e )
            {
                _logger.Debug( string.Format( "Error updating offline input report. Exception {0}", e ) );
                var message = _localizationProvider.GetTranslation( "Failed to save the offline report" );

                _messageWindowProvider.ShowDialog( message );
            }
        }
    }
}
