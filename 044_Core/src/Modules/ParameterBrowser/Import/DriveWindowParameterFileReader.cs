/*
 * Reads a DriveWindow parameter file from a StreamReader. DetectInputType scans lines until a
 * header marks the file as Studio or WorkbenchLiteStudio, then the matching parser continues from
 * the same reader position. The parser shares the running line count and fills the group list and
 * drive properties. Failures leave as ParameterFileException carrying the file name and a line
 * number, and the reader is closed on every exit path.
 */
using Core.Common;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;

namespace Core.Modules.ParameterBrowser.Import
{
    public class DriveWindowParameterFileReader
    {
        #region Fields
        private readonly ICustomLogger _logger;
        #endregion

        #region Public Constructor
        public DriveWindowParameterFileReader()
        {
            _logger = Logger.Instance;
        }
        #endregion

        #region Public Member Functions
        /// <summary>
        /// Return the Data in DriveWindow Studio file and DriveProperties would be filled on the fly during parsing of driveWindow studio file.
        /// </summary>
        /// <param name="sr"> DriveWindow studio stream reader object. </param>
        /// <param name="filename"> File Name for logging purpose.</param>
        public DriveStudioFileData ReadParameterData(StreamReader sr, string filename)
        {
            // Passed by ref through detection and parsing, so it always holds the number of the
            // last line read; the catch block uses it to locate errors.
            int lineNumber = 0;
            // Starts null and is assigned only through the parser's ref argument; the returned
            // data holds whatever value it ends with.
            DriveProperties driveProperties = null;
            List<IDriveParameterGroup> paramGrps = new List<IDriveParameterGroup>();

            try
            {
                // Detection consumes lines up to and including the header, so the parser picks up
                // at the line after it.
                InputType fileType = DetectInputType(sr, ref lineNumber);

                if (fileType == InputType.Studio ||
                    fileType == InputType.WorkbenchLiteStudio)
                {
                    if (fileType == InputType.WorkbenchLiteStudio)
                    {
                        // Parsing of DriveWindow Light studio file.
                        DriveWindowLightFileParser parser = new DriveWindowLightFileParser();
                        parser.ParseFile(sr, ref lineNumber, ref driveProperties, paramGrps, filename);
                    }

                    if (fileType == InputType.Studio)
                    {
                        // Parsing of DriveWindow Studio file.
                        DriveWindowFileParser parser = new DriveWindowFileParser();
                        parser.ParseFile(sr, ref lineNumber, ref driveProperties, paramGrps, filename);
                    }
                }
                else
                {
                    _logger.Error("Drive window studio file format is not proper, hence could not parse the file.");
                    throw new ParameterFileException("Drive window studio file format is not proper, hence could not parse the file.",
                        ParameterFileException.ErrorCode.NotParameterFile, filename);
                }

                DriveStudioFileData drvStFileData = new DriveStudioFileData(paramGrps, driveProperties);
                return drvStFileData;
            }
            catch (ParameterFileException pfex)
            {
                if (String.IsNullOrWhiteSpace(pfex.FileName))
                {
                    pfex.FileName = filename;
                }

                // Constructors that take no line number set -1, so only those exceptions get the
                // current count; an exception that already has a line keeps it.
                if (pfex.LineNumber < 0)
                {
                    pfex.LineNumber = lineNumber;
                }

                throw;
            }
            catch (Exception ex)
            {
                // Only file access failures are wrapped as FileReadError; any other exception is
                // rethrown unchanged.
                if (ExceptionUtil.IsFileException(ex))
                {
                    _logger.Error(ex.Message);
                    throw new ParameterFileException(ex.Message, ParameterFileException.ErrorCode.FileReadError, filename);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // The reader is closed here even on success, so the caller must not use it after
                // this call.
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
        #endregion

        #region Private Member Functions
        /// <summary>
        /// Returns the studio file type. Based on that, we can call appropriate file parser to parse the studio file.
        /// </summary>
        /// <param name="sr"> Studio file data stream reader. </param>
        /// <param name="lineNumber"> Line number. </param>
        private InputType DetectInputType(StreamReader sr, ref int lineNumber)
        {
            string line = null;
            string tempLine;

            while ((line = sr.ReadLine()) != null)
            {
                // Blank lines are counted too, keeping the count aligned with physical lines in
                // the file.
                lineNumber++;

                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                // Trimming and lowercasing mean surrounding whitespace and letter case do not
                // affect the match; a whitespace-only line becomes empty and matches neither
                // check.
                tempLine = line.Trim().ToLowerInvariant();

                // The WorkbenchLiteStudio test runs first, so a line matching both patterns is
                // classed as WorkbenchLiteStudio.
                if (tempLine.StartsWith(GeneralConstants.WbDriveControlStart) &&
                    tempLine.EndsWith(GeneralConstants.DriveProperties))
                {
                    return InputType.WorkbenchLiteStudio;
                }

                if (tempLine.StartsWith(GeneralConstants.DriveControlStart) &&
                    tempLine.EndsWith(GeneralConstants.DriveProperties))
                {
                    return InputType.Studio;
                }
            }

            // Reached only when the stream ends without a header line; the caller then rejects the
            // file.
            return InputType.Unknown;
        }
        #endregion

        private enum InputType
        {
            Studio,
            WorkbenchLiteStudio,
            Unknown
        }
    }
}
